using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using IntelliLock.Licensing;

namespace LicenseUtilities
{
	internal partial class LicenseFileStore : LicenseProvider
	{
		internal partial class ActivationServiceClient : SoapHttpClientProtocol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void OnInvokeCompleted(object e)
			{
				if (this.activateCompleted != null)
				{
					InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)e;
					this.activateCompleted(this, new ByteArrayCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CancelOperation(object e)
			{
				base.CancelAsync(e);
			}
		}
		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DebuggerStepThrough]
		[DesignerCategory("code")]
		internal class ByteArrayCompletedEventArgs : AsyncCompletedEventArgs
		{
			private object[] results;
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ByteArrayCompletedEventArgs(object[] results, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
			{
				this.results = results;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public byte[] Result()
			{
				RaiseExceptionIfNecessary();
				return (byte[])results[0];
			}
		}
		private class SharedTimer
		{
			internal static Timer CheckTimer;
			private static bool isInitialized;
			private static object syncRoot;
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void OnTick(object e)
			{
				bool t = false;
				object obj = default(object);
				try
				{
					Monitor.Enter(obj = syncRoot, ref t);
					if (!isInitialized && LicenseCheckFailed)
					{
						isInitialized = true;
						HandleLicenseFailure(true);
						DisposeTimer();
					}
				}
				finally
				{
					if (t)
					{
						Monitor.Exit(obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void DisposeTimer()
			{
				if (CheckTimer != null)
				{
					CheckTimer.Dispose();
				}
				CheckTimer = null;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SharedTimer()
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			static SharedTimer()
			{
				isInitialized = false;
				syncRoot = new object();
			}
		}
		internal class LicenseHeartbeat
		{
			internal static LicenseHeartbeat Current;
			internal Timer PollTimer;
			private ulong licenseId;
			private byte[] payload;
			private int timeoutSeconds;
			private string activationUrl;
			private DateTime lastResponseTime;
			private Guid sessionId;
			private int checkInterval;
			private HardwareInfo licenseInfo;
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ApplyLicenseFailure(HardwareInfo e)
			{
				if (e.AllowBackup)
				{
					string networkMessage = e.NetworkMessage;
					if (e.AllowExport)
					{
						if (UseShutdownTimer)
						{
							ShutdownTimer.ActiveTimer = new Timer(new ShutdownTimer().OnElapsed, null, ShutdownDelay, 30000);
						}
						try
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
						catch
						{
						}
					}
					ShowMessage(networkMessage);
				}
				if (e.AllowExport)
				{
					try
					{
						TerminateProcess(GetCurrentProcessHandle(), 1);
						return;
					}
					catch
					{
						return;
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public LicenseHeartbeat(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string activationUrl, int checkInterval, HardwareInfo licenseInfo)
			{
				this.licenseId = licenseId;
				this.payload = payload;
				this.sessionId = sessionId;
				this.timeoutSeconds = timeoutSeconds;
				this.activationUrl = activationUrl;
				this.checkInterval = checkInterval;
				this.licenseInfo = licenseInfo;
				lastResponseTime = DateTime.Now;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void StopPolling()
			{
				if (PollTimer != null)
				{
					try
					{
						PollTimer.Change(-1, -1);
						PollTimer.Dispose();
						PollTimer = null;
					}
					catch
					{
					}
				}
				Current = null;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CheckHeartbeat(object e)
			{
				if ((DateTime.Now - lastResponseTime).TotalSeconds > timeoutSeconds)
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
					StopPolling();
					EvaluationMonitor.ServerTimeout();
					ApplyLicenseFailure(licenseInfo);
					return;
				}
				try
				{
					byte[] prefix = BitConverter.GetBytes(licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];
					random.GetBytes(nonce);
					byte[] request = new byte[33 + payload.Length];
					request[0] = 1;
					Array.Copy(prefix, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(sessionId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);
					LicenseActivator licenseActivator = new LicenseActivator(activationUrl);
					byte[] response = licenseActivator.ActivateLicense(request);
					if (response != null && response.Length >= 8)
					{
						byte[] trustedContent = new byte[0];
						SymmetricAlgorithm symmetricAlgorithm = ResourceLoader.ResourceBootstrap.CreateSymmetricAlgorithm();
						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(HeartbeatKey, HeartbeatIV);
						MemoryStream memoryStream = new MemoryStream();
						CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
						cryptoStream.Write(response, 0, response.Length);
						cryptoStream.FlushFinalBlock();
						trustedContent = memoryStream.ToArray();
						memoryStream.Close();
						cryptoStream.Close();
						if (trustedContent != null && trustedContent.Length == 8 && BytesEqual(trustedContent, nonce, 0, 0, 8))
						{
							lastResponseTime = DateTime.Now;
						}
					}
				}
				catch
				{
				}
			}
		}
		internal class FloatingLicenseSession
		{
			private static Dictionary<string, FloatingLicenseSession> sessions;
			internal Timer RenewTimer;
			private ulong licenseId;
			private byte[] payload;
			private int timeoutSeconds;
			private string serverAddress;
			private DateTime lastResponseTime;
			private Guid sessionId;
			private int checkInterval;
			private ILicenseService serviceChannel;
			private HardwareInfo licenseInfo;
			private ChannelFactory<ILicenseService> channelFactory;
			internal NetTcpBinding tcpBinding;
			internal NetworkCredential credentials;
			internal string endpointUrl;
			internal string instanceId;
			private bool isConnecting;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private static void ForwardLicenseStatus(HardwareInfo e)
			{
				LicenseHeartbeat.ApplyLicenseFailure(e);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RenewAllSessions()
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					foreach (KeyValuePair<string, FloatingLicenseSession> Value in sessions)
					{
						Value.Value.StopRenewal();
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RenewSession(string key)
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					if (sessions.ContainsKey(key))
					{
						sessions[key].StopRenewal();
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int CountSessions()
			{
				return sessions.Count;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void StopAllSessions()
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
                    foreach (KeyValuePair<string, FloatingLicenseSession> keyValuePair in sessions)
                    {
                        keyValuePair.Value.CloseChannel();
                    }
                    sessions.Clear();
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void StopSession(string key)
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					if (sessions.ContainsKey(key))
					{
                        sessions[key].CloseChannel();
						sessions.Remove(key);
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ClearSessions()
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					sessions.Clear();
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RegisterSession(string key, FloatingLicenseSession session)
			{
				sessions.Add(key, session);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FloatingLicenseSession(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string serverAddress, int checkInterval, HardwareInfo licenseInfo, ILicenseService service, ChannelFactory<ILicenseService> factory)
			{
				instanceId = Guid.NewGuid().ToString();
				this.licenseId = licenseId;
				this.payload = payload;
				this.sessionId = sessionId;
				this.timeoutSeconds = timeoutSeconds;
				this.serverAddress = serverAddress;
				this.checkInterval = checkInterval;
				this.licenseInfo = licenseInfo;
				serviceChannel = service;
				lastResponseTime = DateTime.Now;
				channelFactory = factory;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void StopRenewal()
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

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void CloseChannel()
			{
				IChannel channel = null;
				try
                {
                    try
                    {
                        if (serviceChannel != null)
                        {
                            channel = (IChannel)serviceChannel;
                            if (channel.State != CommunicationState.Faulted)
                            {
                                channel.Close();
                            }
                            else
                            {
                                channel.Abort();
                            }
                        }
                    }
                    catch
                    {
                        if (channel != null)
                        {
                            channel.Abort();
                        }
                    }
				}
				catch
				{
				}
				finally
				{
					serviceChannel = null;
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OpenChannel()
			{
				isConnecting = true;
				try
				{
					serviceChannel = channelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						ChannelFactory<ILicenseService> newFactory = new ChannelFactory<ILicenseService>(tcpBinding, new EndpointAddress(new Uri(endpointUrl)));
						if (credentials != null)
						{
							newFactory.Credentials.Windows.ClientCredential = credentials;
						}
						channelFactory = newFactory;
						serviceChannel = channelFactory.CreateChannel();
					}
					catch
					{
					}
				}
				isConnecting = false;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void NotifyAllSessions(object state)
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					foreach (KeyValuePair<string, FloatingLicenseSession> keyValuePair in sessions)
					{
						keyValuePair.Value.SendHeartbeat(state);
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void NotifySession(object state, string key)
			{
				bool flag = default(bool);
				Dictionary<string, FloatingLicenseSession> obj = default(Dictionary<string, FloatingLicenseSession>);
				try
				{
					Monitor.Enter(obj = sessions, ref flag);
					if (sessions.ContainsKey(key))
					{
                        sessions[key].SendHeartbeat(state);
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit((object)obj);
					}
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void SendHeartbeat(object e)
			{
				if (isConnecting)
				{
					return;
				}
				if (serviceChannel == null)
				{
					OpenChannel();
				}
				if (serviceChannel != null)
				{
					try
					{
						byte[] prefix = BitConverter.GetBytes(licenseId);
						RandomNumberGenerator random = RandomNumberGenerator.Create();
						byte[] nonce = new byte[8];
						random.GetBytes(nonce);
						byte[] request = new byte[33 + payload.Length];
						if (e is bool && (bool)e)
						{
							request[0] = 2;
						}
						else
						{
							request[0] = 1;
						}
						Array.Copy(prefix, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(sessionId.ToByteArray(), 0, request, 17, 16);
						Array.Copy(payload, 0, request, 33, payload.Length);
						byte[] response = serviceChannel.EIGwTGOrLkVIf0FnPhJw9iR(request);
						if (response != null && response.Length >= 8)
						{
							byte[] signedData = response;
							if (HardwareInfo.VerifySignature(signedData))
							{
								MemoryStream memoryStream = new MemoryStream(signedData);
								BinaryReader binaryReader = new BinaryReader(memoryStream);
								memoryStream.Position = 0L;
								byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
								byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)signature.Length));
								binaryReader.Close();
								bool flag = BytesEqual(nonce, content, 0, 0, 8) && BytesEqual(sessionId.ToByteArray(), content, 0, 8, 16);
								if (flag)
								{
									lastResponseTime = DateTime.Now;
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
							OpenChannel();
						}
						catch
						{
						}
					}
				}
				if ((DateTime.Now - lastResponseTime).TotalSeconds > timeoutSeconds)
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
					StopRenewal();
					EvaluationMonitor.ServerTimeout(instanceId);
					EvaluationMonitor.ServerTimeout();
					ForwardLicenseStatus(licenseInfo);
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			static FloatingLicenseSession()
			{
				sessions = new Dictionary<string, FloatingLicenseSession>();
			}
		}
		private class TimeoutSettings
		{
			internal int PrimaryInterval;
			internal int SecondaryInterval;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TimeoutSettings()
			{
			}
		}
		private partial class AssemblyLicenseWatcher
		{
			internal static AssemblyLicenseWatcher Current;
			internal Timer watchTimer;
			internal TimeoutSettings timeouts;
			private bool isStopped;
			private HardwareInfo licenseInfo;
			private Assembly watchedAssembly;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AssemblyLicenseWatcher(HardwareInfo licenseInfo, Assembly watchedAssembly)
			{
				this.watchedAssembly = watchedAssembly;
				this.licenseInfo = licenseInfo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Stop()
			{
				if (watchTimer != null)
				{
					watchTimer.Dispose();
				}
				Current = null;
			}
		}
	}
}
