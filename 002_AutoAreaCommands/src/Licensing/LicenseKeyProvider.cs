/*
 * Builds a machine fingerprint string from hardware identifiers read through WMI, network
 * interfaces and firmware tables, and reads or writes text in named streams attached to files.
 * Each hardware reader caches its result in a static field guarded by a matching "read" flag, so
 * WMI is queried at most once per process for that source. GetPrimaryMacAddress and
 * CollectDiskSerials also fill the macHashes and diskHashes collections, which ContainsMacHash and
 * ContainsDiskHash test. Those checks therefore reflect only hashes added by earlier calls. All
 * string literals come from TextResources.CryptoHelper.GetString by numeric id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing
{
	internal partial class LicenseKeyProvider : LicenseProvider
	{
		private uint flags = 1u;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetMachineFingerprint()
		{
			// The result is built in stages: pick a raw identifier, add the resource suffix and
			// the optional KeyPrefix, encrypt, take the first 16 bytes of its UTF-16 form, format
			// them, wrap them, then insert separators.
			string fingerprint = "";
			// A preset fixedFingerprint of at least 29 characters replaces every hardware lookup;
			// a shorter or null value is ignored.
			if (fixedFingerprint != null && fixedFingerprint.Length >= 29)
			{
				fingerprint = fixedFingerprint;
			}
			else
			{
				// Each next source is tried only when the previous call throws. An empty string
				// returned by GetBaseBoardId is kept and does not lead to the disk or processor
				// lookup.
				try
				{
					fingerprint = GetBaseBoardId();
				}
				catch
				{
					try
					{
						fingerprint = GetDiskSerial();
					}
					catch
					{
						try
						{
							fingerprint = GetProcessorId();
						}
						catch
						{
							fingerprint = "";
						}
					}
				}
			}
			fingerprint += TextResources.CryptoHelper.GetString(4840);
			if (KeyPrefix.Length > 0)
			{
				fingerprint = KeyPrefix + fingerprint;
			}
			fingerprint = EncryptText(fingerprint);
			byte[] bytes = Encoding.Unicode.GetBytes(fingerprint);
			fingerprint = "";
			// Only bytes 0 to 15 of the encrypted text's Unicode encoding are used, so the
			// formatted middle part depends on just the first eight UTF-16 characters.
			for (int i = 0; i < 16; i++)
			{
				fingerprint += bytes[i].ToString(TextResources.CryptoHelper.GetString(4706));
			}
			fingerprint = TextResources.CryptoHelper.GetString(4828) + fingerprint + TextResources.CryptoHelper.GetString(4834);
			// Each insert position is counted in the string as it stands after the earlier
			// inserts. So the four separators sit 5 characters apart only if the separator is one
			// character long.
			fingerprint = fingerprint.Insert(9, TextResources.CryptoHelper.GetString(3046));
			fingerprint = fingerprint.Insert(14, TextResources.CryptoHelper.GetString(3046));
			fingerprint = fingerprint.Insert(19, TextResources.CryptoHelper.GetString(3046));
			fingerprint = fingerprint.Insert(24, TextResources.CryptoHelper.GetString(3046));
			return fingerprint;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static uint ComputeCode(string path, string streamName, string text)
		{
			// Returns the byte count written by WriteStreamFile, 33 when the write call reports
			// failure, and 0 when anything throws, so callers cannot tell an exception from a
			// zero-byte write.
			try
			{
				uint result = WriteStreamFile(text, path, streamName);
				return result;
			}
			catch
			{
				return 0u;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ReadStream(string path, string streamName)
		{
			// Any failure to open or read the stream, including a missing stream, is turned into
			// an empty string.
			try
			{
				return ReadStreamFile(path, streamName);
			}
			catch
			{
				return "";
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RsaCryptoProvider LoadRsaKey(string keyXml, int keySize)
		{
			// The key size is passed to the constructor before the XML is loaded; the XML supplies
			// the actual key parameters.
			RsaCryptoProvider rsaCryptoProvider = new RsaCryptoProvider(keySize);
			rsaCryptoProvider.FromXmlString(keyXml);
			return rsaCryptoProvider;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool VerifyRsaSignature(RsaCryptoProvider provider, byte[] data, byte[] signature)
		{
			return provider.VerifySignature(data, signature);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte[] ReadAllBytes(string path)
		{
			byte[] array;
			// Opens with FileShare.Read so other readers may keep the file open while it is read.
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int num = 0;
				long length = fileStream.Length;
				// The file length is cast to int, so this reads files up to int.MaxValue bytes
				// into one array.
				int num2 = (int)length;
				array = new byte[num2];
				// Read may return fewer bytes than requested, so the loop advances the offset and
				// shrinks the remaining count until the whole length has been copied.
				while (num2 > 0)
				{
					int num3 = fileStream.Read(array, num, num2);
					num += num3;
					num2 -= num3;
				}
			}
			return array;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteAllBytes(string path, byte[] data)
		{
			// FileMode.Create truncates an existing file, so the file ends up holding exactly
			// data.
			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				fileStream.Write(data, 0, data.Length);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadStreamFile(string path, string streamName)
		{
			// The name opened is path, then the resource 4924 separator, then streamName. A handle
			// equal to uint.MaxValue is treated as failure and thrown as an exception carrying the
			// path, which ReadStream turns into "".
			uint num = CreateFile(path + TextResources.CryptoHelper.GetString(4924) + streamName, GenericRead, 1u, global::System.IntPtr.Zero, 3u, 0u, global::System.IntPtr.Zero);
			if (num != uint.MaxValue)
			{
				var num2 = GetFileSize(num, global::System.IntPtr.Zero);
				// The buffer is sized from GetFileSize and decoded as ASCII, so the whole stream
				// is returned as one string.
				var array = new byte[(long)((ulong)num2)];
				uint num3 = 0u;
				ReadFile(num, array, num2, ref num3, global::System.IntPtr.Zero);
				CloseHandle(num);
				return Encoding.ASCII.GetString(array, 0, array.Length);
			}
			throw new Exception(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static uint WriteStreamFile(string text, string path, string streamName)
		{
			uint num = 0u;
			// The text is encoded as ASCII before writing, so characters outside that range are
			// not stored as given.
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			uint num2 = CreateFile(path + TextResources.CryptoHelper.GetString(4924) + streamName, GenericWrite, 2u, global::System.IntPtr.Zero, 2u, 0u, global::System.IntPtr.Zero);
			// The handle is closed whether or not the write succeeded; only the write result
			// decides between 33 and the byte count.
			bool flag = WriteFile(num2, bytes, (uint)bytes.Length, ref num, global::System.IntPtr.Zero);
			CloseHandle(num2);
			if (!flag)
			{
				return 33u;
			}
			return num;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetProcessorId()
		{
			// processorIdRead is set after the try block, so a failed lookup is cached as well and
			// not retried.
			if (!processorIdRead)
			{
				try
				{
					var text = string.Empty;
					var managementClass = new ManagementClass(TextResources.CryptoHelper.GetString(4930));
					var instances = managementClass.GetInstances();
					// Instances are scanned in order. An instance whose property is empty or
					// throws on access is skipped with continue, and the first non-empty value
					// ends the loop with break.
					foreach (ManagementObject managementObject in instances)
					{
						if (text == string.Empty)
						{
							try
							{
								text = managementObject.Properties[TextResources.CryptoHelper.GetString(4964)].Value.ToString();
								if (text.Length == 0)
								{
									text = string.Empty;
									continue;
								}
							}
							catch
							{
								continue;
							}
							break;
						}
					}
					processorId = text;
				}
				catch
				{
				}
				processorIdRead = true;
			}
			if (processorId == string.Empty)
			{
				processorId = "";
			}
			return processorId;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetBaseBoardId()
		{
			if (!baseBoardIdRead)
			{
				// The flag is set before querying, so a query that throws leaves baseBoardId as it
				// was and is not retried on later calls.
				baseBoardIdRead = true;
				try
				{
					var instances = QueryWmiClass(TextResources.CryptoHelper.GetString(4990));
					// Three properties are read from the same instance collection, each taking its
					// first readable instance, and are concatenated in that order. A property read
					// that fails contributes an empty piece rather than failing the whole id.
					baseBoardId = GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5024)) + GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5042)) + GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5070));
				}
				catch
				{
				}
				if (baseBoardId == string.Empty)
				{
					baseBoardId = "";
				}
			}
			return baseBoardId;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetUuidOrMacAddress()
		{
			if (!uuidOrMacRead)
			{
				try
				{
					// The firmware table bytes are preferred; the WMI scan below runs only when
					// GetSmBiosUuid returns an empty string.
					var text = GetSmBiosUuid();
					if (text.Length == 0)
					{
						text = string.Empty;
						var managementClass = new ManagementClass(TextResources.CryptoHelper.GetString(5098));
						var instances = managementClass.GetInstances();
						foreach (ManagementObject managementObject in instances)
						{
							if (!(text == string.Empty))
							{
								break;
							}
							try
							{
								// An instance qualifies only when its resource 5168 property is
								// present and true and its resource 5190 property is non-empty.
								// That value is uppercased with the resource 4924 text removed,
								// and the first qualifying instance ends the scan.
								if (managementObject[TextResources.CryptoHelper.GetString(5168)] != null && (bool)managementObject[TextResources.CryptoHelper.GetString(5168)] && managementObject[TextResources.CryptoHelper.GetString(5190)] != null && managementObject[TextResources.CryptoHelper.GetString(5190)].ToString().Length > 0)
								{
									text = managementObject[TextResources.CryptoHelper.GetString(5190)].ToString().ToUpper();
									text = text.Replace(TextResources.CryptoHelper.GetString(4924), "");
								}
							}
							catch
							{
							}
						}
					}
					uuidOrMac = text;
				}
				catch
				{
				}
				uuidOrMacRead = true;
			}
			if (uuidOrMac == string.Empty)
			{
				uuidOrMac = "";
			}
			return uuidOrMac;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ContainsMacHash(string hash)
		{
			// The result reflects only hashes added so far by GetPrimaryMacAddress, so this
			// returns false for every hash until that method has run.
			if (macHashes.Contains(hash))
			{
				return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetPrimaryMacAddress()
		{
			if (!macAddressRead)
			{
				try
				{
					var list = new List<string>();
					// The first pass collects the addresses of WMI objects whose resource 5442
					// property contains the resource 5468 text. The resource 4924 text is stripped
					// from them so they can be compared with PhysicalAddress.ToString output.
					var managementObjectSearcher = new ManagementObjectSearcher(TextResources.CryptoHelper.GetString(5214));
					foreach (ManagementObject managementObject in managementObjectSearcher.Get())
					{
						if (managementObject[TextResources.CryptoHelper.GetString(5442)].ToString().Contains(TextResources.CryptoHelper.GetString(5468)))
						{
							var item = managementObject[TextResources.CryptoHelper.GetString(5480)].ToString().Replace(TextResources.CryptoHelper.GetString(4924), "");
							list.Add(item);
						}
					}
					var text = "";
					var num = int.MaxValue;
					var text2 = "";
					foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
					{
						// Only Ethernet, FastEthernetFx and FastEthernetT interfaces that support
						// IPv4 are considered; wireless and other types are neither hashed nor
						// eligible as the primary address.
						if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)
						{
							if (networkInterface.Supports(NetworkInterfaceComponent.IPv4))
							{
								var text3 = networkInterface.GetPhysicalAddress().ToString();
								if (text3 != null && text3.Length > 0)
								{
									text2 = "";
									if (text3.Length > 0)
									{
										// The raw address is split into two-character pairs joined
										// by the resource 3046 separator. For example,
										// 001A2B3C4D5E gives six pairs with five separators, and
										// that text is hashed.
										for (var i = 0; i < text3.Length / 2; i++)
										{
											if (i > 0)
											{
												text2 += TextResources.CryptoHelper.GetString(3046);
											}
											text2 += text3.Substring(i * 2, 2);
										}
										var array = TextResources.CryptoHelper.Hash(Encoding.Unicode.GetBytes(text2));
										// The short hash is built from bytes 3 and 11 of the
										// digest, formatted and joined; it is stored as both key
										// and value.
										var text4 = array[3].ToString(TextResources.CryptoHelper.GetString(4706));
										text4 += array[11].ToString(TextResources.CryptoHelper.GetString(4706));
										macHashes.Add(text4, text4);
									}
								}
								// Among interfaces that the WMI pass also reported, the one with
								// the lowest IPv4 interface index wins. For example, with indexes
								// 12 and 7 the second one's address is kept.
								if (list.Contains(text3))
								{
									var iPv4Properties = networkInterface.GetIPProperties().GetIPv4Properties();
									if (iPv4Properties != null && iPv4Properties.Index < num)
									{
										num = iPv4Properties.Index;
										text = text3;
									}
								}
							}
						}
					}
					text2 = "";
					// The chosen address is reformatted into separated pairs the same way as for
					// hashing. No match leaves macAddress empty.
					if (text.Length > 0)
					{
						for (var j = 0; j < text.Length / 2; j++)
						{
							if (j > 0)
							{
								text2 += TextResources.CryptoHelper.GetString(3046);
							}
							text2 += text.Substring(j * 2, 2);
						}
						macAddress = text2;
					}
					else
					{
						macAddress = "";
					}
				}
				catch
				{
					macAddress = "";
				}
				// The flag is set only after the whole scan, including the catch path, so a failed
				// scan is also cached.
				macAddressRead = true;
				if (macAddress == string.Empty)
				{
					macAddress = "";
				}
			}
			return macAddress;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetWmiProperty(string className, string propertyName)
		{
			var empty = string.Empty;
			try
			{
				var managementClass = new ManagementClass(className);
				var instances = managementClass.GetInstances();
				// The first instance whose property reads without throwing ends the loop, even
				// when its value is an empty string. A missing or null property throws and moves
				// on to the next instance.
				foreach (ManagementObject managementObject in instances)
				{
					if (empty == "")
					{
						try
						{
							empty = managementObject[propertyName].ToString();
							break;
						}
						catch
						{
							empty = "";
						}
					}
				}
			}
			catch
			{
				empty = "";
			}
			return empty;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetFirstPropertyValue(ManagementObjectCollection instances, string propertyName)
		{
			var empty = string.Empty;
			try
			{
				// Enumerates a collection that callers may pass to several calls in turn;
				// GetBaseBoardId and GetBiosId read several properties from one collection this
				// way.
				foreach (ManagementObject managementObject in instances)
				{
					if (empty == "")
					{
						try
						{
							empty = managementObject[propertyName].ToString();
							break;
						}
						catch
						{
							empty = "";
						}
					}
				}
			}
			catch
			{
				empty = "";
			}
			return empty;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ManagementObjectCollection QueryWmiClass(string className)
		{
			var managementClass = new ManagementClass(className);
			var instances = managementClass.GetInstances();
			return instances;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetBiosId()
		{
			if (!biosIdRead)
			{
				try
				{
					biosIdRead = true;
					var instances = QueryWmiClass(TextResources.CryptoHelper.GetString(5504));
					// Four properties of the first readable instances are concatenated in a fixed
					// order; changing that order changes the resulting id.
					biosId = GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5042)) + GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5528)) + GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5566)) + GetFirstPropertyValue(instances, TextResources.CryptoHelper.GetString(5592));
				}
				catch
				{
					biosId = "";
				}
			}
			return biosId;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetSystemSerial()
		{
			if (!systemSerialRead)
			{
				try
				{
					systemSerialRead = true;
					systemSerial = GetWmiProperty(TextResources.CryptoHelper.GetString(5610), TextResources.CryptoHelper.GetString(5070));
				}
				catch
				{
					systemSerial = "";
				}
			}
			return systemSerial;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDiskSerial()
		{
			// Later calls return the cached value, which is the trimmed serial when the first call
			// found one and "" otherwise.
			if (diskSerialRead)
			{
				return diskSerial;
			}
			diskSerialRead = true;
			diskSerial = "";
			try
			{
				var arrayList = new ArrayList();
				var managementObjectSearcher = new ManagementObjectSearcher(TextResources.CryptoHelper.GetString(5656));
				foreach (ManagementObject managementObject in managementObjectSearcher.Get())
				{
					// Keeps the resource 5718 identifier of every object whose resource 5738 value
					// is present and differs from both excluded values (resource 5768 and 5778).
					if (managementObject[TextResources.CryptoHelper.GetString(5718)] != null && managementObject[TextResources.CryptoHelper.GetString(5738)] != null && managementObject[TextResources.CryptoHelper.GetString(5738)].ToString() != TextResources.CryptoHelper.GetString(5768) && managementObject[TextResources.CryptoHelper.GetString(5738)].ToString() != TextResources.CryptoHelper.GetString(5778))
					{
						arrayList.Add(managementObject[TextResources.CryptoHelper.GetString(5718)].ToString());
					}
				}
				managementObjectSearcher = new ManagementObjectSearcher(TextResources.CryptoHelper.GetString(5790));
				var managementObjectCollection = managementObjectSearcher.Get();
				// Identifiers are tried in the order the first query returned them. For each one,
				// the second query's objects are searched for a matching resource 5860 value that
				// has a serial.
				foreach (string text2 in arrayList)
				{
					foreach (ManagementObject managementObject in managementObjectCollection)
					{
						if (managementObject[TextResources.CryptoHelper.GetString(5860)] != null)
						{
							var text = managementObject[TextResources.CryptoHelper.GetString(5860)].ToString();
							if (text == text2 && managementObject[TextResources.CryptoHelper.GetString(5070)] != null)
							{
								var obj = managementObject[TextResources.CryptoHelper.GetString(5070)];
								// A serial that is empty or starts with control character 31 ends
								// the search for this identifier, and the next identifier is
								// tried; the first usable serial is trimmed and returned.
								if (obj == null || obj.ToString() == string.Empty || obj.ToString()[0] == Convert.ToChar(31))
								{
									break;
								}
								diskSerial = obj.ToString().Trim();
								return diskSerial;
							}
						}
					}
				}
			}
			catch
			{
				diskSerial = "";
			}
			return "";
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ContainsDiskHash(string hash)
		{
			if (diskHashes.Contains(hash))
			{
				return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string CollectDiskSerials()
		{
			// Cached calls return the first serial found even though diskHashes already holds
			// hashes for every matching disk.
			if (diskSerialsRead)
			{
				return firstDiskSerial;
			}
			diskSerialsRead = true;
			firstDiskSerial = "";
			var flag = false;
			try
			{
				var arrayList = new ArrayList();
				var dictionary = new Dictionary<string, string>();
				var managementObjectSearcher = new ManagementObjectSearcher(TextResources.CryptoHelper.GetString(5656));
				foreach (ManagementObject managementObject in managementObjectSearcher.Get())
				{
					if (managementObject[TextResources.CryptoHelper.GetString(5718)] != null && managementObject[TextResources.CryptoHelper.GetString(5738)] != null && managementObject[TextResources.CryptoHelper.GetString(5738)].ToString() != TextResources.CryptoHelper.GetString(5768) && managementObject[TextResources.CryptoHelper.GetString(5738)].ToString() != TextResources.CryptoHelper.GetString(5778))
					{
						arrayList.Add(managementObject[TextResources.CryptoHelper.GetString(5718)].ToString());
						// Unlike GetDiskSerial, the serial comes from the first query itself and
						// is stored by identifier only when it is non-blank after trimming.
						if (managementObject[TextResources.CryptoHelper.GetString(5070)] != null && managementObject[TextResources.CryptoHelper.GetString(5070)].ToString().Trim().Length > 0)
						{
							dictionary[managementObject[TextResources.CryptoHelper.GetString(5718)].ToString()] = managementObject[TextResources.CryptoHelper.GetString(5070)].ToString().Trim();
						}
					}
				}
				managementObjectSearcher = new ManagementObjectSearcher(TextResources.CryptoHelper.GetString(5790));
				var managementObjectCollection = managementObjectSearcher.Get();
				foreach (string text in arrayList)
				{
					foreach (ManagementObject managementObject in managementObjectCollection)
					{
						if (managementObject[TextResources.CryptoHelper.GetString(5860)] != null)
						{
							var text2 = managementObject[TextResources.CryptoHelper.GetString(5860)].ToString();
							// Every identifier that matches an object in the second query and has
							// a stored serial adds a hash to diskHashes; only the first such match
							// sets firstDiskSerial.
							if (text2 == text && dictionary.ContainsKey(text2))
							{
								var array = TextResources.CryptoHelper.Hash(Encoding.Unicode.GetBytes(dictionary[text2]));
								var text3 = array[3].ToString(TextResources.CryptoHelper.GetString(4706));
								text3 += array[11].ToString(TextResources.CryptoHelper.GetString(4706));
								diskHashes.Add(text3, text3);
								if (!flag)
								{
									flag = true;
									firstDiskSerial = dictionary[text2];
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			if (flag)
			{
				return firstDiskSerial;
			}
			return "";
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDiskDeviceName()
		{
			if (!diskDeviceNameRead)
			{
				diskDeviceNameRead = true;
				try
				{
					var text = string.Empty;
					var managementClass = new ManagementClass(TextResources.CryptoHelper.GetString(5870));
					var instances = managementClass.GetInstances();
					foreach (ManagementObject managementObject in instances)
					{
						try
						{
							// An instance is taken only while no value has been accepted yet. Its
							// value is cleared if it contains the resource 5930 text or if its
							// resource 5738 value equals either excluded value, and a non-empty
							// value ends the loop.
							if (text == string.Empty && managementObject.Properties[TextResources.CryptoHelper.GetString(5904)] != null && managementObject.Properties[TextResources.CryptoHelper.GetString(5904)].Value != null)
							{
								text = managementObject.Properties[TextResources.CryptoHelper.GetString(5904)].Value.ToString();
								if (text.Length > 0 && text.IndexOf(TextResources.CryptoHelper.GetString(5930)) >= 0)
								{
									text = "";
								}
								if (managementObject.Properties[TextResources.CryptoHelper.GetString(5738)] != null && managementObject.Properties[TextResources.CryptoHelper.GetString(5738)].Value != null)
								{
									if (managementObject.Properties[TextResources.CryptoHelper.GetString(5738)].Value.ToString() == TextResources.CryptoHelper.GetString(5768))
									{
										text = "";
									}
									if (managementObject.Properties[TextResources.CryptoHelper.GetString(5738)].Value.ToString() == TextResources.CryptoHelper.GetString(5778))
									{
										text = "";
									}
								}
								if (text.Length == 0)
								{
									text = string.Empty;
								}
								else
								{
									break;
								}
							}
						}
						catch
						{
						}
					}
					if (text == string.Empty)
					{
						text = "";
					}
					diskDeviceName = text;
					if (diskDeviceName.Length > 0)
					{
						// Only the text after the last backslash is kept; for example, A\B\C
						// becomes C, and a value with no backslash is kept whole.
						var array = diskDeviceName.Split('\\');
						diskDeviceName = array[array.Length - 1];
					}
				}
				catch
				{
					diskDeviceName = "";
				}
			}
			return diskDeviceName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetSmBiosUuid()
		{
			var text = string.Empty;
			try
			{
				// The buffer starts at the size of SmBiosTable. When the first query returns 111,
				// the buffer is reallocated to the size written back into num and queried once
				// more.
				long num = Marshal.SizeOf(typeof(SmBiosTable));
				var ptr = Marshal.AllocHGlobal(new IntPtr(num));
				var num2 = QueryFirmwareTable(ptr, ref num);
				if (num2 == 111)
				{
					ptr = Marshal.ReAllocHGlobal(ptr, new IntPtr(num));
					num2 = QueryFirmwareTable(ptr, ref num);
				}
				if (num2 == 0)
				{
					var ptr2 = ptr;
					var table = (SmBiosTable)Marshal.PtrToStructure(ptr2, typeof(SmBiosTable));
					var array = table.Data;
					// Table.Length bytes of the data array are formatted and concatenated in
					// order, so the result length grows with the table length.
					for (var i = 0; i < (long)((ulong)table.Length); i++)
					{
						text += array[i].ToString(TextResources.CryptoHelper.GetString(4706));
					}
					// The unmanaged buffer is freed on both the success and the failure branch of
					// the query result.
					Marshal.FreeHGlobal(ptr);
				}
				else
				{
					Marshal.FreeHGlobal(ptr);
				}
			}
			catch
			{
			}
			if (text == string.Empty)
			{
				text = "";
			}
			return text;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEnabled()
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LicenseKeyProvider()
		{
		}
	}
}
