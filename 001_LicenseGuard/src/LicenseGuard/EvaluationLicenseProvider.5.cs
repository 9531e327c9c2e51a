using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using IntelliLock.Licensing;
using LicenseHelpers;
using RuntimeProvider = Licensing.ResourceLicenseProvider;

namespace LicenseGuard
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The bytes of the licence the last check verified; null until one is.
        /// </summary>
        internal static byte[] CurrentLicenseBytes;

        /// <summary>
        /// The check behind GetLicense. A licence that an earlier check stored as valid is the
        /// process's licence. Otherwise the licence handed in (z, or y as Base64 text; u set when
        /// one is handed in) is checked alone, or, with none handed in, the key saved in the licence
        /// context, then the files StoreLicenseAsResource writes. The result becomes the runtime's
        /// current licence; null refuses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal global::System.ComponentModel.License CheckLicense(LicenseContext e, Type r, object s, bool t, bool u, bool v, bool w, string x, string y, byte[] z, bool aa, bool ab, bool ac)
        {
            lock (SyncRoot)
            {
                if (EvaluationMonitor.licensechecked && EvaluationMonitor.CurrentLicense.LicenseStatus == LicenseStatus.Licensed)
                {
                    return new EvaluationLicense(this, Convert.ToBase64String(CurrentLicenseBytes ?? EmptyBuffer));
                }
                IntelliLock.Licensing.License license = new IntelliLock.Licensing.License();
                license.LicenseStatus = LicenseStatus.LicenseFileNotFound;
                byte[] data = z ?? (string.IsNullOrEmpty(y) ? null : RuntimeProvider.ToLicenseBytes(y));
                if (data == null && !u)
                {
                    data = FindLicense(e, license);
                }
                if (data != null)
                {
                    license.LicenseStatus = VerifyLicense(data);
                }
                EvaluationMonitor.CurrentLicense = license;
                if (license.LicenseStatus != LicenseStatus.Licensed)
                {
                    return null;
                }
                CurrentLicenseBytes = data;
                return new EvaluationLicense(this, Convert.ToBase64String(data));
            }
        }

        private static byte[] FindLicense(LicenseContext e, IntelliLock.Licensing.License r)
        {
            // A search that fails finds nothing.
            try
            {
                string key = e?.GetSavedLicenseKey(typeof(EvaluationLicenseProvider), null);
                if (!string.IsNullOrEmpty(key))
                {
                    return Convert.FromBase64String(key);
                }
                // The licence file lies in this assembly's folder, else in the user's application data.
                string name = GetLicenseName(StringTable.GetString(3620));
                return RuntimeProvider.LicenseFile(r, Path.Combine(DescribeLicenseContext(e), name), GetFallbackLicensePath(name));
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The signature is checked with the runtime's public key (003's resource: this part names
        /// no key of its own), then the terms are read and the hardware lock is compared with this
        /// machine. The expiry checkers are not started: the limits they read are set by no parser
        /// (ParseLicenseData's keys are hidden and its fields carry no names that match).
        /// </summary>
        private static LicenseStatus VerifyLicense(byte[] e)
        {
            if (!RuntimeProvider.LicenseValidator.ValidateLicense(e))
            {
                return LicenseStatus.InvalidSignature;
            }
            LicenseStatusCode policy = new LicenseStatusCode();
            if (!policy.ParseLicenseData(e))
            {
                return LicenseStatus.InvalidSignature;
            }
            bool[] matches = new bool[6];
            FmujrfQrfe(0, policy, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
            if (Array.IndexOf(matches, false) >= 0)
            {
                return LicenseStatus.HardwareNotMatched;
            }
            CurrentStatus = policy;
            return LicenseStatus.Licensed;
        }

        /// <summary>
        /// The licence file is named after this assembly; e is the suffix from the string table.
        /// </summary>
        internal static string GetLicenseName(string e)
        {
            return typeof(EvaluationLicenseProvider).Assembly.GetName().Name + e;
        }

        /// <summary>
        /// The folder of this assembly: at design time where the designer resolves it, else where
        /// it was loaded from.
        /// </summary>
        internal static string DescribeLicenseContext(LicenseContext e)
        {
            ITypeResolutionService resolver = e != null && e.UsageMode == LicenseUsageMode.Designtime ? (ITypeResolutionService)e.GetService(typeof(ITypeResolutionService)) : null;
            string path = resolver?.GetPathOfAssembly(typeof(EvaluationLicenseProvider).Assembly.GetName());
            return Path.GetDirectoryName(path ?? typeof(EvaluationLicenseProvider).Assembly.Location);
        }

        /// <summary>
        /// Used where the program's folder can't be written: the user's application data.
        /// </summary>
        internal static string GetFallbackLicensePath(string e)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), e);
        }

        internal static void WriteLicenseFile(string e, byte[] r)
        {
            File.WriteAllBytes(e, r);
        }

        /// <summary>
        /// This machine's hardware values and id are the runtime's (003).
        /// </summary>
        internal static void tSVjM3Qepq(bool e)
        {
            RuntimeProvider.tSVjM3Qepq(e);
        }

        internal static string ia9j5D1Ig3(bool e, bool r, bool s, bool t, bool u, bool v)
        {
            return RuntimeProvider.ia9j5D1Ig3(e, r, s, t, u, v);
        }

        /// <summary>
        /// Compares the settings' id with this machine's part by part; the refs run mainboard, CPU,
        /// BIOS, disk, MAC, system UUID. The names tie CPU, disk, network (MAC) and machine key
        /// (UUID) to their parts; the other two take mainboard and BIOS in the order they are set.
        /// </summary>
        internal static void FmujrfQrfe(int e, LicenseStatusCode r, ref bool s, ref bool t, ref bool u, ref bool v, ref bool w, ref bool x)
        {
            RuntimeProvider.LicenseValidator validator = new RuntimeProvider.LicenseValidator();
            validator.hvVsH03AP7 = r.UseFallback;
            validator.kdXsUQhiLR = r.IncludeCpu;
            validator.U9msQVYZ3l = r.IsVirtualMachine;
            validator.mTQshJKJjr = r.IncludeDisk;
            validator.L8Fs5MDx9U = r.IncludeNetwork;
            validator.eyQsae1FAt = r.UseMachineKey;
            validator.VIusB5uAi9 = r.SourceId;
            RuntimeProvider.FmujrfQrfe(e, validator, ref s, ref t, ref u, ref v, ref w, ref x);
        }

        /// <summary>
        /// Keeps the evaluation state of the licensed type in the user's application data.
        /// </summary>
        internal static void SaveLicenseState(ref LicenseState e, Type r, bool s, object t)
        {
            string path = GetFallbackLicensePath(GetLicenseName("." + r.FullName));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new string[]
            {
                e.DaysUsed.ToString(CultureInfo.InvariantCulture),
                e.LastCheckDate.ToString("o"),
                e.GlobalTimeUsed.ToString(CultureInfo.InvariantCulture),
                e.LastRunDate.ToString("o")
            });
        }

        internal static void ShowMessage(string e)
        {
            System.Windows.Forms.MessageBox.Show(e);
        }

        internal class LicenseState
        {
            internal int DaysUsed;
            internal DateTime LastCheckDate;
            internal int GlobalTimeUsed;
            internal DateTime LastRunDate;
        }

        internal class LaunchCounter
        {
            internal int ExpiredCount;
            internal int Threshold;
        }

        /// <summary>
        /// The placeholders of the expiry messages: text of the hidden string table, none here.
        /// </summary>
        internal static class MessageTokens
        {
            internal static string DaysUsed;
            internal static string DaysTotal;
            internal static string DaysLeft;
            internal static string MinutesUsed;
            internal static string MinutesTotal;
            internal static string MinutesLeft;
            internal static string ExpirationDate;
            internal static string CurrentDate;
        }

        internal static class LookupTable
        {
            internal static Dictionary<string, int> p;
        }

        internal partial class LicenseStatusCode
        {
            internal List<string> yhksLE3LdW = new List<string>();
            internal Dictionary<string, string> oxi157s7bZ = new Dictionary<string, string>();
            internal bool xOfslE6FJs, FEXsDWUXqC, GTVsCdrx4s, bZQsReAxJW, i5TsZDKPWt, AL5sAtTVuM, A8asxjhdcZ, hwsskfGpn3, db1sfbrG2F, KNHswUPlPq, HQasWkMmsU, D3cs3uvi04, GVy1jQNBsp;
            internal bool HAp18iPP2M, vlE1sWwrAt, vaH1YnoMJl, yO11EZqyp0, E9V14v4c3q, uib1c6Keiw, r3F1X19RXV, apv1I8qVZt, syp10kHKNy, yLF1uhHjWR, Bpp1VdX90B, sDO1G4G3U9, cT61nYFeuE, FKx1eDvV0N;
            internal bool bGr1iWSLxB, bwL1MUvISW, t4w1yWdZ8Y, pXU1r4TrbF, IBK1790ukr, Nky1vKe2nx, jP51mB6I8N, OtK1O3eIu8, EiJ1NxUg9P, xbj1KOwlyK;
            internal bool IncludeCpu, IncludeNetwork, UseFallback, UseMachineKey, IsVirtualMachine, IncludeDisk;
            internal string KtlsKhR1et, H6OsT4p68W, OO8sgKuE0R, BoWsda4xQR, jOi1S2CdLh, cpL16bdAWw, LlM1b07lHi, ONd19aO2UZ, krb1tb3GmO, QaP1LUA64l, O8h1ZRWSYE, TGL1AYpMUc, TN21lM6VUc, uTS1D05Oag, agf1Ry9sZl, h7j1Cck5BO, rXb1xZyW0y;
            internal string SourceId;
            internal int zV0sPFXFYy, USCszMe1rp, Vyy1qIs5AW, P131FsBlSG, AqE1oY982M, hWY12wS5nh, bOC1J2wy5u, Axr1pKKtyL, cEE1ThNkIi;
            internal DateTime lJO11EDxso;

            // The limits and messages the expiry checkers read.
            internal int ExpirationDays;
            internal int GlobalTimeLimit;
            internal DateTime ExpirationDate;
            internal bool RequireCounterLimit, IsFullVersion, TerminateOnExpiry, ShowDaysMessage, ShowGlobalTimeMessage, ShowDateMessage;
            internal string DaysMessage, GlobalTimeMessage, DateMessage;
        }

        internal class ResultEventArgs : AsyncCompletedEventArgs
        {
            private object[] results;

            internal ResultEventArgs(object[] e, Exception r, bool s, object t) : base(r, s, t)
            {
                results = e;
            }
        }

        internal partial class XmlRsaAlgorithm
        {
            /// <summary>
            /// An element named s holds a key part in Base64.
            /// </summary>
            internal bool ReadElementValue(XmlTextReader e, string r, string s, ref Arithmetic t)
            {
                if (r != s)
                {
                    return false;
                }
                t = new Arithmetic(Convert.FromBase64String(e.ReadString()));
                return true;
            }

            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters parameters = new RSAParameters();
                parameters.Modulus = Modulus.ToByteArray();
                parameters.Exponent = Exponent.ToByteArray();
                if (includePrivateParameters)
                {
                    if (D is null)
                    {
                        throw new CryptographicException();
                    }
                    parameters.P = P?.ToByteArray();
                    parameters.Q = Q?.ToByteArray();
                    parameters.DP = DP?.ToByteArray();
                    parameters.DQ = DQ?.ToByteArray();
                    parameters.InverseQ = InverseQ?.ToByteArray();
                    parameters.D = D.ToByteArray();
                }
                return parameters;
            }
        }

        /// <summary>
        /// An unsigned big integer: d4AE7L6NuB holds its 32-bit words, lowest first, and
        /// WLCEr53G3s the number in use. The operations are done with System.Numerics.BigInteger.
        /// </summary>
        internal partial class Arithmetic
        {
            internal uint WLCEr53G3s;

            internal uint[] d4AE7L6NuB;

            /// <summary>
            /// e is big-endian, as key parts are stored.
            /// </summary>
            public Arithmetic(byte[] e)
            {
                d4AE7L6NuB = new uint[Math.Max((e.Length + 3) >> 2, 1)];
                for (int i = 0; i < e.Length; i++)
                {
                    d4AE7L6NuB[i >> 2] |= (uint)e[e.Length - 1 - i] << ((i & 3) << 3);
                }
                WLCEr53G3s = (uint)d4AE7L6NuB.Length;
                while (WLCEr53G3s > 1 && d4AE7L6NuB[WLCEr53G3s - 1] == 0)
                {
                    WLCEr53G3s--;
                }
            }

            private BigInteger ToNumber()
            {
                // A zero top byte keeps the little-endian value positive.
                byte[] bytes = new byte[WLCEr53G3s * 4 + 1];
                Buffer.BlockCopy(d4AE7L6NuB, 0, bytes, 0, (int)WLCEr53G3s * 4);
                return new BigInteger(bytes);
            }

            private static Arithmetic FromNumber(BigInteger e)
            {
                byte[] bytes = e.ToByteArray();
                Array.Reverse(bytes);
                return new Arithmetic(bytes);
            }

            /// <summary>
            /// Big-endian, without leading zero bytes.
            /// </summary>
            internal byte[] ToByteArray()
            {
                byte[] bytes = ToNumber().ToByteArray();
                int length = bytes.Length;
                while (length > 1 && bytes[length - 1] == 0)
                {
                    length--;
                }
                Array.Resize(ref bytes, length);
                Array.Reverse(bytes);
                return bytes;
            }

            public static explicit operator Arithmetic(uint e)
            {
                return FromNumber(e);
            }

            public static explicit operator Arithmetic(int e)
            {
                return FromNumber(e);
            }

            public static Arithmetic operator %(Arithmetic e, Arithmetic r)
            {
                return FromNumber(e.ToNumber() % r.ToNumber());
            }

            public static uint operator %(Arithmetic e, uint r)
            {
                return (uint)(e.ToNumber() % r);
            }

            public static Arithmetic operator *(Arithmetic e, Arithmetic r)
            {
                return FromNumber(e.ToNumber() * r.ToNumber());
            }

            public static bool operator ==(Arithmetic e, uint r)
            {
                return e.WLCEr53G3s == 1 && e.d4AE7L6NuB[0] == r;
            }

            public static bool operator !=(Arithmetic e, uint r)
            {
                return !(e == r);
            }

            /// <summary>
            /// Quotient and remainder of e / r.
            /// </summary>
            internal static Arithmetic[] MLRECR98lM(Arithmetic e, Arithmetic r)
            {
                BigInteger remainder;
                BigInteger quotient = BigInteger.DivRem(e.ToNumber(), r.ToNumber(), out remainder);
                return new Arithmetic[] { FromNumber(quotient), FromNumber(remainder) };
            }

            /// <summary>
            /// Arithmetic modulo one number.
            /// </summary>
            internal class Reducer
            {
                private BigInteger modulus;

                public Reducer(Arithmetic e)
                {
                    modulus = e.ToNumber();
                }

                /// <summary>
                /// (e - r) mod the modulus, never negative.
                /// </summary>
                internal Arithmetic swYEmwvTvr(Arithmetic e, Arithmetic r)
                {
                    BigInteger difference = (e.ToNumber() - r.ToNumber()) % modulus;
                    return FromNumber(difference.Sign < 0 ? difference + modulus : difference);
                }
            }
        }
    }
}
