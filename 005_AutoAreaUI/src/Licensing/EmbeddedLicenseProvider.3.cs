/*
 * Converts license records to and from text, and holds product-wide license defaults plus a check
 * of signed data. LicenseData serializes its fields as alternating tags and values, encodes the
 * text as UTF-16, encrypts it in CBC mode with a cipher from
 * AppResources.CryptoFactory.CreateAlgorithm, and outputs Base64; ParseEncryptedLicense reverses
 * those steps. LicenseKeys supplies the tags as static strings loaded once by its static
 * constructor, so both directions see the same values. Encoding and parsing must use the same key
 * and IV. LicenseVerifier sets its defaults in its constructor and splits a length-prefixed buffer
 * into a signature and a payload before verifying them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns a constant true; NoInlining stops the JIT from replacing calls with the
        /// constant, so every call site still makes a real call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }

        /// <summary>
        /// Same pattern as AlwaysTrue, but the result is always false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Returns true through a non-inlined call, the same result as AlwaysTrue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrueGuard()
        {
            return true;
        }

        /// <summary>
        /// Static holder for the field tags and labels; each string is assigned by the static
        /// constructor before any member of this class is first used.
        /// </summary>
        internal class LicenseKeys
        {
            internal static string LicenseKey01;

            internal static string LicenseKey02;

            internal static string LicenseKey03;

            internal static string LicenseKey04;

            internal static string LicenseKey05;

            internal static string LicenseKey06;

            internal static string LicenseKey07;

            internal static string LicenseKey08;

            internal static string LicenseKey09;

            internal static string LicenseKey10;

            internal static string LicenseKey11;

            internal static string LicenseKey12;

            internal static string LicenseKey13;

            /// <summary>
            /// Becomes the LicenseKeyLabel default of every new LicenseVerifier.
            /// </summary>
            internal static string DefaultLabelKey;

            internal static string LicenseKey15;

            internal static string LicenseKey16;

            internal static string LicenseKey17;

            internal static string LicenseKey18;

            internal static string LicenseKey19;

            internal static string LicenseKey20;

            internal static string LicenseKey21;

            internal static string LicenseKey22;

            internal static string LicenseKey23;

            internal static string LicenseKey24;

            internal static string LicenseKey25;

            internal static string LicenseKey26;

            /// <summary>
            /// VersionKey through EmailKey are the twelve tags that EncodeLicense writes and
            /// ParseEncryptedLicense matches; if one changes, licenses encoded earlier lose that
            /// field on parse and it keeps its constructor default.
            /// </summary>
            internal static string VersionKey;

            internal static string RevisionKey;

            internal static string EditionKey;

            internal static string QuantityKey;

            internal static string SerialKey;

            internal static string CreatedKey;

            internal static string ModifiedKey;

            internal static string HolderKey;

            internal static string ExpiryKey;

            internal static string IsActiveKey;

            internal static string CompanyKey;

            internal static string EmailKey;

            internal static string LicenseKey39;

            internal static string LicenseKey40;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseKeys()
            {
            }

            /// <summary>
            /// Runs once, on first access to the class; if any GetString call throws, the type
            /// initializer fails and every later use of LicenseKeys throws
            /// TypeInitializationException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static LicenseKeys()
            {
                LicenseKey01 = AppResources.CryptoFactory.GetString(9992);
                LicenseKey02 = AppResources.CryptoFactory.GetString(10038);
                LicenseKey03 = AppResources.CryptoFactory.GetString(10054);
                LicenseKey04 = AppResources.CryptoFactory.GetString(10104);
                LicenseKey05 = AppResources.CryptoFactory.GetString(10144);
                LicenseKey06 = AppResources.CryptoFactory.GetString(10182);
                LicenseKey07 = AppResources.CryptoFactory.GetString(10214);
                LicenseKey08 = AppResources.CryptoFactory.GetString(10252);
                LicenseKey09 = AppResources.CryptoFactory.GetString(10294);
                LicenseKey10 = AppResources.CryptoFactory.GetString(10336);
                LicenseKey11 = AppResources.CryptoFactory.GetString(10374);
                LicenseKey12 = AppResources.CryptoFactory.GetString(10412);
                LicenseKey13 = AppResources.CryptoFactory.GetString(10458);
                DefaultLabelKey = AppResources.CryptoFactory.GetString(10492);
                LicenseKey15 = AppResources.CryptoFactory.GetString(10554);
                LicenseKey16 = AppResources.CryptoFactory.GetString(10586);
                LicenseKey17 = AppResources.CryptoFactory.GetString(10612);
                LicenseKey18 = AppResources.CryptoFactory.GetString(10642);
                LicenseKey19 = AppResources.CryptoFactory.GetString(10666);
                LicenseKey20 = AppResources.CryptoFactory.GetString(10704);
                LicenseKey21 = AppResources.CryptoFactory.GetString(10736);
                LicenseKey22 = AppResources.CryptoFactory.GetString(10778);
                LicenseKey23 = AppResources.CryptoFactory.GetString(10814);
                LicenseKey24 = AppResources.CryptoFactory.GetString(10852);
                LicenseKey25 = AppResources.CryptoFactory.GetString(10886);
                LicenseKey26 = AppResources.CryptoFactory.GetString(10922);
                VersionKey = AppResources.CryptoFactory.GetString(10950);
                RevisionKey = AppResources.CryptoFactory.GetString(10956);
                EditionKey = AppResources.CryptoFactory.GetString(10962);
                QuantityKey = AppResources.CryptoFactory.GetString(10968);
                SerialKey = AppResources.CryptoFactory.GetString(10974);
                CreatedKey = AppResources.CryptoFactory.GetString(10980);
                ModifiedKey = AppResources.CryptoFactory.GetString(10986);
                HolderKey = AppResources.CryptoFactory.GetString(10992);
                ExpiryKey = AppResources.CryptoFactory.GetString(10998);
                IsActiveKey = AppResources.CryptoFactory.GetString(11004);
                CompanyKey = AppResources.CryptoFactory.GetString(11010);
                EmailKey = AppResources.CryptoFactory.GetString(11016);
                LicenseKey39 = AppResources.CryptoFactory.GetString(11022);
                LicenseKey40 = AppResources.CryptoFactory.GetString(6170);
            }
        }

        /// <summary>
        /// Returns a constant false through a non-inlined call, the same result as AlwaysFalse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalseGuard()
        {
            return false;
        }

        /// <summary>
        /// Typed license record; an instance starts with defaults, and ParseEncryptedLicense
        /// overwrites only the fields whose tags appear in the decrypted text.
        /// </summary>
        internal class LicenseData
        {
            internal DateTime CreatedDate;

            internal DateTime ModifiedDate;

            internal DateTime ExpiryDate;

            internal int Version;

            internal int Revision;

            internal int Edition;

            /// <summary>
            /// Serial is a ulong and goes through ParseULong and the ulong branch of AppendValue,
            /// so values above the Int32 range survive a round trip.
            /// </summary>
            internal ulong Serial;

            internal int Quantity;

            internal string Holder;

            internal bool IsActive;

            internal string Company;

            internal string Email;

            /// <summary>
            /// Working text for EncodeLicense; AppendKey and AppendValue add to it, and after
            /// EncodeLicense returns it holds the Base64 result.
            /// </summary>
            private string serializeBuffer;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseData()
            {
                // Built from year, month and day only, so the time of day is dropped and the value
                // is midnight of the current day.
                CreatedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                ModifiedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                // A fixed early expiry; it stays in place whenever the decrypted text carries no
                // ExpiryKey pair.
                ExpiryDate = new DateTime(1700, 1, 1);
                Edition = 1;
                Holder = "";
                IsActive = true;
                Company = "";
                Email = "";
                serializeBuffer = "";
            }

            /// <summary>
            /// Decodes Base64, decrypts with the given key and IV, reads the bytes as UTF-16 text,
            /// then assigns fields from tag/value pairs; returns false only when a value fails to
            /// parse.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool ParseEncryptedLicense(string encrypted, byte[] key, byte[] iv)
            {
                // Invalid Base64 throws FormatException here, outside the try, so the exception
                // reaches the caller instead of becoming false.
                byte[] inputBuffer = Convert.FromBase64String(encrypted);
                SymmetricAlgorithm symmetricAlgorithm = AppResources.CryptoFactory.CreateAlgorithm();
                // CBC must match EncodeLicense; key and iv must have sizes that the algorithm from
                // CreateAlgorithm accepts, or CreateDecryptor throws.
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(inputBuffer, 0, inputBuffer.Length);
                // FlushFinalBlock processes the last block and strips the padding; a wrong key or
                // corrupt data can throw CryptographicException here, which also propagates to the
                // caller.
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // Encoding.Unicode matches the GetBytes call in EncodeLicense; the parameter is
                // reused to hold the decrypted text.
                encrypted = Encoding.Unicode.GetString(array, 0, array.Length);
                try
                {
                    // After the split, tags sit at even indexes and each value sits at the next
                    // odd index.
                    string[] array2 = encrypted.Split('|');
                    // Runs Length / 2 times, so an unpaired last element is ignored: 25 elements
                    // give 12 pairs, and element 24 is skipped.
                    for (int index = 0; index < array2.Length / 2; index++)
                    {
                        // Tags are compared with ordinal string equality; an unknown tag is
                        // skipped, and when a tag repeats, the last occurrence wins.
                        if (array2[index * 2] == LicenseKeys.VersionKey)
                        {
                            // Non-numeric text makes ParseInt throw, which the catch turns into
                            // false; fields assigned from earlier pairs keep their new values.
                            Version = ParseInt(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.RevisionKey)
                        {
                            Revision = ParseInt(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.EditionKey)
                        {
                            Edition = ParseInt(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.QuantityKey)
                        {
                            Quantity = ParseInt(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.SerialKey)
                        {
                            Serial = ParseULong(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.CreatedKey)
                        {
                            // Dates go through ParseDate, which reads eight fixed-position digits.
                            CreatedDate = ParseDate(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.ModifiedKey)
                        {
                            ModifiedDate = ParseDate(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.ExpiryKey)
                        {
                            ExpiryDate = ParseDate(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.IsActiveKey)
                        {
                            // IsActive becomes true only for an exact match with the true string
                            // used by ParseBool; any other text sets it to false.
                            IsActive = ParseBool(array2[index * 2 + 1]);
                        }
                        else if (array2[index * 2] == LicenseKeys.HolderKey)
                        {
                            // String fields are taken verbatim; a value containing '|' splits into
                            // extra elements and shifts every later tag/value pairing.
                            Holder = array2[index * 2 + 1];
                        }
                        else if (array2[index * 2] == LicenseKeys.CompanyKey)
                        {
                            Company = array2[index * 2 + 1];
                        }
                        else if (array2[index * 2] == LicenseKeys.EmailKey)
                        {
                            Email = array2[index * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // Any exception while reading fields ends the parse with false and leaves the
                    // object partly updated.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Recognizes only the exact string that AppendValue writes for true; everything else,
            /// including the false string and null, gives false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool ParseBool(string value)
            {
                if (value == AppResources.CryptoFactory.GetString(244))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null and throws FormatException or OverflowException
            /// for bad or out-of-range text.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads characters 0–3 as the year, 4–5 as the month and 6–7 as the day, and ignores
            /// anything after them; a string shorter than eight characters throws
            /// ArgumentOutOfRangeException, and an invalid month or day makes the DateTime
            /// constructor throw.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DateTime ParseDate(string value)
            {
                string s = value.Substring(0, 4);
                string s2 = value.Substring(4, 2);
                string s3 = value.Substring(6, 2);
                return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3));
            }

            /// <summary>
            /// Writes all twelve tag/value pairs in a fixed order, encodes them as UTF-16, encrypts
            /// in CBC mode and returns Base64; the parser does not depend on this order.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string EncodeLicense(byte[] key, byte[] iv)
            {
                // Resetting here stops a second call from appending to the text left by the
                // previous call, including its Base64 result.
                serializeBuffer = "";
                AppendKey(LicenseKeys.VersionKey);
                AppendValue(Version);
                AppendKey(LicenseKeys.RevisionKey);
                AppendValue(Revision);
                AppendKey(LicenseKeys.EditionKey);
                AppendValue(Edition);
                AppendKey(LicenseKeys.QuantityKey);
                AppendValue(Quantity);
                AppendKey(LicenseKeys.SerialKey);
                AppendValue(Serial);
                AppendKey(LicenseKeys.CreatedKey);
                AppendValue(CreatedDate);
                AppendKey(LicenseKeys.ModifiedKey);
                AppendValue(ModifiedDate);
                AppendKey(LicenseKeys.ExpiryKey);
                AppendValue(ExpiryDate);
                AppendKey(LicenseKeys.IsActiveKey);
                AppendValue(IsActive);
                AppendKey(LicenseKeys.HolderKey);
                AppendValue(Holder);
                AppendKey(LicenseKeys.CompanyKey);
                AppendValue(Company);
                AppendKey(LicenseKeys.EmailKey);
                AppendValue(Email);
                // Encoding.Unicode gives UTF-16 bytes; ParseEncryptedLicense decodes with the same
                // encoding.
                byte[] bytes = Encoding.Unicode.GetBytes(serializeBuffer);
                SymmetricAlgorithm symmetricAlgorithm = AppResources.CryptoFactory.CreateAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The result is both returned and stored in serializeBuffer.
                serializeBuffer = Convert.ToBase64String(array);
                return serializeBuffer;
            }

            /// <summary>
            /// Adds a separator only when the buffer is not empty, so the text starts with a tag;
            /// with the leading separator in AppendValue, the layout is tag, separator, value,
            /// separator, tag, and so on. The parser reads this back only if the string from
            /// GetString(11030) is the '|' it splits on.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AppendKey(string key)
            {
                if (serializeBuffer.Length > 0)
                {
                    serializeBuffer += AppResources.CryptoFactory.GetString(11030);
                }
                serializeBuffer += key;
            }

            /// <summary>
            /// Chooses a format from the boxed type of value; int, ulong and string use ToString,
            /// DateTime uses fixed-width parts, and bool uses one of two fixed strings.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AppendValue(object value)
            {
                serializeBuffer += AppResources.CryptoFactory.GetString(11030);
                if (value is int)
                {
                    serializeBuffer += value.ToString();
                }
                else if (value is DateTime)
                {
                    // Writes the year, month and day with no separator between them; ParseDate
                    // reads widths of 4, 2 and 2, so the format strings must produce exactly those
                    // widths.
                    serializeBuffer = serializeBuffer + ((DateTime)value).Year.ToString(AppResources.CryptoFactory.GetString(11036)) + ((DateTime)value).Month.ToString(AppResources.CryptoFactory.GetString(11044)) + ((DateTime)value).Day.ToString(AppResources.CryptoFactory.GetString(11044));
                }
                else if (value is ulong)
                {
                    serializeBuffer += value.ToString();
                }
                else if (value is string)
                {
                    serializeBuffer += value.ToString();
                }
                else
                {
                    // Any other type throws, and so does a null value, since null fails every type
                    // test above; a null Holder, Company or Email therefore makes EncodeLicense
                    // throw.
                    if (!(value is bool))
                    {
                        throw new Exception(AppResources.CryptoFactory.GetString(11052));
                    }
                    // The true string here is the one ParseBool accepts, so IsActive survives a
                    // round trip.
                    if ((bool)value)
                    {
                        serializeBuffer += AppResources.CryptoFactory.GetString(244);
                    }
                    else
                    {
                        serializeBuffer += AppResources.CryptoFactory.GetString(250);
                    }
                }
            }
        }

        internal partial class LicenseVerifier
        {
            internal string ProductName;

            internal ArrayList ModuleList;

            internal bool AllowStartup;

            internal bool AllowNetworkCheck;

            internal bool AllowTrialMode;

            internal bool AllowOfflineUse;

            internal bool ShowReminder;

            internal string ServerAddress;

            internal string ProxyAddress;

            internal bool UseProxy;

            internal bool LogEnabled;

            internal bool AllowExport;

            internal bool AllowImport;

            internal bool AllowPrint;

            internal bool ValidateChecksum;

            internal bool AutoRenew;

            internal bool ShowSplash;

            internal bool EnableCache;

            internal string ContactEmail;

            internal bool AllowRemoteCheck;

            internal bool AllowDemo;

            internal bool AllowBackup;

            internal string SupportUrl;

            internal bool IsRegistered;

            internal int TrialDays;

            internal string LicenseKeyLabel;

            internal int MaxActivations;

            internal int GraceDays;

            internal bool AllowCopy;

            internal bool AllowDebug;

            internal int ReminderDays;

            internal bool AllowLanguageSwitch;

            internal DateTime NextCheckDate;

            internal bool AllowAutoUpdate;

            internal int RetryCount;

            internal bool UseSecureChannel;

            internal int RetryDelaySeconds;

            internal bool AllowMultiUser;

            internal int TimeoutSeconds;

            internal bool AllowFloating;

            internal int Edition;

            internal bool AllowRemoteUnlock;

            internal bool AllowLocalOverride;

            internal bool ShowWatermark;

            internal bool AllowReporting;

            internal bool AllowTelemetry;

            internal bool AllowPlugins;

            internal bool AllowScripting;

            internal bool AllowThemes;

            internal bool AllowUpgrades;

            internal bool AllowDowngrades;

            internal bool AllowRoaming;

            internal bool AllowHeadless;

            internal bool AllowSilentMode;

            internal bool AllowLegacyKeys;

            internal bool AllowBetaBuilds;

            internal bool AllowPreview;

            internal bool AllowOemCopy;

            internal string BuyUrl;

            internal string MessageTitle;

            internal string MessageBody;

            internal string ExpiredMessage;

            internal string TrialMessage;

            internal string ActivationPrompt;

            internal string ActivationHelp;

            internal string ErrorMessage;

            internal string SuccessMessage;

            internal string ServerErrorMessage;

            internal string OfflineMessage;

            internal bool AllowHeartbeat;

            internal int HeartbeatDays;

            internal string MachineId;

            internal string CopyrightText;

            /// <summary>
            /// Created empty for each instance; unlike KeyTable, it is not shared between
            /// instances.
            /// </summary>
            internal Hashtable Properties;

            internal static LicenseKeyTable KeyTable;

            /// <summary>
            /// Fields not assigned here keep the language defaults: AllowTrialMode, UseProxy,
            /// IsRegistered and AllowDebug start false, and numeric fields without an assignment
            /// start at 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseVerifier()
            {
                ProductName = "";
                ModuleList = new ArrayList();
                AllowStartup = true;
                AllowNetworkCheck = true;
                ServerAddress = "";
                ProxyAddress = "";
                AllowExport = true;
                ValidateChecksum = true;
                ContactEmail = "";
                AllowRemoteCheck = true;
                SupportUrl = AppResources.CryptoFactory.GetString(11088);
                TrialDays = 28;
                LicenseKeyLabel = LicenseKeys.DefaultLabelKey;
                MaxActivations = 5;
                ReminderDays = 31;
                // Keeps the time of day, unlike the dates in LicenseData, so it falls exactly 24
                // hours after construction.
                NextCheckDate = DateTime.Now.AddDays(1.0);
                RetryCount = 20;
                RetryDelaySeconds = 10;
                TimeoutSeconds = 60;
                Edition = 1;
                AllowLocalOverride = true;
                ShowWatermark = true;
                AllowReporting = true;
                AllowTelemetry = true;
                AllowPlugins = true;
                AllowScripting = true;
                AllowThemes = true;
                AllowUpgrades = true;
                AllowDowngrades = true;
                AllowRoaming = true;
                AllowHeadless = true;
                AllowSilentMode = true;
                AllowBetaBuilds = true;
                AllowPreview = true;
                AllowOemCopy = true;
                BuyUrl = AppResources.CryptoFactory.GetString(11106);
                MessageTitle = AppResources.CryptoFactory.GetString(11418);
                MessageBody = AppResources.CryptoFactory.GetString(11640);
                ExpiredMessage = AppResources.CryptoFactory.GetString(12068);
                TrialMessage = AppResources.CryptoFactory.GetString(12338);
                ActivationPrompt = AppResources.CryptoFactory.GetString(12512);
                ActivationHelp = AppResources.CryptoFactory.GetString(12846);
                ErrorMessage = AppResources.CryptoFactory.GetString(12900);
                SuccessMessage = AppResources.CryptoFactory.GetString(13062);
                ServerErrorMessage = AppResources.CryptoFactory.GetString(13254);
                OfflineMessage = AppResources.CryptoFactory.GetString(13440);
                AllowHeartbeat = true;
                HeartbeatDays = 90;
                MachineId = "";
                CopyrightText = AppResources.CryptoFactory.GetString(13550);
                Properties = new Hashtable();
            }

            /// <summary>
            /// Treats data as a signature plus a payload, checks them with a 2048-bit provider from
            /// CreateRsaProvider, and maps every exception to false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool VerifySignature(byte[] data)
            {
                try
                {
                    MemoryStream input = new MemoryStream(data);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    // ReadInt32 reads the first four bytes as a little-endian signature length,
                    // and that many bytes follow as the signature.
                    byte[] array = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The payload is everything after the prefix and the signature: a 300-byte
                    // buffer with prefix 256 gives 300 − 4 − 256 = 40 payload bytes. array.Length
                    // is the count actually read, so a prefix larger than the buffer yields a
                    // short signature and an empty payload rather than an exception.
                    byte[] array2 = binaryReader.ReadBytes((int)(input.Length - 4L - array.Length));
                    binaryReader.Close();
                    // The result of VerifySignedData on the payload and the signature is returned
                    // unchanged.
                    if (VerifySignedData(CreateRsaProvider(AppResources.CryptoFactory.GetString(7434), 2048), array2, array))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    // Buffers shorter than four bytes, or with a negative prefix that ReadBytes
                    // rejects, end here as false.
                    return false;
                }
            }

            /// <summary>
            /// Reads one length-prefixed field from data at offset and moves offset past it, so
            /// consecutive calls walk through a buffer field by field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static byte[] ReadLengthPrefixed(ref int offset, byte[] data)
            {
                // The length is a single byte, so a field holds 0 to 255 bytes.
                byte[] array = new byte[(int)data[offset]];
                Array.Copy(data, offset + 1, array, 0, array.Length);
                // With offset 3 and data[3] equal to 5, bytes 4–8 are copied and offset becomes 9;
                // a length that runs past the end of data makes Array.Copy throw before offset
                // changes.
                offset = offset + 1 + array.Length;
                return array;
            }
        }
    }
}
