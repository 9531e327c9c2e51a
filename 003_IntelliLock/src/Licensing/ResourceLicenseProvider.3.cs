using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IntelliLock.Licensing;
using Utilities;

namespace Licensing
{
    internal partial class ResourceLicenseProvider : LicenseProvider
    {
        internal static object SyncRoot = new object();

        internal static object Qq38LJaG8f = new object();

        internal static object E6W8tkaP1F = new object();

        internal static byte[] CurrentLicenseBytes;

        internal static LicenseKeyTable KeyTable;

        internal static string[] HardwareValues;

        internal static string StoreKey;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override global::System.ComponentModel.License GetLicense(LicenseContext e, Type o, object s, bool x)
        {
            lock (SyncRoot)
            {
                return Consult(CurrentLicenseBytes, () => Validate(e, o, s, x, false, false, false, "", "", null, false, false, false));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal global::System.ComponentModel.License Validate(LicenseContext e, Type o, object s, bool x, bool am, bool an, bool ao, string ap, string aq, byte[] ar, bool at, bool au, bool av)
        {
            lock (SyncRoot)
            {
                // A licence handed in (am) is checked alone; otherwise the key saved in the licence
                // context comes first, then the files that StoreLicenseAsResource writes.
                return Check(ar ?? (string.IsNullOrEmpty(aq) ? null : ToLicenseBytes(aq)), am, license => FindLicense(e, license), LicenseValidator.ValidateLicense, MatchesHardware, ref CurrentLicenseBytes);
            }
        }

        private static byte[] FindLicense(LicenseContext e, IntelliLock.Licensing.License o)
        {
            string name = ResolveLicenseName(LicenseCrypto.GetString(1744));
            return SavedLicense(() => e.GetSavedLicenseKey(Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554457)), null))
                ?? LicenseFile(o, GetApplicationLicensePath(name), GetFallbackLicensePath(name));
        }

