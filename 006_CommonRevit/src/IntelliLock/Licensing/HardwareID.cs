/*
 * Static helpers that build and check a hardware ID by passing the work to
 * ComponentLicenseProvider. Building the ID runs under that provider's SyncRoot lock. Checking
 * fills a KeyCache and copies the provider's ref results into out parameters.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using LicenseValidation;

namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetHardwareID(bool bProcessor, bool bMother, bool bDisk, bool bMac, bool bDispCard, bool bPhysMem)
		{
			// Both provider calls run under SyncRoot, so no other thread holding that lock can run
			// between them; lockTaken makes Exit run only if Enter succeeded.
			object obj = ComponentLicenseProvider.SyncRoot;
			bool lockTaken = false;
			string result;
			try
			{
				Monitor.Enter(obj, ref lockTaken);
				ComponentLicenseProvider.tSVjM3Qepq(false);
				// The flags reach the provider as processor, disk, MAC, motherboard, display card,
				// then memory, which is not this method's parameter order.
				result = ComponentLicenseProvider.ia9j5D1Ig3(bProcessor, bDisk, bMac, bMother, bDispCard, bPhysMem);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ValidateHardwareID(string strHardwareID, out bool bHardwareIDValidates, out bool bHardwareIDSet, out bool bSameMachine, out bool bMatch, out bool bMatch2, out bool bMatch3)
		{
			ComponentLicenseProvider.KeyCache keyCache = new ComponentLicenseProvider.KeyCache();
			keyCache.HasNetwork = true;
			keyCache.HasMac = true;
			keyCache.HasDisk = true;
			keyCache.HasCpu = true;
			keyCache.HasBoard = true;
			// Every Has flag is set to true whatever the input, so only Key varies with the
			// caller.
			keyCache.HasKey = true;
			keyCache.Key = strHardwareID;
			bool validates = false;
			bool sameMachine = false;
			bool match = false;
			bool idSet = false;
			bool match2 = false;
			bool match3 = false;
			ComponentLicenseProvider.FmujrfQrfe(0, keyCache, ref validates, ref sameMachine, ref match, ref idSet, ref match2, ref match3);
			bHardwareIDValidates = validates;
			bHardwareIDSet = idSet;
			bSameMachine = sameMachine;
			bMatch = match;
			bMatch2 = match2;
			bMatch3 = match3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HardwareID()
		{
			RuntimeBootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
		}

		internal static bool AlwaysTrue()
		{
			return true;
		}

		internal static bool AlwaysFalse()
		{
			return false;
		}
	}
}
