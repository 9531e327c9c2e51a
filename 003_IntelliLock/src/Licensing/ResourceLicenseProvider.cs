/*
 * Verifies a license byte array against a key table that is built once from an embedded resource
 * and kept in the shared static KeyTable. On the first call, the resource is read whole and
 * decrypted with a symmetric cipher in CBC mode. The plaintext is then cut into consecutive blocks
 * that fill the table's fields. The license bytes are split at an Int32 length prefix, and
 * KeyTable.VerifySignature gives the answer.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Utilities;

namespace Licensing
{
    partial class ResourceLicenseProvider : LicenseProvider
    {
        internal partial class LicenseValidator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ValidateLicense(byte[] e)
            {
                try
                {
                    // Because KeyTable is static, later calls skip the resource read and
                    // decryption and reuse the table.
                    if (KeyTable == null)
                    {
                        BinaryReader o = new BinaryReader(Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554458)).Assembly.GetManifestResourceStream(LicenseCrypto.GetString(7958)));
                        o.BaseStream.Position = 0;
                        byte[] s = o.ReadBytes((int)o.BaseStream.Length);

                        byte[] x = new byte[32];

                        byte[] am = new byte[16];

                        SymmetricAlgorithm an = LicenseCrypto.CreateCipher();
                        an.Mode = CipherMode.CBC;
                        ICryptoTransform ao = an.CreateDecryptor(x, am);
                        MemoryStream ap = new MemoryStream();
                        CryptoStream aq = new CryptoStream(ap, ao, CryptoStreamMode.Write);
                        aq.Write(s, 0, s.Length);
                        // FlushFinalBlock makes the decryptor process the last block and strip its
                        // padding before ToArray copies the plaintext.
                        aq.FlushFinalBlock();
                        byte[] ar = ap.ToArray();
                        ap.Close(); aq.Close(); o.Close();
                        KeyTable = new LicenseKeyTable(1024);

                        // @as is one running offset shared by every ReadBlock call, so the fields
                        // must be read in the same order the blocks were written.
                        int @as = 0;
                        KeyTable.Modulus = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                        KeyTable.Exponent = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                        // The six further blocks are read only when at least two bytes remain
                        // after the first two blocks.
                        if (@as < ar.Length - 1)
                        {
                            KeyTable.PrimeP = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                            KeyTable.PrimeQ = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                            KeyTable.ExponentP = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                            KeyTable.ExponentQ = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                            KeyTable.Coefficient = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                            KeyTable.PrivateExponent = new KeyBlockReader(ResourceLicenseProvider.ReadBlock(ref @as, ar));
                        }
                    }
                }
                catch
                { }
                try
                {
                    if (e == null) return false;
                    MemoryStream at = new MemoryStream(e);
                    BinaryReader au = new BinaryReader(at);
                    at.Position = 0;
                    // With the prefix n = 64 in a 100-byte array, av gets the 64 bytes after the
                    // prefix and aw gets the remaining 100 - 4 - 64 = 32 bytes.
                    byte[] av = au.ReadBytes(au.ReadInt32()),
                          aw = au.ReadBytes((int)(at.Length - 4 - av.Length));
                    au.Close();
                    if (KeyTable.VerifySignature(aw, av)) return true; else return false;
                }
                catch
                { }
                // This is reached when splitting or verifying the license threw an exception.
                return false;
            }
        }
    }
}
