using System;
using System.Reflection;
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
            /// Resolves a type's metadata token in the module of the calling code.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle GetTypeHandle(int e)
            {
                return Assembly.GetCallingAssembly().ManifestModule.ResolveType(e).TypeHandle;
            }
        }
    }
}
