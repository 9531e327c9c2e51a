using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Management;
using System.Drawing;
using System.Web.Services;
using System.Xml.Serialization;
namespace lanviTec
{
	internal partial class DecryptingLicenseProvider : LicenseProvider
	{
		private partial class LicenseSettings
		{
			public LicenseSettings()
			{
				this.ProductName = "";
				this.ValidationErrors = new ArrayList();
				this.AllowTrial = true;
				this.AllowOffline = true;
				this.SupportEmail = "";
				this.LogVerbose = true;
				this.EnableCache = true;
				this.ThemeName = "";
				this.UseDarkMode = true;
				this.LanguageCode = PayloadCodec.StringDecoder.Decode(5684);
				this.RetryLimit = 28;
				this.ProxyHost = DecryptingLicenseProvider.LicenseEdition.CompanyKeyName;
				this.ProxyPort = 5;
				this.UpdateIntervalDays = 31;
				this.LastCheckedAt = DateTime.Now.AddDays(1.0);
				this.MaxConnections = 20;
				this.BufferSize = 10;
				this.ExpiryWarningDays = 60;
				this.PageSize = 1;
				this.UseSsl = true;
				this.IgnoreCertErrors = true;
				this.AllowGuest = true;
				this.KeepHistory = true;
				this.ShowHelp = true;
				this.ConfirmDelete = true;
				this.AutoSave = true;
				this.BackupOnSave = true;
				this.CompactStorage = true;
				this.SyncOnStart = true;
				this.SyncOnExit = true;
				this.DebugMode = true;
				this.ShowTimestamps = true;
				this.EnableShortcuts = true;
				this.EnableHotkeys = true;
				this.ServerUrl = PayloadCodec.StringDecoder.Decode(5702);
				this.ApiToken = PayloadCodec.StringDecoder.Decode(6014);
				this.DataFolder = PayloadCodec.StringDecoder.Decode(6236);
				this.BackupFolder = PayloadCodec.StringDecoder.Decode(6664);
				this.TempFolder = PayloadCodec.StringDecoder.Decode(6934);
				this.UserName = PayloadCodec.StringDecoder.Decode(7108);
				this.DisplayName = PayloadCodec.StringDecoder.Decode(7442);
				this.ContactPhone = PayloadCodec.StringDecoder.Decode(7496);
				this.Notes = PayloadCodec.StringDecoder.Decode(7658);
				this.Tag = PayloadCodec.StringDecoder.Decode(7850);
				this.Category = PayloadCodec.StringDecoder.Decode(8036);
				this.Region = "";
				this.Comment = PayloadCodec.StringDecoder.Decode(8146);
				this.ExtraProperties = new Hashtable();
			}

