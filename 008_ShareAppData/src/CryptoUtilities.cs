using System.Security.Cryptography;

/// <summary>
/// The string table and crypto helpers that ShareAppData's licensing and app code call. The table
/// is a resource of the original build that this source does not hold: a string lookup gives null.
/// </summary>
internal static class CryptoUtilities
{
    internal static string Xkqp1CKB3(int e)
    {
        return null;
    }

    internal static string DecryptString(int e)
    {
        return null;
    }

    internal static string GetString(int e)
    {
        return null;
    }

    /// <summary>
    /// MD5, the runtime's digest: the hardware-id slots read up to byte 15 of it.
    /// </summary>
    internal static byte[] ComputeHash(byte[] e)
    {
        return MD5.Create().ComputeHash(e);
    }

    /// <summary>
    /// AES, for the 32-byte key and 16-byte IV that EncryptToBase64 passes.
    /// </summary>
    internal static SymmetricAlgorithm CreateAlgorithm()
    {
        return Aes.Create();
    }
}
