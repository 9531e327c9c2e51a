/*
 * Holds a licence provider's helpers: a one-time startup check run under a lock, builders for
 * licence-file paths next to the assembly or in the temp folder, a hex-hash helper, a four-word
 * xorshift random generator whose state lives in instance fields, and two floating-licence
 * handshakes. Each handshake sends a request holding a random 8-byte nonce and a signature string,
 * either through LicenseCipher or over a WCF net.tcp channel. It then checks the reply's first
 * byte and verifies that the nonce comes back. On success it registers a session that a periodic
 * Timer drives. Each failure sets a LicenseStatus and, unless silent, goes through
 * HandleServerError or HandleUserLimitExceeded, which can show a message and end the process. All
 * generator methods advance the same four state fields, which SetSeed resets.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;

namespace Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// A call that finds the static flag eYZ8l2YSyM already set returns at once. Otherwise the
        /// check runs inside Monitor on LockObject: a new provider instance calls NbHjtMoGAx with
        /// literal arguments and a type resolved through TypeTokenResolver, and then
        /// EvaluationMonitor.CheckFinished is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureLicenseChecked()
        {
            if (!eYZ8l2YSyM)
            {
                // The flag is set before the lock is requested, so a call that arrives after this
                // point skips the check instead of waiting on the lock for it.
                eYZ8l2YSyM = true;
                bool lockTaken = false;
                try
                {
                    // This overload of Monitor.Enter sets lockTaken only once the lock is held, so
                    // the finally block releases the lock only if it was acquired.
                    Monitor.Enter(LockObject, ref lockTaken);
                    new LicenseKeyProvider().NbHjtMoGAx(
                        null,
                        Type.GetTypeFromHandle(TypeTokenResolver.ResourceHandleProvider.e53w34m968awCm9P85taUZe(33554460)),
                        true,
                        true, 
                        false, 
                        false, 
                        false, 
                        "",
                        "", 
                        null, 
                        false, 
                        false, 
                        false);    
                    // CheckFinished is reached only if NbHjtMoGAx returns normally; an exception
                    // skips it but still passes through the finally block.
                    global::IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(LockObject);
                    }
                }
            }
        }

        /// <summary>
        /// Despite the name, this returns a path: the licence directory, then "addins", the
        /// assembly name and fileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildLicenseMessage(string fileName)
        {
            // The base folder comes from GetLicenseDirectory, so a design-time type-resolution
            // service can redirect it. Because of how Path.Combine works, a rooted fileName
            // replaces everything before it.
            string path = GetLicenseDirectory(LicenseManager.CurrentContext);
            return Path.Combine(path, "addins", typeof(LicenseKeyProvider).Assembly.GetName().Name, fileName);
        }

        /// <summary>
        /// Same as BuildLicenseMessage but uses an "xll" folder: for a licence directory C:\App and
        /// assembly name Lib the result is C:\App\xll\Lib\fileName. It takes no context parameter
        /// and reads LicenseManager.CurrentContext itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildLicenseMessageWithContext(string fileName)
        {
            string path = GetLicenseDirectory(LicenseManager.CurrentContext);
            return Path.Combine(path, "xll", typeof(LicenseKeyProvider).Assembly.GetName().Name, fileName);
        }

        /// <summary>
        /// The temp folder, the assembly name and fileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildTempPathMessage(string fileName)
        {
            // Path.Combine discards the earlier segments if fileName is rooted, so a rooted
            // fileName is returned unchanged.
            return Path.Combine(Path.GetTempPath(), typeof(LicenseKeyProvider).Assembly.GetName().Name, fileName);
        }

        /// <summary>
        /// Returns string.Empty for null or empty text. Otherwise it encodes the text with
        /// Encoding.Default, so non-ASCII input hashes differently on machines with different
        /// default encodings. The bytes go to CryptoUtilities.nQe4YVhgS, and the result is rendered
        /// as uppercase hex with the dashes removed, so bytes 0x0A 0xFF become "0AFF".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ToHexHash(string text)
        {
            if (text == null || text.Length == 0)
            {
                return string.Empty;
            }
            byte[] bytes = Encoding.Default.GetBytes(text);
            byte[] value = StringTable.CryptoUtilities.nQe4YVhgS(bytes);
            return BitConverter.ToString(value).Replace("-", "");
        }

        /// <summary>
        /// Takes the folder first from the context's ITypeResolutionService, then from the
        /// assembly's CodeBase URL, and last from the module's file path. A null context, or one
        /// without that service, goes straight to the CodeBase step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLicenseDirectory(LicenseContext context)
        {
            string text = null;
            ITypeResolutionService typeResolutionService;
            if (context != null)
            {
                typeResolutionService = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    // If GetPathOfAssembly returns null, Path.GetDirectoryName returns null too,
                    // so the CodeBase step still runs.
                    text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(LicenseKeyProvider).Assembly.GetName()));
                }
            }
            if (text != null)
            {
                return text;
            }
            // CodeBase gives the assembly location as a URL; only the file scheme is converted
            // here by stripping its prefix.
            text = typeof(LicenseKeyProvider).Assembly.CodeBase;
            if (text.StartsWith("file:///"))
            {
                // "file:///C:/a" gives "C:/a"; a Unix path keeps its leading '/'.
                text = text.Substring(Path.DirectorySeparatorChar == '/' ? 7 : 8);
            }
            else
            {
                // Any CodeBase that does not use the file scheme falls back to the loaded module's
                // path on disk.
                text = typeof(LicenseKeyProvider).Module.FullyQualifiedName;
            }
            // Only the folder part is returned, so a path such as C:/App/Lib.dll yields the C:/App
            // folder.
            return Path.GetDirectoryName(text);
        }

        /// <summary>
        /// Only the first state word depends on the seed; the other three take fixed values, so the
        /// same seed gives the same sequence on any instance. The NextBit buffer (flags and
        /// ID185c3jYf) is left as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetSeed(int seed)
        {
            Pgj8Kf14Ct = (uint)seed;
            FTE8TTKOZp = 842502087u;
            Wc68CBq2ui = 3579807591u;
            vbZ8x1G2I5 = 273326509u;
        }

        /// <summary>
        /// Runs one xorshift step with shifts 11, 8 and 19. The four words move down one place, the
        /// new fourth word is built from the old first and fourth words, and the result is its low
        /// 31 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextInt()
        {
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)));
            uint num2 = vbZ8x1G2I5 & 2147483647u;
            // The value 2147483647 triggers another step, so results fall in 0..2147483646, the
            // same range as System.Random.Next().
            if (num2 == 2147483647u)
            {
                return NextInt();
            }
            return (int)num2;
        }

        /// <summary>
        /// A negative maxValue throws before the state advances. Otherwise the low 31 bits are
        /// multiplied by 1/2^31 (4.656612873077393E-10), giving a fraction in [0,1), then by
        /// maxValue and truncated. For example, bits 1073741824 with maxValue 10 give 0.5 × 10 = 5.
        /// A maxValue of 0 always yields 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextIntBelow(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new Exception("RangedRandom(): requested range must be non-negative. (requested value: " + maxValue.ToString() + ")");
            }
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)));
            uint num2 = vbZ8x1G2I5 & 2147483647u;
            return (int)(4.656612873077393E-10 * num2 * maxValue);
        }

        /// <summary>
        /// If NextIntUnchecked returns a value outside [lowerBound, upperBound], upperBound is
        /// returned in its place; values inside the range pass through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextIntInRange(int lowerBound, int upperBound)
        {
            int num = NextIntUnchecked(lowerBound, upperBound);
            if (num < lowerBound || num > upperBound)
            {
                return upperBound;
            }
            return num;
        }

        /// <summary>
        /// Throws before touching the state if lowerBound &gt; upperBound. The result is lowerBound
        /// plus a fraction of the range, truncated, so the upper bound is normally excluded: bounds
        /// 5 and 8 give 5 + floor(f × 3), which is 5..7. Equal bounds return lowerBound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int NextIntUnchecked(int lowerBound, int upperBound)
        {
            if (lowerBound > upperBound)
            {
                throw new Exception("NextInt(): lowerBound must be less than or equal to upperBound");
            }
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            // The subtraction is unchecked. For very wide ranges, such as -2000000000 to
            // 2000000000, it wraps to a negative number and the branch below is taken.
            int num2 = unchecked(upperBound - lowerBound);
            if (num2 < 0)
            {
                // For wrapped ranges the width is recomputed as a long and scaled by the full
                // 32-bit word times 1/2^32. The assignment inside the expression completes the
                // state step begun above, so each branch advances the state exactly once.
                return lowerBound + (int)(2.3283064365386963E-10 * (vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)))) * (upperBound - (long)lowerBound));
            }
            return lowerBound + (int)(4.656612873077393E-10 * ((vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)))) & 2147483647u) * num2);
        }

        /// <summary>
        /// Returns the low 31 bits times 1/2^31. The result lies between 0 and 1 − 2^-31 and
        /// carries only 31 random bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal double NextDouble()
        {
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            return 4.656612873077393E-10 * ((vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)))) & 2147483647u);
        }

        /// <summary>
        /// Works on local copies of the four state words and writes them back at the end. Each step
        /// fills four bytes, least significant first, while at least four bytes remain. A 1–3 byte
        /// tail takes one more step and keeps only its low bytes: a 6-byte buffer uses two steps
        /// and drops the top two bytes of the second word. An empty buffer leaves the state
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void NextBytes(byte[] buffer)
        {
            uint num = Pgj8Kf14Ct;
            uint num2 = FTE8TTKOZp;
            uint num3 = Wc68CBq2ui;
            uint num4 = vbZ8x1G2I5;
            int i = 0;
            int num5 = buffer.Length - 3;
            while (i < num5)
            {
                uint num6 = num ^ (num << 11);
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ (num4 >> 19) ^ (num6 ^ (num6 >> 8)));
                buffer[i++] = (byte)num4;
                buffer[i++] = (byte)(num4 >> 8);
                buffer[i++] = (byte)(num4 >> 16);
                buffer[i++] = (byte)(num4 >> 24);
            }
            if (i < buffer.Length)
            {
                uint num6 = num ^ (num << 11);
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ (num4 >> 19) ^ (num6 ^ (num6 >> 8)));
                buffer[i++] = (byte)num4;
                if (i < buffer.Length)
                {
                    buffer[i++] = (byte)(num4 >> 8);
                    if (i < buffer.Length)
                    {
                        buffer[i++] = (byte)(num4 >> 16);
                        if (i < buffer.Length)
                        {
                            buffer[i] = (byte)(num4 >> 24);
                        }
                    }
                }
            }
            Pgj8Kf14Ct = num;
            FTE8TTKOZp = num2;
            Wc68CBq2ui = num3;
            vbZ8x1G2I5 = num4;
        }

        /// <summary>
        /// Returns all 32 bits of the new fourth word with no mask and no redraw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint NextUInt()
        {
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            return vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)));
        }

        /// <summary>
        /// Like NextInt but with no redraw, so 2147483647 is a possible result and the range is
        /// 0..int.MaxValue inclusive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextNonNegativeInt()
        {
            uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
            Pgj8Kf14Ct = FTE8TTKOZp;
            FTE8TTKOZp = Wc68CBq2ui;
            Wc68CBq2ui = vbZ8x1G2I5;
            vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8)));
            return (int)(vbZ8x1G2I5 & 2147483647u);
        }

        /// <summary>
        /// Hands out the 32 bits of one generator word, one per call. flags is a single-bit mask
        /// that shifts right on each call. Once it reaches 1, the next call draws a new word into
        /// ID185c3jYf and resets the mask to the top bit, so bits are read from 31 down to 0. A
        /// call returns true when the selected bit is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool NextBit()
        {
            if (flags == 1u)
            {
                uint num = Pgj8Kf14Ct ^ (Pgj8Kf14Ct << 11);
                Pgj8Kf14Ct = FTE8TTKOZp;
                FTE8TTKOZp = Wc68CBq2ui;
                Wc68CBq2ui = vbZ8x1G2I5;
                ID185c3jYf = (vbZ8x1G2I5 = (vbZ8x1G2I5 ^ (vbZ8x1G2I5 >> 19) ^ (num ^ (num >> 8))));
                flags = 2147483648u;
                return (ID185c3jYf & flags) == 0u;
            }
            return (ID185c3jYf & (flags >>= 1)) == 0u;
        }

        /// <summary>
        /// Compares the current time with the time saved by the previous event, in 100-nanosecond
        /// file-time units, where 10000000 is one second. If the two events are less than a second
        /// apart, the process ends with exit code 1; otherwise the new time is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnHeartbeatElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Math.Abs means a clock moved back by less than a second also counts as too close.
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - dUv8gXfuy0.ToFileTimeUtc()) < 10000000L)
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            dUv8gXfuy0 = DateTime.Now;
        }

        /// <summary>
        /// Compares count bytes starting at each offset. It returns false instead of throwing when
        /// either range would run past its array. The handshakes use it to check the 8-byte nonce
        /// echoed at offset 1.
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
        /// Shows TGL1AYpMUc only when Nky1vKe2nx is set. When Bpp1VdX90B is also set, before the
        /// message it starts the TimerHolder timer if UseHeartbeat is on (first after
        /// HeartbeatDelay milliseconds, then every 30000) and disables the main window. Bpp1VdX90B
        /// on its own ends the process with exit code 1, even when no message was shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleServerError(HardwareFlags flags)
        {
            if (flags.Nky1vKe2nx)
            {
                string message = flags.TGL1AYpMUc;
                if (flags.Bpp1VdX90B)
                {
                    if (UseHeartbeat)
                    {
                        // The timer is kept in a static field so it stays referenced, since an
                        // unreferenced System.Threading.Timer can be garbage-collected and stop
                        // firing.
                        TimerHolder.hWSoj2dqZv = new Timer(new TimerCallback(new TimerHolder().eqKoqyccVK), null, HeartbeatDelay, 30000);
                    }
                    try
                    {
                        // Any exception from disabling the window is swallowed, so the message and
                        // termination steps still run.
                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            if (flags.Bpp1VdX90B)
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

        /// <summary>
        /// Follows the same sequence as HandleServerError, but is keyed on jP51mB6I8N and shows
        /// uTS1D05Oag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleUserLimitExceeded(HardwareFlags flags)
        {
            if (flags.jP51mB6I8N)
            {
                string message = flags.uTS1D05Oag;
                if (flags.Bpp1VdX90B)
                {
                    if (UseHeartbeat)
                    {
                        TimerHolder.hWSoj2dqZv = new Timer(new TimerCallback(new TimerHolder().eqKoqyccVK), null, HeartbeatDelay, 30000);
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
            if (flags.Bpp1VdX90B)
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

        /// <summary>
        /// Request layout: byte 0 is 0; bytes 1–8 are the nonce; byte 9 is the signature length;
        /// bytes 10–13 hold the payload length as an Int32; the signature and payload follow. A
        /// 40-byte signature and a 100-byte payload give 14 + 40 + 100 = 154 bytes. The request
        /// goes through LicenseCipher.cpl1QSwAxw, and the reply is decrypted with key and iv in CBC
        /// mode before it is checked and parsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TryValidateFloatingLicense(byte[] key, byte[] iv, byte[] payload, HardwareFlags serverSettings, HardwareFlags messageSettings, ref global::IntelliLock.Licensing.LicenseStatus status, bool silent)
        {
            try
            {
                byte[] array = new byte[8];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(array);
                }
                ulong uniqueSessionId = BitConverter.ToUInt64(array, 0);
                // The signature defaults to BuildLicenseSignature with every option on. A
                // non-empty string from QtpjC1b4Ds replaces it. Encoding.Unicode uses two bytes
                // per character.
                byte[] bytes = Encoding.Unicode.GetBytes(BuildLicenseSignature(true, true, true, true, true, true, true));
                string text = QtpjC1b4Ds();
                if (text != null && text.Length > 0 && text != "")
                {
                    bytes = Encoding.Unicode.GetBytes(text);
                }
                byte[] bytes2 = BitConverter.GetBytes(payload.Length);
                byte[] array2 = new byte[14 + bytes.Length + payload.Length];
                array2[0] = 0;
                Array.Copy(array, 0, array2, 1, 8);
                // Convert.ToByte throws for a signature longer than 255 bytes (over 127
                // characters), which the catch reports as FloatingLicenseServerError.
                array2[9] = Convert.ToByte(bytes.Length);
                Array.Copy(bytes2, 0, array2, 10, 4);
                Array.Copy(bytes, 0, array2, 14, bytes.Length);
                Array.Copy(payload, 0, array2, 14 + bytes.Length, payload.Length);
                LicenseCipher cipher = new LicenseCipher(serverSettings.KtlsKhR1et);
                byte[] array3 = cipher.cpl1QSwAxw(array2);
                // A reply whose first byte is 1 means the user limit was reached and is never
                // decrypted. A null or empty reply is treated as a server error.
                if (array3 != null && array3.Length > 0 && array3[0] == 1)
                {
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseUserExceeded;
                    if (!silent)
                    {
                        HandleUserLimitExceeded(messageSettings);
                    }
                    return false;
                }
                if (array3 == null || array3.Length <= 0)
                {
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                    if (!silent)
                    {
                        HandleServerError(messageSettings);
                    }
                    return false;
                }
                byte[] array4 = new byte[0];
                SymmetricAlgorithm symmetricAlgorithm = StringTable.CryptoUtilities.nmf2VwxLs();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array3, 0, array3.Length);
                // FlushFinalBlock processes the last block. If decryption throws here, the catch
                // below reports a server error.
                cryptoStream.FlushFinalBlock();
                array4 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The decrypted bytes must pass messageSettings.GUes7t6daf before they are parsed;
                // a rejection counts as a server error.
                if (messageSettings.GUes7t6daf(array4))
                {
                    MemoryStream memoryStream2 = new MemoryStream(array4);
                    BinaryReader binaryReader = new BinaryReader(memoryStream2);
                    memoryStream2.Position = 0L;
                    // The decrypted reply holds an Int32 length N, then N bytes, then a body. In
                    // the body, byte 0 is 0 for success, bytes 1–8 echo the nonce, bytes 9–24 are
                    // the licence GUID, and bytes 25–28 and 29–32 are two Int32 values. A body
                    // shorter than 33 bytes throws and ends in the catch.
                    byte[] array5 = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] array6 = binaryReader.ReadBytes((int)(memoryStream2.Length - 4L - (long)array5.Length));
                    binaryReader.Close();
                    // An empty body or a non-zero first byte counts as the user limit being
                    // reached, whereas a nonce mismatch counts as a server error.
                    if (array6.Length > 0 && array6[0] == 0)
                    {
                        if (BytesEqual(array, array6, 0, 1, 8))
                        {
                            byte[] array7 = new byte[16];
                            Array.Copy(array6, 9, array7, 0, 16);
                            Guid licenseId = new Guid(array7);
                            int num = BitConverter.ToInt32(array6, 25);
                            int num2 = BitConverter.ToInt32(array6, 29);
                            // Any previous session has EvYY2gly1M called before the static slot is
                            // replaced, so only one ActiveLicenseSession is held here at a time.
                            if (ActiveLicenseSession.KVFYJnPyrR != null)
                            {
                                ActiveLicenseSession.KVFYJnPyrR.EvYY2gly1M();
                            }
                            ActiveLicenseSession.KVFYJnPyrR = new ActiveLicenseSession(uniqueSessionId, bytes, licenseId, num, serverSettings.KtlsKhR1et, num2, messageSettings);
                            // The timer fires every num2 seconds, first after one interval; for
                            // example, num2 = 60 gives a tick each minute.
                            ActiveLicenseSession.KVFYJnPyrR.eETYcru3RH = new Timer(ActiveLicenseSession.KVFYJnPyrR.bDSY4oQLLV, null, num2 * 1000, num2 * 1000);
                            return true;
                        }
                        status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                        if (!silent)
                        {
                            HandleServerError(messageSettings);
                        }
                        return false;
                    }
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseUserExceeded;
                    if (!silent)
                    {
                        HandleUserLimitExceeded(messageSettings);
                    }
                    return false;
                }
                status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                if (!silent)
                {
                    HandleServerError(messageSettings);
                }
                return false;
            }
            catch (Exception)
            {
                status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                if (!silent)
                {
                    HandleServerError(messageSettings);
                }
                return false;
            }
        }

        /// <summary>
        /// Calls ServiceLicenseSession.OpyY6wj8U4(true) when the process exits. Exceptions are
        /// swallowed so a failure there does not surface during shutdown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnProcessExit(object sender, EventArgs e)
        {
            try
            {
                LicenseKeyProvider.ServiceLicenseSession.OpyY6wj8U4(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The same handshake over a WCF net.tcp channel to H6OsT4p68W. The request has the nonce,
        /// the signature with its length byte, and then the machine name in UTF-16 with its own
        /// length byte; a 40-byte signature and "PC01" (8 bytes) give 11 + 40 + 8 = 59 bytes. The
        /// reply is checked by HardwareFlags.zl4sOUZOdZ without decryption. sessionKey stays "" on
        /// every failure path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TryValidateServiceLicense(byte[] key, byte[] iv, HardwareFlags serverSettings, HardwareFlags messageSettings, ref global::IntelliLock.Licensing.LicenseStatus status, bool silent, bool replaceExisting, out string sessionKey, SecurityMode securityMode, NetworkCredential credential)
        {
            sessionKey = "";
            try
            {
                // The static flag zTq8wbo5DD makes sure the ProcessExit handler is added only the
                // first time this method runs.
                if (!zTq8wbo5DD)
                {
                    zTq8wbo5DD = true;
                    AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                }
                byte[] array = new byte[8];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(array);
                }
                ulong uniqueSessionId = BitConverter.ToUInt64(array, 0);
                byte[] array2 = Encoding.Unicode.GetBytes(BuildLicenseSignature(true, true, true, true, true, true, true));
                string text = QtpjC1b4Ds();
                if (text != null && text.Length > 0 && text != "")
                {
                    array2 = Encoding.Unicode.GetBytes(text);
                }
                byte[] bytes = Encoding.Unicode.GetBytes(Environment.MachineName);
                byte[] array3 = new byte[11 + array2.Length + bytes.Length];
                array3[0] = 0;
                Array.Copy(array, 0, array3, 1, 8);
                array3[9] = Convert.ToByte(array2.Length);
                Array.Copy(array2, 0, array3, 10, array2.Length);
                array3[10 + array2.Length] = Convert.ToByte(bytes.Length);
                Array.Copy(bytes, 0, array3, 11 + array2.Length, bytes.Length);
                // A malformed address makes new Uri throw, and the catch reports it as a server
                // error.
                EndpointAddress endpointAddress = new EndpointAddress(new Uri(serverSettings.H6OsT4p68W));
                NetTcpBinding netTcpBinding = new NetTcpBinding(securityMode);
                netTcpBinding.MaxConnections = 4500;
                ChannelFactory<ILicenseService> channelFactory = new ChannelFactory<ILicenseService>(netTcpBinding, endpointAddress);
                if (credential != null)
                {
                    // The Windows client credential is set only when one is supplied; otherwise
                    // the binding's defaults apply.
                    channelFactory.Credentials.Windows.ClientCredential = credential;
                }
                ILicenseService licenseService = channelFactory.CreateChannel();
                byte[] array4 = licenseService.EIGwTGOrLkVIf0FnPhJw9iR(array3);
                if (array4 != null && array4.Length > 0 && array4[0] == 1)
                {
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseUserExceeded;
                    if (!silent)
                    {
                        HandleUserLimitExceeded(messageSettings);
                    }
                    return false;
                }
                if (array4 == null || array4.Length <= 0)
                {
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                    if (!silent)
                    {
                        HandleServerError(messageSettings);
                    }
                    return false;
                }
                byte[] array5 = array4;
                if (HardwareFlags.zl4sOUZOdZ(array5))
                {
                    MemoryStream memoryStream = new MemoryStream(array5);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    byte[] array6 = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The reply has the same layout as the decrypted floating reply: a
                    // length-prefixed block, then a body with the status byte, the echoed nonce,
                    // the GUID and two Int32 values at offsets 25 and 29.
                    byte[] array7 = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)array6.Length));
                    binaryReader.Close();
                    if (array7.Length > 0 && array7[0] == 0)
                    {
                        if (BytesEqual(array, array7, 0, 1, 8))
                        {
                            byte[] array8 = new byte[16];
                            Array.Copy(array7, 9, array8, 0, 16);
                            Guid licenseId = new Guid(array8);
                            int num = BitConverter.ToInt32(array7, 25);
                            int num2 = BitConverter.ToInt32(array7, 29);
                            // When replaceExisting is set, ServiceLicenseSession.QarYijrokm runs
                            // before the new session is registered.
                            if (replaceExisting)
                            {
                                ServiceLicenseSession.QarYijrokm();
                            }
                            ServiceLicenseSession server = new ServiceLicenseSession(uniqueSessionId, array2, licenseId, num, serverSettings.H6OsT4p68W, num2, messageSettings, licenseService, channelFactory);
                            server.rNFYHW0RN9 = serverSettings.H6OsT4p68W;
                            // The session gets its own NetTcpBinding with the same security mode
                            // and connection limit, plus the address and credential, so it holds
                            // its own connection settings.
                            server.u0HYUpgCQH = new NetTcpBinding(securityMode);
                            server.u0HYUpgCQH.MaxConnections = 4500;
                            server.TvuYQh09nI = credential;
                            // The session is registered under its KXFYasd9jM key, and that same
                            // key is returned through sessionKey.
                            ServiceLicenseSession.f6AYvGPpLd(server.KXFYasd9jM, server);
                            // kx6Y9hmHk6 runs every num2 seconds, first after one interval.
                            server.HiVYL2gUN8 = new Timer(server.kx6Y9hmHk6, null, num2 * 1000, num2 * 1000);
                            sessionKey = server.KXFYasd9jM;
                            return true;
                        }
                        status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                        if (!silent)
                        {
                            HandleServerError(messageSettings);
                        }
                        return false;
                    }
                    status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseUserExceeded;
                    if (!silent)
                    {
                        HandleUserLimitExceeded(messageSettings);
                    }
                    return false;
                }
                status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                if (!silent)
                {
                    HandleServerError(messageSettings);
                }
                return false;
            }
            catch (Exception)
            {
                status = global::IntelliLock.Licensing.LicenseStatus.FloatingLicenseServerError;
                if (!silent)
                {
                    HandleServerError(messageSettings);
                }
                return false;
            }
        }

        /// <summary>
        /// Matches the BackgroundWorker DoWork signature and runs Initialize(true) on the worker's
        /// thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnBackgroundCheck(object sender, DoWorkEventArgs e)
        {
            Initialize(true);
        }
    }
}
