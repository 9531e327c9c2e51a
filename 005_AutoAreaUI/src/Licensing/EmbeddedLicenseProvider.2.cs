/*
 * Builds two kinds of key strings from the shared state licenseKey, KeyPrefix and GeneratedKey.
 * ComposeKeyFragments works under KeyLock and may first pass a stored key to ApplyStoredKey. It
 * then builds six segments, each made of two formatted bytes from a hash of an identifier or, when
 * that identifier is excluded, from a hash of the key built so far. GenerateLicenseKey encrypts a
 * looked-up string, which is prefixed with KeyPrefix after Initialize when prefixing.
 * EncryptToBase64 does the encryption, and the method then formats sixteen bytes of the Base64
 * text, wraps them and inserts separators.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using AppResources;

namespace Licensing
{
    internal partial class EmbeddedLicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// The flag order differs from the segment order: includeIdA is passed fifth but controls
        /// the first segment. The fallback segments hash the running key, so every excluded segment
        /// depends on all earlier segments, and identical flags and identifiers give an identical
        /// result.
        /// </summary>
        internal static string ComposeKeyFragments(bool includeIdB, bool includeIdC, bool includeIdD, bool includeIdE, bool includeIdA, bool includeIdF, bool checkStoredKey)
        {
            lock (KeyLock)
            {
                // The stored key is applied only when it is non-null and at least 29 characters
                // long; shorter keys are skipped without comment.
                if (checkStoredKey && licenseKey != null && licenseKey.Length >= 29)
                {
                    ApplyStoredKey(licenseKey, includeIdB, includeIdC, includeIdD, includeIdE, includeIdA, includeIdF);
                }

                string key = "";
                byte[] hash;

                if (includeIdA)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdA()));
                    key = hash[3].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[11].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }
                else
                {
                    // Without IdA the key starts from a fixed looked-up string rather than a hash,
                    // and the later fallback segments hash onward from it.
                    key = CryptoFactory.GetString(8758);
                }

                if (includeIdB)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdB()));
                    key += hash[3].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[11].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }
                else
                {
                    // This hashes the accumulated key, so changing the first segment changes this
                    // one too. Each fallback takes a different pair of byte indices, here 6 and 7.
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[7].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }

                if (includeIdC)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdC()));
                    key += hash[3].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[11].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }
                else
                {
                    // Index 15 requires the hash to have at least 16 bytes; a shorter hash would
                    // throw here.
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[15].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[7].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }

                if (includeIdD)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdD()));
                    key += hash[3].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[11].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }
                else
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[14].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }

                if (includeIdE)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdE()));
                    key += hash[3].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[11].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }
                else
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(CryptoFactory.GetString(8750));
                    key = key + hash[9].ToString(CryptoFactory.GetString(8750)) + CryptoFactory.GetString(7096);
                }

                // Unlike the earlier segments, the last one gets no trailing separator.
                if (includeIdF)
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(GetIdF()));
                    key += hash[3].ToString(CryptoFactory.GetString(8750));
                    key += hash[11].ToString(CryptoFactory.GetString(8750));
                }
                else
                {
                    hash = CryptoFactory.ComputeHash(Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(CryptoFactory.GetString(8750));
                    key += hash[8].ToString(CryptoFactory.GetString(8750));
                }

                return key;
            }
        }

        /// <summary>
        /// This encrypts the UTF-16 bytes of text in CBC mode with a 32-byte key buffer and a
        /// 16-byte IV, so the algorithm from CryptoFactory must accept those sizes.
        /// </summary>
        internal static string EncryptToBase64(string text)
        {
            byte[] cipherKey = new byte[32];
            byte[] initVector = new byte[16];

            SymmetricAlgorithm algorithm = CryptoFactory.CreateSymmetricAlgorithm();
            algorithm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = algorithm.CreateEncryptor(cipherKey, initVector);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            byte[] plainBytes = Encoding.Unicode.GetBytes(text);
            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
            // FlushFinalBlock writes the final padded block; without it, ToArray would return
            // incomplete ciphertext.
            cryptoStream.FlushFinalBlock();
            byte[] encrypted = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(encrypted);
        }

        internal static string GenerateLicenseKey(bool usePrefix)
        {
            if (usePrefix)
            {
                // Initialize runs only on the prefix path, before KeyPrefix is read.
                Initialize();
            }

            string key = CryptoFactory.GetString(8788);
            if (usePrefix && KeyPrefix.Length > 0)
            {
                key = KeyPrefix + key;
            }

            key = EncryptToBase64(key);
            // Base64 text is ASCII, so in UTF-16 each character becomes its code byte followed by
            // a zero byte. The 16 bytes read below therefore cover the first 8 Base64 characters,
            // interleaved with zeros, and the loop needs at least that many characters.
            byte[] keyBytes = Encoding.Unicode.GetBytes(key);
            key = "";
            for (int index = 0; index < 16; index++)
            {
                key += keyBytes[index].ToString(CryptoFactory.GetString(8750));
            }

            key = CryptoFactory.GetString(8872) + key + CryptoFactory.GetString(8878);
            // Each Insert offset counts positions in the string already lengthened by the earlier
            // inserts. With a one-character separator, each later separator lands four original
            // characters after the previous one.
            key = key.Insert(9, CryptoFactory.GetString(7096));
            key = key.Insert(14, CryptoFactory.GetString(7096));
            key = key.Insert(19, CryptoFactory.GetString(7096));
            key = key.Insert(24, CryptoFactory.GetString(7096));

            if (usePrefix)
            {
                // Only the prefix path records the key in GeneratedKey; otherwise it is just
                // returned.
                GeneratedKey = key;
            }

            return key;
        }
    }
}
