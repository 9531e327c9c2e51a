/*
 * Derives machine-bound licence strings from hardware and system identifiers.
 * BuildLicenseSignature hashes each selected identifier and joins two formatted bytes from each
 * hash into six separated sections. CreateLicenseKey encrypts a fixed string, optionally with
 * KeyPrefix in front, through EncryptToBase64 and reshapes the start of the result into a grouped
 * key. Shared state such as StoredKey, KeyPrefix and CachedKey lives on the partial class, and
 * SyncRoot serialises signature building.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    internal partial class LicenseKeyProvider: LicenseProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildLicenseSignature(bool includeId1, bool includeId2, bool includeId3, bool includeId4, bool includeId5, bool includeId6, bool checkStoredKey
        )
        {
            // The lock keeps the stored-key check and the signature build together as one step
            // against other callers that lock on SyncRoot.
            lock (SyncRoot) {
                // ValidateStoredKey is reached only when a check is asked for and StoredKey holds
                // at least 29 characters, so a null or short stored key is skipped without error.
                if (checkStoredKey && StoredKey != null && StoredKey.Length >= 29) {
                    ValidateStoredKey(StoredKey, includeId1, includeId2, includeId3, includeId4, includeId5, includeId6);
                }
                // Sections are appended in the fixed order id5, id1, id2, id3, id4, id6, so the
                // same flags and the same machine always give the same string.
                string signature = "";
                // The six ids are read by the getters of 002's piece: 1 mainboard, 2 CPU, 3 MAC,
                // 4 disk, 5 OS, 6 BIOS.
                if (includeId5) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(GetSystemSerial()));
                    // Every section takes two bytes from a hash, and the highest index used is 15,
                    // so ComputeHash must return at least 16 bytes.
                    signature = hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                } else {
                    // Without the fifth id, the signature starts from a constant string rather
                    // than a hash, and later excluded sections hash that text.
                    signature = CryptoUtilities.GetString(5478);
                }
                if (includeId1) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(GetBaseBoardId()));
                    signature += hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                } else {
                    // An excluded id is replaced by a hash of the signature built so far, using
                    // other byte positions, so the section still depends on every earlier choice.
                    // With all ids excluded, each section follows from the constant start.
                    byte[] hash = CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(signature));
                    signature += hash[6].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[7].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                }
                if (includeId2) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(GetProcessorId()));
                    signature += hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                } else {
                    byte[] hash = CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(signature));
                    signature += hash[15].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[7].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                }
                if (includeId3) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(GetPrimaryMacAddress()));
                    signature += hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                } else {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(signature));
                    signature += hash[2].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[14].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                }
                if (includeId4) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(CollectDiskSerials()));
                    signature += hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                } else {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(signature));
                    signature += hash[1].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[9].ToString(CryptoUtilities.GetString(5470))
                          + CryptoUtilities.GetString(3804);
                }
                // The last section gets no trailing separator, so the result has five separators
                // between six sections.
                if (includeId6) {
                    byte[] hash = CryptoUtilities.ComputeHash(
                                    System.Text.Encoding.Unicode.GetBytes(GetBiosId()));
                    signature += hash[3].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[11].ToString(CryptoUtilities.GetString(5470));
                } else {
                    byte[] hash = CryptoUtilities.ComputeHash(System.Text.Encoding.Unicode.GetBytes(signature));
                    signature += hash[6].ToString(CryptoUtilities.GetString(5470));
                    signature += hash[8].ToString(CryptoUtilities.GetString(5470));
                }
                return signature;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string EncryptToBase64(string text)
        {
            // The ASCII bytes of this 32-character string give a 32-byte key, and the IV is 16
            // bytes; both must match the algorithm's key and block sizes, or CreateEncryptor
            // throws.
            byte[] key = System.Text.Encoding.ASCII.GetBytes("REPLACE_WITH_32_BYTE_LICENSE_KEY");
            byte[] iv = new byte[] { 220, 83, 64, 196, 141, 243, 219, 78, 198, 160, 243, 81, 225, 98, 10, 27 };
            var algorithm = CryptoUtilities.CreateAlgorithm();
            algorithm.Mode = CipherMode.CBC;
            var encryptor = algorithm.CreateEncryptor(key, iv);
            var buffer = new MemoryStream();
            var cryptoStream = new CryptoStream(buffer, encryptor, CryptoStreamMode.Write);
            // The text is encoded as UTF-16 here, so any decryption must decode with the same
            // encoding.
            byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(text);
            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
            // FlushFinalBlock writes the last padded block into the buffer, and only after it does
            // ToArray hold the complete ciphertext.
            cryptoStream.FlushFinalBlock();
            byte[] cipherBytes = buffer.ToArray();
            buffer.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(cipherBytes);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string CreateLicenseKey(bool usePrefix)
        {
            if (usePrefix) {
                // The prefix is refreshed only on this path, and the same flag decides whether the
                // result is cached, so calls with false leave CachedKey unchanged.
                RefreshKeyPrefix();
            }
            string key = CryptoUtilities.GetString(5508);
            if (usePrefix && KeyPrefix.Length > 0) {
                key = KeyPrefix + key;
            }
            key = EncryptToBase64(key);
            // UTF-16 stores each ASCII Base64 character as two bytes with a zero high byte, so the
            // 16 bytes read below cover the first eight characters of the encrypted text.
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
            key = "";
            for (int i = 0; i < 16; i++) {
                key += keyBytes[i].ToString(CryptoUtilities.GetString(5470));
            }
            key = CryptoUtilities.GetString(5592) + key + CryptoUtilities.GetString(5598);
            // Each insert index is counted in the string left by the previous insert, so these
            // four calls must run in this order, and the string must be long enough for the last
            // index.
            key = key.Insert(9, CryptoUtilities.GetString(3804));
            key = key.Insert(14, CryptoUtilities.GetString(3804));
            key = key.Insert(19, CryptoUtilities.GetString(3804));
            key = key.Insert(24, CryptoUtilities.GetString(3804));
            if (usePrefix) {
                CachedKey = key;
            }
            return key;
        }
    }
}
