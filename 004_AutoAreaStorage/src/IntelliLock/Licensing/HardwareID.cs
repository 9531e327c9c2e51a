/*
 * Wraps LicenseFileStore's hardware fingerprint routines behind one boolean per hardware
 * component. GetHardwareID refreshes the store and computes an ID from the chosen components while
 * holding the store's hardware lock. ValidateHardwareID does the reverse: it passes a given ID
 * string to the store's comparison and reports which components matched.
 */
namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string GetHardwareID(bool main, bool hd, bool bios, bool os, bool net, bool cpu)
        {
			// Holding hardwareSyncRoot makes Refresh and ComputeHardwareID one step, so another
			// thread using the same lock cannot refresh the store between them.
			lock (LicenseUtilities.LicenseFileStore.hardwareSyncRoot)
			{
				LicenseUtilities.LicenseFileStore.Refresh(false);

				// The store takes its flags in the order main, bios, os, hd, net, cpu, which
				// differs from this method's parameter order; keep this mapping when either
				// signature changes.
				return LicenseUtilities.LicenseFileStore.ComputeHardwareID(main, bios, os, hd, net, cpu);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void ValidateHardwareID(string hardwareId, out bool main, out bool hd, out bool bios, out bool os, out bool net, out bool cpu)
        {
			// All six options are switched on before the comparison, whatever the caller does with
			// the results afterwards.
			LicenseUtilities.LicenseFileStore.HardwareInfo info = new LicenseUtilities.LicenseFileStore.HardwareInfo();
			info.OptionA = true;
			info.OptionB = true;
			info.OptionC = true;
			info.OptionD = true;
			info.OptionE = true;
			info.OptionF = true;
			info.HardwareIdText = hardwareId;

			bool mainMatch = false;
			bool biosMatch = false;
			bool osMatch = false;
			bool hdMatch = false;
			bool netMatch = false;
			bool cpuMatch = false;

			// Match flags are passed in the store's order, then copied back to out parameters with
			// matching names; each starts false, so a flag the store leaves untouched reports no
			// match.
			LicenseUtilities.LicenseFileStore.CompareHardwareID(0, info, ref mainMatch, ref biosMatch, ref osMatch, ref hdMatch, ref netMatch, ref cpuMatch);

			main = mainMatch;
			hd = hdMatch;
			bios = biosMatch;
			os = osMatch;
			net = netMatch;
			cpu = cpuMatch;
        }
	}
}
