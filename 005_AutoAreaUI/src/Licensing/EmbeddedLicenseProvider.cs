/*
 * Holds the licensing helpers of a license provider. It builds file paths beside the assembly or
 * in the temp folder, hashes strings to hex, and runs an xorshift128 random generator whose four
 * state fields are shared and advanced by every generator method. A timer handler ends the process
 * when two ticks come less than a second apart. Floating-license activation works over either a
 * LicenseServerClient or a WCF NetTcp channel: it sends a random nonce and a hardware id, checks
 * the signed reply echoes that nonce, and registers a session with a renewal timer. Failures set
 * status and, unless silent, run handlers that may show a message, disable the main window and
 * terminate.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using System.Net;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using AppResources;
using IntelliLock.Licensing;
namespace Licensing
{
  internal partial class EmbeddedLicenseProvider : LicenseProvider
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetLicenseFilePath(string fileName)
		{
			// The directory comes from the current license context, so at design time it can
			// differ from the runtime location.
			string directory = GetLicenseDirectory(LicenseManager.CurrentContext);
			// Joins the directory with the assembly's simple name, a fixed CryptoFactory string
			// and fileName through a CryptoFactory format string. GetTempFilePath builds the same
			// name part, so the two paths differ only in folder and format.
			return string.Format(CryptoFactory.GetString(7068), directory, Assembly.GetExecutingAssembly().GetName().Name + CryptoFactory.GetString(5808) + fileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetTempFilePath(string fileName)
		{
			return string.Format(CryptoFactory.GetString(7042), Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name + CryptoFactory.GetString(5808) + fileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ToHexString(string text)
		{
			// Null or empty input returns an empty string without hashing.
			if (text == null || text.Length == 0)
			{
				return string.Empty;
			}
			// Encoding.Default is the machine's ANSI code page, so non-ASCII text can hash
			// differently on machines with other code pages.
			byte[] bytes = Encoding.Default.GetBytes(text);
			byte[] hash = CryptoFactory.ComputeHash(bytes);
			// BitConverter.ToString gives uppercase hex pairs joined by hyphens; the Replace then
			// removes a CryptoFactory string from that text.
			return BitConverter.ToString(hash).Replace(CryptoFactory.GetString(7096), "");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetLicenseDirectory(LicenseContext context)
		{
			string path = null;
			if (context != null)
			{
				// A type resolution service exists mostly in design-time contexts; it reports
				// where the assembly is really loaded from.
				ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
				if (resolver != null)
				{
					path = Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(EmbeddedLicenseProvider).Assembly.GetName()));
				}
			}
			if (path != null)
			{
				return path;
			}
			// CodeBase is a URI string; when it starts with the CryptoFactory prefix, that prefix
			// is cut off to leave a path. Otherwise the module's file name is used.
			path = typeof(EmbeddedLicenseProvider).Assembly.CodeBase;
			if (path.StartsWith(CryptoFactory.GetString(7102)))
			{
				path = path.Replace(CryptoFactory.GetString(7102), "");
			}
			else
			{
				path = typeof(EmbeddedLicenseProvider).Module.FullyQualifiedName;
			}
			return Path.GetDirectoryName(path);
		}
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SeedRandom(int seed)
    {
      // Only the first state word comes from the seed; the other three come from fixed fields, so
      // the same seed always replays the same sequence.
      rngStateA = (uint) seed;
      rngStateB = seedOne;
      rngStateC = seedTwo;
      rngStateD = seedThree;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal int NextInt()
    {
      // One xorshift128 step: the four words shift down and the new word is mixed from the oldest
      // and newest. Every generator method repeats this step inline on the same fields, so all of
      // them draw from one stream.
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8));
      // Masking keeps 31 bits; int.MaxValue is rejected by drawing again, so the result lies in 0
      // to int.MaxValue - 1.
      uint result = rngStateD & 2147483647;
      if (result == 2147483647)
      {
        return NextInt();
      }
      return (int) result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal int NextIntBelow(int maxValue)
    {
      // A negative bound throws; zero passes and always yields 0, since the product is multiplied
      // by 0.
      if (maxValue < 0)
      {
        throw new Exception(CryptoFactory.GetString(7122) + maxValue.ToString() + CryptoFactory.GetString(7148));
      }
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      // The 31-bit sample is scaled by int31Scale and then by maxValue, and the cast truncates the
      // product toward zero.
      return (int) (int31Scale * (int.MaxValue & (int) (rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8)))) * maxValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal int NextIntInRange(int minValue, int maxValue)
    {
      int result = NextIntInRangeRaw(minValue, maxValue);
      // Any value outside minValue..maxValue is clamped to maxValue instead of being returned.
      if (result < minValue || result > maxValue)
      {
        return maxValue;
      }
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int NextIntInRangeRaw(int minValue, int maxValue)
    {
      if (minValue > maxValue)
      {
        throw new Exception(CryptoFactory.GetString(7200));
      }
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      // The difference overflows when the span exceeds int.MaxValue, e.g. min -2000000000 and max
      // 2000000000 wrap to a negative range. That case takes the full 32-bit sample with
      // uint32Scale and a long difference.
      int range = maxValue - minValue;
      if (range < 0)
      {
        return minValue + (int) (uint32Scale * (rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8))) * ((long) maxValue - (long) minValue));
      }
      return minValue + (int) (int31Scale * (int.MaxValue & (int) (rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8)))) * range);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double NextDouble()
    {
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      return int31Scale * (int.MaxValue & (int) (rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8))));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void FillRandomBytes(byte[] buffer)
    {
      // The state is copied into locals for the loop and written back afterwards, so a fill
      // advances the shared stream like repeated NextUInt calls.
      uint a = rngStateA;
      uint b = rngStateB;
      uint c = rngStateC;
      uint d = rngStateD;
      int index = 0;
      uint value;
      // The loop runs only while four bytes remain. For length 10, the limit is 7: the loop fills
      // 0-3 and 4-7 and stops at index 8, and the tail writes 8 and 9. Length 0 writes nothing and
      // leaves the state unchanged.
      int limit = buffer.Length - 3;
      while (index < limit)
      {
        uint t = a ^ (a << 11);
        a = b;
        b = c;
        c = d;
        value = (d = d ^ (d >> 19) ^ (t ^ (t >> 8)));
        // Each 32-bit value is stored low byte first.
        buffer[index++] = (byte) value;
        buffer[index++] = (byte) (value >> 8);
        buffer[index++] = (byte) (value >> 16);
        buffer[index++] = (byte) (value >> 24);
      }
      // The tail draws one whole value even when only one to three of its bytes are used.
      if (index < buffer.Length)
      {
        uint t = a ^ (a << 11);
        a = b;
        b = c;
        c = d;
        value = (d = d ^ (d >> 19) ^ (t ^ (t >> 8)));
        buffer[index++] = (byte) value;
        if (index < buffer.Length)
        {
          buffer[index++] = (byte) (value >> 8);
          if (index < buffer.Length)
          {
            buffer[index++] = (byte) (value >> 16);
            if (index < buffer.Length)
            {
              buffer[index] = (byte) (value >> 24);
            }
          }
        }
      }
      rngStateA = a;
      rngStateB = b;
      rngStateC = c;
      rngStateD = d;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal uint NextUInt()
    {
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      // Returns all 32 bits of the new state word.
      return rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal int NextNonNegativeInt()
    {
      uint t = rngStateA ^ (rngStateA << 11);
      rngStateA = rngStateB;
      rngStateB = rngStateC;
      rngStateC = rngStateD;
      // Unlike NextInt, this keeps int.MaxValue as a possible result.
      return int.MaxValue & (int) (rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool NextBit()
    {
      // Bits are served one at a time from a cached sample. When the mask has reached 1, a new
      // word is drawn and the mask restarts at topBitMask; otherwise the mask shifts right one
      // place. The result is true when the tested bit is zero.
      if (rngBitMask == 1)
      {
        uint t = rngStateA ^ (rngStateA << 11);
        rngStateA = rngStateB;
        rngStateB = rngStateC;
        rngStateC = rngStateD;
        rngBitSample = rngStateD = rngStateD ^ (rngStateD >> 19) ^ (t ^ (t >> 8));
        rngBitMask = topBitMask;
        return (rngBitSample & rngBitMask) == 0;
      }
      return (rngBitSample & (rngBitMask >>= 1)) == 0;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CheckClockTampering(object sender, System.Timers.ElapsedEventArgs args)
    {
      // File times count 100-nanosecond units, so 10000000 is one second. If this tick comes less
      // than one second from the previous one in either direction, the process is ended with exit
      // code 1.
      if (System.Math.Abs(System.DateTime.Now.ToFileTimeUtc() - lastCheckTime.ToFileTimeUtc()) < 10000000L)
      {
        TerminateProcess(GetCurrentProcess(), 1);
      }
      lastCheckTime = System.DateTime.Now;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool BytesMatchAt(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
    {
      // A range past either array's end gives false; a count of 0 gives true.
      if (firstOffset + count > first.Length || secondOffset + count > second.Length)
      {
        return false;
      }
      for (int index = 0; index < count; index++)
      {
        if (first[firstOffset + index] != second[secondOffset + index])
        {
          return false;
        }
      }
      return true;
    }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void HandleServerError(LicenseVerifier verifier)
		{
			// The message is shown only when AllowBetaBuilds is set. With AllowTelemetry, a
			// heartbeat timer may start first, and the main window is disabled while the message
			// is up. Errors from EnableWindow are ignored.
			if (verifier.AllowBetaBuilds)
			{
				string message = verifier.SuccessMessage;
				if (verifier.AllowTelemetry)
				{
					if (HeartbeatEnabled)
					{
						// The heartbeat timer is kept in a static field and fires first after
						// HeartbeatDueTime and then every 30 seconds.
						HeartbeatScheduler.ActiveTimer = new Timer(new HeartbeatScheduler().OnTick, null, HeartbeatDueTime, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			// Termination depends only on AllowTelemetry, so it also happens when no message was
			// shown.
			if (verifier.AllowTelemetry)
			{
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void HandleUserExceeded(LicenseVerifier verifier)
		{
			// Same flow as HandleServerError, gated by AllowOemCopy and showing OfflineMessage.
			if (verifier.AllowOemCopy)
			{
				string message = verifier.OfflineMessage;
				if (verifier.AllowTelemetry)
				{
					if (HeartbeatEnabled)
					{
						HeartbeatScheduler.ActiveTimer = new Timer(new HeartbeatScheduler().OnTick, null, HeartbeatDueTime, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(message);
			}
			if (verifier.AllowTelemetry)
			{
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TryActivateLicense(byte[] key, byte[] iv, byte[] payload, LicenseVerifier server, LicenseVerifier verifier, ref LicenseStatus status, bool silent)
		{
			try
			{
				// Eight random bytes form the nonce; the same bytes read as a ulong become the
				// session's nonce value.
				RandomNumberGenerator rng = RandomNumberGenerator.Create();
				byte[] nonce = new byte[8];
				rng.GetBytes(nonce);
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				// The hardware id is the UTF-16 form of ComposeKeyFragments with all seven flags
				// set, unless a non-empty override other than a fixed CryptoFactory string
				// replaces it.
				byte[] hardwareId = Encoding.Unicode.GetBytes(ComposeKeyFragments(true, true, true, true, true, true, true));
				string hardwareIdOverride = GetHardwareIdOverride();
				if (hardwareIdOverride != null && hardwareIdOverride.Length > 0 && hardwareIdOverride != CryptoFactory.GetString(7266))
				{
					hardwareId = Encoding.Unicode.GetBytes(hardwareIdOverride);
				}
				byte[] payloadLength = BitConverter.GetBytes(payload.Length);
				// Request layout: byte 0 is 0, bytes 1-8 the nonce, byte 9 the hardware id length,
				// bytes 10-13 the payload length, then hardware id and payload. With a 40-byte id
				// and a 100-byte payload, it is 154 bytes and the payload starts at 54.
				byte[] request = new byte[14 + hardwareId.Length + payload.Length];
				request[0] = 0;
				Array.Copy(nonce, 0, request, 1, 8);
				// Convert.ToByte throws for an id over 255 bytes; the catch turns that into a
				// server error.
				request[9] = Convert.ToByte(hardwareId.Length);
				Array.Copy(payloadLength, 0, request, 10, 4);
				Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
				Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
				LicenseServerClient client = new LicenseServerClient(server.ServerAddress);
				byte[] response = client.SendRequest(request);
				// A first byte of 1 means the user limit was reached and is checked before any
				// decryption.
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					status = LicenseStatus.FloatingLicenseUserExceeded;
					if (!silent)
					{
						HandleUserExceeded(verifier);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					status = LicenseStatus.FloatingLicenseServerError;
					if (!silent)
					{
						HandleServerError(verifier);
					}
					return false;
				}
				byte[] decrypted = new byte[0];
				// The reply is decrypted in CBC mode with the given key and IV. A padding or key
				// mismatch throws at FlushFinalBlock and ends in the catch.
				SymmetricAlgorithm algorithm = CryptoFactory.CreateAlgorithm();
				algorithm.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream output = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
				cryptoStream.Write(response, 0, response.Length);
				cryptoStream.FlushFinalBlock();
				decrypted = output.ToArray();
				output.Close();
				cryptoStream.Close();
				if (verifier.VerifySignature(decrypted))
				{
					MemoryStream dataStream = new MemoryStream(decrypted);
					BinaryReader reader = new BinaryReader(dataStream);
					dataStream.Position = 0L;
					// Decrypted layout: an Int32 signature length, the signature, and the
					// remaining bytes as data.
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] data = reader.ReadBytes((int)(dataStream.Length - 4L - signature.Length));
					reader.Close();
					// Data starting with 0 is a grant; empty data or any other first byte is
					// treated as user limit exceeded.
					if (data.Length > 0 && data[0] == 0)
					{
						// The server must echo the nonce at data bytes 1-8; otherwise the reply is
						// not accepted for this request.
						if (BytesMatchAt(nonce, data, 0, 1, 8))
						{
							// Data bytes 9-24 hold the session GUID, 25-28 the user count and
							// 29-32 the renewal interval in seconds. Data shorter than 33 bytes
							// throws here and becomes a server error.
							byte[] sessionBytes = new byte[16];
							Array.Copy(data, 9, sessionBytes, 0, 16);
							Guid sessionGuid = new Guid(sessionBytes);
							int userCount = BitConverter.ToInt32(data, 25);
							int renewInterval = BitConverter.ToInt32(data, 29);
							// Only one session of this kind is kept, so any earlier one is
							// released before it is replaced.
							if (ActiveLicenseSession.Current != null)
							{
								ActiveLicenseSession.Current.Release();
							}
							ActiveLicenseSession.Current = new ActiveLicenseSession(nonceValue, hardwareId, sessionGuid, userCount, server.ServerAddress, renewInterval, verifier);
							// Renewal runs first after one interval and then every interval, in
							// milliseconds.
							ActiveLicenseSession.Current.RenewTimer = new Timer(ActiveLicenseSession.Current.OnRenew, null, renewInterval * 1000, renewInterval * 1000);
							return true;
						}
						status = LicenseStatus.FloatingLicenseServerError;
						if (!silent)
						{
							HandleServerError(verifier);
						}
						return false;
					}
					status = LicenseStatus.FloatingLicenseUserExceeded;
					if (!silent)
					{
						HandleUserExceeded(verifier);
					}
					return false;
				}
				status = LicenseStatus.FloatingLicenseServerError;
				if (!silent)
				{
					HandleServerError(verifier);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.FloatingLicenseServerError;
				if (!silent)
				{
					HandleServerError(verifier);
				}
				return false;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnProcessExit(object sender, EventArgs args)
		{
			try
			{
				// Releases every registered WCF session on shutdown; errors are ignored since the
				// process is exiting.
				WcfLicenseSession.ReleaseAll(true);
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TryActivateWcfLicense(byte[] key, byte[] iv, LicenseVerifier server, LicenseVerifier verifier, ref LicenseStatus status, bool silent, bool replaceSessions, out string sessionId, SecurityMode securityMode, NetworkCredential credential)
		{
			// sessionId stays empty on every failure path and is set only on success.
			sessionId = "";
			try
			{
				// The exit hook is added once per process through the static flag.
				if (!processExitHooked)
				{
					processExitHooked = true;
					AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
				}
				RandomNumberGenerator rng = RandomNumberGenerator.Create();
				byte[] nonce = new byte[8];
				rng.GetBytes(nonce);
				ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
				byte[] hardwareId = Encoding.Unicode.GetBytes(ComposeKeyFragments(true, true, true, true, true, true, true));
				string hardwareIdOverride = GetHardwareIdOverride();
				if (hardwareIdOverride != null && hardwareIdOverride.Length > 0 && hardwareIdOverride != CryptoFactory.GetString(7266))
				{
					hardwareId = Encoding.Unicode.GetBytes(hardwareIdOverride);
				}
				byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);
				// Request layout: byte 0 is 0, bytes 1-8 the nonce, byte 9 the id length, then the
				// id, one byte of machine-name length and the UTF-16 machine name. With a 40-byte
				// id and "PC01" (8 bytes), it is 59 bytes, with the name length at 50.
				byte[] request = new byte[11 + hardwareId.Length + machineName.Length];
				request[0] = 0;
				Array.Copy(nonce, 0, request, 1, 8);
				request[9] = Convert.ToByte(hardwareId.Length);
				Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
				request[10 + hardwareId.Length] = Convert.ToByte(machineName.Length);
				Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);
				EndpointAddress endpoint = new EndpointAddress(new Uri(server.ProxyAddress), new AddressHeader[0]);
				NetTcpBinding binding = new NetTcpBinding(securityMode);
				binding.MaxConnections = 4500;
				// The credential is applied only when one is given; otherwise the factory keeps
				// its default client credential.
				ChannelFactory<ILicenseService> factory = new ChannelFactory<ILicenseService>(binding, endpoint);
				if (credential != null)
				{
					factory.Credentials.Windows.ClientCredential = credential;
				}
				ILicenseService channel = factory.CreateChannel();
				byte[] response = channel.EIGwTGOrLkVIf0FnPhJw9iR(request);
				if (response != null && response.Length > 0 && response[0] == 1)
				{
					status = LicenseStatus.FloatingLicenseUserExceeded;
					if (!silent)
					{
						HandleUserExceeded(verifier);
					}
					return false;
				}
				if (response == null || response.Length == 0)
				{
					status = LicenseStatus.FloatingLicenseServerError;
					if (!silent)
					{
						HandleServerError(verifier);
					}
					return false;
				}
				byte[] responseData = response;
				// This reply is not decrypted; it is checked with IsLicenseValid and parsed with
				// the same signature and data layout as the other transport.
				if (LicenseVerifier.IsLicenseValid(responseData))
				{
					MemoryStream dataStream = new MemoryStream(responseData);
					BinaryReader reader = new BinaryReader(dataStream);
					dataStream.Position = 0L;
					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] data = reader.ReadBytes((int)(dataStream.Length - 4L - signature.Length));
					reader.Close();
					if (data.Length > 0 && data[0] == 0)
					{
						if (BytesMatchAt(nonce, data, 0, 1, 8))
						{
							byte[] sessionBytes = new byte[16];
							Array.Copy(data, 9, sessionBytes, 0, 16);
							Guid sessionGuid = new Guid(sessionBytes);
							int userCount = BitConverter.ToInt32(data, 25);
							int renewInterval = BitConverter.ToInt32(data, 29);
							// Without replaceSessions, earlier WCF sessions stay registered beside
							// the new one, keyed by SessionId.
							if (replaceSessions)
							{
								WcfLicenseSession.ClearSessions();
							}
							// The session keeps the open channel and factory, and also stores the
							// address, a binding with the same settings and the credential.
							WcfLicenseSession session = new WcfLicenseSession(nonceValue, hardwareId, sessionGuid, userCount, server.ProxyAddress, renewInterval, verifier, channel, factory);
							session.EndpointUri = server.ProxyAddress;
							session.Binding = new NetTcpBinding(securityMode);
							session.Binding.MaxConnections = 4500;
							session.Credential = credential;
							WcfLicenseSession.Register(session.SessionId, session);
							session.RenewTimer = new Timer(session.OnRenew, null, renewInterval * 1000, renewInterval * 1000);
							sessionId = session.SessionId;
							return true;
						}
						status = LicenseStatus.FloatingLicenseServerError;
						if (!silent)
						{
							HandleServerError(verifier);
						}
						return false;
					}
					status = LicenseStatus.FloatingLicenseUserExceeded;
					if (!silent)
					{
						HandleUserExceeded(verifier);
					}
					return false;
				}
				status = LicenseStatus.FloatingLicenseServerError;
				if (!silent)
				{
					HandleServerError(verifier);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.FloatingLicenseServerError;
				if (!silent)
				{
					HandleServerError(verifier);
				}
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnBackgroundWork(object sender, DoWorkEventArgs args)
		{
			// Runs on the BackgroundWorker's thread, so RunBackgroundCheck does not block the
			// caller.
			RunBackgroundCheck(true);
		}
  }
}
