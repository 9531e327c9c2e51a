using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using IntelliLock.Licensing;
using RuntimeProvider = Licensing.ResourceLicenseProvider;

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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override System.ComponentModel.License GetLicense(LicenseContext e, Type o, object s, bool x)
		{
			lock (syncRoot)
			{
				return RuntimeProvider.Consult(currentLicenseBytes, () => evalLicense(e, o, s, x, false, false, false, "", "", null, false, false, false));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal System.ComponentModel.License evalLicense(LicenseContext e, Type o, object s, bool x, bool am, bool an, bool ao, string ap, string aq, byte[] ar, bool at, bool au, bool av)
		{
			lock (syncRoot)
			{
				// A licence handed in (am) is checked alone; otherwise the key saved in the licence
				// context comes first, then the files that StoreLicenseAsResource writes.
				return RuntimeProvider.Check(ar ?? (string.IsNullOrEmpty(aq) ? null : ConvertSerial(aq)), am, license => FindLicense(e, license), HardwareInfo.VerifySignature, MatchesHardware, ref currentLicenseBytes);
			}
		}

		private static byte[] FindLicense(LicenseContext e, IntelliLock.Licensing.License o)
		{
			string name = GetLicenseFileName(ResourceLoader.ResourceBootstrap.DecodeResourceString(5052));
			return RuntimeProvider.SavedLicense(() => e.GetSavedLicenseKey(Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554454)), null))
				?? RuntimeProvider.LicenseFile(o, GetPrimaryLicensePath(name), GetFallbackLicensePath(name));
		}

		/// <summary>
		/// The hardware lock of the licence terms (RuntimeProvider.ReadTerms), compared with this
		/// machine part by part.
		/// </summary>
		internal static bool MatchesHardware(IntelliLock.Licensing.License o)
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
			return RuntimeProvider.WithinTolerance(o, matches);
		}

		/// <summary>
		/// A serial is the text form of the licence, its bytes in Base64; other text is no licence.
		/// </summary>
		internal static byte[] ConvertSerial(string e)
		{
			return RuntimeProvider.ToLicenseBytes(e);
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
			HardwareValues = new string[] { RuntimeProvider.ReadHardwareValue("Win32_BaseBoard", "SerialNumber"), RuntimeProvider.ReadHardwareValue("Win32_BIOS", "SerialNumber"), RuntimeProvider.ReadHardwareValue("Win32_OperatingSystem", "SerialNumber"), RuntimeProvider.ReadHardwareValue("Win32_DiskDrive", "SerialNumber"), RuntimeProvider.ReadMacAddress(), RuntimeProvider.ReadHardwareValue("Win32_Processor", "ProcessorId") };
		}

		/// <summary>
		/// Six groups, mainboard, BIOS, OS, disk, MAC and CPU, each four hex digits of the value's
		/// hash, or 0000 for a part left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ComputeHardwareID(bool main, bool bios, bool os, bool hd, bool net, bool cpu)
		{
			return RuntimeProvider.ComposeHardwareId(HardwareValues, main, bios, os, hd, net, cpu);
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
				bool[] match = RuntimeProvider.MatchHardwareId(o.HardwareIdText, HardwareValues, o.OptionA, o.OptionB, o.OptionC, o.OptionD, o.OptionE, o.OptionF);
				main = match[0];
				bios = match[1];
				os = match[2];
				hd = match[3];
				net = match[4];
				cpu = match[5];
			}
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

		/// <summary>
		/// A failed licence check, once SharedTimer ticks: e ends the process, through the runtime's
		/// helper, as the other failure handlers' timers end it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void HandleLicenseFailure(bool e)
		{
			if (e)
			{
				RuntimeProvider.EndProcess(SharedTimer.CheckTimer);
			}
		}

		private class ShutdownTimer
		{
			internal static Timer ActiveTimer;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OnElapsed(object e)
			{
				RuntimeProvider.EndProcess(ActiveTimer);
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
