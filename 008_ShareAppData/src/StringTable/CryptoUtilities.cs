using System.Security.Cryptography;

namespace StringTable
{
    /// <summary>
    /// The licence provider's hash and cipher factory.
    /// </summary>
    internal static class CryptoUtilities
    {
        /// <summary>
        /// MD5, the runtime's digest.
        /// </summary>
        internal static byte[] nQe4YVhgS(byte[] e)
        {
            return MD5.Create().ComputeHash(e);
        }

        /// <summary>
        /// AES, for the 32-byte keys and 16-byte IVs of the floating-licence replies.
        /// </summary>
        internal static SymmetricAlgorithm nmf2VwxLs()
        {
            return Aes.Create();
        }
    }
}
