using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Web.Services.Protocols;
using IntelliLock.Licensing;
using Timer = System.Threading.Timer;

namespace LicenseValidation
{
	internal partial class ComponentLicenseProvider : LicenseProvider
	{
		private class TimerHolder
		{
			internal static Timer RefreshTimer;

			private static bool hasStarted;

			private static object syncLock;

			internal static void OnTimerTick(object state)
			{
				bool flag = false;
				object lockObject = default(object);
				try
				{
					Monitor.Enter(lockObject = syncLock, ref flag);
					if (!hasStarted && FC1FjMPQIy)
					{
						hasStarted = true;
						ComponentLicenseProvider.tSVjM3Qepq(true);
						StopTimer();
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			public static void StopTimer()
			{
				if (RefreshTimer != null)
				{
					RefreshTimer.Dispose();
				}
				RefreshTimer = null;
			}

			static TimerHolder()
			{
				hasStarted = false;
				syncLock = new object();
			}
		}

		internal partial class ActivationServiceClient : SoapHttpClientProtocol
		{
			public void CancelOperation(object userState)
			{
				CancelAsync(userState);
			}
		}

		[DebuggerStepThrough]
		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DesignerCategory("code")]
		internal class ValidationEventArgs : AsyncCompletedEventArgs
		{
			private object[] results;

			internal ValidationEventArgs(object[] results, Exception exception, bool cancelled, object userState)
				: base(exception, cancelled, userState)
			{
				this.results = results;
			}

			public byte[] Result()
			{
				RaiseExceptionIfNecessary();
				return (byte[])results[0];
			}
		}

		internal class HeartbeatMonitor
		{
			internal static HeartbeatMonitor Instance;

			internal Timer CheckTimer;

			private ulong productId;

			private byte[] payload;

			private int timeoutSeconds;

			private string serverUrl;

			private DateTime lastSeen;

			private Guid clientId;

			private int intervalSeconds;

			private KeyCache settings;

			internal static void HandleExpired(KeyCache settings)
			{
				if (settings.IsLegacy)
				{
					string helpUrl = settings.HelpUrl;
					if (settings.IsEncrypted)
					{
						if (TerminateOnExpiry)
						{
							ExpiryTimerHandler.ExpiryTimer = new Timer(new ExpiryTimerHandler().OnExpiryTimer, null, TerminateDelay, 30000);
						}
						try
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
						catch
						{
						}
					}
					ShowMessage(helpUrl);
				}
				if (settings.IsEncrypted)
				{
					try
					{
						TerminateProcess(GetCurrentProcessHandle(), 1);
					}
					catch
					{
					}
				}
			}

			public HeartbeatMonitor(ulong productId, byte[] payload, Guid clientId, int timeoutSeconds, string serverUrl, int intervalSeconds, KeyCache settings)
			{
				this.productId = productId;
				this.payload = payload;
				this.clientId = clientId;
				this.timeoutSeconds = timeoutSeconds;
				this.serverUrl = serverUrl;
				this.intervalSeconds = intervalSeconds;
				this.settings = settings;
				lastSeen = DateTime.Now;
			}

			public void StopCheckTimer()
			{
				if (CheckTimer != null)
				{
					try
					{
						CheckTimer.Change(-1, -1);
						CheckTimer.Dispose();
						CheckTimer = null;
					}
					catch
					{
					}
				}
				Instance = null;
			}

			internal void VerifyHeartbeat(object state)
			{
				if ((DateTime.Now - lastSeen).TotalSeconds > timeoutSeconds)
				{
					if (EvaluationMonitor.CurrentLicense.CustomFloatingLicenseCall)
					{
						EvaluationMonitor.CurrentLicense.CustomFloatingLicenseCallStatus = LicenseStatus.FloatingLicenseServerTimeout;
					}
					else
					{
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.FloatingLicenseServerTimeout;
						}
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.FloatingLicenseServerTimeout;
						}
					}
					StopCheckTimer();
					EvaluationMonitor.ServerTimeout();
					HandleExpired(settings);
				}
				else
				{
					try
					{
						byte[] productBytes = BitConverter.GetBytes(productId);
						RandomNumberGenerator random = RandomNumberGenerator.Create();
						byte[] nonce = new byte[8];
						random.GetBytes(nonce);
						byte[] request = new byte[33 + payload.Length];
						request[0] = 1;
						Array.Copy(productBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(clientId.ToByteArray(), 0, request, 17, 16);
						Array.Copy(payload, 0, request, 33, payload.Length);
						PayloadCipher payloadCipher = new PayloadCipher(serverUrl);
						byte[] response = payloadCipher.cpl1QSwAxw(request);
						if (response != null && response.Length >= 8)
						{
							byte[] decrypted = new byte[0];
							SymmetricAlgorithm symmetricAlgorithm = ResourceHelpers.LocalizedTexts.nmf2VwxLs();
							symmetricAlgorithm.Mode = CipherMode.CBC;
							ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(I6G8QZRVOr, rMA8Hq8333);
							MemoryStream memoryStream = new MemoryStream();
							CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
							cryptoStream.Write(response, 0, response.Length);
							cryptoStream.FlushFinalBlock();
							decrypted = memoryStream.ToArray();
							memoryStream.Close();
							cryptoStream.Close();
							if (decrypted != null && decrypted.Length == 8 && G3vju59vSp(decrypted, nonce, 0, 0, 8))
							{
								lastSeen = DateTime.Now;
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		internal class FloatingLicenseSession
		{
			private static Dictionary<string, FloatingLicenseSession> sessions;

			internal Timer RenewTimer;

			private ulong productId;

			private byte[] payload;

			private int timeoutSeconds;

			private string serverUrl;

			private DateTime lastSeen;

			private Guid clientId;

			private int intervalSeconds;

			private IActivationService channel;

			private KeyCache settings;

			private ChannelFactory<IActivationService> channelFactory;

			internal NetTcpBinding Binding;

			internal NetworkCredential Credential;

			internal string EndpointUrl;

			internal string SessionId;

			private bool isConnecting;

			private static void NotifyExpired(KeyCache settings)
			{
				HeartbeatMonitor.HandleExpired(settings);
			}

			internal static void RenewAll()
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					foreach (KeyValuePair<string, FloatingLicenseSession> item in sessions)
					{
						item.Value.StopRenewTimer();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static void RenewSession(string sessionId)
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					if (sessions.ContainsKey(sessionId))
					{
						sessions[sessionId].StopRenewTimer();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static int SessionCount()
			{
				return sessions.Count;
			}

			internal static void CloseAll()
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					foreach (KeyValuePair<string, FloatingLicenseSession> item in sessions)
					{
						item.Value.CloseChannel();
					}
					sessions.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static void CloseSession(string sessionId)
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					if (sessions.ContainsKey(sessionId))
					{
						sessions[sessionId].CloseChannel();
						sessions.Remove(sessionId);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static void Clear()
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					sessions.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static void Register(string sessionId, FloatingLicenseSession session)
			{
				sessions.Add(sessionId, session);
			}

			public FloatingLicenseSession(ulong productId, byte[] payload, Guid clientId, int timeoutSeconds, string serverUrl, int intervalSeconds, KeyCache settings, IActivationService channel, ChannelFactory<IActivationService> channelFactory)
			{
				SessionId = Guid.NewGuid().ToString();
				this.productId = productId;
				this.payload = payload;
				this.clientId = clientId;
				this.timeoutSeconds = timeoutSeconds;
				this.serverUrl = serverUrl;
				this.intervalSeconds = intervalSeconds;
				this.settings = settings;
				this.channel = channel;
				lastSeen = DateTime.Now;
				this.channelFactory = channelFactory;
			}

			public void StopRenewTimer()
			{
				if (RenewTimer != null)
				{
					try
					{
						RenewTimer.Change(-1, -1);
						RenewTimer.Dispose();
						RenewTimer = null;
					}
					catch
					{
					}
				}
			}

			internal void CloseChannel()
			{
				IChannel commChannel = null;
				try
				{
					try
					{
						if (channel != null)
						{
							commChannel = (IChannel)channel;
							if (commChannel.State != CommunicationState.Faulted)
							{
								commChannel.Close();
							}
							else
							{
								commChannel.Abort();
							}
						}
					}
					catch
					{
						if (commChannel != null)
						{
							commChannel.Abort();
						}
					}
				}
				catch
				{
				}
				finally
				{
					channel = null;
				}
			}

			internal void ConnectChannel()
			{
				isConnecting = true;
				try
				{
					channel = channelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						ChannelFactory<IActivationService> newFactory = new ChannelFactory<IActivationService>(Binding, new EndpointAddress(new Uri(EndpointUrl)));
						if (Credential != null)
						{
							newFactory.Credentials.Windows.ClientCredential = Credential;
						}
						channelFactory = newFactory;
						channel = channelFactory.CreateChannel();
					}
					catch
					{
					}
				}
				isConnecting = false;
			}

			internal static void PingAll(object state)
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					foreach (KeyValuePair<string, FloatingLicenseSession> item in sessions)
					{
						item.Value.PingServer(state);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal static void PingSession(object state, string sessionId)
			{
				bool lockTaken = false;
				Dictionary<string, FloatingLicenseSession> lockObject = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(lockObject = sessions, ref lockTaken);
					if (sessions.ContainsKey(sessionId))
					{
						sessions[sessionId].PingServer(state);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(lockObject);
					}
				}
			}

			internal void PingServer(object state)
			{
				if (!isConnecting)
				{
					if (channel == null)
					{
						ConnectChannel();
					}
					if (channel != null)
					{
						try
						{
							byte[] productBytes = BitConverter.GetBytes(productId);
							RandomNumberGenerator random = RandomNumberGenerator.Create();
							byte[] nonce = new byte[8];
							random.GetBytes(nonce);
							byte[] request = new byte[33 + payload.Length];
							if (state is bool && (bool)state)
							{
								request[0] = 2;
							}
							else
							{
								request[0] = 1;
							}
							Array.Copy(productBytes, 0, request, 1, 8);
							Array.Copy(nonce, 0, request, 9, 8);
							Array.Copy(clientId.ToByteArray(), 0, request, 17, 16);
							Array.Copy(payload, 0, request, 33, payload.Length);
							byte[] response = channel.EIGwTGOrLkVIf0FnPhJw9iR(request);
							if (response != null && response.Length >= 8)
							{
								byte[] signedResponse = response;
								if (KeyCache.ValidateLicense(signedResponse))
								{
									MemoryStream memoryStream = new MemoryStream(signedResponse);
									BinaryReader binaryReader = new BinaryReader(memoryStream);
									memoryStream.Position = 0L;
									int count = binaryReader.ReadInt32();
									byte[] signature = binaryReader.ReadBytes(count);
									byte[] body = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - signature.Length));
									binaryReader.Close();
									if (G3vju59vSp(nonce, body, 0, 0, 8) && G3vju59vSp(clientId.ToByteArray(), body, 0, 8, 16))
									{
										lastSeen = DateTime.Now;
									}
								}
							}
						}
						catch
						{
							try
							{
								CloseChannel();
							}
							catch
							{
							}
							try
							{
								ConnectChannel();
							}
							catch
							{
							}
						}
					}
					if ((DateTime.Now - lastSeen).TotalSeconds <= timeoutSeconds)
					{
						return;
					}
					if (EvaluationMonitor.CurrentLicense.CustomFloatingLicenseCall)
					{
						EvaluationMonitor.CurrentLicense.CustomFloatingLicenseCallStatus = LicenseStatus.FloatingLicenseServerTimeout;
					}
					else
					{
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = LicenseStatus.FloatingLicenseServerTimeout;
						}
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = LicenseStatus.FloatingLicenseServerTimeout;
						}
					}
					StopRenewTimer();
					EvaluationMonitor.ServerTimeout(SessionId);
					EvaluationMonitor.ServerTimeout();
					NotifyExpired(settings);
				}
			}

			static FloatingLicenseSession()
			{
				sessions = new Dictionary<string, FloatingLicenseSession>();
			}
		}

		private class ExpiryCounter
		{
			internal int ExpiryLimit;

			internal int uses;
		}

		private class EvaluationExpiryWatcher
		{
			internal static EvaluationExpiryWatcher Instance;

			internal Timer ExpiryTimer;

			internal ExpiryCounter Counter;

			private bool counted;

			private KeyCache settings;

			private Assembly assembly;

			public EvaluationExpiryWatcher(KeyCache settings, Assembly assembly)
			{
				this.assembly = assembly;
				this.settings = settings;
			}

			public void Release()
			{
				if (ExpiryTimer != null)
				{
					ExpiryTimer.Dispose();
				}
				Instance = null;
			}

			internal void CheckExpiry(object state)
			{
				try
				{
					ExpiryTimer.Dispose();
				}
				catch
				{
				}
				if (!counted)
				{
					Counter.uses++;
					counted = true;
				}
				try
				{
					if ((settings.IsHeartbeatOn && Counter.ExpiryLimit <= Counter.uses) || (!settings.IsHeartbeatOn && Counter.uses > 0))
					{
						if (settings != null && settings.AllowSharing)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.FullVersionExpired;
						}
						else
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.EvaluationExpired;
						}
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
						}
						if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
						{
							EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
						}
						if (settings.IsTamperChecked)
						{
							if (settings.IsEncrypted)
							{
								if (TerminateOnExpiry)
								{
									ExpiryTimerHandler.ExpiryTimer = new Timer(new ExpiryTimerHandler().OnExpiryTimer, null, TerminateDelay, 30000);
								}
								try
								{
									EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string message = settings.OfflineMessage;
							ShowMessage(message);
						}
						if (settings.IsEncrypted)
						{
							try
							{
								TerminateProcess(GetCurrentProcessHandle(), 1);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
