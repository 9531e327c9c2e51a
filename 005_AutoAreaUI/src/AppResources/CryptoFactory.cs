using System.IO;
using System.Security.Cryptography;

namespace AppResources
{
    /// <summary>
    /// The string and flag tables and the crypto helpers that the licensing code and the app code
    /// call. The tables are resources of the original build that this source does not hold: a
    /// string lookup gives null and a flag lookup false.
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

        internal static bool IsFlagSet(int e)
        {
            return false;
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

        /// <summary>
        /// Encrypts with that cipher in CBC mode under the zero key and IV that the provider's own
        /// EncryptToBase64 uses: the original build's key is not in this source.
        /// </summary>
        internal static byte[] Encrypt(byte[] e)
        {
            SymmetricAlgorithm algorithm = CreateAlgorithm();
            algorithm.Mode = CipherMode.CBC;
            MemoryStream output = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(output, algorithm.CreateEncryptor(new byte[32], new byte[16]), CryptoStreamMode.Write);
            cryptoStream.Write(e, 0, e.Length);
            cryptoStream.FlushFinalBlock();
            return output.ToArray();
        }
    }
}
