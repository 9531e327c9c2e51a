/*
 * Attribute for a class or struct, allowed once and not inherited; its constructor makes a shared
 * bootstrap call before any other work.
 */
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
