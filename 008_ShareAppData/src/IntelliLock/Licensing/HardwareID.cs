/*
 * Exposes two static hardware-ID operations: GetHardwareID initializes LicenseKeyProvider and
 * computes an ID while holding its SyncRoot lock, and ValidateHardwareID hands a given ID string,
 * with all six component flags set, to CompareHardwareID and returns six per-component results.
 */
using Licensing;

namespace IntelliLock.Licensing;

internal class HardwareID
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static string GetHardwareID(bool d, bool e, bool z, bool aa, bool ab, bool ac)
	{
		string result;
		lock (LicenseKeyProvider.SyncRoot)
		{
			LicenseKeyProvider.Initialize(false);
			// The arguments are not passed in declared order: e goes fourth, after z and aa.
			result = LicenseKeyProvider.ComputeHardwareID(d, z, aa, e, ab, ac);
		}
		return result;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void ValidateHardwareID(string d, out bool e, out bool z, out bool aa, out bool ab, out bool ac, out bool ad)
	{
		LicenseKeyProvider.HardwareFlags hardwareFlags = new LicenseKeyProvider.HardwareFlags();
		hardwareFlags.Component1 = true;
		hardwareFlags.Component3 = true;
		hardwareFlags.Component4 = true;
		hardwareFlags.Component5 = true;
		hardwareFlags.Component2 = true;
		hardwareFlags.Component6 = true;
		hardwareFlags.Value = d;
		bool a = false;
		bool b = false;
		bool c = false;
		bool a2 = false;
		bool a3 = false;
		bool a4 = false;
		LicenseKeyProvider.CompareHardwareID(0, hardwareFlags, ref a, ref b, ref c, ref a2, ref a3, ref a4);
		// The results map back crosswise: the fourth ref result feeds z, the second feeds aa and
		// the third feeds ab.
		e = a;
		z = a2;
		aa = b;
		ab = c;
		ac = a3;
		ad = a4;
	}
}
