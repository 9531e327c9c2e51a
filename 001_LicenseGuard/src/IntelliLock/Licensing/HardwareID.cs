// copy built in 003_IntelliLock (moved here unchanged from LicenseGuard/EvaluationLicenseProvider.4.cs)
using System.Runtime.CompilerServices;
using System.Threading;
using LicenseGuard;

namespace IntelliLock.Licensing
{
	internal class HardwareID
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetHardwareID(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6)
		{
			object obj = global::LicenseGuard.EvaluationLicenseProvider.ListLock;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				global::LicenseGuard.EvaluationLicenseProvider.tSVjM3Qepq(false);
				return global::LicenseGuard.EvaluationLicenseProvider.ia9j5D1Ig3(option1, option3, option4, option2, option5, option6);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ValidateHardwareID(string hardwareId, out bool match1, out bool match2, out bool match3, out bool match4, out bool match5, out bool match6)
		{
			EvaluationLicenseProvider.LicenseStatusCode options = new EvaluationLicenseProvider.LicenseStatusCode();
			options.UseFallback = true;
			options.IncludeNetwork = true;
			options.IsVirtualMachine = true;
			options.IncludeDisk = true;
			options.IncludeCpu = true;
			options.UseMachineKey = true;
			options.SourceId = hardwareId;
			bool result1 = false;
			bool result2 = false;
			bool result3 = false;
			bool result4 = false;
			bool result5 = false;
			bool result6 = false;
			EvaluationLicenseProvider.FmujrfQrfe(0, options, ref result1, ref result2, ref result3, ref result4, ref result5, ref result6);
			match1 = result1;
			match2 = result4;
			match3 = result2;
			match4 = result3;
			match5 = result5;
			match6 = result6;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HardwareID()
		{
			BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
		}

		internal static bool HardwareAlwaysTrue()
		{
			return true;
		}

		internal static bool HardwareAlwaysFalse()
		{
			return false;
		}
	}
}
