/*
 * Holds process-wide license state and tells subscribers when a license check has finished or a
 * floating license server has timed out. CurrentLicense and both LoadLicense overloads run
 * EvaluationLicenseProvider.ValidateLicense under the shared EvaluationLicenseProvider.SyncRoot
 * lock, then call CheckFinished. The first run of CheckFinished raises the hidden event and
 * reflectively invokes methods that carry a matching attribute. After that it raises
 * LicenseCheckFinished, or it starts a 2-second timer that retries until a handler subscribes;
 * ServerTimeout uses the same pattern for FlaotingLicenseServerTimeout. StoreLicenseAsResource
 * saves license bytes to the license context and to files.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LicenseGuard;

namespace IntelliLock.Licensing;

/// <summary>
/// Every member shown is static, so all flags, timers and handler lists are shared by the whole
/// process.
/// </summary>
internal class EvaluationMonitor
{
    internal delegate void LicenseCheckFinishedEventHandler();

    public delegate void FlaotingLicenseServerTimeoutEventHandler();

    /// <summary>
    /// The connectionID is passed through unchanged from ServerTimeout(string).
    /// </summary>
    public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

    /// <summary>
    /// CurrentLicense returns this instance, and this file never reassigns it.
    /// </summary>
    private static License license = new License();

    /// <summary>
    /// When either this flag or asyncacces is true, CurrentLicense returns the stored license
    /// without validating again; this file sets neither flag.
    /// </summary>
    internal static bool licensechecked;

    internal static bool asyncacces;

    /// <summary>
    /// Non-null only while CheckFinished is waiting for a first LicenseCheckFinished subscriber; it
    /// is read and changed only under SyncRoot.
    /// </summary>
    internal static Timer AsyncTimer;

    /// <summary>
    /// Non-null only while ServerTimeout() is waiting for a first FlaotingLicenseServerTimeout
    /// subscriber; it is guarded by SyncRoot.
    /// </summary>
    internal static Timer TimeOutTimer;

    private static LicenseCheckFinishedEventHandler licenseCheckFinished;

    private static LicenseCheckFinishedEventHandler licenseCheckFinishedHid;

    private static FlaotingLicenseServerTimeoutEventHandler floatingServerTimeout;

    private static FlaotingLicenseServerConnectionTimeoutEventHandler floatingServerConnectionTimeout;

    /// <summary>
    /// Guards the one-time part of CheckFinished. It is tested and set outside any lock, so two
    /// threads entering together could both run that part.
    /// </summary>
    internal static bool callbackdone;

    /// <summary>
    /// Add and remove are lock-free so that subscribing never waits on SyncRoot.
    /// </summary>
    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                // Compare-and-swap retry: the combined delegate is stored only if the field still
                // holds the value read. If another thread changed it first, CompareExchange
                // returns the new value, the loop repeats with it, and no concurrent subscription
                // is lost.
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value), licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinished;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                // The same retry loop, using Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinished, (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value), licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

    /// <summary>
    /// CheckFinished raises this only once, inside its one-time block, before the reflection pass
    /// and without holding SyncRoot.
    /// </summary>
    internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHid;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHid, (LicenseCheckFinishedEventHandler)Delegate.Combine(licenseCheckFinishedEventHandler2, value), licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler = licenseCheckFinishedHid;
            LicenseCheckFinishedEventHandler licenseCheckFinishedEventHandler2;
            do
            {
                licenseCheckFinishedEventHandler2 = licenseCheckFinishedEventHandler;
                licenseCheckFinishedEventHandler = Interlocked.CompareExchange(ref licenseCheckFinishedHid, (LicenseCheckFinishedEventHandler)Delegate.Remove(licenseCheckFinishedEventHandler2, value), licenseCheckFinishedEventHandler2);
            }
            while (licenseCheckFinishedEventHandler != licenseCheckFinishedEventHandler2);
        }
    }

    public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = floatingServerTimeout;
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerTimeout, (FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerTimeoutEventHandler2, value), flaotingLicenseServerTimeoutEventHandler2);
            }
            while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler = floatingServerTimeout;
            FlaotingLicenseServerTimeoutEventHandler flaotingLicenseServerTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerTimeoutEventHandler2 = flaotingLicenseServerTimeoutEventHandler;
                flaotingLicenseServerTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerTimeout, (FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerTimeoutEventHandler2, value), flaotingLicenseServerTimeoutEventHandler2);
            }
            while (flaotingLicenseServerTimeoutEventHandler != flaotingLicenseServerTimeoutEventHandler2);
        }
    }

    /// <summary>
    /// Unlike the other timeout event, this one has no timer retry and is raised without the lock.
    /// </summary>
    public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = floatingServerConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerConnectionTimeout, (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(flaotingLicenseServerConnectionTimeoutEventHandler2, value), flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove
        {
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler = floatingServerConnectionTimeout;
            FlaotingLicenseServerConnectionTimeoutEventHandler flaotingLicenseServerConnectionTimeoutEventHandler2;
            do
            {
                flaotingLicenseServerConnectionTimeoutEventHandler2 = flaotingLicenseServerConnectionTimeoutEventHandler;
                flaotingLicenseServerConnectionTimeoutEventHandler = Interlocked.CompareExchange(ref floatingServerConnectionTimeout, (FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(flaotingLicenseServerConnectionTimeoutEventHandler2, value), flaotingLicenseServerConnectionTimeoutEventHandler2);
            }
            while (flaotingLicenseServerConnectionTimeoutEventHandler != flaotingLicenseServerConnectionTimeoutEventHandler2);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ServerTimeout(string connectionID)
    {
        // If nothing has subscribed, the notification is dropped.
        floatingServerConnectionTimeout?.Invoke(connectionID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ServerTimeout()
    {
        // Shares the provider's lock, so timer changes cannot race with CheckTimeoutStatus or with
        // license validation.
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            if (floatingServerTimeout != null)
            {
                if (TimeOutTimer != null)
                {
                    // Change(-1, -1) stops further callbacks, and clearing the field records that
                    // no retry is pending.
                    TimeOutTimer.Change(-1, -1);
                    TimeOutTimer = null;
                }

                // Handlers run while SyncRoot is held, so other threads calling CurrentLicense or
                // LoadLicense wait until they return.
                floatingServerTimeout();
            }
            else if (TimeOutTimer == null)
            {
                // First fires after 2000 ms and then every 2000 ms until a handler exists. The
                // null check prevents a second timer when ServerTimeout is called again while one
                // is pending.
                TimeOutTimer = new Timer(CheckTimeoutStatus, null, 2000, 2000);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CheckTimeoutStatus(object stateInfo)
    {
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            // The TimeOutTimer check keeps an already queued callback from raising the event again
            // after another path has stopped and cleared the timer.
            if (floatingServerTimeout != null && TimeOutTimer != null)
            {
                TimeOutTimer.Change(-1, -1);
                TimeOutTimer = null;
                floatingServerTimeout();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CheckFinished()
    {
        // When this flag is set, the whole method is skipped, including the finished events and
        // the timer fallback.
        if (LicenseHelpers.StringTable.GetFlag(84))
        {
            return;
        }

        if (!callbackdone)
        {
            callbackdone = true;
            if (licenseCheckFinishedHid != null)
            {
                licenseCheckFinishedHid();
            }

            // The attribute's full type name and the Feature value come from the string table, and
            // a match needs both of them.
            string attributeName = LicenseHelpers.StringTable.GetString(12530);
            string feature = LicenseHelpers.StringTable.GetString(12610);
            try
            {
                Assembly assembly = typeof(License).Assembly;
                // Scans every type in the assembly that declares License.
                Type[] types = assembly.GetTypes();
                for (int i = 0; i < types.Length; i++)
                {
                    object[] customAttributes = types[i].GetCustomAttributes(inherit: false);
                    bool flag = false;
                    for (int j = 0; j < customAttributes.Length; j++)
                    {
                        // The cast runs only after the full-name check passes. If another
                        // attribute type had that name, the cast would throw, and the outer catch
                        // would end the whole scan.
                        if (customAttributes[j].GetType().FullName == attributeName && ((ObfuscationAttribute)customAttributes[j]).Feature == feature)
                        {
                            flag = true;
                            break;
                        }
                    }

                    if (!flag)
                    {
                        continue;
                    }

                    // GetMethods returns only public methods, including inherited ones.
                    MethodInfo[] methods = types[i].GetMethods();
                    for (int l = 0; l < methods.Length; l++)
                    {
                        MethodInfo methodInfo = methods[l];
                        customAttributes = methodInfo.GetCustomAttributes(inherit: false);
                        for (int m = 0; m < customAttributes.Length; m++)
                        {
                            if (customAttributes[m].GetType().FullName == attributeName && ((ObfuscationAttribute)customAttributes[m]).Feature == feature)
                            {
                                // The method is invoked with a null target and no arguments, so it
                                // works only for static parameterless methods. Any exception it
                                // raises goes to the empty catch and stops the rest of the scan.
                                methodInfo.Invoke(null, new object[0]);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        // This part runs on every call, unlike the block above.
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            if (licenseCheckFinished != null)
            {
                if (AsyncTimer != null)
                {
                    AsyncTimer.Change(-1, -1);
                    AsyncTimer = null;
                }

                // If a handler exists, any pending retry timer is stopped first so that the
                // handlers are not called a second time from CheckAsyncStatus.
                licenseCheckFinished();
            }
            else if (AsyncTimer == null)
            {
                // Same 2000 ms retry as in ServerTimeout. A caller that subscribes later still
                // gets one notification from CheckAsyncStatus.
                AsyncTimer = new Timer(CheckAsyncStatus, null, 2000, 2000);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void CheckAsyncStatus(object stateInfo)
    {
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            // AsyncTimer must still be set, so that a callback queued after CheckFinished cleared
            // the timer does not raise the event twice.
            if (licenseCheckFinished != null && AsyncTimer != null)
            {
                AsyncTimer.Change(-1, -1);
                AsyncTimer = null;
                licenseCheckFinished();
            }
        }
    }

    public static License CurrentLicense
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            lock (EvaluationLicenseProvider.SyncRoot)
            {
                // Neither flag changes in this file, so each read of the property validates again,
                // unless ValidateLicense sets a flag.
                if (!licensechecked && !asyncacces)
                {
                    // Validates with empty string arguments and no byte data; the LoadLicense
                    // overloads differ in the fifth argument and in where they pass the license.
                    new EvaluationLicenseProvider().ValidateLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, false, false, false, "", "", null, false, false, false);
                    // CheckFinished takes SyncRoot again; Monitor locks are re-entrant, so the
                    // same thread does not block, and its one-time block runs under the lock here.
                    CheckFinished();
                }

                return license;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StoreLicenseAsResource(string LPath)
    {
        // Reads the file's bytes and keeps the path, so the three-argument overload also writes
        // the two-line path record.
        StoreLicenseAsResource(EvaluationLicenseProvider.ReadLicenseFile(LPath), LPath);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StoreLicenseAsResource(byte[] LPath)
    {
        // A null filepath skips the second file, so only the context key and the license file are
        // written.
        StoreLicenseAsResource(LPath, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StoreLicenseAsResource(byte[] LPath, string filepath)
    {
        // When this flag is set, nothing is stored.
        if (LicenseHelpers.StringTable.GetFlag(88))
        {
            return;
        }

        try
        {
            LicenseContext currentContext = LicenseManager.CurrentContext;
            if (currentContext != null)
            {
                // The license context keeps the bytes as Base64. Failures here are swallowed so
                // that the file writes below still run.
                currentContext.SetSavedLicenseKey(typeof(EvaluationLicenseProvider), Convert.ToBase64String(LPath));
            }
        }
        catch
        {
        }

        // This call is outside any try, so an exception from it reaches the caller; the name is
        // used for every file written below.
        string text = EvaluationLicenseProvider.GetLicenseName(LicenseHelpers.StringTable.GetString(3620));
        try
        {
            string LFilename = EvaluationLicenseProvider.FormatLicenseError(text);
            EvaluationLicenseProvider.WriteLicenseFile(LFilename, LPath);
            if (filepath != null)
            {
                string pth = EvaluationLicenseProvider.FormatLicenseWarning(text);
                // The second file has two lines: the source path, then the Base64 form of the
                // bytes after StringTable.EncodeBytes.
                string[] contents = new string[2]
                {
                    filepath,
                    Convert.ToBase64String(LicenseHelpers.StringTable.EncodeBytes(LPath))
                };
                File.WriteAllLines(pth, contents);
            }
        }
        catch (Exception)
        {
            try
            {
                // Any failure in the try above, including one after the first file was written,
                // leads to a write of the bytes to this fallback path. Errors there are swallowed.
                string lfilename = EvaluationLicenseProvider.GetFallbackLicensePath(text);
                EvaluationLicenseProvider.WriteLicenseFile(lfilename, LPath);
            }
            catch
            {
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] GetCurrentLicenseAsByteArray()
    {
        return EvaluationLicenseProvider.EmptyBuffer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadLicense(string license)
    {
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            // Ignores the licensechecked and asyncacces flags; the string goes in as the ninth
            // argument with the fifth set to true, then the finished events run.
            new EvaluationLicenseProvider().ValidateLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, true, false, false, "", license, null, false, false, false);
            CheckFinished();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadLicense(byte[] license)
    {
        lock (EvaluationLicenseProvider.SyncRoot)
        {
            // The same as the string overload, except that the bytes go in as the tenth argument
            // and the ninth stays empty.
            new EvaluationLicenseProvider().ValidateLicense(LicenseManager.CurrentContext, typeof(EvaluationMonitor), null, true, true, false, false, "", "", license, false, false, false);
            CheckFinished();
        }
    }
}
