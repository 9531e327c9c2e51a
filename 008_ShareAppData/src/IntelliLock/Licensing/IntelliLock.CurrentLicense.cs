/*
 * Static shortcut to the license held by EvaluationMonitor.CurrentLicense and to that license's
 * status; each read goes to the monitor again, so nothing is cached here.
 */
namespace IntelliLock.Licensing;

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
			return EvaluationMonitor.CurrentLicense.LicenseStatus;
		}
	}
}
