/*
 * Static pass-through to the license held by EvaluationMonitor: each access reads
 * EvaluationMonitor.CurrentLicense again, and nothing is cached here.
 */
namespace IntelliLock.Licensing
{
	internal static class CurrentLicense
	{
		public static License License
        {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return EvaluationMonitor.CurrentLicense;
			}
        }

		public static LicenseStatus LicenseStatus
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// The status comes from the License.LicenseStatus getter, so a recorded
				// floating-license error can show here in place of the stored status.
				return EvaluationMonitor.CurrentLicense.LicenseStatus;
			}
		}
	}
}
