using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using IntelliLock.Licensing;
using RuntimeLicense = IntelliLock.Licensing.License;
using RuntimeProvider = Licensing.ResourceLicenseProvider;

namespace LicenseValidation
{
    internal partial class ComponentLicenseProvider : LicenseProvider
    {
        internal static object SyncRoot = new object();

        /// <summary>
        /// This machine's six hardware values in ComposeIdentifier's segment order: display card,
        /// processor, disk, MAC address, mainboard, memory. tSVjM3Qepq reads them.
        /// </summary>
        internal static string[] HardwareValues;

        /// <summary>
        /// A licence key stored for this machine (29 characters or more); nothing in this source
        /// stores one, so it stays null.
        /// </summary>
        internal static string licenseKey;

        internal static string KeyPrefix = "";

        internal static string CachedKey;

        /// <summary>
        /// Set when TimerHolder's tick is to read the hardware values again.
        /// </summary>
        internal static bool FC1FjMPQIy;

        /// <summary>
        /// Whether an expiry notice also ends the process, and after how many milliseconds:
        /// evaluation settings of the original build; off here.
        /// </summary>
        internal static bool TerminateOnExpiry;

        internal static int TerminateDelay;

        /// <summary>
        /// Key and IV of the heartbeat replies: resources of the original build, placeholders like
        /// EncryptionKey and EncryptionIv.
        /// </summary>
        internal static byte[] I6G8QZRVOr = new byte[32];

