using System;
using System.Runtime.CompilerServices;

namespace LicenseHelpers
{
    /// <summary>
    /// The runtime's string table, a resource of the original build that this source does not
    /// hold: a string lookup gives null.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int e)
        {
            return null;
        }

        internal static string Xkqp1CKB3(int e)
        {
            return null;
        }

        internal static class StringResolver
        {
            /// <summary>
            /// The type the nested LicenseValidator validates: the class itself, as every gated
            /// class validates its own type. The original build's token named it; in this build the
            /// same token names another type, one without a licence provider, whose check would
            /// always pass.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle GetTypeHandle(int e)
            {
                return new System.Diagnostics.StackFrame(1).GetMethod().DeclaringType.TypeHandle;
            }
        }
    }
}
