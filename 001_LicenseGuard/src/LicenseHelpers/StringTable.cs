using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace LicenseHelpers
{
    /// <summary>
    /// The runtime's string and flag tables and its digest. The tables are resources of the
    /// original build that this source does not hold: a string lookup gives null and a flag
    /// lookup false.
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

        internal static bool GetFlag(int e)
        {
            return false;
        }

        /// <summary>
        /// MD5 of the licence bytes, the digest the runtime's signature check uses.
        /// </summary>
        internal static byte[] EncodeBytes(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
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