        internal static byte[] rMA8Hq8333 = new byte[16];

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr e, bool r);

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr e, int r);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true)]
        internal static extern IntPtr GetCurrentProcessHandle();

        internal static void ShowMessage(string e)
        {
            System.Windows.Forms.MessageBox.Show(e);
        }

        /// <summary>
        /// A licence that an earlier check stored as valid is the process's licence; without one
        /// this provider checks the key saved in the licence context for the type. Null refuses:
        /// LicenseManager.Validate then throws LicenseException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.ComponentModel.License GetLicense(LicenseContext e, Type r, object s, bool t)
        {
            lock (SyncRoot)
            {
                string key = null;
                try
                {
                    key = e.GetSavedLicenseKey(r, null);
                }
                catch
                {
                }
                if (!EvaluationMonitor.licensechecked || EvaluationMonitor.CurrentLicense.LicenseStatus != LicenseStatus.Licensed)
                {
                    RuntimeLicense license = new RuntimeLicense();
                    license.LicenseStatus = string.IsNullOrEmpty(key) ? LicenseStatus.LicenseFileNotFound : CheckLicense(key, r);
                    EvaluationMonitor.CurrentLicense = license;
                    if (license.LicenseStatus != LicenseStatus.Licensed)
                    {
                        return null;
                    }
                }
                return new TrialLicense(s, key);
            }
        }

        /// <summary>
        /// The key is the Base64 of a signed blob (KeyCache.ValidateLicense's layout: length,
        /// signature, data) whose data is the UTF-16 hardware identifier the licence is bound to,
        /// or empty. A valid licence starts the expiry checkers on the type's saved state, with
        /// the settings' limits. Malformed keys refuse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static LicenseStatus CheckLicense(string e, Type r)
        {
            KeyCache settings = new KeyCache();
            try
            {
                byte[] blob = Convert.FromBase64String(e);
                if (!KeyCache.ValidateLicense(blob))
                {
                    return LicenseStatus.InvalidSignature;
                }
                int offset = 4 + BitConverter.ToInt32(blob, 0);
                settings.Key = Encoding.Unicode.GetString(blob, offset, blob.Length - offset);
            }
            catch
            {
                return LicenseStatus.InvalidSignature;
            }
            settings.HasNetwork = settings.HasMac = settings.HasDisk = settings.HasCpu = settings.HasBoard = settings.HasKey = settings.Key.Length > 0;
            bool[] matches = new bool[6];
            FmujrfQrfe(0, settings, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
            if (matches.Contains(false))
            {
                return LicenseStatus.HardwareNotMatched;
            }
            StartExpiryCheckers(settings, r);
            return LicenseStatus.Licensed;
        }

        /// <summary>
        /// The checkers tick once a minute on one state: days used against CacheMinutes, ticks
        /// against RenewDays, the latest time seen against NextCheck. In the settings each limit
        /// is followed by its switch (IsCached, IsTolerant, IsScheduled), off by default. They
        /// share one count of expired checks; checkers of an earlier licence are released first.
        /// </summary>
        private static void StartExpiryCheckers(KeyCache e, Type r)
        {
            LicenseState state = LoadState(r);
            ExpiryCounter counter = new ExpiryCounter();
            UsageDayChecker.Instance?.ReleaseTimer();
            GlobalTimeChecker.Instance?.ReleaseTimer();
            DateExpiryChecker.Instance?.ReleaseTimer();
            if (e.IsCached)
            {
                UsageDayChecker.Instance = new UsageDayChecker(e, state, r, null, null);
                UsageDayChecker.Instance.Counter = counter;
                UsageDayChecker.Instance.CheckTimer = new Timer(UsageDayChecker.Instance.CheckUsageDays, null, 60000, 60000);
            }
            if (e.IsTolerant)
            {
                GlobalTimeChecker.Instance = new GlobalTimeChecker(e, state, r, null, null);
                GlobalTimeChecker.Instance.Counter = counter;
                GlobalTimeChecker.Instance.CheckTimer = new Timer(GlobalTimeChecker.Instance.CheckGlobalTime, null, 60000, 60000);
            }
            if (e.IsScheduled)
            {
                DateExpiryChecker.Instance = new DateExpiryChecker(e, state, r, null, null);
                DateExpiryChecker.Instance.Counter = counter;
                DateExpiryChecker.Instance.CheckTimer = new Timer(DateExpiryChecker.Instance.CheckExpiry, null, 60000, 60000);
            }
        }

        /// <summary>
        /// The checkers' state of a type is its record (SerializeLicense) in a file named after
        /// the type in the user's application data. The flag and the last argument are true and
        /// null at every call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveState(ref LicenseState e, Type r, bool s, object t)
        {
            try
            {
                File.WriteAllText(StatePath(r), e.SerializeLicense(EncryptionKey, EncryptionIv));
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing or unreadable record gives a new state.
        /// </summary>
        internal static LicenseState LoadState(Type e)
        {
            LicenseState state = new LicenseState();
            try
            {
                if (state.TryLoadLicense(File.ReadAllText(StatePath(e)), EncryptionKey, EncryptionIv))
                {
                    return state;
                }
            }
            catch
            {
            }
            return new LicenseState();
        }

        internal static string StatePath(Type e)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), e.FullName);
        }

        /// <summary>
        /// Reads this machine's six hardware values once; true reads them again. A value that
        /// can't be read is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void tSVjM3Qepq(bool e)
        {
            lock (SyncRoot)
            {
                if (HardwareValues != null && !e)
                {
                    return;
                }
                HardwareValues = new string[] { RuntimeProvider.ReadHardwareValue("Win32_VideoController", "PNPDeviceID"), RuntimeProvider.ReadHardwareValue("Win32_Processor", "ProcessorId"), RuntimeProvider.ReadHardwareValue("Win32_DiskDrive", "SerialNumber"), RuntimeProvider.ReadMacAddress(), RuntimeProvider.ReadHardwareValue("Win32_BaseBoard", "SerialNumber"), RuntimeProvider.ReadHardwareValue("Win32_PhysicalMemory", "SerialNumber") };
            }
        }

        private static string HardwareValue(int e)
        {
            tSVjM3Qepq(false);
            return HardwareValues[e];
        }

        internal static string OLG8pKaQ9S()
        {
            return HardwareValue(0);
        }

        internal static string BKW8124bLD()
        {
            return HardwareValue(1);
        }

        internal static string dZu82kbeOP()
        {
            return HardwareValue(2);
        }

        internal static string qBu8YdMQc9()
        {
            return HardwareValue(3);
        }

        internal static string I5x8uhDgKv()
        {
            return HardwareValue(4);
        }

        internal static string k1J8XO0FRF()
        {
            return HardwareValue(5);
        }

        /// <summary>
        /// A stored key makes the identifier come from the hardware as it is now: the values are
        /// read again before the getters run.
        /// </summary>
        internal static void P9BjQI2TV1(string e, bool r, bool s, bool t, bool u, bool v, bool w)
        {
            tSVjM3Qepq(true);
        }

        /// <summary>
        /// The key prefix is this machine's identifier, so GenerateLicenseKey(true) gives the key
        /// of this machine.
        /// </summary>
        internal static void tu4jfHthU9()
        {
            KeyPrefix = ia9j5D1Ig3(true, true, true, true, true, true);
        }

        /// <summary>
        /// This machine's identifier from the parts the flags name: processor, disk, MAC,
        /// mainboard, display card, memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ia9j5D1Ig3(bool e, bool r, bool s, bool t, bool u, bool v)
        {
            return ComposeIdentifier(e, r, s, t, u, v, true);
        }

        /// <summary>
        /// Compares the settings' identifier (Key) with this machine's, group by group; a part the
        /// settings don't lock matches. The refs follow ia9j5D1Ig3's flags. The first argument is
        /// 0 at every call and is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FmujrfQrfe(int e, KeyCache r, ref bool s, ref bool t, ref bool u, ref bool v, ref bool w, ref bool x)
        {
            lock (SyncRoot)
            {
                string[] separator = new string[] { ResourceHelpers.LocalizedTexts.Xkqp1CKB3(1116) };
                string[] given = (r.Key ?? "").Split(separator, StringSplitOptions.None);
                string[] current = ia9j5D1Ig3(true, true, true, true, true, true).Split(separator, StringSplitOptions.None);
                Func<int, bool, bool> match = (i, locked) => !locked || (given.Length == 6 && current.Length == 6 && given[i] == current[i]);
                // The identifier's groups run display card, processor, disk, MAC, mainboard, memory.
                s = match(1, r.HasCpu);
                t = match(2, r.HasDisk);
                u = match(3, r.HasMac);
                v = match(4, r.HasBoard);
                w = match(0, r.HasNetwork);
                x = match(5, r.HasKey);
            }
        }

        internal partial class KeyCache
        {
            internal bool HasNetwork;

            internal bool HasMac;

            internal bool HasDisk;

            internal bool HasCpu;

            internal bool HasBoard;

            internal bool HasKey;

            internal string Key;
        }

        /// <summary>
        /// PKCS #1 v1.5 check of a signature over the data's MD5 hash (nQe4YVhgS), with the key's
        /// public parts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool VerifySignature(RsaKeyParts e, byte[] r, byte[] s)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(e.ExportParameters(false));
            return rsa.VerifyHash(ResourceHelpers.LocalizedTexts.nQe4YVhgS(r), CryptoConfig.MapNameToOID("MD5"), s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RsaKeyParts LoadPublicKey(string e, int r)
        {
            RsaKeyParts key = new RsaKeyParts(r);
            key.FromXmlString(e);
            return key;
        }

        /// <summary>
        /// Whether u bytes of e from s equal those of r from t.
        /// </summary>
        internal static bool G3vju59vSp(byte[] e, byte[] r, int s, int t, int u)
        {
            for (int i = 0; i < u; i++)
            {
                if (e[s + i] != r[t + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The heartbeat's client: sends a request to the activation web service at the given
        /// address and returns its reply.
        /// </summary>
        internal class PayloadCipher
        {
            private ActivationServiceClient client;

            public PayloadCipher(string e)
            {
                client = new ActivationServiceClient(e);
            }

            public byte[] cpl1QSwAxw(byte[] e)
            {
                return client.Activate(e);
            }
        }

        [WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
        internal partial class ActivationServiceClient : SoapHttpClientProtocol
        {
            public ActivationServiceClient(string e)
            {
                Url = e;
            }

            [SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
            public byte[] Activate(byte[] license)
            {
                return (byte[])Invoke(nameof(Activate), new object[] { license })[0];
            }
        }

        /// <summary>
        /// The floating-licence server's contract.
        /// </summary>
        [ServiceContract]
        internal interface IActivationService
        {
            [OperationContract]
            byte[] EIGwTGOrLkVIf0FnPhJw9iR(byte[] e);
        }

        internal partial class RsaKeyParts
        {
            public override RSAParameters ExportParameters(bool e)
            {
                RSAParameters result = new RSAParameters();
                result.Modulus = Modulus.ToByteArray();
                result.Exponent = Exponent.ToByteArray();
                if (e)
                {
                    result.P = P.ToByteArray();
                    result.Q = Q.ToByteArray();
                    result.DP = DP.ToByteArray();
                    result.DQ = DQ.ToByteArray();
                    result.InverseQ = InverseQ.ToByteArray();
                    result.D = D.ToByteArray();
                }
                return result;
            }

            /// <summary>
            /// Reads the element's Base64 content into t when the element is named s (any case).
            /// </summary>
            internal bool TryReadParameter(XmlTextReader e, string r, string s, ref RsaNumber t)
            {
                if (string.Compare(r, s, true) != 0)
                {
                    return false;
                }
                t = new RsaNumber(Convert.FromBase64String(e.ReadString()));
                return true;
            }
        }

        /// <summary>
        /// A non-negative big integer, done with System.Numerics.BigInteger.
        /// </summary>
        internal partial class RsaNumber
        {
            private readonly BigInteger value;

            /// <summary>
            /// Big-endian and unsigned, as in RSAParameters and the key resource.
            /// </summary>
            public RsaNumber(byte[] e)
            {
                byte[] little = new byte[e.Length + 1];
                for (int i = 0; i < e.Length; i++)
                {
                    little[i] = e[e.Length - 1 - i];
                }
                value = new BigInteger(little);
            }

            private RsaNumber(BigInteger e)
            {
                value = e;
            }

            /// <summary>
            /// The number of 32-bit words in use; zero has one.
            /// </summary>
            internal uint WLCEr53G3s
            {
                get { return (uint)d4AE7L6NuB.Length; }
            }

            /// <summary>
            /// The words in use, least significant first.
            /// </summary>
            internal uint[] d4AE7L6NuB
            {
                get
                {
                    List<uint> words = new List<uint>();
                    BigInteger rest = value;
                    do
                    {
                        words.Add((uint)(rest & uint.MaxValue));
                        rest >>= 32;
                    }
                    while (rest > 0);
                    return words.ToArray();
                }
            }

            /// <summary>
            /// Big-endian without leading zero bytes; zero gives one zero byte.
            /// </summary>
            internal byte[] ToByteArray()
            {
                byte[] bytes = value.ToByteArray();
                int length = bytes.Length;
                while (length > 1 && bytes[length - 1] == 0)
                {
                    length--;
                }
                byte[] result = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    result[i] = bytes[length - 1 - i];
                }
                return result;
            }

            public static explicit operator RsaNumber(uint e)
            {
                return new RsaNumber((BigInteger)e);
            }

            public static explicit operator RsaNumber(int e)
            {
                return new RsaNumber((BigInteger)e);
            }

            public static RsaNumber operator %(RsaNumber e, RsaNumber r)
            {
                return new RsaNumber(e.value % r.value);
            }

            public static uint operator %(RsaNumber e, uint r)
            {
                return (uint)(e.value % r);
            }

            public static bool operator ==(RsaNumber e, uint r)
            {
                return e.value == r;
            }

            public static bool operator !=(RsaNumber e, uint r)
            {
                return e.value != r;
            }

            public static RsaNumber operator *(RsaNumber e, RsaNumber r)
            {
                return new RsaNumber(e.value * r.value);
            }

            public override bool Equals(object e)
            {
                return e is RsaNumber && ((RsaNumber)e).value == value;
            }

            public override int GetHashCode()
            {
                return value.GetHashCode();
            }

            /// <summary>
            /// Quotient and remainder of e by r.
            /// </summary>
            internal static RsaNumber[] MLRECR98lM(RsaNumber e, RsaNumber r)
            {
                BigInteger remainder;
                BigInteger quotient = BigInteger.DivRem(e.value, r.value, out remainder);
                return new RsaNumber[] { new RsaNumber(quotient), new RsaNumber(remainder) };
            }

            /// <summary>
            /// Arithmetic modulo a fixed modulus.
            /// </summary>
            internal class ModularReducer
            {
                private readonly BigInteger modulus;

                public ModularReducer(RsaNumber e)
                {
                    modulus = e.value;
                }

                /// <summary>
                /// (e - r) mod the modulus, from 0 to the modulus less one.
                /// </summary>
                internal RsaNumber swYEmwvTvr(RsaNumber e, RsaNumber r)
                {
                    BigInteger difference = (e.value - r.value) % modulus;
                    return new RsaNumber(difference.Sign < 0 ? difference + modulus : difference);
                }
            }
        }
    }
}
