using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using IntelliLock.Licensing;

namespace LicenseUtilities
{
	internal partial class LicenseFileStore : LicenseProvider
	{
		[DllImport("user32.dll", EntryPoint = "EnableWindow")]
		internal static extern bool EnableWindow(IntPtr e, bool o);

		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr e, int o);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true)]
		internal static extern IntPtr GetCurrentProcessHandle();

		internal static object syncRoot = new object();

		internal static object hardwareSyncRoot = new object();

		internal static byte[] currentLicenseBytes;

		/// <summary>
		/// The heartbeat reply's key and IV: resources of the original build that this source does
		/// not hold; zero placeholders here.
		/// </summary>
		internal static byte[] HeartbeatKey = new byte[32];

		internal static byte[] HeartbeatIV = new byte[16];

		/// <summary>
		/// The shutdown switch, delay and SharedTimer's start are embedded settings of the original
		/// build; nothing in this source sets them.
		/// </summary>
		internal static bool UseShutdownTimer;

		internal static int ShutdownDelay;

		internal static bool LicenseCheckFailed;

		internal static string[] HardwareValues;

		internal static string StoreKey;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override System.ComponentModel.License GetLicense(LicenseContext e, Type o, object s, bool x)
		{
			lock (syncRoot)
			{
				// A licence that an earlier check stored as valid is the process's licence; without
				// one this provider looks for its own.
				System.ComponentModel.License result = EvaluationMonitor.licensechecked && EvaluationMonitor.CurrentLicense.LicenseStatus == LicenseStatus.Licensed
					? new FileLicense(Convert.ToBase64String(currentLicenseBytes ?? new byte[0]))
					: evalLicense(e, o, s, x, false, false, false, "", "", null, false, false, false);
				EvaluationMonitor.CheckFinished();
				// Null refuses: LicenseManager.Validate then throws LicenseException.
				return result;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal System.ComponentModel.License evalLicense(LicenseContext e, Type o, object s, bool x, bool am, bool an, bool ao, string ap, string aq, byte[] ar, bool at, bool au, bool av)
		{
			lock (syncRoot)
			{
				IntelliLock.Licensing.License license = new IntelliLock.Licensing.License();
				license.LicenseStatus = LicenseStatus.LicenseFileNotFound;
				// A licence handed in (am) is checked alone; otherwise the key saved in the licence
				// context comes first, then the files that StoreLicenseAsResource writes.
				byte[] data = ar ?? (string.IsNullOrEmpty(aq) ? null : ConvertSerial(aq));
				if (data == null && !am)
				{
					data = FindLicense(e, license);
				}
				if (data != null)
				{
					license.LicenseStatus = HardwareInfo.VerifySignature(data) ? ReadTerms(license, data) : LicenseStatus.InvalidSignature;
				}
				EvaluationMonitor.CurrentLicense = license;
				if (license.LicenseStatus != LicenseStatus.Licensed)
				{
					return null;
				}
				currentLicenseBytes = data;
				return new FileLicense(Convert.ToBase64String(data));
			}
		}

		private static byte[] FindLicense(LicenseContext e, IntelliLock.Licensing.License o)
		{
			try
			{
				string key = e.GetSavedLicenseKey(Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554454)), null);
				if (!string.IsNullOrEmpty(key))
				{
					return Convert.FromBase64String(key);
				}
			}
			catch
			{
			}
			string name = GetLicenseFileName(ResourceLoader.ResourceBootstrap.DecodeResourceString(5052));
			foreach (string path in new string[] { GetPrimaryLicensePath(name), GetFallbackLicensePath(name) })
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
		internal static LicenseStatus ReadTerms(IntelliLock.Licensing.License o, byte[] e)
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
			}
			catch
			{
				return LicenseStatus.InvalidSignature;
			}
			if (o.HardwareLock_Enabled)
			{
				HardwareInfo info = new HardwareInfo();
				info.OptionA = o.HardwareLock_Mainboard;
				info.OptionB = o.HardwareLock_BIOS;
				info.OptionC = o.HardwareLock_OS;
				info.OptionD = o.HardwareLock_HDD;
				info.OptionE = o.HardwareLock_MAC;
				info.OptionF = o.HardwareLock_CPU;
				info.HardwareIdText = o.HardwareID;
				bool[] matches = new bool[6];
				CompareHardwareID(0, info, ref matches[0], ref matches[1], ref matches[2], ref matches[3], ref matches[4], ref matches[5]);
				// HardwareToleranceLevel is the number of parts that may have changed.
				if (matches.Count(match => !match) > o.HardwareToleranceLevel)
				{
					return LicenseStatus.HardwareNotMatched;
				}
			}
			if (o.ExpirationDate_Enabled && DateTime.Now > o.ExpirationDate)
			{
				return LicenseStatus.FullVersionExpired;
			}
			return LicenseStatus.Licensed;
		}

		/// <summary>
		/// A serial is the text form of the licence, its bytes in Base64; other text is no licence.
		/// </summary>
		internal static byte[] ConvertSerial(string e)
		{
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
		internal static string GetLicenseFileName(string e)
		{
			return typeof(LicenseFileStore).Assembly.GetName().Name + e;
		}

		internal static string GetPrimaryLicensePath(string e)
		{
			return Path.Combine(Path.GetDirectoryName(typeof(LicenseFileStore).Assembly.Location), e);
		}

		internal static string GetSerialFilePath(string e)
		{
			return Path.ChangeExtension(GetPrimaryLicensePath(e), "txt");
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

		internal static void ShowMessage(string e)
		{
			System.Windows.Forms.MessageBox.Show(e);
		}

		/// <summary>
		/// Returns false when either range runs past its array. A count of 0 returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool BytesEqual(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
		{
			if (firstOffset + count > first.Length || secondOffset + count > second.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (first[firstOffset + i] != second[secondOffset + i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads this machine's six hardware values once; true reads them again. A value that
		/// can't be read is empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Refresh(bool e)
		{
			if (HardwareValues != null && !e)
			{
				return;
			}
			string mac = "";
			try
			{
				mac = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length > 0) ?? "";
			}
			catch
			{
			}
			HardwareValues = new string[] { ReadHardwareValue("Win32_BaseBoard", "SerialNumber"), ReadHardwareValue("Win32_BIOS", "SerialNumber"), ReadHardwareValue("Win32_OperatingSystem", "SerialNumber"), ReadHardwareValue("Win32_DiskDrive", "SerialNumber"), mac, ReadHardwareValue("Win32_Processor", "ProcessorId") };
		}

		private static string ReadHardwareValue(string e, string o)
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
		/// Six groups, mainboard, BIOS, OS, disk, MAC and CPU, each four hex digits of the value's
		/// hash, or 0000 for a part left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ComputeHardwareID(bool main, bool bios, bool os, bool hd, bool net, bool cpu)
		{
			bool[] parts = new bool[] { main, bios, os, hd, net, cpu };
			string[] groups = new string[6];
			for (int i = 0; i < 6; i++)
			{
				byte[] hash = ResourceLoader.ResourceBootstrap.ComputeHash2(Encoding.Unicode.GetBytes(HardwareValues[i]));
				groups[i] = parts[i] ? hash[3].ToString("X2") + hash[11].ToString("X2") : "0000";
			}
			return string.Join("-", groups);
		}

		/// <summary>
		/// Compares the given id with this machine's, part by part, in ComputeHardwareID's order;
		/// a part the info doesn't lock matches. The first argument is 0 at every call and is not
		/// read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CompareHardwareID(int e, HardwareInfo o, ref bool main, ref bool bios, ref bool os, ref bool hd, ref bool net, ref bool cpu)
		{
			lock (hardwareSyncRoot)
			{
				Refresh(false);
				string[] given = (o.HardwareIdText ?? "").Split('-');
				string[] current = ComputeHardwareID(true, true, true, true, true, true).Split('-');
				Func<int, bool, bool> match = (i, locked) => !locked || (given.Length == 6 && string.Equals(given[i], current[i], StringComparison.OrdinalIgnoreCase));
				main = match(0, o.OptionA);
				bios = match(1, o.OptionB);
				os = match(2, o.OptionC);
				hd = match(3, o.OptionD);
				net = match(4, o.OptionE);
				cpu = match(5, o.OptionF);
			}
		}

		/// <summary>
		/// Custom state is kept per machine: Prepare names the store after this machine's
		/// hardware id, each load fills the record from its store if it is still empty, and Save
		/// writes the type's store.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Prepare(bool e)
		{
			lock (hardwareSyncRoot)
			{
				Refresh(false);
				StoreKey = ComputeHardwareID(e, e, e, e, e, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Load(ref LicenseData e, object o, bool s)
		{
			ReadState(ref e, GetPrimaryLicensePath(StoreKey));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadForType(ref LicenseData e, Type o, object s)
		{
			ReadState(ref e, GetFallbackLicensePath(StoreKey + o.FullName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Read(ref LicenseData e, object o, bool s)
		{
			ReadState(ref e, GetFallbackLicensePath(StoreKey));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Save(ref LicenseData e, Type o, bool s, object x)
		{
			File.WriteAllText(GetFallbackLicensePath(StoreKey + o.FullName), e.CustomValue);
		}

		private static void ReadState(ref LicenseData e, string o)
		{
			if (e == null && File.Exists(o))
			{
				e = new LicenseData();
				e.CustomValue = File.ReadAllText(o);
			}
		}

		internal class LicenseData
		{
			internal string CustomValue;
		}

		internal class HardwareInfo
		{
			internal bool OptionA;
			internal bool OptionB;
			internal bool OptionC;
			internal bool OptionD;
			internal bool OptionE;
			internal bool OptionF;
			internal string HardwareIdText;
			internal bool AllowBackup;
			internal string NetworkMessage;
			internal bool AllowExport;

			/// <summary>
			/// The product's RSA public key (XML), a resource of the original build that this source
			/// does not hold; without it no signature verifies.
			/// </summary>
			private static readonly string PublicKey = null;

			/// <summary>
			/// Signed data is a 4-byte length n, n signature bytes, then the content; the signature
			/// is RSA over the content's MD5 hash.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool VerifySignature(byte[] e)
			{
				try
				{
					BinaryReader reader = new BinaryReader(new MemoryStream(e));
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] content = reader.ReadBytes(e.Length - 4 - signature.Length);
					RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
					rsa.FromXmlString(PublicKey);
					return rsa.VerifyHash(ResourceLoader.ResourceBootstrap.ComputeHash2(content), CryptoConfig.MapNameToOID("MD5"), signature);
				}
				catch
				{
					return false;
				}
			}
		}

		internal class FileLicense : System.ComponentModel.License
		{
			private readonly string key;

			internal FileLicense(string e)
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

		private class ShutdownTimer
		{
			internal static Timer ActiveTimer;

			/// <summary>
			/// The timer is disposed before termination so that its 30000 ms period never causes a
			/// second call.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OnElapsed(object e)
			{
				ActiveTimer.Dispose();
				try
				{
					TerminateProcess(GetCurrentProcessHandle(), 1);
				}
				catch
				{
				}
			}
		}

		internal class LicenseActivator
		{
			private object client;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseActivator(string e)
			{
				client = new ActivationServiceClient(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ActivateLicense(byte[] e)
			{
				return ((ActivationServiceClient)client).Activate(e);
			}
		}

		[DebuggerStepThrough]
		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DesignerCategory("code")]
		internal partial class ActivationServiceClient : SoapHttpClientProtocol
		{
			internal event EventHandler<ByteArrayCompletedEventArgs> activateCompleted;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ActivationServiceClient(string e)
			{
				Url = e;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[return: XmlElement(DataType = "base64Binary")]
			[SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
			public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
			{
				return (byte[])Invoke(nameof(Activate), new object[] { license })[0];
			}
		}

		[ServiceContract]
		internal interface ILicenseService
		{
			[OperationContract]
			byte[] EIGwTGOrLkVIf0FnPhJw9iR(byte[] e);
		}
	}
}
