/*
 * Exposes the current license, saves license data, and raises completion and floating-server
 * timeout notifications around a license evaluation. Reading CurrentLicense or calling LoadLicense
 * runs evalLicense while holding the shared syncRoot lock, and then calls CheckFinished. On its
 * first run CheckFinished raises LicenseCheckFinishedHID and invokes marked methods through
 * reflection. It then raises LicenseCheckFinished, or, if no handler is attached yet, starts a
 * two-second polling timer that raises the event once a handler appears. The parameterless
 * ServerTimeout uses the same pattern of delivering now or polling.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.IO;

namespace IntelliLock.Licensing
{
    internal class EvaluationMonitor
    {
        internal delegate void LicenseCheckFinishedEventHandler();
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished;
        internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID;
        public delegate void FlaotingLicenseServerTimeoutEventHandler();
        public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout;
        public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
        public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout;


        /// <summary>
        /// Never reassigned in this class, so CurrentLicense always returns this same instance.
        /// </summary>
        private static License license = new License();
        /// <summary>
        /// While this flag or asyncacces is true, CurrentLicense skips evaluation and returns the
        /// stored instance as it is; neither flag is set in this class.
        /// </summary>
        internal static bool licensechecked = false;
        internal static bool asyncacces = false;
        /// <summary>
        /// A non-null timer means polling is under way, and the null checks before creating one
        /// keep a second timer from starting.
        /// </summary>
        internal static Timer AsyncTimer = null;
        internal static Timer TimeOutTimer = null;


        /// <summary>
        /// Raises the connection event only when a handler is attached; otherwise the notification
        /// is dropped, with no polling, unlike the parameterless overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ServerTimeout(string conid)
        {
            if (FlaotingLicenseServerConnectionTimeout != null)
            {
                FlaotingLicenseServerConnectionTimeout(conid);
            }
        }

        /// <summary>
        /// With a handler attached, stops any running poll and raises the event at once; otherwise
        /// starts a timer whose first tick comes after 2000 ms and then repeats every 2000 ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ServerTimeout()
        {
            lock (LicenseUtilities.LicenseFileStore.syncRoot)
            {
                if (FlaotingLicenseServerTimeout != null)
                {
                    if (TimeOutTimer != null)
                    {
                        TimeOutTimer.Change(Timeout.Infinite, Timeout.Infinite); //disable the timer since it is no longer needed
                        TimeOutTimer = null;
                    }
                    FlaotingLicenseServerTimeout();
                    return;
                }

                if (TimeOutTimer == null)
                {
                    // Example: if a handler is attached 5 s after this call, the ticks at 2 s and
                    // 4 s find none, and the tick at 6 s raises the event.
                    TimeOutTimer = new Timer(new TimerCallback(CheckTimeoutStatus), null, 2000, 2000); //repeat calls to wait for FlaotingLicenseServerTimeout
                }
            }
        }

        /// <summary>
        /// Set before the lock is taken and never reset here, so the HID event and the reflective
        /// pass run once per process.
        /// </summary>
        internal static bool callbackdone = false;

        /// <summary>
        /// Timer callback. Nulling TimeOutTimer inside the lock means a tick already queued when
        /// the timer was stopped finds it null and raises nothing, so the event fires once per
        /// poll.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CheckTimeoutStatus(object state)
        {
            lock (LicenseUtilities.LicenseFileStore.syncRoot)
            {
                if (FlaotingLicenseServerTimeout != null)
                {
                    if (TimeOutTimer != null)
                    {
                        TimeOutTimer.Change(Timeout.Infinite, Timeout.Infinite); //disable the timer since it is no longer needed
                        TimeOutTimer = null;
                        FlaotingLicenseServerTimeout();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CheckFinished()
        {
            if (!callbackdone)
            {
                callbackdone = true;
                if (LicenseCheckFinishedHID != null)
                {
                    LicenseCheckFinishedHID();
                }

                //variables to handle the ObfuscationAttribute in a standard .Net version
                string haha = "System.Reflection.ObfuscationAttribute";
                string haha1 = "stringencryption";

                // Any exception, including one thrown by an invoked method, ends the whole scan
                // silently and leaves the remaining types unvisited.
                try
                {
                    Assembly tomegasm = typeof(EvaluationMonitor).Assembly;
                    foreach (Type t in tomegasm.GetTypes())
                    {
                        object[] attributes = t.GetCustomAttributes(false);
                        bool proceed = false;
                        for (int j = 0; j < attributes.Length; j++)
                        {
                            // The && evaluates the cast only after the full type name has matched.
                            if (attributes[j].GetType().FullName == haha && ((System.Reflection.ObfuscationAttribute)attributes[j]).Feature == haha1)
                            {
                                proceed = true;
                                break;
                            }
                        }
                        if (!proceed)
                            continue;

                        // GetMethods with no flags returns only public methods, inherited ones
                        // included. Each method is invoked with a null target and no arguments, so
                        // only static, parameterless methods can complete.
                        MethodInfo[] mila = t.GetMethods();
                        foreach (MethodInfo mi in mila)
                        {
                            attributes = mi.GetCustomAttributes(false);
                            for (int j = 0; j < attributes.Length; j++)
                            {
                                if (attributes[j].GetType().FullName == haha)
                                {
                                    if (((System.Reflection.ObfuscationAttribute)attributes[j]).Feature == haha1)
                                    {
                                        var methods = mi;
                                        methods.Invoke(null, new object[] { });
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            // Monitor is reentrant, so CurrentLicense and LoadLicense, which already hold
            // syncRoot, can call this method. lockTaken ensures Exit runs only if Enter actually
            // acquired the lock.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(LicenseUtilities.LicenseFileStore.syncRoot, ref lockTaken);
                // Unlike the guarded block above, this part runs on every call, so each load
                // raises LicenseCheckFinished again when a handler is present.
                if (LicenseCheckFinished != null)
                {
                    if (AsyncTimer != null)
                    {
                        AsyncTimer.Change(Timeout.Infinite, Timeout.Infinite); //disable the AsyncTime since it is no longer needed
                        AsyncTimer = null;
                    }
                    LicenseCheckFinished();
                }
                else if (AsyncTimer == null)
                {
                    AsyncTimer = new Timer(new TimerCallback(CheckAsyncStatus), null, 2000, 2000); //repeat calls to wait for LicenseCheckFinished
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(LicenseUtilities.LicenseFileStore.syncRoot);
            }
        }

        /// <summary>
        /// Timer callback that mirrors CheckTimeoutStatus. Clearing AsyncTimer before raising the
        /// event makes later queued ticks do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CheckAsyncStatus(object state)
        {
            lock (LicenseUtilities.LicenseFileStore.syncRoot)
            {
                if (LicenseCheckFinished != null)
                {
                    if (AsyncTimer != null)
                    {
                        AsyncTimer.Change(Timeout.Infinite, Timeout.Infinite); //disable the AsyncTime since it is no longer needed
                        AsyncTimer = null;
                        LicenseCheckFinished();
                    }
                }
            }
        }

        /// <summary>
        /// While neither flag is set, every read runs evaluation and CheckFinished under the lock
        /// before returning the stored instance.
        /// </summary>
        public static License CurrentLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (LicenseUtilities.LicenseFileStore.syncRoot)
                {
                    if (!licensechecked && !asyncacces)
                    {
                        new LicenseUtilities.LicenseFileStore().evalLicense(LicenseManager.CurrentContext, Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554496)), null, true, false, false, false, "", "", null, false, false, false);

                        CheckFinished();
                    }

                    return license;
                }
            }
        }

        /// <summary>
        /// Converts the serial to license bytes and passes the serial along, so a serial file is
        /// written next to the license.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StoreLicenseAsResource(string serial)
        {
            StoreLicenseAsResource(LicenseUtilities.LicenseFileStore.ConvertSerial(serial), serial);
        }

        /// <summary>
        /// Passes a null serial, so no serial file is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StoreLicenseAsResource(byte[] licensedata)
        {
            StoreLicenseAsResource(licensedata, null);
        }

        /// <summary>
        /// Works in three steps. It stores the Base64 bytes as the saved key in the license
        /// context, ignoring failures. It writes the bytes to the primary path. If a serial is
        /// given, it writes the serial file. A failure in either write sends the bytes to the
        /// fallback path instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StoreLicenseAsResource(byte[] licensedata, string currentserial)
        {
            try
            {
                LicenseContext context = LicenseManager.CurrentContext;
                if (context != null)
                {
                    context.SetSavedLicenseKey(Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554454)), Convert.ToBase64String(licensedata));
                }
            }
            catch { }

            string licenseFileName = LicenseUtilities.LicenseFileStore.GetLicenseFileName(ResourceLoader.ResourceBootstrap.DecodeResourceString(5052));
            try
            {
                string licensePath = LicenseUtilities.LicenseFileStore.GetPrimaryLicensePath(licenseFileName);
                LicenseUtilities.LicenseFileStore.WriteLicenseFile(licensePath, licensedata);
                if (currentserial != null)
                {
                    string serialPath = LicenseUtilities.LicenseFileStore.GetSerialFilePath(licenseFileName);
                    // Two lines: the serial, then a Base64 hash computed over these same license
                    // bytes.
                    File.WriteAllLines(serialPath, new string[] { currentserial, Convert.ToBase64String(ResourceLoader.ResourceBootstrap.ComputeHash2(licensedata)) });
                }
            }
            catch (Exception)
            {
                try
                {
                    // This is reached even when the primary write succeeded and only the serial
                    // file failed, so the bytes can end up in both places. Errors here are
                    // swallowed.
                    string fallbackPath = LicenseUtilities.LicenseFileStore.GetFallbackLicensePath(licenseFileName);
                    LicenseUtilities.LicenseFileStore.WriteLicenseFile(fallbackPath, licensedata);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the shared array reference directly, so changes a caller makes to it are seen
        /// through the field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetCurrentLicenseAsByteArray()
        {
            return LicenseUtilities.LicenseFileStore.currentLicenseBytes;
        }

        /// <summary>
        /// Evaluates the given serial under the lock and then runs CheckFinished, which raises
        /// LicenseCheckFinished again if a handler is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadLicense(string serial)
        {
            lock (LicenseUtilities.LicenseFileStore.syncRoot)
            {
                new LicenseUtilities.LicenseFileStore().evalLicense(LicenseManager.CurrentContext, Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554500)), null, true, true, false, false, "", serial, null, false, false, false);
                CheckFinished();
            }
        }

        /// <summary>
        /// Same as the serial overload, except the serial argument is empty and the bytes go in a
        /// later argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadLicense(byte[] licensedata)
        {
            lock (LicenseUtilities.LicenseFileStore.syncRoot)
            {
                new LicenseUtilities.LicenseFileStore().evalLicense(LicenseManager.CurrentContext, Type.GetTypeFromHandle(TypeLookup.TypeHandleResolver.ResolveHandle(33554500)), null, true, true, false, false, "", "", licensedata, false, false, false);
                CheckFinished();
            }
        }
    }
}
