using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using AppResources;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        internal static object SyncRoot = new object();

        internal static object KeyLock = new object();

        internal static byte[] CurrentLicenseBytes;

        /// <summary>
        /// The licence key stored for this installation; ComposeKeyFragments applies it.
        /// </summary>
        internal static string licenseKey;

        internal static string KeyPrefix = "";

        internal static string GeneratedKey;

        /// <summary>
        /// This machine's values behind GetIdA..GetIdF; RunBackgroundCheck reads them.
        /// </summary>
        internal static string[] HardwareValues;

        internal static DateTime lastCheckTime;

        internal static bool processExitHooked;

        internal static bool HeartbeatEnabled;

        internal static int HeartbeatDueTime;

        // The generator state of NextInt..NextBit (xorshift128): SeedRandom sets the first word,
        // the other three start from fixed seeds; the scales map 31 and 32 bits to [0, 1).
        private uint rngStateA;
        private uint rngStateB;
        private uint rngStateC;
        private uint rngStateD;
        private const uint seedOne = 842502087u;
        private const uint seedTwo = 3579807591u;
        private const uint seedThree = 273326509u;
        private const double int31Scale = 1.0 / (int.MaxValue + 1.0);
        private const double uint32Scale = 1.0 / (uint.MaxValue + 1.0);
        private const uint topBitMask = 2147483648u;
        private uint rngBitMask = 1u;
        private uint rngBitSample;

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetCurrentProcess();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowMessage(string message)
        {
            System.Windows.Forms.MessageBox.Show(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lock (SyncRoot)
            {
                return ResourceLicenseProvider.Consult(CurrentLicenseBytes, () => Validate(context, type, instance, allowExceptions, false, false, false, string.Empty, string.Empty, null, false, false, false));
            }
        }

        /// <summary>
        /// The check: a licence handed in (its bytes, or the path of its file) is checked alone;
        /// otherwise the key saved in the licence context comes first, then the licence files. The
        /// result is kept as the runtime's current licence. The callers' other flags and text are
        /// not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.ComponentModel.License Validate(LicenseContext context, Type type, object instance, bool allowExceptions, bool loading, bool an, bool ao, string ap, string licensePath, byte[] licenseBytes, bool at, bool au, bool av)
        {
            lock (SyncRoot)
            {
                byte[] data = licenseBytes;
                if (data == null && !string.IsNullOrEmpty(licensePath) && File.Exists(licensePath))
                {
                    data = ReadAllBytes(licensePath);
                }
                return ResourceLicenseProvider.Check(data, loading, license => FindLicense(context, license), LicenseVerifier.IsLicenseValid, MatchesHardware, ref CurrentLicenseBytes);
            }
        }

        private static byte[] FindLicense(LicenseContext context, IntelliLock.Licensing.License license)
        {
            byte[] saved = ResourceLicenseProvider.SavedLicense(() => context.GetSavedLicenseKey(Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554519)), null));
            if (saved != null)
            {
                return saved;
            }
            // The licence file is named after the hash of the product's public key; it is kept in
            // the licence directory, or in the temp folder where that can't be written.
            string name = ToHexString(CryptoFactory.GetString(7434));
            foreach (Func<string, string> path in new Func<string, string>[] { GetLicenseFilePath, GetTempFilePath })
            {
                try
                {
                    string file = path(name);
                    if (File.Exists(file))
                    {
                        license.LicenseLocation = LicenseLocation.HDD;
                        return ReadAllBytes(file);
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// The hardware lock of the licence terms (ResourceLicenseProvider.ReadTerms): the id is
        /// rebuilt from the parts the licence locks (ComposeKeyFragments takes mainboard, BIOS,
        /// disk, CPU, MAC and system id as its parts B, C, D, E, A, F) and must equal the
        /// licence's.
        /// </summary>
        private static bool MatchesHardware(IntelliLock.Licensing.License license)
        {
            return ComposeKeyFragments(license.HardwareLock_Mainboard, license.HardwareLock_BIOS, license.HardwareLock_HDD, license.HardwareLock_CPU, license.HardwareLock_MAC, license.HardwareLock_OS, true) == license.HardwareID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ReadAllBytes(string path)
        {
            byte[] array;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                int count = (int)fileStream.Length;
                array = new byte[count];
                // Read may return fewer bytes than asked for, so it loops until all are read.
                while (count > 0)
                {
                    int read = fileStream.Read(array, offset, count);
                    offset += read;
                    count -= read;
                }
            }
            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteAllBytes(string path, byte[] data)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                fileStream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Reads this machine's six values once; true reads them again (the background worker
        /// does so ahead of the first check). A value that can't be read is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunBackgroundCheck(bool refresh)
        {
            lock (KeyLock)
            {
                if (HardwareValues != null && !refresh)
                {
                    return;
                }
                HardwareValues = new string[] { ResourceLicenseProvider.ReadMacAddress(), ResourceLicenseProvider.ReadHardwareValue("Win32_BaseBoard", "SerialNumber"), ResourceLicenseProvider.ReadHardwareValue("Win32_BIOS", "SerialNumber"), ResourceLicenseProvider.ReadHardwareValue("Win32_DiskDrive", "SerialNumber"), ResourceLicenseProvider.ReadHardwareValue("Win32_Processor", "ProcessorId"), ResourceLicenseProvider.ReadHardwareValue("Win32_ComputerSystemProduct", "UUID") };
            }
        }

        private static string GetId(int index)
        {
            RunBackgroundCheck(false);
            return HardwareValues[index];
        }

        internal static string GetIdA()
        {
            return GetId(0);
        }

        internal static string GetIdB()
        {
            return GetId(1);
        }

        internal static string GetIdC()
        {
            return GetId(2);
        }

        internal static string GetIdD()
        {
            return GetId(3);
        }

        internal static string GetIdE()
        {
            return GetId(4);
        }

        internal static string GetIdF()
        {
            return GetId(5);
        }

        /// <summary>
        /// A stored licence key stands for the parts the id includes: from then on their getters
        /// return the key in place of this machine's values, until RunBackgroundCheck(true).
        /// </summary>
        internal static void ApplyStoredKey(string key, bool includeIdB, bool includeIdC, bool includeIdD, bool includeIdE, bool includeIdA, bool includeIdF)
        {
            RunBackgroundCheck(false);
            bool[] included = { includeIdA, includeIdB, includeIdC, includeIdD, includeIdE, includeIdF };
            for (int i = 0; i < included.Length; i++)
            {
                if (included[i])
                {
                    HardwareValues[i] = key;
                }
            }
        }

        /// <summary>
        /// The generated key's prefix is this machine's id, so the key is this machine's.
        /// </summary>
        internal static void Initialize()
        {
            KeyPrefix = ComposeKeyFragments(true, true, true, true, true, true, false);
        }

        /// <summary>
        /// The hardware id sent to the licence server in place of this machine's: the key stored
        /// for this installation, if any.
        /// </summary>
        internal static string GetHardwareIdOverride()
        {
            return licenseKey;
        }

        /// <summary>
        /// Verifies with the key table's modulus and exponent (the first two parts it reads);
        /// the digest is CryptoFactory's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool A73jWKrO6V(LicenseKeyTable table, byte[] data, byte[] signature)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            RSAParameters parameters = new RSAParameters();
            parameters.Modulus = table.imyE4orc9l.ToByteArray();
            parameters.Exponent = table.J9WEJAaS9m.ToByteArray();
            provider.ImportParameters(parameters);
            return VerifySignedData(provider, data, signature);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RSACryptoServiceProvider CreateRsaProvider(string keyXml, int keySize)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider(keySize);
            provider.FromXmlString(keyXml);
            return provider;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool VerifySignedData(RSACryptoServiceProvider provider, byte[] data, byte[] signature)
        {
            return provider.VerifyData(data, MD5.Create(), signature);
        }
    }
}
