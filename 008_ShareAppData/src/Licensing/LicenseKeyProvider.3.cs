using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using IntelliLock.Licensing;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Licensing
{
    /// <summary>
    /// What 002's and 008's pieces call and neither defines: the check itself, the state and the
    /// Win32 calls of the hardware and file helpers, and the floating-licence client.
    /// </summary>
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal static object SyncRoot = new object();

        internal static object LockObject = new object();

        private static bool eYZ8l2YSyM;

        /// <summary>
        /// The bytes of the licence the last check verified.
        /// </summary>
        internal static byte[] BinaryData_;

        /// <summary>
        /// The public key (XML) is a resource of the original build that this source does not
        /// hold: without it no signature verifies.
        /// </summary>
        internal static string PublicKey;

        internal static string KeyPrefix = "";

        internal static string CachedKey;

        /// <summary>
        /// A machine id kept from an earlier run (002: the fingerprint, 008: the stored key); nothing
        /// in this source sets them.
        /// </summary>
        internal static string fixedFingerprint;

        internal static string StoredKey;

        /// <summary>
        /// The failure handlers' timer: off unless the settings (hidden) turn it on.
        /// </summary>
        internal static bool UseHeartbeat;

        internal static int HeartbeatDelay;

        private static DateTime dUv8gXfuy0;

        private static bool zTq8wbo5DD;

        private uint Pgj8Kf14Ct;

        private uint FTE8TTKOZp;

        private uint Wc68CBq2ui;

        private uint vbZ8x1G2I5;

        private uint ID185c3jYf;

        private static string processorId = "";
        private static bool processorIdRead;
        private static string baseBoardId = "";
        private static bool baseBoardIdRead;
        private static string uuidOrMac = "";
        private static bool uuidOrMacRead;
        private static string macAddress = "";
        private static bool macAddressRead;
        private static string biosId = "";
        private static bool biosIdRead;
        private static string systemSerial = "";
        private static bool systemSerialRead;
        private static string diskSerial = "";
        private static bool diskSerialRead;
        private static string firstDiskSerial = "";
        private static bool diskSerialsRead;
        private static string diskDeviceName = "";
        private static bool diskDeviceNameRead;
        private static Hashtable macHashes = new Hashtable();
        private static Hashtable diskHashes = new Hashtable();

        private const uint GenericRead = 0x80000000u;
        private const uint GenericWrite = 0x40000000u;

        [DllImport("kernel32", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);

        [DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);

        [DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);

        /// <summary>
        /// GetAdaptersInfo: 111 (buffer overflow) hands back the size it needs.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        private static extern int QueryFirmwareTable(IntPtr p0, ref long p1);

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
        private static extern bool TerminateProcess(IntPtr p0, int p1);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true)]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(IntPtr p0, bool p1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.ComponentModel.License GetLicense(LicenseContext e, Type o, object s, bool x)
        {
            lock (SyncRoot)
            {
                return ResourceLicenseProvider.Consult(BinaryData_, () => NbHjtMoGAx(e, o, s, x, false, false, false, "", "", null, false, false, false));
            }
        }

        /// <summary>
        /// The check. A licence handed in (am: as Base64 text aq or as bytes ar) is checked alone;
        /// otherwise the key saved in the licence context comes first, then the licence files that
        /// the path builders name. The result becomes the runtime's current licence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.ComponentModel.License NbHjtMoGAx(LicenseContext e, Type o, object s, bool x, bool am, bool an, bool ao, string ap, string aq, byte[] ar, bool at, bool au, bool av)
        {
            lock (SyncRoot)
            {
                return ResourceLicenseProvider.Check(ar ?? FromBase64(aq), am, license => FindLicense(e, o, license), HardwareFlags.zl4sOUZOdZ, MatchesHardware, ref BinaryData_);
            }
        }

        /// <summary>
        /// Text that is no Base64 is a licence that doesn't verify.
        /// </summary>
        private static byte[] FromBase64(string e)
        {
            if (string.IsNullOrEmpty(e))
            {
                return null;
            }
            try
            {
                return Convert.FromBase64String(e);
            }
            catch (FormatException)
            {
                return new byte[0];
            }
        }

        private static byte[] FindLicense(LicenseContext e, Type o, RuntimeLicense license)
        {
            try
            {
                byte[] key = FromBase64(e == null ? null : e.GetSavedLicenseKey(o, null));
                if (key != null)
                {
                    return key;
                }
            }
            catch
            {
            }
            string name = GetApplicationdata_(TextResources.CryptoHelper.GetString(3710));
            return ResourceLicenseProvider.LicenseFile(license, BuildLicenseMessage(name), BuildLicenseMessageWithContext(name), BuildTempPathMessage(name));
        }

        /// <summary>
        /// The licence file is named after this assembly; e is the suffix from the string table.
        /// </summary>
        internal static string GetApplicationdata_(string e)
        {
            return typeof(LicenseKeyProvider).Assembly.GetName().Name + e;
        }

        /// <summary>
        /// The hardware lock of the licence terms (ResourceLicenseProvider.ReadTerms), compared
        /// with this machine part by part.
        /// </summary>
        private static bool MatchesHardware(RuntimeLicense o)
        {
            HardwareFlags flags = new HardwareFlags { Component1 = o.HardwareLock_Mainboard, Component2 = o.HardwareLock_CPU, Component3 = o.HardwareLock_MAC, Component4 = o.HardwareLock_HDD, Component5 = o.HardwareLock_OS, Component6 = o.HardwareLock_BIOS, Value = o.HardwareID };
            bool[] matches = new bool[6];
            CompareHardwareID(0, flags, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
            return ResourceLicenseProvider.WithinTolerance(o, matches);
        }

        /// <summary>
        /// The hardware getters read once; true clears them, so they read this machine again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize(bool e)
        {
            lock (SyncRoot)
            {
                if (e)
                {
                    processorIdRead = baseBoardIdRead = uuidOrMacRead = macAddressRead = biosIdRead = systemSerialRead = diskSerialRead = diskSerialsRead = diskDeviceNameRead = false;
                    macHashes.Clear();
                    diskHashes.Clear();
                }
            }
        }

        /// <summary>
        /// Compares the id in o.Value with this machine's, part by part; the refs and o's components
        /// run mainboard, CPU, MAC, HDD, OS, BIOS, and a part that o doesn't lock matches. The id's
        /// groups run in BuildLicenseSignature's order (OS first); a MAC or disk group also matches
        /// any other adapter or disk of this machine. The first argument is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CompareHardwareID(int e, HardwareFlags o, ref bool s, ref bool x, ref bool am, ref bool an, ref bool ao, ref bool ap)
        {
            lock (SyncRoot)
            {
                string[] separator = new string[] { CryptoUtilities.GetString(3804) };
                string[] given = (o.Value ?? "").Split(separator, StringSplitOptions.None);
                string[] current = BuildLicenseSignature(true, true, true, true, true, true, false).Split(separator, StringSplitOptions.None);
                Func<int, bool> same = i => given.Length == 6 && current.Length == 6 && given[i] == current[i];
                s = !o.Component1 || same(1);
                x = !o.Component2 || same(2);
                am = !o.Component3 || same(3) || given.Length == 6 && ContainsMacHash(given[3]);
                an = !o.Component4 || same(4) || given.Length == 6 && ContainsDiskHash(given[4]);
                ao = !o.Component5 || same(0);
                ap = !o.Component6 || same(5);
            }
        }

        /// <summary>
        /// A stored key is a hardware id kept from an earlier run: it stays only while the parts
        /// asked for still match this machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ValidateStoredKey(string e, bool o, bool s, bool x, bool am, bool an, bool ao)
        {
            HardwareFlags flags = new HardwareFlags { Component1 = o, Component2 = s, Component3 = x, Component4 = am, Component5 = an, Component6 = ao, Value = e };
            bool[] matches = new bool[6];
            CompareHardwareID(0, flags, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
            if (matches.Contains(false))
            {
                StoredKey = null;
            }
        }

        /// <summary>
        /// The id sent to the licence server in place of the computed one: the stored key, if any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string QtpjC1b4Ds()
        {
            return StoredKey;
        }

        /// <summary>
        /// EncryptToBase64 (008's piece) under the name 002's piece calls it by.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string EncryptText(string e)
        {
            return EncryptToBase64(e);
        }

        /// <summary>
        /// The key prefix is this machine's id, so a key made with it is this machine's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshKeyPrefix()
        {
            KeyPrefix = BuildLicenseSignature(true, true, true, true, true, true, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowMessage(string e)
        {
            System.Windows.Forms.MessageBox.Show(e);
        }

        /// <summary>
        /// The head of IP_ADAPTER_INFO, which QueryFirmwareTable (GetAdaptersInfo) fills: Length and
        /// Data are the first adapter's address length and address.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SmBiosTable
        {
            internal IntPtr Next;
            internal uint ComboIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
            internal byte[] AdapterName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 132)]
            internal byte[] Description;
            internal uint Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            internal byte[] Data;
        }

        /// <summary>
        /// The runtime's RSA key (003's LicenseKeyTable: FromXmlString, VerifySignature over the MD5
        /// digest) under the name that 002's piece uses.
        /// </summary>
        internal class RsaCryptoProvider : ResourceLicenseProvider.LicenseKeyTable
        {
            internal RsaCryptoProvider(int e) : base(e)
            {
            }
        }

        /// <summary>
        /// The licence's hardware lock (Component1-6, Value) and the server and message settings.
        /// </summary>
        internal class HardwareFlags
        {
            internal bool Component1;
            internal bool Component2;
            internal bool Component3;
            internal bool Component4;
            internal bool Component5;
            internal bool Component6;
            internal string Value;
            internal bool Nky1vKe2nx;
            internal bool Bpp1VdX90B;
            internal bool jP51mB6I8N;
            internal string TGL1AYpMUc;
            internal string uTS1D05Oag;
            internal string KtlsKhR1et;
            internal string H6OsT4p68W;

            internal bool GUes7t6daf(byte[] e)
            {
                return zl4sOUZOdZ(e);
            }

            /// <summary>
            /// A signed blob is a 4-byte length n, n signature bytes, then the data: true when the
            /// signature of the data verifies with the public key. Malformed blobs are false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool zl4sOUZOdZ(byte[] e)
            {
                try
                {
                    byte[] signature = new byte[BitConverter.ToInt32(e, 0)];
                    Array.Copy(e, 4, signature, 0, signature.Length);
                    byte[] data = new byte[e.Length - 4 - signature.Length];
                    Array.Copy(e, 4 + signature.Length, data, 0, data.Length);
                    return VerifyRsaSignature(LoadRsaKey(PublicKey, 1024), data, signature);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Ends the process when its timer fires, after a licence failure's message.
        /// </summary>
        private class TimerHolder
        {
            internal static Timer hWSoj2dqZv;

            internal void eqKoqyccVK(object e)
            {
                ResourceLicenseProvider.EndProcess(hWSoj2dqZv);
            }
        }

        /// <summary>
        /// The floating-licence server's HTTP endpoint: posts a request and returns the reply.
        /// </summary>
        internal class LicenseCipher
        {
            private readonly string url;

            internal LicenseCipher(string e)
            {
                url = e;
            }

            internal byte[] cpl1QSwAxw(byte[] e)
            {
                using (WebClient client = new WebClient())
                {
                    return client.UploadData(url, e);
                }
            }
        }

        [ServiceContract]
        internal interface ILicenseService
        {
            [OperationContract]
            byte[] EIGwTGOrLkVIf0FnPhJw9iR(byte[] e);
        }

        /// <summary>
        /// A session request: byte 0 the kind (1 renew, 2 release), bytes 1-8 the session's nonce,
        /// 9-24 the licence id, then the machine's id.
        /// </summary>
        private static byte[] SessionRequest(byte kind, ulong session, Guid licenseId, byte[] signature)
        {
            byte[] request = new byte[25 + signature.Length];
            request[0] = kind;
            Array.Copy(BitConverter.GetBytes(session), 0, request, 1, 8);
            Array.Copy(licenseId.ToByteArray(), 0, request, 9, 16);
            Array.Copy(signature, 0, request, 25, signature.Length);
            return request;
        }

        /// <summary>
        /// A floating licence that the server at a URL granted: its timer renews it; a failed
        /// renewal runs the server-error handler. EvYY2gly1M releases it.
        /// </summary>
        internal class ActiveLicenseSession
        {
            internal static ActiveLicenseSession KVFYJnPyrR;

            internal Timer eETYcru3RH;

            private readonly ulong session;
            private readonly byte[] signature;
            private readonly Guid licenseId;
            private readonly string url;
            private readonly HardwareFlags flags;

            internal ActiveLicenseSession(ulong e, byte[] o, Guid s, int x, string am, int an, HardwareFlags ao)
            {
                session = e;
                signature = o;
                licenseId = s;
                url = am;
                flags = ao;
            }

            internal void EvYY2gly1M()
            {
                if (eETYcru3RH != null)
                {
                    eETYcru3RH.Dispose();
                }
                Send(2);
            }

            internal void bDSY4oQLLV(object e)
            {
                if (!Send(1))
                {
                    HandleServerError(flags);
                }
            }

            private bool Send(byte kind)
            {
                try
                {
                    byte[] reply = new LicenseCipher(url).cpl1QSwAxw(SessionRequest(kind, session, licenseId, signature));
                    return reply != null && reply.Length > 0 && reply[0] == 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A licence that the WCF licence service granted, kept under its key KXFYasd9jM: its timer
        /// renews it through the service channel; a failed renewal runs the server-error handler.
        /// </summary>
        internal class ServiceLicenseSession
        {
            private static readonly Dictionary<string, ServiceLicenseSession> sessions = new Dictionary<string, ServiceLicenseSession>();

            internal string rNFYHW0RN9;
            internal string KXFYasd9jM = Guid.NewGuid().ToString();
            internal NetTcpBinding u0HYUpgCQH;
            internal NetworkCredential TvuYQh09nI;
            internal Timer HiVYL2gUN8;

            private readonly ulong session;
            private readonly byte[] signature;
            private readonly Guid licenseId;
            private readonly HardwareFlags flags;
            private readonly ILicenseService service;
            private readonly ChannelFactory<ILicenseService> factory;

            internal ServiceLicenseSession(ulong e, byte[] o, Guid s, int x, string am, int an, HardwareFlags ao, ILicenseService ap, ChannelFactory<ILicenseService> aq)
            {
                session = e;
                signature = o;
                licenseId = s;
                rNFYHW0RN9 = am;
                flags = ao;
                service = ap;
                factory = aq;
            }

            /// <summary>
            /// Stops every session's renewal; true also releases each licence on the server.
            /// </summary>
            internal static void OpyY6wj8U4(bool e)
            {
                lock (sessions)
                {
                    foreach (ServiceLicenseSession item in sessions.Values)
                    {
                        item.Stop();
                        if (e)
                        {
                            item.Send(2);
                        }
                    }
                }
            }

            internal static void QarYijrokm()
            {
                lock (sessions)
                {
                    foreach (ServiceLicenseSession item in sessions.Values)
                    {
                        item.Stop();
                    }
                    sessions.Clear();
                }
            }

            internal static void f6AYvGPpLd(string e, ServiceLicenseSession o)
            {
                lock (sessions)
                {
                    sessions[e] = o;
                }
            }

            internal void kx6Y9hmHk6(object e)
            {
                if (!Send(1))
                {
                    HandleServerError(flags);
                }
            }

            private void Stop()
            {
                if (HiVYL2gUN8 != null)
                {
                    HiVYL2gUN8.Dispose();
                    HiVYL2gUN8 = null;
                }
            }

            private bool Send(byte kind)
            {
                try
                {
                    byte[] reply = service.EIGwTGOrLkVIf0FnPhJw9iR(SessionRequest(kind, session, licenseId, signature));
                    return reply != null && reply.Length > 0 && reply[0] == 0;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
