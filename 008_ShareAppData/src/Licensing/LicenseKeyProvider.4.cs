using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
    /// <summary>
    /// The members that 002's and 008's IntelliLock.Licensing copies call (gap list §3.2): each
    /// role under both parts' names, on the members the check itself uses. The copies stay out of
    /// the build (003's are built).
    /// </summary>
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal static object CustomDataLock = new object();

        internal static object NotificationLock = CustomDataLock;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.ComponentModel.License GetLicense_(LicenseContext e, Type o, object s, bool x, bool am, bool an, bool ao, string ap, string aq, byte[] ar, bool at, bool au, bool av)
        {
            return NbHjtMoGAx(e, o, s, x, am, an, ao, ap, aq, ar, at, au, av);
        }

        internal static byte[] GetLicenseDataBinary(string e)
        {
            return ReadAllBytes(e);
        }

        internal static string GetLicenseKeyPath(string e)
        {
            return BuildLicenseMessage(e);
        }

        internal static string GetLicenseTextPath(string e)
        {
            return Path.ChangeExtension(BuildLicenseMessage(e), "txt");
        }

        internal static string GetFallbackLicensePath(string e)
        {
            return BuildTempPathMessage(e);
        }

        internal static void WriteConfigurationFile(string e, byte[] o)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(e));
            WriteAllBytes(e, o);
        }

        /// <summary>
        /// The parts run mainboard, CPU, MAC, HDD, OS, BIOS.
        /// </summary>
        internal static string ComputeHardwareID(bool e, bool o, bool s, bool x, bool am, bool an)
        {
            return BuildLicenseSignature(e, o, s, x, am, an, true);
        }

        internal static string GetHardwareID(bool e, bool o, bool s, bool x, bool am, bool an)
        {
            return ComputeHardwareID(e, o, s, x, am, an);
        }

        internal static void ValidateHardwareID(int e, HardwareFlags o, ref bool s, ref bool x, ref bool am, ref bool an, ref bool ao, ref bool ap)
        {
            CompareHardwareID(e, o, ref s, ref x, ref am, ref an, ref ao, ref ap);
        }

        /// <summary>
        /// 002's names for the hardware lock's parts.
        /// </summary>
        internal class HardwareCheckResult : HardwareFlags
        {
            internal bool HLMB { get { return Component1; } set { Component1 = value; } }
            internal bool HLCPU { get { return Component2; } set { Component2 = value; } }
            internal bool HLMAC { get { return Component3; } set { Component3 = value; } }
            internal bool HLHDD { get { return Component4; } set { Component4 = value; } }
            internal bool HLOS { get { return Component5; } set { Component5 = value; } }
            internal bool HLBIOS { get { return Component6; } set { Component6 = value; } }
            internal string HID { get { return Value; } set { Value = value; } }
        }

        internal static string GenerateKey(bool e)
        {
            return CreateLicenseKey(e);
        }

        internal class CustomData
        {
            internal string Value;
        }

        internal class NotificationData : CustomData
        {
            internal string Notification { get { return Value; } set { Value = value; } }
        }

        /// <summary>
        /// Custom state is kept per machine: CreateLicenseKey(true) names the store (CachedKey)
        /// after this machine's id, each read fills the record from its store if it is still
        /// empty, and WriteCustomData writes the type's store.
        /// </summary>
        internal static void ReadCustomData<T>(ref T e, object o, bool s) where T : CustomData, new()
        {
            ReadState(ref e, BuildLicenseMessage(CachedKey));
        }

        internal static void ReadTypeCustomData<T>(ref T e, Type o, object s) where T : CustomData, new()
        {
            ReadState(ref e, BuildTempPathMessage(CachedKey + o.FullName));
        }

        internal static void ReadStoredCustomData<T>(ref T e, object o, bool s) where T : CustomData, new()
        {
            ReadState(ref e, BuildTempPathMessage(CachedKey));
        }

        internal static void WriteCustomData<T>(ref T e, Type o, bool s, object x) where T : CustomData
        {
            string path = BuildTempPathMessage(CachedKey + o.FullName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, e.Value);
        }

        private static void ReadState<T>(ref T e, string o) where T : CustomData, new()
        {
            if (e == null && File.Exists(o))
            {
                e = new T();
                e.Value = File.ReadAllText(o);
            }
        }

        internal static void GetProperty<T>(ref T e, object o, bool s) where T : CustomData, new()
        {
            ReadCustomData(ref e, o, s);
        }

        internal static void GetTypeProperty<T>(ref T e, Type o, object s) where T : CustomData, new()
        {
            ReadTypeCustomData(ref e, o, s);
        }

        internal static void RefreshProperty<T>(ref T e, object o, bool s) where T : CustomData, new()
        {
            ReadStoredCustomData(ref e, o, s);
        }

        internal static void SetProperty<T>(ref T e, Type o, bool s, object x) where T : CustomData
        {
            WriteCustomData(ref e, o, s, x);
        }
    }
}
