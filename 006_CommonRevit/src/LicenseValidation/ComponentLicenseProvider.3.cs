/*
 * Checks a license blob against an RSA key embedded in the assembly. The first call reads a
 * manifest resource, decrypts it with a CBC-mode symmetric cipher and parses it into CachedKey as
 * length-prefixed parts, and later calls reuse that key. The blob is then split into a
 * length-prefixed block and the bytes that follow it, and both are handed to VerifySignature with
 * the cached key.
 */
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace LicenseValidation
{
    [DesignTimeVisible(false)]
    internal partial class ComponentLicenseProvider : LicenseProvider
    {
        internal partial class KeyCache
        {
            /// <summary>
            /// Returns true only when VerifySignature accepts the blob. Any exception while parsing
            /// or verifying yields false.
            /// </summary>
            internal static bool ValidateLicense(byte[] e)
            {
                // Errors while loading the key are swallowed, so validation continues with
                // whatever CachedKey holds.
                try
                {
                    if (CachedKey == null)
                    {
                        BinaryReader binaryReader = new BinaryReader(typeof(KeyCache).Assembly.GetManifestResourceStream(ResourceHelpers.LocalizedTexts.GetString(7598)));
                        binaryReader.BaseStream.Position = 0L;
                        byte[] array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                        byte[] key = new byte[32];
                        byte[] iv = new byte[16];
                        SymmetricAlgorithm symmetricAlgorithm = ResourceHelpers.LocalizedTexts.CreateSymmetricAlgorithm();
                        symmetricAlgorithm.Mode = CipherMode.CBC;
                        ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                        MemoryStream memoryStream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                        cryptoStream.Write(array, 0, array.Length);
                        // FlushFinalBlock makes the decryptor process the last padded block before
                        // ToArray. Without it, the final block's bytes would be missing from
                        // array2.
                        cryptoStream.FlushFinalBlock();
                        byte[] array2 = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        binaryReader.Close();
                        CachedKey = new RsaKeyParts(1024);
                        int off = 0;
                        // ReadLengthPrefixed advances off through the decrypted bytes, so the parts
                        // must be read in exactly this order.
                        CachedKey.Modulus = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                        CachedKey.Exponent = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                        // The private parts are read only when at least two bytes remain after the
                        // exponent. For a 100-byte buffer, off 98 reads them and off 99 does not.
                        if (off < array2.Length - 1)
                        {
                            CachedKey.P = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                            CachedKey.Q = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                            CachedKey.DP = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                            CachedKey.DQ = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                            CachedKey.InverseQ = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                            CachedKey.D = new RsaNumber(ReadLengthPrefixed(ref off, array2));
                        }
                    }
                }
                catch
                {
                }
                // A null blob is rejected only after the key-load attempt.
                if (e == null)
                {
                    return false;
                }
                try
                {
                    MemoryStream memoryStream2 = new MemoryStream(e);
                    BinaryReader binaryReader2 = new BinaryReader(memoryStream2);
                    memoryStream2.Position = 0L;
                    // The blob starts with a little-endian Int32 length n, followed by n bytes.
                    // For a 200-byte blob with n = 128, array3 gets 128 bytes and key2 gets 200 -
                    // 4 - 128 = 68.
                    byte[] array3 = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                    byte[] key2 = binaryReader2.ReadBytes((int)(memoryStream2.Length - 4 - array3.Length));
                    binaryReader2.Close();
                    if (VerifySignature(CachedKey, key2, array3))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
