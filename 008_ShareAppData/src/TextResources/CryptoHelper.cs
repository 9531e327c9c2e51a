using System.Security.Cryptography;

namespace TextResources
{
    /// <summary>
    /// The string table and hash that 002's piece of LicenseKeyProvider calls (built here with it).
    /// The table is a resource of the original build that this source does not hold: a string
    /// lookup gives null.
    /// </summary>
    internal static class CryptoHelper
    {
        internal static string GetString(int e)
        {
            return null;
        }

        /// <summary>
        /// MD5, the runtime's digest; the MAC and disk hashes keep its bytes 3 and 11.
        /// </summary>
        internal static byte[] Hash(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
        }
    }
}
