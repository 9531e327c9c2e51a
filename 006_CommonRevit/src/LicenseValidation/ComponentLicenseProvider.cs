/*
 * Builds a machine- or license-bound identifier string and generates a formatted license key.
 * ComposeIdentifier holds a lock on SyncRoot while it joins six segments. Each segment comes
 * either from bytes returned by nQe4YVhgS for a source string, or from bytes derived from the
 * identifier built so far. GenerateLicenseKey encrypts a fixed text, optionally prefixed, with
 * EncryptToBase64 and turns the start of the Base64 result into a grouped key. It can refresh
 * shared state first and store the result in CachedKey.
 */
namespace LicenseValidation
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.IO;
    using global::System.Security.Cryptography;
    using global::System.Text;
    using global::System.Threading;

    internal partial class ComponentLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// 32-byte key passed to CreateEncryptor in EncryptToBase64; every call uses this same
        /// array.
        /// </summary>
        private static readonly byte[] EncryptionKey = new byte[32];

        /// <summary>
        /// 16-byte IV for the CBC encryptor, used on every call alongside EncryptionKey.
        /// </summary>
        private static readonly byte[] EncryptionIv = new byte[16];

        /// <summary>
        /// The parameter order differs from the segment order: segment 2 comes first and segment 1
        /// fifth. The same shuffled order is passed on to P9BjQI2TV1, so callers must match
        /// arguments by name or position with care.
        /// </summary>
        internal static string ComposeIdentifier ( bool includeSegment2 , bool includeSegment3 , bool includeSegment4 , bool includeSegment5 , bool includeSegment1 , bool includeSegment6 , bool applyLicenseKey)
        {
            string identifier ;
            byte[] segment1Hash , segment2Hash , segment2Fallback , segment3Hash , segment3Fallback , segment4Hash , segment4Fallback , segment5Hash , segment5Fallback , segment6Hash , segment6Fallback;
            // lockTaken is set by Monitor.Enter only once the lock is held, so the finally block
            // releases only a lock that was actually taken, even if Enter throws.
            bool lockTaken = false;
            string result;
            object lockObject = default;
            try

            {

            Monitor . Enter( lockObject = SyncRoot , ref lockTaken );
            // The key is handed to P9BjQI2TV1 only when it is requested, present and at least 29
            // characters long; shorter or null keys skip this step silently.
            if ( applyLicenseKey && licenseKey != null && licenseKey.Length >= 29 )
            {
            P9BjQI2TV1(licenseKey, includeSegment2, includeSegment3, includeSegment4, includeSegment5, includeSegment1, includeSegment6);
            }
            identifier = "";
            if ( includeSegment1 )
            {
            // Each included segment reads bytes 3 and 11 of the array returned by nQe4YVhgS.
            // Excluded segments read other indexes up to 15, so the array must hold at least 16
            // bytes or indexing throws.
            segment1Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(OLG8pKaQ9S()));
            identifier = segment1Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment1Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            else
            {
            // When segment 1 is excluded, the identifier starts from a fixed text with no
            // separator appended, unlike the included branch.
            identifier = ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2778);
            }
            if ( includeSegment2 )
            {
            segment2Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(BKW8124bLD()));
            identifier += segment2Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment2Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            else
            {
            // An excluded segment is derived from the identifier built so far. Its value therefore
            // depends on every earlier segment, and changing one segment's flag changes all later
            // fallback segments.
            segment2Fallback = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(identifier));
            identifier += segment2Fallback[ 6 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment2Fallback[ 7 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            if ( includeSegment3 )
            {
            segment3Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(dZu82kbeOP()));
            identifier += segment3Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment3Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            else
            {
            // Each fallback picks its own index pair: 6/7, 15/7, 2/14, 1/9 and 6/8 for segments 2
            // to 6. Two excluded segments with the same prefix still give different text.
            segment3Fallback = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(identifier));
            identifier += segment3Fallback[ 15 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment3Fallback[ 7 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            if ( includeSegment4 )
            {
            segment4Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(qBu8YdMQc9()));
            identifier += segment4Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment4Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            else
            {
            segment4Fallback = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(identifier));
            identifier += segment4Fallback[ 2 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment4Fallback[ 14 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            if ( includeSegment5 )
            {
            segment5Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(I5x8uhDgKv()));
            identifier += segment5Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment5Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            else
            {
            segment5Fallback = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(identifier));
            identifier += segment5Fallback[ 1 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier = ( identifier + segment5Fallback[ 9 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) );
            }
            // Segment 6 is the last one, so neither of its branches appends the separator text
            // that follows segments 1 to 5.
            if ( includeSegment6 )
            {
            segment6Hash = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(k1J8XO0FRF()));
            identifier += segment6Hash[ 3 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            identifier += ( segment6Hash[ 11 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) );
            }
            else
            {
            segment6Fallback = ResourceHelpers.LocalizedTexts.nQe4YVhgS(Encoding.Unicode.GetBytes(identifier));
            identifier += ( segment6Fallback[ 6 ].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) );
            identifier += ( segment6Fallback[ 8].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770)) );
            }
            // result is assigned inside the try, and the return happens only after the finally has
            // released the lock.
            result = identifier;
            }
            finally
            {
            if ( lockTaken) { Monitor . Exit( lockObject);}
            }
            return result;
        }

        internal static string EncryptToBase64 (string text )
        {
            byte[] key = EncryptionKey;
            byte[] iv = EncryptionIv;
            // The algorithm instance comes from nmf2VwxLs; only its mode is set here, and the key
            // and IV sizes must suit that algorithm.
            SymmetricAlgorithm algorithm = ResourceHelpers.LocalizedTexts.nmf2VwxLs();
            algorithm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = algorithm.CreateEncryptor( key , iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream( memoryStream , encryptor , CryptoStreamMode.Write);
            // The text is encoded as UTF-16 little-endian before encryption, so the decrypting
            // side must use the same encoding.
            byte[] plainBytes = Encoding.Unicode.GetBytes( text);
            cryptoStream.Write( plainBytes , 0 , plainBytes.Length);
            // FlushFinalBlock writes the last padded block. ToArray is called after it so the
            // ciphertext is complete.
            cryptoStream.FlushFinalBlock();
            byte[] encryptedBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(encryptedBytes);
        }

        internal static string GenerateLicenseKey ( bool useStoredState )
        {
            if ( useStoredState)
            {
                // tu4jfHthU9 runs before KeyPrefix is read, so stored state is refreshed before it
                // is used.
                tu4jfHthU9();
            }
            string key = ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2808);
            if ( useStoredState && KeyPrefix.Length > 0 )
            {
            key = KeyPrefix + key;
            }
            key = EncryptToBase64( key);
            // Base64 characters are ASCII, so in UTF-16 each odd-index byte is zero. The 16 bytes
            // read below therefore come from the first 8 Base64 characters. Fewer than 8
            // characters would make the loop throw.
            byte[] keyBytes = Encoding.Unicode.GetBytes(key);
            key = "";
            for (int i = 0;i < 16;i++ )
            {
                key += keyBytes[ i].ToString(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2770));
            }
            key = ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2892) + key + ResourceHelpers.LocalizedTexts.Xkqp1CKB3(2898);
            // The inserts run in ascending order, so each position counts characters already added
            // by earlier separators as well as the wrapping texts from the line above.
            key = key.Insert(9, ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116));
            key = key.Insert(14, ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116));
            key = key.Insert(19, ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116));
            key = key.Insert(24, ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116));
            // The key is cached only when stored state was used. Otherwise the result is returned
            // and shared state is left unchanged.
            if ( useStoredState)
            {
                CachedKey = key;
            }
            return key;
        }

    }
}
