using System.Security.Cryptography;

namespace Utilities
{
    /// <summary>
    /// The runtime's string and flag tables and its crypto helpers. The tables are resources of
    /// the original build that this source does not hold: a string lookup gives null and a flag
    /// lookup false.
    /// </summary>
    internal static class LicenseCrypto
    {
        internal static string GetString(int e)
        {
            return null;
        }

        internal static string Xkqp1CKB3(int e)
        {
            return null;
        }

        internal static bool CheckFlag(int e)
        {
            return false;
        }

        internal static bool DgXJecUb7(int e)
        {
            return false;
        }

        /// <summary>
        /// MD5: the digest that the signature check's DigestInfo prefix names (16 bytes).
        /// </summary>
        internal static byte[] ComputeHash(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
        }

        /// <summary>
        /// AES, for the 32-byte keys and 16-byte IVs that the decryptors pass.
        /// </summary>
        internal static SymmetricAlgorithm CreateCipher()
        {
            return Aes.Create();
        }
    }
}
