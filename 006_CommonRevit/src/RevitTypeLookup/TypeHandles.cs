using System;
using System.Runtime.CompilerServices;

namespace RevitTypeLookup
{
    internal static class TypeHandles
    {
        /// <summary>
        /// The type the nested LicenseValidator validates: the class itself, as every gated class
        /// validates its own type. The original build's token named it; in this build the same token
        /// names another type, one without a licence provider, whose check would always pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int e)
        {
            return new System.Diagnostics.StackFrame(1).GetMethod().DeclaringType.TypeHandle;
        }
    }
}
