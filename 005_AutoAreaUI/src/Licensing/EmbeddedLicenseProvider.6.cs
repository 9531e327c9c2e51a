using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Web.Services.Protocols;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class EmbeddedLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// A non-negative big integer: WLCEr53G3s words in use of d4AE7L6NuB, lowest first. The
        /// operations are done with System.Numerics.BigInteger.
        /// </summary>
        internal partial class KeyPart
        {
            internal uint WLCEr53G3s;

            internal uint[] d4AE7L6NuB;

            /// <summary>
            /// Big-endian bytes, as the key blocks hold them.
            /// </summary>
            internal KeyPart(byte[] e)
                : this(new BigInteger(e.Reverse().Concat(new byte[1]).ToArray()))
            {
            }

            private KeyPart(BigInteger e)
            {
                byte[] bytes = e.ToByteArray();
                d4AE7L6NuB = new uint[(bytes.Length + 3) / 4];
                for (int i = 0; i < bytes.Length; i++)
                {
                    d4AE7L6NuB[i >> 2] |= (uint)bytes[i] << ((i & 3) << 3);
                }
                WLCEr53G3s = (uint)d4AE7L6NuB.Length;
                while (WLCEr53G3s > 1 && d4AE7L6NuB[WLCEr53G3s - 1] == 0)
                {
                    WLCEr53G3s--;
                }
            }

            private BigInteger Number()
            {
                byte[] bytes = new byte[WLCEr53G3s * 4 + 1];
                for (int i = 0; i < WLCEr53G3s * 4; i++)
                {
                    bytes[i] = (byte)(d4AE7L6NuB[i >> 2] >> ((i & 3) << 3));
                }
                return new BigInteger(bytes);
            }

            /// <summary>
            /// Big-endian, without leading zero bytes.
            /// </summary>
            internal byte[] ToByteArray()
            {
                byte[] bytes = Number().ToByteArray().Reverse().SkipWhile(b => b == 0).ToArray();
                return bytes.Length == 0 ? new byte[1] : bytes;
            }

            public static explicit operator KeyPart(uint e)
            {
                return new KeyPart(new BigInteger(e));
            }

            public static explicit operator KeyPart(int e)
            {
                return new KeyPart(new BigInteger(e));
            }

            public static KeyPart operator %(KeyPart e, KeyPart o)
            {
                return new KeyPart(e.Number() % o.Number());
            }

            public static uint operator %(KeyPart e, uint o)
            {
                return (uint)(e.Number() % o);
            }

            public static KeyPart operator *(KeyPart e, KeyPart o)
            {
                return new KeyPart(e.Number() * o.Number());
            }

            public static bool operator ==(KeyPart e, uint o)
            {
                return e.WLCEr53G3s == 1 && e.d4AE7L6NuB[0] == o;
            }

            public static bool operator !=(KeyPart e, uint o)
            {
                return !(e == o);
            }

            /// <summary>
            /// Quotient and remainder.
            /// </summary>
            internal static KeyPart[] MLRECR98lM(KeyPart e, KeyPart o)
            {
                BigInteger remainder;
                BigInteger quotient = BigInteger.DivRem(e.Number(), o.Number(), out remainder);
                return new KeyPart[] { new KeyPart(quotient), new KeyPart(remainder) };
            }

            /// <summary>
            /// Arithmetic modulo one number.
            /// </summary>
            internal class ModularNumber
            {
                private readonly BigInteger modulus;

                internal ModularNumber(KeyPart e)
                {
                    modulus = e.Number();
                }

                /// <summary>
                /// e - o, as the least non-negative residue.
                /// </summary>
                internal KeyPart swYEmwvTvr(KeyPart e, KeyPart o)
                {
                    BigInteger difference = (e.Number() - o.Number()) % modulus;
                    return new KeyPart(difference.Sign < 0 ? difference + modulus : difference);
                }
            }
        }

        /// <summary>
        /// The public key read from the key resource: modulus and exponent, then the private
        /// parts when the resource holds them.
        /// </summary>
        internal class LicenseKeyTable
        {
            internal KeyPart imyE4orc9l;
            internal KeyPart J9WEJAaS9m;
            internal KeyPart xljEc6htxA;
            internal KeyPart IIcEpPbPDM;
            internal KeyPart eCKEXsx4qE;
            internal KeyPart c5vEICVbbb;
            internal KeyPart WirE0ZDF3g;
            internal KeyPart qtSEuAiMQm;

            /// <summary>
            /// The key length in bits.
            /// </summary>
            internal int KeySize;

            internal LicenseKeyTable(int e)
            {
                KeySize = e;
            }
        }

        internal class CompletedEventArgs : AsyncCompletedEventArgs
        {
            internal readonly object[] Results;

            internal CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
                : base(exception, cancelled, userState)
            {
                Results = results;
            }
        }

        /// <summary>
        /// Ends the process when its timer fires, after the message of a failed server check.
        /// </summary>
        internal class HeartbeatScheduler
        {
            internal static Timer ActiveTimer;

            internal void OnTick(object state)
            {
                ResourceLicenseProvider.EndProcess(ActiveTimer);
            }
        }

        /// <summary>
        /// The licence server's web service: one call, bytes in and out.
        /// </summary>
        internal class LicenseServerClient : SoapHttpClientProtocol
        {
            internal LicenseServerClient(string url)
            {
                Url = url;
            }

            [SoapDocumentMethod]
            public byte[] SendRequest(byte[] request)
            {
                return (byte[])Invoke(nameof(SendRequest), new object[] { request })[0];
            }
        }

        [ServiceContract]
        internal interface ILicenseService
        {
            [OperationContract]
            byte[] EIGwTGOrLkVIf0FnPhJw9iR(byte[] e);
        }

        /// <summary>
        /// Request layout of a renewal: byte 0 is 1 (2 releases the seat), bytes 1-8 the session's
        /// nonce, 9-16 a new nonce, 17-32 the session GUID, then the hardware id. The signed reply
        /// echoes the new nonce.
        /// </summary>
        private static byte[] RenewRequest(byte kind, ulong sessionNonce, Guid sessionGuid, byte[] hardwareId, out byte[] nonce)
        {
            nonce = new byte[8];
            RandomNumberGenerator.Create().GetBytes(nonce);
            byte[] request = new byte[33 + hardwareId.Length];
            request[0] = kind;
            Array.Copy(BitConverter.GetBytes(sessionNonce), 0, request, 1, 8);
            Array.Copy(nonce, 0, request, 9, 8);
            Array.Copy(sessionGuid.ToByteArray(), 0, request, 17, 16);
            Array.Copy(hardwareId, 0, request, 33, hardwareId.Length);
            return request;
        }

        private static bool IsRenewed(byte[] response, byte[] nonce)
        {
            if (response == null || !LicenseVerifier.IsLicenseValid(response))
            {
                return false;
            }
            int signatureLength = BitConverter.ToInt32(response, 0);
            return BytesMatchAt(nonce, response, 0, 4 + signatureLength, 8);
        }

        /// <summary>
        /// A server that stays silent longer than the session's timeout ends the licence.
        /// </summary>
        private static void ReportTimeout(LicenseVerifier verifier, string sessionId)
        {
            EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.FloatingLicenseServerTimeout;
            if (sessionId != null)
            {
                EvaluationMonitor.ServerTimeout(sessionId);
            }
            EvaluationMonitor.ServerTimeout();
            HandleServerError(verifier);
        }

        /// <summary>
        /// The floating-licence seat taken over the web service; its timer renews it.
        /// </summary>
        internal class ActiveLicenseSession
        {
            internal static ActiveLicenseSession Current;

            internal Timer RenewTimer;

            private readonly ulong nonce;
            private readonly byte[] hardwareId;
            private readonly Guid sessionGuid;
            private readonly int timeoutSeconds;
            private readonly string serverAddress;
            private readonly LicenseVerifier verifier;
            private DateTime lastSeen;

            internal ActiveLicenseSession(ulong nonce, byte[] hardwareId, Guid sessionGuid, int timeoutSeconds, string serverAddress, int renewInterval, LicenseVerifier verifier)
            {
                this.nonce = nonce;
                this.hardwareId = hardwareId;
                this.sessionGuid = sessionGuid;
                this.timeoutSeconds = timeoutSeconds;
                this.serverAddress = serverAddress;
                this.verifier = verifier;
                lastSeen = DateTime.Now;
            }

            internal void Release()
            {
                if (RenewTimer != null)
                {
                    RenewTimer.Change(-1, -1);
                    RenewTimer.Dispose();
                    RenewTimer = null;
                }
                Current = null;
            }

            internal void OnRenew(object state)
            {
                try
                {
                    byte[] sent;
                    byte[] request = RenewRequest(1, nonce, sessionGuid, hardwareId, out sent);
                    if (IsRenewed(new LicenseServerClient(serverAddress).SendRequest(request), sent))
                    {
                        lastSeen = DateTime.Now;
                    }
                }
                catch
                {
                }
                if ((DateTime.Now - lastSeen).TotalSeconds > timeoutSeconds)
                {
                    Release();
                    ReportTimeout(verifier, null);
                }
            }
        }

        /// <summary>
        /// Floating-licence seats taken over WCF, by session id; each timer renews its seat.
        /// </summary>
        internal class WcfLicenseSession
        {
            private static readonly Dictionary<string, WcfLicenseSession> sessions = new Dictionary<string, WcfLicenseSession>();

            internal Timer RenewTimer;

            internal string EndpointUri;

            internal string SessionId;

            internal NetTcpBinding Binding;

            internal NetworkCredential Credential;

            private readonly ulong nonce;
            private readonly byte[] hardwareId;
            private readonly Guid sessionGuid;
            private readonly int timeoutSeconds;
            private readonly LicenseVerifier verifier;
            private ILicenseService channel;
            private ChannelFactory<ILicenseService> channelFactory;
            private DateTime lastSeen;

            internal WcfLicenseSession(ulong nonce, byte[] hardwareId, Guid sessionGuid, int timeoutSeconds, string endpointUri, int renewInterval, LicenseVerifier verifier, ILicenseService channel, ChannelFactory<ILicenseService> channelFactory)
            {
                SessionId = Guid.NewGuid().ToString();
                EndpointUri = endpointUri;
                this.nonce = nonce;
                this.hardwareId = hardwareId;
                this.sessionGuid = sessionGuid;
                this.timeoutSeconds = timeoutSeconds;
                this.verifier = verifier;
                this.channel = channel;
                this.channelFactory = channelFactory;
                lastSeen = DateTime.Now;
            }

            internal static void Register(string sessionId, WcfLicenseSession session)
            {
                lock (sessions)
                {
                    sessions.Add(sessionId, session);
                }
            }

            /// <summary>
            /// Stops every session; release also gives each seat back to the server.
            /// </summary>
            internal static void ReleaseAll(bool release)
            {
                lock (sessions)
                {
                    foreach (WcfLicenseSession session in sessions.Values)
                    {
                        session.StopRenewal();
                        if (release)
                        {
                            session.Send(2);
                        }
                        session.Close();
                    }
                    sessions.Clear();
                }
            }

            internal static void ClearSessions()
            {
                ReleaseAll(false);
            }

            internal void OnRenew(object state)
            {
                Send(1);
                if ((DateTime.Now - lastSeen).TotalSeconds > timeoutSeconds)
                {
                    StopRenewal();
                    ReportTimeout(verifier, SessionId);
                }
            }

            private void StopRenewal()
            {
                if (RenewTimer != null)
                {
                    RenewTimer.Change(-1, -1);
                    RenewTimer.Dispose();
                    RenewTimer = null;
                }
            }

            private void Send(byte kind)
            {
                try
                {
                    if (channel == null)
                    {
                        // A dropped channel is opened again with the session's binding and credential.
                        channelFactory = new ChannelFactory<ILicenseService>(Binding, new EndpointAddress(new Uri(EndpointUri)));
                        if (Credential != null)
                        {
                            channelFactory.Credentials.Windows.ClientCredential = Credential;
                        }
                        channel = channelFactory.CreateChannel();
                    }
                    byte[] sent;
                    byte[] request = RenewRequest(kind, nonce, sessionGuid, hardwareId, out sent);
                    if (IsRenewed(channel.EIGwTGOrLkVIf0FnPhJw9iR(request), sent))
                    {
                        lastSeen = DateTime.Now;
                    }
                }
                catch
                {
                    Close();
                }
            }

            private void Close()
            {
                try
                {
                    ICommunicationObject communication = channel as ICommunicationObject;
                    if (communication != null)
                    {
                        if (communication.State == CommunicationState.Faulted)
                        {
                            communication.Abort();
                        }
                        else
                        {
                            communication.Close();
                        }
                    }
                }
                catch
                {
                }
                channel = null;
            }
        }
    }
}