        /// <summary>
        /// The hardware lock of the terms, compared with this machine part by part.
        /// </summary>
        private static bool MatchesHardware(IntelliLock.Licensing.License o)
        {
            LicenseValidator validator = new LicenseValidator();
            validator.hvVsH03AP7 = o.HardwareLock_Mainboard;
            validator.kdXsUQhiLR = o.HardwareLock_CPU;
            validator.U9msQVYZ3l = o.HardwareLock_BIOS;
            validator.mTQshJKJjr = o.HardwareLock_HDD;
            validator.L8Fs5MDx9U = o.HardwareLock_MAC;
            validator.eyQsae1FAt = o.HardwareLock_OS;
            validator.VIusB5uAi9 = o.HardwareID;
            bool[] matches = new bool[6];
            FmujrfQrfe(0, validator, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
            return WithinTolerance(o, matches);
        }

        // What follows serves the parts' providers too, which keep their licence as signed bytes
        // as this one does: each passes its own search, signature check and hardware lock.

        /// <summary>
        /// GetLicense's answer: a licence that an earlier check stored as valid is the process's
        /// licence (current holds its bytes); without one, check looks for the provider's own.
        /// Null refuses: LicenseManager.Validate then throws LicenseException.
        /// </summary>
        internal static global::System.ComponentModel.License Consult(byte[] current, Func<global::System.ComponentModel.License> check)
        {
            global::System.ComponentModel.License result = EvaluationMonitor.licensechecked && EvaluationMonitor.CurrentLicense.LicenseStatus == LicenseStatus.Licensed
                ? new ResourceLicense(Convert.ToBase64String(current ?? new byte[0]))
                : check();
            EvaluationMonitor.CheckFinished();
            return result;
        }

        /// <summary>
        /// The check: the licence handed in (data; handedIn set when one is handed in) is checked
        /// alone, else find looks for one. Its signature must verify and its terms hold. The
        /// result becomes the runtime's current licence; a valid licence's bytes are kept in
        /// current, anything else gives null.
        /// </summary>
        internal static global::System.ComponentModel.License Check(byte[] data, bool handedIn, Func<IntelliLock.Licensing.License, byte[]> find, Func<byte[], bool> verify, Func<IntelliLock.Licensing.License, bool> hardwareMatches, ref byte[] current)
        {
            IntelliLock.Licensing.License license = new IntelliLock.Licensing.License();
            license.LicenseStatus = LicenseStatus.LicenseFileNotFound;
            if (data == null && !handedIn)
            {
                data = find(license);
            }
            if (data != null)
            {
                license.LicenseStatus = verify(data) ? ReadTerms(license, data, hardwareMatches) : LicenseStatus.InvalidSignature;
            }
            EvaluationMonitor.CurrentLicense = license;
            if (license.LicenseStatus != LicenseStatus.Licensed)
            {
                return null;
            }
            current = data;
            return new ResourceLicense(Convert.ToBase64String(data));
        }

        /// <summary>
        /// The key saved in the licence context (Base64); null when there is none or it can't be
        /// read.
        /// </summary>
        internal static byte[] SavedLicense(Func<string> savedKey)
        {
            try
            {
                string key = savedKey();
                if (!string.IsNullOrEmpty(key))
                {
                    return Convert.FromBase64String(key);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The first of the licence files that exists, found on the disk; null when none does.
        /// </summary>
        internal static byte[] LicenseFile(IntelliLock.Licensing.License o, params string[] paths)
        {
            foreach (string path in paths)
            {
                if (File.Exists(path))
                {
                    o.LicenseLocation = LicenseLocation.HDD;
                    return File.ReadAllBytes(path);
                }
            }
            return null;
        }

        /// <summary>
        /// The signed data (after the length and the signature) holds the licence terms as
        /// Unicode "name|value" pairs that name License properties. The hardware lock and the
        /// expiry date they set are then checked on this machine. Malformed terms refuse.
        /// </summary>
        internal static LicenseStatus ReadTerms(IntelliLock.Licensing.License o, byte[] e, Func<IntelliLock.Licensing.License, bool> hardwareMatches)
        {
            try
            {
                int offset = 4 + BitConverter.ToInt32(e, 0);
                string[] terms = Encoding.Unicode.GetString(e, offset, e.Length - offset).Split('|');
                o.LicenseInformation = new SortedList();
                for (int i = 0; i + 1 < terms.Length; i += 2)
                {
                    o.LicenseInformation[terms[i]] = terms[i + 1];
                    PropertyInfo property = typeof(IntelliLock.Licensing.License).GetProperty(terms[i]);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(o, Convert.ChangeType(terms[i + 1], property.PropertyType, CultureInfo.InvariantCulture), null);
                    }
                }
                if (o.HardwareLock_Enabled && !hardwareMatches(o))
                {
                    return LicenseStatus.HardwareNotMatched;
                }
            }
            catch
            {
                return LicenseStatus.InvalidSignature;
            }
            if (o.ExpirationDate_Enabled && DateTime.Now > o.ExpirationDate)
            {
                return LicenseStatus.FullVersionExpired;
            }
            return LicenseStatus.Licensed;
        }

        /// <summary>
        /// HardwareToleranceLevel is the number of parts that may have changed.
        /// </summary>
        internal static bool WithinTolerance(IntelliLock.Licensing.License o, bool[] matches)
        {
            return matches.Count(match => !match) <= o.HardwareToleranceLevel;
        }

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
        private static extern bool TerminateProcess(IntPtr e, int o);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true)]
        private static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// Ends the process when the timer of a failure handler (004, 005, 008) fires. The timer is
        /// disposed first, so its 30000 ms period never causes a second call.
        /// </summary>
        internal static void EndProcess(Timer e)
        {
            e.Dispose();
            try
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            catch
            {
            }
        }

        internal static byte[] ToLicenseBytes(string e)
        {
            // The text form of a licence is its bytes in Base64; other text is no licence.
            try
            {
                return Convert.FromBase64String(e);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The licence file is named after this assembly; e is the suffix from the string table.
        /// </summary>
        internal static string ResolveLicenseName(string e)
        {
            return typeof(ResourceLicenseProvider).Assembly.GetName().Name + e;
        }

        internal static string GetApplicationLicensePath(string e)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(ResourceLicenseProvider).Assembly.Location), e);
        }

