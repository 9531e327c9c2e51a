using System.Security.Cryptography;

namespace ResourceLoader
{
	/// <summary>
	/// The licensing code's string table and crypto helpers. The string table is a resource of the
	/// original build that this source does not hold: a lookup gives null.
	/// </summary>
	internal static class ResourceBootstrap
	{
		internal static string DecodeResourceString(int e)
		{
			return null;
		}

		/// <summary>
		/// MD5, the digest the runtime's licence signatures and serial files use (16 bytes).
		/// </summary>
		internal static byte[] ComputeHash2(byte[] e)
		{
			return MD5.Create().ComputeHash(e);
		}

		/// <summary>
		/// AES, for the 32-byte keys and 16-byte IVs that the decryptors pass.
		/// </summary>
		internal static SymmetricAlgorithm CreateSymmetricAlgorithm()
		{
			return Aes.Create();
		}
	}
}
