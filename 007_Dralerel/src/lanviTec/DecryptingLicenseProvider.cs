/*
 * Holds a license provider's helpers and a small license record that converts to and from
 * encrypted text. Most static methods are thin wrappers that cast their object arguments and
 * forward to one setter, timer release, process lookup, date comparison or cryptography call, so a
 * wrong argument type throws InvalidCastException. LicenseEdition fills its key-name fields from
 * the shared string store in its static constructor. LicenseData2 reads those names on both paths:
 * DecryptAndParse turns Base64 Rijndael CBC ciphertext into UTF-16 text and splits it into
 * key/value pairs, and EncryptAndSerialize writes the same ten keys back out and encrypts them
 * with the same mode. LicenseSettings is a plain bag of fields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using dt = System.DateTime;

namespace lanviTec
{
    partial class DecryptingLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// These setter wrappers unbox their first argument as LicenseObjects.LicenseData and pass
        /// the second straight to one member, so a null first argument throws
        /// NullReferenceException and a non-string text argument throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHostText(object e, object n) { ((LicenseObjects.LicenseData)e).SetHost((string)n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHardwareId(object e, object n) { ((LicenseObjects.LicenseData)e).HardwareID = (string)n; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagOne(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag1(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagTwo(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag2(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagThree(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag3(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagFour(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag4(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagFive(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag5(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagSix(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag6(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagSeven(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag7(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRetryCount2(object e, int n) { ((LicenseObjects.LicenseData)e).SetRetryCount(n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFlagEight(object e, bool n) { ((LicenseObjects.LicenseData)e).SetFlag8(n); }
        /// <summary>
        /// Each RunProcessStep wrapper casts to a different class before calling ReleaseTimer, so
        /// the object passed must match that exact class (or derive from it), or the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunProcessStepZero(object e) { ((ProcessStepZero)e).ReleaseTimer(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunProcessStepOne(object e) { ((AssemblyLicenseWatcher)e).ReleaseTimer(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunProcessStepTwo(object e) { ((ProcessStepTwo)e).ReleaseTimer(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunProcessStepThree(object e) { ((DailyUsageTimer)e).ReleaseTimer(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object e) { return ((System.Diagnostics.Process)e).ProcessName; }
        /// <summary>
        /// GetProcessesByName returns an array, empty when no process has that name, boxed here as
        /// object, so callers must cast it back to Process[].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindProcessesByName(object e) { return System.Diagnostics.Process.GetProcessesByName((string)e); }
        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, because its positive counterpart
        /// does not fit in an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AbsoluteValue(int e) { return Math.Abs(e); }
        /// <summary>
        /// DateTime.Compare compares ticks only and ignores Kind, returning a negative number, zero
        /// or a positive number when the first date is earlier, equal or later.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareDates(dt e, dt n) { return dt.Compare(e, n); }
        /// <summary>
        /// Equal dates count as not before, so two identical DateTime values return true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotBefore(dt e, dt n) { return e >= n; }
        /// <summary>
        /// These constant helpers have no NoInlining attribute, unlike the wrappers around them,
        /// and always return the value their name shows.
        /// </summary>
        internal static bool FlagAlwaysTrue() { return true; }
        internal static bool FlagAlwaysFalse() { return false; }
        /// <summary>
        /// The cryptography wrappers match the encryption steps of EncryptAndSerialize one for one:
        /// set the mode, create an encryptor from key and IV, encode the text, write it, flush the
        /// final block, copy out the bytes, close the streams and convert to Base64.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCipherMode2(object e, CipherMode n) { ((SymmetricAlgorithm)e).Mode = n; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateEncryptor2(object e, object n, object o) { return ((SymmetricAlgorithm)e).CreateEncryptor((byte[])n, (byte[])o); }
        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, so text of characters in the basic plane takes
        /// two bytes each; a three-character string becomes six bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding() { return Encoding.Unicode; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEncodedBytes(object e, object n) { return ((Encoding)e).GetBytes((string)n); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStreamBytes(object e, object n, int o, int p) { ((Stream)e).Write((byte[])n, o, p); }
        /// <summary>
        /// FlushFinalBlock pads and writes the last block; without it the last partial block never
        /// reaches the underlying stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FlushCryptoStream(object e) { ((CryptoStream)e).FlushFinalBlock(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToByteArray(object e) { return ((MemoryStream)e).ToArray(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object e) { ((Stream)e).Close(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBase64Text(object e) { return Convert.ToBase64String((byte[])e); }
        internal static bool FlagAlwaysTrueAlt() { return true; }
        internal static bool FlagAlwaysFalseAlt() { return false; }
        internal static bool FlagAlwaysTrueB() { return true; }
        internal static bool FlagAlwaysFalseB() { return false; }
        /// <summary>
        /// Holds key names that LicenseData2 writes and compares against, so the parse and
        /// serialize paths agree only while both read these same fields.
        /// </summary>
        internal class LicenseEdition
        {
            internal static string ProductKeyName;
            internal static string SecretKeyName;
            internal static string ServerKeyName;
            internal static string HashKeyName;
            internal static string SaltKeyName;
            internal static string IvKeyName;
            internal static string SessionKeyName;
            internal static string TokenKeyName;
            internal static string ChecksumKeyName;
            internal static string MachineKeyName;
            internal static string ComputerKeyName;
            internal static string OwnerKeyName;
            internal static string CompanyKeyName;
            internal static string ProductIdKeyName;
            internal static string EditionKeyName;
            internal static string FeatureKeyName;
            internal static string PeriodKeyName;
            internal static string ExpiryKeyName;
            internal static string TrialKeyName;
            internal static string CountKeyName;
            internal static string SeatKeyName;
            internal static string GraceKeyName;
            internal static string RenewKeyName;
            internal static string SupportKeyName;
            internal static string UpdateKeyName;
            internal static string VersionKey;
            internal static string MajorVersionKey;
            internal static string MinorVersionKey;
            internal static string RevisionKey;
            internal static string SerialNumberKey;
            internal static string StartDateKey;
            internal static string EndDateKey;
            internal static string LicenseNameKey;
            internal static string IssueDateKey;
            internal static string IsActiveKey;
            internal static string RegionKeyName;
            internal static string ModuleKeyName;

            /// <summary>
            /// Every field is static, so an instance adds nothing beyond running the bootstrap
            /// call.
            /// </summary>
            public LicenseEdition()
            {
                Bootstrap.Bootstrapper.Initialize();
            }

            /// <summary>
            /// The runtime runs this once, before the first access to any static field, and the
            /// bootstrap call is placed ahead of all store lookups.
            /// </summary>
            static LicenseEdition()
            {
                Bootstrap.Bootstrapper.Initialize();
                ProductKeyName = PayloadCodec.StringStore.GetString(4600);
                SecretKeyName = PayloadCodec.StringStore.GetString(4646);
                ServerKeyName = PayloadCodec.StringStore.GetString(4662);
                HashKeyName = PayloadCodec.StringStore.GetString(4712);
                SaltKeyName = PayloadCodec.StringStore.GetString(4752);
                IvKeyName = PayloadCodec.StringStore.GetString(4784);
                SessionKeyName = PayloadCodec.StringStore.GetString(4822);
                TokenKeyName = PayloadCodec.StringStore.GetString(4864);
                ChecksumKeyName = PayloadCodec.StringStore.GetString(4906);
                MachineKeyName = PayloadCodec.StringStore.GetString(4944);
                ComputerKeyName = PayloadCodec.StringStore.GetString(4982);
                OwnerKeyName = PayloadCodec.StringStore.GetString(5028);
                CompanyKeyName = PayloadCodec.StringStore.GetString(5062);
                ProductIdKeyName = PayloadCodec.StringStore.GetString(5124);
                EditionKeyName = PayloadCodec.StringStore.GetString(5156);
                FeatureKeyName = PayloadCodec.StringStore.GetString(5182);
                PeriodKeyName = PayloadCodec.StringStore.GetString(5212);
                ExpiryKeyName = PayloadCodec.StringStore.GetString(5236);
                TrialKeyName = PayloadCodec.StringStore.GetString(5274);
                CountKeyName = PayloadCodec.StringStore.GetString(5306);
                SeatKeyName = PayloadCodec.StringStore.GetString(5348);
                GraceKeyName = PayloadCodec.StringStore.GetString(5384);
                RenewKeyName = PayloadCodec.StringStore.GetString(5422);
                SupportKeyName = PayloadCodec.StringStore.GetString(5456);
                UpdateKeyName = PayloadCodec.StringStore.GetString(5492);
                // These ten names are the keys LicenseData2 reads and writes; DecryptAndParse
                // matches them with ordinal string equality, so changing any of them makes
                // previously encrypted text parse with that field left at its default.
                VersionKey = PayloadCodec.StringStore.GetString(5520);
                MajorVersionKey = PayloadCodec.StringStore.GetString(5526);
                MinorVersionKey = PayloadCodec.StringStore.GetString(5532);
                RevisionKey = PayloadCodec.StringStore.GetString(5538);
                SerialNumberKey = PayloadCodec.StringStore.GetString(5544);
                StartDateKey = PayloadCodec.StringStore.GetString(5550);
                EndDateKey = PayloadCodec.StringStore.GetString(5556);
                LicenseNameKey = PayloadCodec.StringStore.GetString(5562);
                IssueDateKey = PayloadCodec.StringStore.GetString(5568);
                IsActiveKey = PayloadCodec.StringStore.GetString(5574);
                RegionKeyName = PayloadCodec.StringStore.GetString(5580);
                ModuleKeyName = PayloadCodec.StringStore.GetString(5588);
            }
        }

        /// <summary>
        /// Carries the license values that round-trip through encrypted text; fields missing from
        /// parsed input keep the values set by the constructor.
        /// </summary>
        internal class LicenseData2
        {
            internal DateTime StartDate;
            internal DateTime EndDate;
            internal DateTime IssueDate;
            internal int Version;
            internal int MajorVersion;
            internal int MinorVersion;
            internal ulong SerialNumber;
            internal int Revision;
            internal string LicenseName;
            internal bool IsActive;
            /// <summary>
            /// Working buffer for EncryptAndSerialize; it is reset at the start of each call and
            /// afterwards holds the Base64 result rather than the plain text.
            /// </summary>
            string serializedText;

            public LicenseData2()
            {
                Bootstrap.Bootstrapper.Initialize();
                // Building from Year, Month and Day drops the time of day, so both dates start at
                // midnight of the current local date.
                StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                IssueDate = new DateTime(1700, 1, 1);
                MinorVersion = 1;
                LicenseName = "";
                IsActive = true;
                serializedText = "";
            }

            /// <summary>
            /// Takes Base64 ciphertext, a key and an IV; only the splitting and parsing sit inside
            /// the try, so bad Base64 (FormatException) or a wrong key or IV that breaks padding
            /// (CryptographicException) throws to the caller instead of returning false.
            /// </summary>
            internal bool DecryptAndParse(string e, byte[] n, byte[] o)
            {
                byte[] p = Convert.FromBase64String(e);
                RijndaelManaged q = new RijndaelManaged();
                // RijndaelManaged defaults to a 128-bit block and PKCS7 padding, so the IV must be
                // 16 bytes and the key 16, 24 or 32 bytes, or CreateDecryptor throws.
                q.Mode = CipherMode.CBC;
                ICryptoTransform r = q.CreateDecryptor(n, o);
                MemoryStream s = new MemoryStream();
                CryptoStream t = new CryptoStream(s, r, CryptoStreamMode.Write);
                t.Write(p, 0, p.Length);
                // On decryption FlushFinalBlock checks and strips the padding from the last block,
                // so the array read next holds only the plain text bytes.
                t.FlushFinalBlock();
                byte[] u = s.ToArray();
                s.Close();
                t.Close();
                // Decoding as UTF-16 matches the encoding EncryptAndSerialize uses; text encrypted
                // with another encoding would decode to different characters and no key would
                // match.
                e = Encoding.Unicode.GetString(u, 0, u.Length);
                string[] v;
                int w;
                try
                {
                    // Parts pair up as key then value: "k1|7|k2|9" gives four parts, so w runs 0
                    // and 1. With five parts v.Length / 2 is 2 and the last part is ignored.
                    // Unknown keys are skipped, a repeated key lets the later value win, and if
                    // one value fails to parse, fields set by earlier pairs stay changed while the
                    // method returns false.
                    v = e.Split('|');
                    for (w = 0; w < v.Length / 2; w++)
                    {
                        if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.VersionKey)
                        {
                            Version = ParseInt(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.MajorVersionKey)
                        {
                            MajorVersion = ParseInt(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.MinorVersionKey)
                        {
                            MinorVersion = ParseInt(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.RevisionKey)
                        {
                            Revision = ParseInt(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.SerialNumberKey)
                        {
                            SerialNumber = ParseULong(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.StartDateKey)
                        {
                            StartDate = ParseDate(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.EndDateKey)
                        {
                            EndDate = ParseDate(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.IssueDateKey)
                        {
                            IssueDate = ParseDate(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.IsActiveKey)
                        {
                            IsActive = ParseBool(v[w * 2 + 1]);
                        }
                        else if (v[w * 2] == DecryptingLicenseProvider.LicenseEdition.LicenseNameKey)
                        {
                            LicenseName = v[w * 2 + 1];
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Only an exact, case-sensitive match with the store string counts as true; any other
            /// text, including the empty string, yields false and never throws.
            /// </summary>
            internal bool ParseBool(string e)
            {
                if (e == PayloadCodec.StringStore.GetString(5594))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for null, throws FormatException for non-numeric text such
            /// as "x" and OverflowException for values outside the int range, which DecryptAndParse
            /// turns into false.
            /// </summary>
            internal int ParseInt(string e)
            {
                return Convert.ToInt32(e);
            }

            /// <summary>
            /// Negative text such as "-1" throws OverflowException, since the result is unsigned.
            /// </summary>
            internal ulong ParseULong(string e)
            {
                return Convert.ToUInt64(e);
            }

            /// <summary>
            /// Reads fixed positions: characters 0–3 as year, 4–5 as month, 6–7 as day, ignoring
            /// anything after. Text shorter than eight characters makes Substring throw
            /// ArgumentOutOfRangeException, and an impossible month or day makes the DateTime
            /// constructor throw the same exception.
            /// </summary>
            internal DateTime ParseDate(string e)
            {
                string n = e.Substring(0, 4);
                string o = e.Substring(4, 2);
                string p = e.Substring(6, 2);
                return new DateTime(Convert.ToInt32(n), Convert.ToInt32(o), Convert.ToInt32(p));
            }

            /// <summary>
            /// Takes the key then the IV, the same order DecryptAndParse expects, and writes the
            /// ten fields in a fixed order; the parser does not depend on that order because it
            /// matches by key.
            /// </summary>
            internal string EncryptAndSerialize(byte[] e, byte[] n)
            {
                serializedText = "";
                AppendField(DecryptingLicenseProvider.LicenseEdition.VersionKey);
                AppendValue(Version);
                AppendField(DecryptingLicenseProvider.LicenseEdition.MajorVersionKey);
                AppendValue(MajorVersion);
                AppendField(DecryptingLicenseProvider.LicenseEdition.MinorVersionKey);
                AppendValue(MinorVersion);
                AppendField(DecryptingLicenseProvider.LicenseEdition.RevisionKey);
                AppendValue(Revision);
                AppendField(DecryptingLicenseProvider.LicenseEdition.SerialNumberKey);
                AppendValue(SerialNumber);
                AppendField(DecryptingLicenseProvider.LicenseEdition.StartDateKey);
                AppendValue(StartDate);
                AppendField(DecryptingLicenseProvider.LicenseEdition.EndDateKey);
                AppendValue(EndDate);
                AppendField(DecryptingLicenseProvider.LicenseEdition.IssueDateKey);
                AppendValue(IssueDate);
                AppendField(DecryptingLicenseProvider.LicenseEdition.IsActiveKey);
                AppendValue(IsActive);
                AppendField(DecryptingLicenseProvider.LicenseEdition.LicenseNameKey);
                AppendValue(LicenseName);
                // UTF-16 here has to match the decoding in DecryptAndParse, or a round trip yields
                // unmatched keys.
                byte[] o = Encoding.Unicode.GetBytes(serializedText);
                RijndaelManaged p = new RijndaelManaged();
                p.Mode = CipherMode.CBC;
                ICryptoTransform q = p.CreateEncryptor(e, n);
                MemoryStream r = new MemoryStream();
                CryptoStream s = new CryptoStream(r, q, CryptoStreamMode.Write);
                s.Write(o, 0, o.Length);
                s.FlushFinalBlock();
                byte[] t = r.ToArray();
                r.Close();
                s.Close();
                // The buffer is overwritten with the Base64 result, so the plain text is gone once
                // this returns.
                serializedText = Convert.ToBase64String(t);
                return serializedText;
            }

            /// <summary>
            /// The separator is added only when the buffer already has content, so the first key
            /// has none before it and later keys get one between them and the previous value.
            /// </summary>
            internal void AppendField(string e)
            {
                if (serializedText.Length > 0)
                {
                    serializedText += PayloadCodec.StringStore.GetString(5600);
                }
                serializedText += e;
            }

            /// <summary>
            /// Every value is preceded by a separator, and the branch is chosen by the boxed
            /// runtime type. A null LicenseName fails every is test and reaches the throw. Text
            /// written here parses back through DecryptAndParse only if both separator strings are
            /// the '|' it splits on and no string value contains '|', which would shift every later
            /// pair.
            /// </summary>
            internal void AppendValue(object e)
            {
                serializedText += PayloadCodec.StringStore.GetString(5606);
                if (e is int)
                {
                    serializedText += ((int)e).ToString();
                }
                else if (e is DateTime)
                {
                    // ParseDate reads fixed positions, so these three format strings must give
                    // exactly four, two and two digits for the stored date to parse back.
                    serializedText += ((DateTime)e).Year.ToString(PayloadCodec.StringStore.GetString(5612)) + ((DateTime)e).Month.ToString(PayloadCodec.StringStore.GetString(5620)) + ((DateTime)e).Day.ToString(PayloadCodec.StringStore.GetString(5628));
                }
                else if (e is ulong)
                {
                    serializedText += ((ulong)e).ToString();
                }
                else if (e is string)
                {
                    serializedText += e.ToString();
                }
                else if (e is bool)
                {
                    // ParseBool accepts only its own store string as true, so a true value
                    // survives a round trip only if the string appended here equals that one.
                    if ((bool)e)
                    {
                        serializedText += PayloadCodec.StringStore.GetString(5636);
                    }
                    else
                    {
                        serializedText += PayloadCodec.StringStore.GetString(5642);
                    }
                }
                else
                {
                    throw new System.Exception(PayloadCodec.StringStore.GetString(5648));
                }
            }
        }

        private partial class LicenseSettings
        {
            /// <summary>
            /// Plain holder of settings; until assigned, fields keep their type defaults of false,
            /// 0 or null, including the two collections.
            /// </summary>
            internal string ProductName;
            internal ArrayList ValidationErrors;
            internal bool AllowTrial, AllowOffline, ShowNotice, AutoRenew;
            internal bool RequireNetwork;
            internal string SupportEmail;
            internal bool LogEnabled, LogVerbose, ExitOnFail, ShowSplash, EnableCache, EnableTelemetry, AllowExport, AllowImport;
            internal string ThemeName;
            internal bool UseDarkMode, ShowToolbar, ShowStatusBar;
            internal string LanguageCode;
            internal bool ConfirmClose;
            internal int RetryLimit, ProxyPort, TimeoutSeconds;
            internal string ProxyHost;
            internal bool UseProxy;
            internal bool CheckUpdates, IsFirstRun, ShowTips;
            internal int UpdateIntervalDays;
            internal DateTime LastCheckedAt;
            internal int MaxConnections;
            internal bool ReadOnlyMode;
            internal int BufferSize;
            internal bool CompressData;
            internal int ExpiryWarningDays;
            internal bool ShowWarnings;
            internal int PageSize;
            internal bool AllowRemote, UseSsl, IgnoreCertErrors, AllowGuest, KeepHistory, ShowHelp, ConfirmDelete, AutoSave, BackupOnSave, CompactStorage, SyncOnStart, SyncOnExit, DebugMode, VerboseOutput, ShowTimestamps, EnableShortcuts, EnableHotkeys;
            internal string ServerUrl, ApiToken, DataFolder, BackupFolder, TempFolder, UserName, DisplayName, ContactPhone, Notes, Tag, Category, Region, Comment;
            /// <summary>
            /// Hashtable allows any key and value types and throws ArgumentException when Add is
            /// given a key already present.
            /// </summary>
            internal Hashtable ExtraProperties;
        }
    }
}
