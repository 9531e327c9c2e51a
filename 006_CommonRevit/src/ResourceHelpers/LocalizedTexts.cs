using System.Security.Cryptography;

namespace ResourceHelpers
{
    /// <summary>
    /// CommonRevit's string table and crypto helpers. The table is a resource of the original
    /// build that this source does not hold: a lookup gives null.
    /// </summary>
    internal static class LocalizedTexts
    {
        internal static string Xkqp1CKB3(int e)
        {
            return null;
        }

        internal static string GetString(int e)
        {
            return null;
        }

        /// <summary>
        /// MD5: 16 bytes, as the hardware identifier reads bytes up to index 15.
        /// </summary>
        internal static byte[] nQe4YVhgS(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
        }

        /// <summary>
        /// AES, for the 32-byte keys and 16-byte IVs that the callers pass; the three names are
        /// the same factory.
        /// </summary>
        internal static SymmetricAlgorithm nmf2VwxLs()
        {
            return Aes.Create();
        }

        internal static SymmetricAlgorithm CreateCipher()
        {
            return Aes.Create();
        }

        internal static SymmetricAlgorithm CreateSymmetricAlgorithm()
        {
            return Aes.Create();
        }
    }
}
