// copy built in 003_IntelliLock (moved here unchanged from LicenseGuard/EvaluationLicenseProvider.4.cs)
using System;
using System.Runtime.CompilerServices;

namespace IntelliLock
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	internal sealed class DialogBoxAttribute : Attribute
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DialogBoxAttribute()
		{
			BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
		}

		internal static bool DialogAlwaysTrue()
		{
			return true;
		}

		internal static bool DialogAlwaysFalse()
		{
			return false;
		}
	}
}