			internal bool VerifyLicense(byte[] e)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(e);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] array = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] array2 = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)array.Length));
					binaryReader.Close();
					return VerifySignature(GetPublicKey(PayloadCodec.StringDecoder.Decode(8168)), array2, array) ? true : false;
				}
				catch
				{
					return false;
				}
			}

			internal bool LoadSettings(byte[] e)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(e);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] array = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] array2 = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)array.Length));
					binaryReader.Close();
					string @string = Encoding.Unicode.GetString(array2, 0, array2.Length);
					this.ValidationErrors.Clear();
					this.ExtraProperties.Clear();
					string[] array3 = @string.Split(new char[]
					{
					'|'
					});
					for (int i = 0; i < array3.Length / 2; i++)
					{
						string text = array3[i * 2];
						if (text != null)
						{
							if (SettingKeys.KeyIndex == null)
							{
								Dictionary<string, int> dictionary = new Dictionary<string, int>(68);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9002), 0);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9046), 1);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9080), 2);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9122), 3);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9144), 4);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9166), 5);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9192), 6);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9220), 7);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9230), 8);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9240), 9);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9252), 10);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9260), 11);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9284), 12);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9310), 13);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9336), 14);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9346), 15);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9368), 16);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9396), 17);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9416), 18);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9446), 19);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9480), 20);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9514), 21);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9538), 22);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9582), 23);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9614), 24);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9652), 25);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9684), 26);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9728), 27);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9760), 28);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9804), 29);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9828), 30);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9864), 31);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9882), 32);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9912), 33);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9936), 34);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9972), 35);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(9994), 36);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10028), 37);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10044), 38);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10092), 39);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10146), 40);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10172), 41);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10206), 42);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10254), 43);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10280), 44);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10306), 45);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10344), 46);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10390), 47);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10426), 48);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10456), 49);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10480), 50);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10520), 51);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10560), 52);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10604), 53);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10636), 54);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10674), 55);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10712), 56);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10762), 57);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10820), 58);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10868), 59);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10910), 60);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10946), 61);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(10998), 62);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(11054), 63);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(11106), 64);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(11150), 65);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(11194), 66);
								dictionary.Add(PayloadCodec.StringDecoder.Decode(11220), 67);
								SettingKeys.KeyIndex = dictionary;
							}
							int num;
							if (SettingKeys.KeyIndex.TryGetValue(text, out num))
							{
								switch (num)
								{
								case 0:
									this.AutoRenew = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 1:
									this.RequireNetwork = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 2:
									this.SupportEmail = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 3:
									this.AllowTrial = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 4:
									this.AllowOffline = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 5:
									this.ShowNotice = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 6:
									this.LogEnabled = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 7:
									this.LogVerbose = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 8:
									this.ExitOnFail = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 9:
									this.EnableCache = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 10:
									this.EnableTelemetry = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 11:
									this.AllowExport = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 12:
									this.AllowImport = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 13:
									this.ThemeName = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 14:
									this.ShowSplash = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 15:
									this.UseDarkMode = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 16:
									this.ShowToolbar = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 17:
									this.ShowStatusBar = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 18:
									this.LanguageCode = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 19:
									this.ConfirmClose = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 20:
									this.RetryLimit = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 21:
									this.ProxyHost = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 22:
									this.ProxyPort = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 23:
									this.TimeoutSeconds = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 24:
									this.UseProxy = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 25:
									this.CheckUpdates = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 26:
									this.UpdateIntervalDays = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 27:
									this.IsFirstRun = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 28:
									this.LastCheckedAt = this.ParseDate(array3[i * 2 + 1]);
									break;
								case 29:
									this.ShowTips = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 30:
									this.MaxConnections = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 31:
									this.ReadOnlyMode = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 32:
									this.BufferSize = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 33:
									this.CompressData = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 34:
									this.ExpiryWarningDays = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 35:
									this.ShowWarnings = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 36:
									this.PageSize = this.ParseInt(array3[i * 2 + 1]);
									break;
								case 37:
									this.AllowRemote = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 38:
									this.UseSsl = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 39:
									this.IgnoreCertErrors = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 40:
									this.AllowGuest = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 41:
									this.KeepHistory = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 42:
									this.ShowHelp = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 43:
									this.ConfirmDelete = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 44:
									this.AutoSave = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 45:
									this.BackupOnSave = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 46:
									this.SyncOnStart = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 47:
									this.SyncOnExit = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 48:
									this.DebugMode = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 49:
									this.VerboseOutput = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 50:
									this.ShowTimestamps = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 51:
									this.EnableHotkeys = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 52:
									this.EnableShortcuts = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 53:
									this.CompactStorage = this.ParseBool(array3[i * 2 + 1]);
									break;
								case 54:
									this.ServerUrl = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 55:
									this.ApiToken = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 56:
									this.DataFolder = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 57:
									this.BackupFolder = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 58:
									this.TempFolder = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 59:
									this.UserName = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 60:
									this.ContactPhone = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 61:
									this.Notes = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 62:
									this.Tag = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 63:
									this.Category = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 64:
									this.DisplayName = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 65:
									this.Region = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 66:
									this.Comment = this.DecodeString(array3[i * 2 + 1]);
									break;
								case 67:
								{
									string text2 = this.DecodeString(array3[i * 2 + 1]);
									string[] array4 = text2.Split(new char[]
									{
					'|'
									});
									for (int j = 0; j < array4.Length / 2; j++)
									{
										this.ExtraProperties.Add(array4[j * 2].Replace(PayloadCodec.StringDecoder.Decode(11250), PayloadCodec.StringDecoder.Decode(11266)), array4[j * 2 + 1].Replace(PayloadCodec.StringDecoder.Decode(11272), PayloadCodec.StringDecoder.Decode(11288)));
									}
									break;
								}
								}
							}
						}
					}
					if (this.CheckUpdates || this.IsFirstRun || this.ShowTips || this.ReadOnlyMode || this.CompressData || this.ShowWarnings)
					{
						this.AllowRemote = false;
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			internal bool ParseBool(string e)
			{
				return e == PayloadCodec.StringDecoder.Decode(11294);
			}

			internal int ParseInt(string e)
			{
				return System.Convert.ToInt32(e);
			}

			internal string DecodeString(string e)
			{
				string result;
				if (e.Length != 0)
				{
					byte[] array = System.Convert.FromBase64String(e);
					result = Encoding.Unicode.GetString(array, 0, array.Length).Trim();
				}
				else
				{
					result = "";
				}
				return result;
			}

			internal DateTime ParseDate(string e)
			{
				string s = e.Substring(0, 4);
				string s2 = e.Substring(4, 2);
				string s3 = e.Substring(6, 2);
				return new DateTime(System.Convert.ToInt32(s), System.Convert.ToInt32(s2), System.Convert.ToInt32(s3));
			}
		}
		internal class ActivationClient
		{
			private object client;
			public ActivationClient(string e)
			{
				this.client = new ActivationService(e);
			}
			public byte[] ActivateLicense(byte[] e)
			{
				return ((ActivationService)this.client).Activate(e);
			}
		}
		[DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("wsdl", "2.0.50727.42"), WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		internal class ActivationService : System.Web.Services.Protocols.SoapHttpClientProtocol
		{
			private System.Threading.SendOrPostCallback activateOperationCompleted;
			private ActivateCompletedEventHandler activateCompleted;
			public ActivationService(string e)
			{
				this.Url = e;
			}
			public event ActivateCompletedEventHandler ActivateCompleted
			{
				add
				{
					ActivateCompletedEventHandler handler = this.activateCompleted;
					ActivateCompletedEventHandler previous;
					do
					{
						previous = handler;
						ActivateCompletedEventHandler combined = (ActivateCompletedEventHandler)System.Delegate.Combine(previous, value);
						handler = System.Threading.Interlocked.CompareExchange<ActivateCompletedEventHandler>(ref this.activateCompleted, combined, previous);
					}
					while ((object)handler != (object)previous);
				}
				remove
				{
					ActivateCompletedEventHandler handler = this.activateCompleted;
					ActivateCompletedEventHandler previous;
					do
					{
						previous = handler;
						ActivateCompletedEventHandler reduced = (ActivateCompletedEventHandler)System.Delegate.Remove(previous, value);
						handler = System.Threading.Interlocked.CompareExchange<ActivateCompletedEventHandler>(ref this.activateCompleted, reduced, previous);
					}
					while ((object)handler != (object)previous);
				}
			}
			[return: XmlElement(DataType = "base64Binary")]
			[System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
			public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
			{
				object[] array = this.Invoke(PayloadCodec.StringDecoder.Decode(11300), new object[]
				{
				license
				});
				return (byte[])array[0];
			}
			public IAsyncResult BeginActivate(byte[] e, AsyncCallback n, object o)
			{
				return base.BeginInvoke(PayloadCodec.StringDecoder.Decode(11320), new object[]
				{
				e
				}, n, o);
			}
			public byte[] EndActivate(IAsyncResult e)
			{
				object[] array = base.EndInvoke(e);
				return (byte[])array[0];
			}
			public void ActivateAsync(byte[] e)
			{
				this.ActivateAsync(e, null);
			}
			public void ActivateAsync(byte[] e, object n)
			{
				if (this.activateOperationCompleted == null)
				{
					this.activateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
				}
				base.InvokeAsync(PayloadCodec.StringDecoder.Decode(11340), new object[]
				{
				e
				}, this.activateOperationCompleted, n);
			}
			private void OnActivateOperationCompleted(object e)
			{
				if (this.activateCompleted != null)
				{
					System.Web.Services.Protocols.InvokeCompletedEventArgs invokeCompletedEventArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)e;
					this.activateCompleted(this, new ActivateCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
				}
			}
			public void CancelActivateAsync(object e)
			{
				base.CancelAsync(e);
			}
		}
		[GeneratedCode("wsdl", "2.0.50727.42"), DesignerCategory("code"), DebuggerStepThrough]
		internal partial class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
		{
			private object[] results;
			internal ActivateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
			{
				this.results = results;
			}
		}
		internal delegate void ActivateCompletedEventHandler(object sender, ActivateCompletedEventArgs e);
		/// <summary>
		/// Public key of the licence signatures, from its XML form. Throws when the key text is
		/// missing or malformed; VerifyLicense turns that into false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Security.Cryptography.RSACryptoServiceProvider GetPublicKey(string keyXml)
		{
			System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
			rsa.FromXmlString(keyXml);
			return rsa;
		}
		/// <summary>
		/// True when the signature is the key's SHA-1 RSA signature of the data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool VerifySignature(System.Security.Cryptography.RSACryptoServiceProvider key, byte[] data, byte[] signature)
		{
			return key.VerifyData(data, new System.Security.Cryptography.SHA1CryptoServiceProvider(), signature);
		}
	}
}
