using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using BootstrapHost;
using LicenseHelpers;

namespace LicenseGuard
{
	internal partial class EvaluationLicenseProvider : LicenseProvider
	{
		internal partial class LicenseStatusCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool ParseLicenseData(byte[] e)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(e);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					int count = binaryReader.ReadInt32();
					byte[] signature = binaryReader.ReadBytes(count);
					byte[] payload = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)signature.Length));
					binaryReader.Close();
					string content = Encoding.Unicode.GetString(payload, 0, payload.Length);
					yhksLE3LdW.Clear();
					oxi157s7bZ.Clear();
					string[] fields = content.Split(new char[]
					{
						'|'
					});
					for (int i = 0; i < fields.Length / 2; i++)
					{
						string key = fields[i * 2];
						if (key != null)
						{
							if (LookupTable.p == null)
							{
								Dictionary<string, int> dictionary = new Dictionary<string, int>(72);
								dictionary.Add(StringTable.Xkqp1CKB3(9544), 0);
								dictionary.Add(StringTable.Xkqp1CKB3(9588), 1);
								dictionary.Add(StringTable.Xkqp1CKB3(9622), 2);
								dictionary.Add(StringTable.Xkqp1CKB3(9664), 3);
								dictionary.Add(StringTable.Xkqp1CKB3(9692), 4);
								dictionary.Add(StringTable.Xkqp1CKB3(9712), 5);
								dictionary.Add(StringTable.Xkqp1CKB3(9734), 6);
								dictionary.Add(StringTable.Xkqp1CKB3(9756), 7);
								dictionary.Add(StringTable.Xkqp1CKB3(9782), 8);
								dictionary.Add(StringTable.Xkqp1CKB3(9810), 9);
								dictionary.Add(StringTable.Xkqp1CKB3(9820), 10);
								dictionary.Add(StringTable.Xkqp1CKB3(9830), 11);
								dictionary.Add(StringTable.Xkqp1CKB3(9842), 12);
								dictionary.Add(StringTable.Xkqp1CKB3(9850), 13);
								dictionary.Add(StringTable.Xkqp1CKB3(9874), 14);
								dictionary.Add(StringTable.Xkqp1CKB3(9900), 15);
								dictionary.Add(StringTable.Xkqp1CKB3(9926), 16);
								dictionary.Add(StringTable.Xkqp1CKB3(9936), 17);
								dictionary.Add(StringTable.Xkqp1CKB3(9958), 18);
								dictionary.Add(StringTable.Xkqp1CKB3(9986), 19);
								dictionary.Add(StringTable.Xkqp1CKB3(10006), 20);
								dictionary.Add(StringTable.Xkqp1CKB3(10036), 21);
								dictionary.Add(StringTable.Xkqp1CKB3(10070), 22);
								dictionary.Add(StringTable.Xkqp1CKB3(10104), 23);
								dictionary.Add(StringTable.Xkqp1CKB3(10128), 24);
								dictionary.Add(StringTable.Xkqp1CKB3(10172), 25);
								dictionary.Add(StringTable.Xkqp1CKB3(10204), 26);
								dictionary.Add(StringTable.Xkqp1CKB3(10242), 27);
								dictionary.Add(StringTable.Xkqp1CKB3(10274), 28);
								dictionary.Add(StringTable.Xkqp1CKB3(10318), 29);
								dictionary.Add(StringTable.Xkqp1CKB3(10350), 30);
								dictionary.Add(StringTable.Xkqp1CKB3(10394), 31);
								dictionary.Add(StringTable.Xkqp1CKB3(10418), 32);
								dictionary.Add(StringTable.Xkqp1CKB3(10454), 33);
								dictionary.Add(StringTable.Xkqp1CKB3(10472), 34);
								dictionary.Add(StringTable.Xkqp1CKB3(10502), 35);
								dictionary.Add(StringTable.Xkqp1CKB3(10526), 36);
								dictionary.Add(StringTable.Xkqp1CKB3(10562), 37);
								dictionary.Add(StringTable.Xkqp1CKB3(10584), 38);
								dictionary.Add(StringTable.Xkqp1CKB3(10618), 39);
								dictionary.Add(StringTable.Xkqp1CKB3(10634), 40);
								dictionary.Add(StringTable.Xkqp1CKB3(10682), 41);
								dictionary.Add(StringTable.Xkqp1CKB3(10736), 42);
								dictionary.Add(StringTable.Xkqp1CKB3(10762), 43);
								dictionary.Add(StringTable.Xkqp1CKB3(10796), 44);
								dictionary.Add(StringTable.Xkqp1CKB3(10844), 45);
								dictionary.Add(StringTable.Xkqp1CKB3(10870), 46);
								dictionary.Add(StringTable.Xkqp1CKB3(10896), 47);
								dictionary.Add(StringTable.Xkqp1CKB3(10934), 48);
								dictionary.Add(StringTable.Xkqp1CKB3(10980), 49);
								dictionary.Add(StringTable.Xkqp1CKB3(11016), 50);
								dictionary.Add(StringTable.Xkqp1CKB3(11046), 51);
								dictionary.Add(StringTable.Xkqp1CKB3(11070), 52);
								dictionary.Add(StringTable.Xkqp1CKB3(11110), 53);
								dictionary.Add(StringTable.Xkqp1CKB3(11150), 54);
								dictionary.Add(StringTable.Xkqp1CKB3(11194), 55);
								dictionary.Add(StringTable.Xkqp1CKB3(11226), 56);
								dictionary.Add(StringTable.Xkqp1CKB3(11264), 57);
								dictionary.Add(StringTable.Xkqp1CKB3(11302), 58);
								dictionary.Add(StringTable.Xkqp1CKB3(11352), 59);
								dictionary.Add(StringTable.Xkqp1CKB3(11410), 60);
								dictionary.Add(StringTable.Xkqp1CKB3(11458), 61);
								dictionary.Add(StringTable.Xkqp1CKB3(11500), 62);
								dictionary.Add(StringTable.Xkqp1CKB3(11536), 63);
								dictionary.Add(StringTable.Xkqp1CKB3(11588), 64);
								dictionary.Add(StringTable.Xkqp1CKB3(11644), 65);
								dictionary.Add(StringTable.Xkqp1CKB3(11696), 66);
								dictionary.Add(StringTable.Xkqp1CKB3(11740), 67);
								dictionary.Add(StringTable.Xkqp1CKB3(11770), 68);
								dictionary.Add(StringTable.Xkqp1CKB3(11814), 69);
								dictionary.Add(StringTable.Xkqp1CKB3(11858), 70);
								dictionary.Add(StringTable.Xkqp1CKB3(11884), 71);
								LookupTable.p = dictionary;
							}
							if (LookupTable.p.TryGetValue(key, out var value))
							{
								string field = fields[i * 2 + 1];
								switch (value)
								{
								case 0:
									xOfslE6FJs = ParseBool(field);
									break;
								case 1:
									FEXsDWUXqC = ParseBool(field);
									break;
								case 2:
									KtlsKhR1et = DecodeString(field);
									break;
								case 3:
									H6OsT4p68W = DecodeString(field);
									break;
								case 4:
									GTVsCdrx4s = ParseBool(field);
									break;
								case 5:
									bZQsReAxJW = ParseBool(field);
									break;
								case 6:
									i5TsZDKPWt = ParseBool(field);
									break;
								case 7:
									AL5sAtTVuM = ParseBool(field);
									break;
								case 8:
									A8asxjhdcZ = ParseBool(field);
									break;
								case 9:
									IncludeCpu = ParseBool(field);
									break;
								case 10:
									IncludeNetwork = ParseBool(field);
									break;
								case 11:
									UseFallback = ParseBool(field);
									break;
								case 12:
									UseMachineKey = ParseBool(field);
									break;
								case 13:
									hwsskfGpn3 = ParseBool(field);
									break;
								case 14:
									db1sfbrG2F = ParseBool(field);
									break;
								case 15:
									OO8sgKuE0R = DecodeString(field);
									break;
								case 16:
									IsVirtualMachine = ParseBool(field);
									break;
								case 17:
									IncludeDisk = ParseBool(field);
									break;
								case 18:
									KNHswUPlPq = ParseBool(field);
									break;
								case 19:
									HQasWkMmsU = ParseBool(field);
									break;
								case 20:
									BoWsda4xQR = DecodeString(field);
									break;
								case 21:
									D3cs3uvi04 = ParseBool(field);
									break;
								case 22:
									zV0sPFXFYy = ParseInt(field);
									break;
								case 23:
									SourceId = DecodeString(field);
									break;
								case 24:
									USCszMe1rp = ParseInt(field);
									break;
								case 25:
									Vyy1qIs5AW = ParseInt(field);
									break;
								case 26:
									GVy1jQNBsp = ParseBool(field);
									break;
								case 27:
									HAp18iPP2M = ParseBool(field);
									break;
								case 28:
									P131FsBlSG = ParseInt(field);
									break;
								case 29:
									vlE1sWwrAt = ParseBool(field);
									break;
								case 30:
									lJO11EDxso = ParseDate(field);
									break;
								case 31:
									vaH1YnoMJl = ParseBool(field);
									break;
								case 32:
									AqE1oY982M = ParseInt(field);
									break;
								case 33:
									yO11EZqyp0 = ParseBool(field);
									break;
								case 34:
									hWY12wS5nh = ParseInt(field);
									break;
								case 35:
									E9V14v4c3q = ParseBool(field);
									break;
								case 36:
									bOC1J2wy5u = ParseInt(field);
									break;
								case 37:
									uib1c6Keiw = ParseBool(field);
									break;
								case 38:
									Axr1pKKtyL = ParseInt(field);
									break;
								case 39:
									r3F1X19RXV = ParseBool(field);
									break;
								case 40:
									apv1I8qVZt = ParseBool(field);
									break;
								case 41:
									syp10kHKNy = ParseBool(field);
									break;
								case 42:
									yLF1uhHjWR = ParseBool(field);
									break;
								case 43:
									Bpp1VdX90B = ParseBool(field);
									break;
								case 44:
									sDO1G4G3U9 = ParseBool(field);
									break;
								case 45:
									cT61nYFeuE = ParseBool(field);
									break;
								case 46:
									FKx1eDvV0N = ParseBool(field);
									break;
								case 47:
									bGr1iWSLxB = ParseBool(field);
									break;
								case 48:
									bwL1MUvISW = ParseBool(field);
									break;
								case 49:
									t4w1yWdZ8Y = ParseBool(field);
									break;
								case 50:
									pXU1r4TrbF = ParseBool(field);
									break;
								case 51:
									IBK1790ukr = ParseBool(field);
									break;
								case 52:
									Nky1vKe2nx = ParseBool(field);
									break;
								case 53:
									jP51mB6I8N = ParseBool(field);
									break;
								case 54:
									OtK1O3eIu8 = ParseBool(field);
									break;
								case 55:
									EiJ1NxUg9P = ParseBool(field);
									break;
								case 56:
									jOi1S2CdLh = DecodeString(field);
									break;
								case 57:
									cpL16bdAWw = DecodeString(field);
									break;
								case 58:
									LlM1b07lHi = DecodeString(field);
									break;
								case 59:
									ONd19aO2UZ = DecodeString(field);
									break;
								case 60:
									krb1tb3GmO = DecodeString(field);
									break;
								case 61:
									QaP1LUA64l = DecodeString(field);
									break;
								case 62:
									O8h1ZRWSYE = DecodeString(field);
									break;
								case 63:
									TGL1AYpMUc = DecodeString(field);
									break;
								case 64:
									TN21lM6VUc = DecodeString(field);
									break;
								case 65:
									uTS1D05Oag = DecodeString(field);
									break;
								case 66:
									agf1Ry9sZl = DecodeString(field);
									break;
								case 67:
									xbj1KOwlyK = ParseBool(field);
									break;
								case 68:
									cEE1ThNkIi = ParseInt(field);
									break;
								case 69:
									h7j1Cck5BO = DecodeString(field);
									break;
								case 70:
									rXb1xZyW0y = DecodeString(field);
									break;
								case 71:
									{
										string[] entries = DecodeString(field).Split(new char[]
										{
											'|'
										});
										for (int j = 0; j < entries.Length / 2; j++)
										{
											oxi157s7bZ.Add(entries[j * 2].Replace(StringTable.Xkqp1CKB3(11914), StringTable.Xkqp1CKB3(6920)), entries[j * 2 + 1].Replace(StringTable.Xkqp1CKB3(11914), StringTable.Xkqp1CKB3(6920)));
										}
										break;
									}
								default:
									continue;
								}
								continue;
							}
						}
					}
					if (HAp18iPP2M || vlE1sWwrAt || vaH1YnoMJl || yO11EZqyp0 || E9V14v4c3q || uib1c6Keiw)
					{
						r3F1X19RXV = false;
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool ParseBool(string e)
			{
				if (e == StringTable.Xkqp1CKB3(3198))
				{
					return true;
				}
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal int ParseInt(string e)
			{
				return Convert.ToInt32(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal string DecodeString(string e)
			{
				if (e.Length != 0)
				{
					byte[] bytes = Convert.FromBase64String(e);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DateTime ParseDate(string e)
			{
				string s = e.Substring(0, 4);
				string s2 = e.Substring(4, 2);
				string s3 = e.Substring(6, 2);
				return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static LicenseStatusCode()
			{
				BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
			{
				return false;
			}
		}

		internal class LicenseActivator
		{
			private object client;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseActivator(string e)
			{
				BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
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
		[WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		[DesignerCategory("code")]
		internal partial class ActivationServiceClient : SoapHttpClientProtocol
		{
			private SendOrPostCallback activateCompletedCallback;
			private StatusChangedHandler activateCompleted;

			public event StatusChangedHandler ActivateCompleted
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				add
				{
					StatusChangedHandler current = activateCompleted;
					StatusChangedHandler previous;
					do
					{
						previous = current;
						StatusChangedHandler combined = (StatusChangedHandler)Delegate.Combine(previous, value);
						current = Interlocked.CompareExchange(ref activateCompleted, combined, previous);
					} while (current != previous);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				remove
				{
					StatusChangedHandler current = activateCompleted;
					StatusChangedHandler previous;
					do
					{
						previous = current;
						StatusChangedHandler combined = (StatusChangedHandler)Delegate.Remove(previous, value);
						current = Interlocked.CompareExchange(ref activateCompleted, combined, previous);
					} while (current != previous);
				}
			}

			[DebuggerStepThrough]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ActivationServiceClient(string e)
			{
				BootstrapHost.RuntimeBootstrap.SLV0fFIsptsZtjvFft17();
				Url = e;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			[return: XmlElement(DataType = "base64Binary")]
			[SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
			public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
			{
				object[] e = Invoke(StringTable.Xkqp1CKB3(11930), new object[1]
				{
					license
				});
				return (byte[])e[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			public IAsyncResult BeginActivate(byte[] e, AsyncCallback r, object s)
			{
				return BeginInvoke(StringTable.Xkqp1CKB3(11930), new object[1]
				{
					e
				}, r, s);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			public byte[] EndActivate(IAsyncResult e)
			{
				object[] r = EndInvoke(e);
				return (byte[])r[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			public void ActivateAsync(byte[] e)
			{
				ActivateAsync(e, null);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			public void ActivateAsync(byte[] e, object r)
			{
				if (activateCompletedCallback == null)
				{
					activateCompletedCallback = OnActivateCompleted;
				}
				InvokeAsync(StringTable.Xkqp1CKB3(11930), new object[1]
				{
					e
				}, activateCompletedCallback, r);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[DebuggerStepThrough]
			private void OnActivateCompleted(object e)
			{
				if (activateCompleted != null)
				{
					InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)e;
					activateCompleted(this, new ResultEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
				}
			}
		}
	}
}