        internal static string GetLicenseInfoPath(string e)
        {
            return Path.ChangeExtension(GetApplicationLicensePath(e), "txt");
        }

        /// <summary>
        /// Used where the program's folder can't be written: the user's application data.
        /// </summary>
        internal static string GetFallbackLicensePath(string e)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), e);
        }

        internal static void WriteLicenseFile(string e, byte[] o)
        {
            File.WriteAllBytes(e, o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ReadBlock(ref int e, byte[] o)
        {
            // A block is one length byte and that many bytes; e moves past it.
            byte[] array = new byte[o[e]];
            Array.Copy(o, e + 1, array, 0, array.Length);
            e = e + 1 + array.Length;
            return array;
        }

        /// <summary>
        /// Reads this machine's six hardware values once; true reads them again. A value that
        /// can't be read is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void tSVjM3Qepq(bool e)
        {
            if (HardwareValues != null && !e)
            {
                return;
            }
            HardwareValues = new string[] { ReadHardwareValue("Win32_BaseBoard", "SerialNumber"), ReadHardwareValue("Win32_BIOS", "SerialNumber"), ReadHardwareValue("Win32_DiskDrive", "SerialNumber"), ReadHardwareValue("Win32_Processor", "ProcessorId"), ReadMacAddress(), ReadHardwareValue("Win32_ComputerSystemProduct", "UUID") };
        }

        /// <summary>
        /// The first network adapter's address that isn't the loopback's; empty when none can be
        /// read.
        /// </summary>
        internal static string ReadMacAddress()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length > 0) ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Property o of the first instance of WMI class e, trimmed; empty when it can't be read.
        /// </summary>
        internal static string ReadHardwareValue(string e, string o)
        {
            try
            {
                foreach (ManagementBaseObject item in new ManagementObjectSearcher("SELECT " + o + " FROM " + e).Get())
                {
                    return Convert.ToString(item[o]).Trim();
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Six groups, mainboard, BIOS, disk, CPU, MAC and system UUID, each four hex digits of
        /// the value's hash, or 0000 for a part left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ia9j5D1Ig3(bool e, bool o, bool s, bool x, bool am, bool an)
        {
            return ComposeHardwareId(HardwareValues, e, o, s, x, am, an);
        }

        /// <summary>
        /// A hardware id of six values: six groups joined by '-', each four hex digits of its
        /// value's hash, or 0000 for a part left out. 004 builds its id the same way.
        /// </summary>
        internal static string ComposeHardwareId(string[] values, params bool[] parts)
        {
            string[] groups = new string[6];
            for (int i = 0; i < 6; i++)
            {
                byte[] hash = LicenseCrypto.ComputeHash(Encoding.Unicode.GetBytes(values[i]));
                groups[i] = parts[i] ? hash[3].ToString("X2") + hash[11].ToString("X2") : "0000";
            }
            return string.Join("-", groups);
        }

        /// <summary>
        /// Compares id with the id of values (ComposeHardwareId), group by group, in the groups'
        /// order; a group that isn't locked matches.
        /// </summary>
        internal static bool[] MatchHardwareId(string id, string[] values, params bool[] locked)
        {
            string[] given = (id ?? "").Split('-');
            string[] current = ComposeHardwareId(values, true, true, true, true, true, true).Split('-');
            return locked.Select((isLocked, i) => !isLocked || (given.Length == 6 && string.Equals(given[i], current[i], StringComparison.OrdinalIgnoreCase))).ToArray();
        }

        /// <summary>
        /// Compares the validator's id with this machine's, part by part; the refs run mainboard,
        /// CPU, BIOS, disk, MAC, system UUID, and a part the validator doesn't lock matches. The
        /// first argument is 0 at every call and is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FmujrfQrfe(int e, LicenseValidator o, ref bool s, ref bool x, ref bool am, ref bool an, ref bool ao, ref bool ap)
        {
            lock (Qq38LJaG8f)
            {
                tSVjM3Qepq(false);
                bool[] match = MatchHardwareId(o.VIusB5uAi9, HardwareValues, o.hvVsH03AP7, o.U9msQVYZ3l, o.mTQshJKJjr, o.kdXsUQhiLR, o.L8Fs5MDx9U, o.eyQsae1FAt);
                s = match[0];
                am = match[1];
                an = match[2];
                x = match[3];
                ao = match[4];
                ap = match[5];
            }
        }

        /// <summary>
        /// Custom state is kept per machine: oa0jkW9U29 names the store after this machine's
        /// hardware id, each load fills the record from its store if it is still empty, and
        /// M9BjbYcuS6 writes the type's store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void oa0jkW9U29(bool e)
        {
            lock (Qq38LJaG8f)
            {
                tSVjM3Qepq(false);
                StoreKey = ia9j5D1Ig3(e, e, e, e, e, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void lMcj7u3NeB(ref PCWtOWIIVfsm8DSefl e, object o, bool s)
        {
            ReadState(ref e, GetApplicationLicensePath(StoreKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void krrjOiKows(ref PCWtOWIIVfsm8DSefl e, Type o, object s)
        {
            ReadState(ref e, GetFallbackLicensePath(StoreKey + o.FullName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void h7OjSU0Onv(ref PCWtOWIIVfsm8DSefl e, object o, bool s)
        {
            ReadState(ref e, GetFallbackLicensePath(StoreKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void M9BjbYcuS6(ref PCWtOWIIVfsm8DSefl e, Type o, bool s, object x)
        {
            File.WriteAllText(GetFallbackLicensePath(StoreKey + o.FullName), e.H4xsib1Ogy);
        }

        private static void ReadState(ref PCWtOWIIVfsm8DSefl e, string o)
        {
            if (e == null && File.Exists(o))
            {
                e = new PCWtOWIIVfsm8DSefl();
                e.H4xsib1Ogy = File.ReadAllText(o);
            }
        }

        internal class PCWtOWIIVfsm8DSefl
        {
            internal string H4xsib1Ogy;
        }

        internal partial class LicenseValidator
        {
            internal bool hvVsH03AP7;
            internal bool kdXsUQhiLR;
            internal bool U9msQVYZ3l;
            internal bool mTQshJKJjr;
            internal bool L8Fs5MDx9U;
            internal bool eyQsae1FAt;
            internal string VIusB5uAi9;
        }

        internal class ResourceLicense : global::System.ComponentModel.License
        {
            private readonly string key;

            internal ResourceLicense(string e)
            {
                key = e;
            }

            public override string LicenseKey
            {
                get { return key; }
            }

            public override void Dispose()
            {
            }
        }

        internal partial class LicenseKeyTable
        {
            internal KeyBlockReader Modulus;
            internal KeyBlockReader Exponent;
            internal KeyBlockReader PrimeP;
            internal KeyBlockReader PrimeQ;
            internal KeyBlockReader ExponentP;
            internal KeyBlockReader ExponentQ;
            internal KeyBlockReader Coefficient;
            internal KeyBlockReader PrivateExponent;

            /// <summary>
            /// The modulus length in bytes.
            /// </summary>
            internal int eJfE2ngby7;

            internal static byte[] DigestInfoPrefix;

            public LicenseKeyTable(int e)
            {
                eJfE2ngby7 = e >> 3;
            }
        }

        internal enum Sign
        {
            Negative = -1,
            Zero,
            Positive
        }

        internal partial class KeyBlockReader
        {
            private const uint HighBitMask = 2147483648u;

            public static bool operator ==(KeyBlockReader e, uint o)
            {
                e.Normalize();
                return e.WordCount == 1 && e.Words[0] == o;
            }

            public static bool operator !=(KeyBlockReader e, uint o)
            {
                return !(e == o);
            }

            public static bool operator >=(KeyBlockReader e, KeyBlockReader o)
            {
                return Arithmetic.Compare(e, o) != Sign.Negative;
            }

            public static bool operator <=(KeyBlockReader e, KeyBlockReader o)
            {
                return Arithmetic.Compare(e, o) != Sign.Positive;
            }

            /// <summary>
            /// Drops leading zero words; zero keeps one word.
            /// </summary>
            public void Normalize()
            {
                while (WordCount > 1 && Words[WordCount - 1] == 0)
                {
                    WordCount--;
                }
            }

            /// <summary>
            /// Big-endian, without leading zero bytes; zero gives one zero byte.
            /// </summary>
            public byte[] ToByteArray()
            {
                int num = (BitLength() + 7) >> 3;
                byte[] array = new byte[Math.Max(num, 1)];
                for (int i = 0; i < num; i++)
                {
                    array[array.Length - 1 - i] = (byte)(Words[i >> 2] >> ((i & 3) << 3));
                }
                return array;
            }

            public KeyBlockReader ModPow(KeyBlockReader e, KeyBlockReader o)
            {
                return Arithmetic.FromNumber(BigInteger.ModPow(Arithmetic.ToNumber(this), Arithmetic.ToNumber(e), Arithmetic.ToNumber(o)));
            }
        }

        /// <summary>
        /// The big-number operations of KeyBlockReader, done with System.Numerics.BigInteger;
        /// Multiply works on the word arrays themselves.
        /// </summary>
        internal static class Arithmetic
        {
            internal static BigInteger ToNumber(KeyBlockReader e)
            {
                byte[] array = e.ToByteArray();
                Array.Reverse(array);
                // A zero top byte keeps the little-endian value positive.
                Array.Resize(ref array, array.Length + 1);
                return new BigInteger(array);
            }

            internal static KeyBlockReader FromNumber(BigInteger e)
            {
                byte[] array = e.ToByteArray();
                Array.Reverse(array);
                return new KeyBlockReader(array);
            }

            internal static KeyBlockReader Add(KeyBlockReader e, KeyBlockReader o)
            {
                return FromNumber(ToNumber(e) + ToNumber(o));
            }

            internal static KeyBlockReader Subtract(KeyBlockReader e, KeyBlockReader o)
            {
                return FromNumber(ToNumber(e) - ToNumber(o));
            }

            internal static Sign Compare(KeyBlockReader e, KeyBlockReader o)
            {
                return (Sign)Math.Sign(ToNumber(e).CompareTo(ToNumber(o)));
            }

            internal static uint ModWord(KeyBlockReader e, uint o)
            {
                return (uint)(ToNumber(e) % o);
            }

            internal static KeyBlockReader[] DivRem(KeyBlockReader e, KeyBlockReader o)
            {
                BigInteger remainder;
                BigInteger quotient = BigInteger.DivRem(ToNumber(e), ToNumber(o), out remainder);
                return new KeyBlockReader[] { FromNumber(quotient), FromNumber(remainder) };
            }

            internal static KeyBlockReader DivideWord(KeyBlockReader e, uint o)
            {
                return FromNumber(ToNumber(e) / o);
            }

            internal static KeyBlockReader MultiplyWord(KeyBlockReader e, uint o)
            {
                return FromNumber(ToNumber(e) * o);
            }

            internal static KeyBlockReader ShiftLeft(KeyBlockReader e, int o)
            {
                return FromNumber(ToNumber(e) << o);
            }

            internal static KeyBlockReader ShiftRight(KeyBlockReader e, int o)
            {
                return FromNumber(ToNumber(e) >> o);
            }

            /// <summary>
            /// Adds the product of e[o..o+s) and x[am..am+an) into ao from ap; ao starts zeroed.
            /// </summary>
            internal static void Multiply(uint[] e, uint o, uint s, uint[] x, uint am, uint an, uint[] ao, uint ap)
            {
                for (uint i = 0; i < s; i++)
                {
                    ulong carry = 0;
                    for (uint j = 0; j < an; j++)
                    {
                        carry += (ulong)e[o + i] * x[am + j] + ao[ap + i + j];
                        ao[ap + i + j] = (uint)carry;
                        carry >>= 32;
                    }
                    ao[ap + i + an] = (uint)carry;
                }
            }
        }
    }
}
