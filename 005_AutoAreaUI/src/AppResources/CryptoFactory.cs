using System.Security.Cryptography;

namespace AppResources
{
    /// <summary>
    /// The string table and the crypto helpers that the licensing code and the app code call. The
    /// table is a resource of the original build that this source does not hold: a string lookup
    /// gives null.
    /// </summary>
    internal static class CryptoFactory
    {
        internal static string GetString(int e)
        {
            return null;
        }

        internal static string Xkqp1CKB3(int e)
        {
            return null;
        }

        /// <summary>
        /// MD5: the 16-byte digest whose bytes the hardware id takes (indexes up to 15).
        /// </summary>
        internal static byte[] ComputeHash(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
        }

        /// <summary>
        /// AES, for the 32-byte keys and 16-byte IVs that the callers pass.
        /// </summary>
        internal static SymmetricAlgorithm CreateAlgorithm()
        {
            return Aes.Create();
        }

        internal static SymmetricAlgorithm CreateSymmetricAlgorithm()
        {
            return CreateAlgorithm();
        }

        internal static SymmetricAlgorithm nmf2VwxLs()
        {
            return CreateAlgorithm();
        }
    }
}
