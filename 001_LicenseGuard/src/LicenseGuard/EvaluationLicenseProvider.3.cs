/*
 * Enforces evaluation limits for a licensed type with three timer-driven checkers: one counts
 * elapsed calendar days, one adds a unit of used time on each callback, and one compares the
 * last-run date with a fixed expiration date. Each checker holds a policy and a saved usage state.
 * Under the shared SyncRoot lock it updates that state and saves it with SaveLicenseState, and
 * once its limit is passed it raises the ExpiredCount of its launch counter. When the counter rule
 * holds, it marks the current license as expired, disposes its own timer, may show a message with
 * its tokens filled in, and may end the process. XmlRsaAlgorithm loads RSA key parts from XML or
 * RSAParameters into Arithmetic values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

namespace LicenseGuard
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The attribute makes LicenseManager use EvaluationLicenseProvider when it validates this
        /// class. Construction only runs the bootstrap, and ValidateLicense has to be called on its
        /// own.
        /// </summary>
        [LicenseProvider(typeof(EvaluationLicenseProvider))]
        private class LicenseValidator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ValidateLicense()
            {
                // Resolves a Type from a numeric handle through the string table and passes it to
                // LicenseManager.Validate. Validate throws LicenseException when the provider
                // grants no license, so this method signals failure by throwing rather than by
                // returning a value.
                LicenseManager.Validate(Type.GetTypeFromHandle(LicenseHelpers.StringTable.StringResolver.GetTypeHandle(33554445)));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseValidator()
            {
                // Runs the shared runtime bootstrap first. Every constructor and static
                // constructor in this file makes this same call before doing anything else.
                BootstrapHost.RuntimeBootstrap.Initialize();
            }
        }

        /// <summary>
        /// Supplies the callback for the backup termination timer that the expiry checkers arm just
        /// before they show their expiry message.
        /// </summary>
        private class ExpiryTimerHandler
        {
            /// <summary>
            /// Shared by all three checkers. Each checker that arms a timer overwrites this field,
            /// so it refers only to the timer armed most recently.
            /// </summary>
            internal static Timer ExpiryTimer;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ExpiryTimerHandler()
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
            }

            /// <summary>
            /// Runs on a thread-pool thread once the due time (LicenseLevel) passes. It ends the
            /// process whether or not the expiry message has been closed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void OnTimerElapsed(object timerState)
            {
                // Disposing first stops the 30000 ms period set when the timer was created, so no
                // further callbacks are scheduled while termination proceeds.
                ExpiryTimer.Dispose();
                try
                {
                    // Ends the current process with exit code 1. Any exception from the native
                    // call is swallowed, and the callback then just returns.
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Expires the license once the number of calendar days used exceeds policy.ExpirationDays.
        /// Day counts are added only when the clock moves forward past the last check date.
        /// </summary>
        private class DayCountExpirationChecker
        {
            /// <summary>
            /// Cleared by StopTimer, so a null value means no day-count checker is active.
            /// </summary>
            internal static DayCountExpirationChecker Instance;

            /// <summary>
            /// Calls CheckExpiration on each tick. The expiry path disposes it without a null
            /// check, so it must be assigned before a tick can reach that path.
            /// </summary>
            internal Timer CheckTimer;

            /// <summary>
            /// Supplies the limits, the message templates and the flags that choose between
            /// terminating and only reporting.
            /// </summary>
            private LicenseStatusCode policy;

            /// <summary>
            /// Usage data that is written back through SaveLicenseState after every change. The ref
            /// argument lets the save replace the stored instance.
            /// </summary>
            private LicenseState state;

            /// <summary>
            /// Assigned from outside the constructor. ExpiredCount records how many times an expiry
            /// was observed, and Threshold is the count required when policy.RequireCounterLimit is
            /// set.
            /// </summary>
            internal LaunchCounter Counter;

            /// <summary>
            /// Ensures this instance adds at most one to Counter.ExpiredCount, however many ticks
            /// find the license expired.
            /// </summary>
            private bool counterIncremented;

            private Type licensedType;

            private byte[] primaryBlob;

            private byte[] secondaryBlob;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DayCountExpirationChecker(LicenseStatusCode policy, LicenseState state, Type licensedType, byte[] primaryBlob, byte[] secondaryBlob)
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                this.primaryBlob = new byte[0];
                this.secondaryBlob = new byte[0];
                this.policy = policy;
                this.state = state;
                this.licensedType = licensedType;
                this.primaryBlob = primaryBlob;
                this.secondaryBlob = secondaryBlob;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void StopTimer()
            {
                // Tolerates a timer that was never created. Clearing Instance marks the checker as
                // inactive in either case.
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CheckExpiration(object timerState)
            {
                // Holds the day count from before this tick, for comparison with the adjusted
                // value.
                int daysUsed;
                lock (SyncRoot)
                {
                    daysUsed = state.DaysUsed;
                    // The test is true only when at least one whole day separates now from
                    // LastCheckDate, in either direction. TimeSpan.Days truncates, so 1 day 23
                    // hours counts as 1 and 23 hours counts as 0. Example: DaysUsed 5 and a last
                    // check 3 days ago gives 5 != 8, so the update runs.
                    if (daysUsed != state.DaysUsed + Math.Abs(DateTime.Now.Subtract(state.LastCheckDate).Days))
                    {
                        // Adds days only when the clock is later than the last check. If the clock
                        // was set back, nothing is added, but LastCheckDate is still reset to
                        // today below. Example: 5 used plus 3 elapsed gives 8.
                        if (DateTime.Now.CompareTo(state.LastCheckDate) > 0)
                        {
                            state.DaysUsed += Math.Abs(DateTime.Now.Subtract(state.LastCheckDate).Days);
                        }
                        // Truncating to midnight means the next tick measures whole days from the
                        // start of today, not from the time of this tick.
                        DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        state.LastCheckDate = today;
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.ExpirationDays_Current = state.DaysUsed;
                        // Saves the new count and date at once, so the days are not counted a
                        // second time after a restart.
                        SaveLicenseState(ref state, licensedType, true, null);
                    }
                    // The test is strictly greater than, so with ExpirationDays 30 the thirtieth
                    // day is still allowed and the thirty-first expires.
                    if (state.DaysUsed > policy.ExpirationDays)
                    {
                        if (!counterIncremented)
                        {
                            Counter.ExpiredCount++;
                            counterIncremented = true;
                        }
                        // With RequireCounterLimit, the checker acts only after ExpiredCount
                        // reaches Threshold; for example, a Threshold of 3 needs three recorded
                        // expiries. Without it, any nonzero count is enough.
                        if ((policy.RequireCounterLimit && Counter.Threshold <= Counter.ExpiredCount) || (!policy.RequireCounterLimit && Counter.ExpiredCount > 0))
                        {
                            // Any exception from the status updates, the message or termination is
                            // swallowed, so the timer callback does not throw.
                            try
                            {
                                if (policy != null && policy.IsFullVersion)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                                }
                                // Copies the new status into the field for the location the
                                // license was loaded from. Other locations keep their earlier
                                // status.
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                // Stops further ticks, so the expiry actions below run only once
                                // for this timer.
                                CheckTimer.Dispose();
                                if (policy.ShowDaysMessage)
                                {
                                    // In this branch DaysUsed already exceeds ExpirationDays, so
                                    // the difference is negative and is clamped to 0. Example: 30
                                    // allowed and 32 used gives -2, shown as 0.
                                    int remaining = policy.ExpirationDays - state.DaysUsed;
                                    if (remaining < 0)
                                    {
                                        remaining = 0;
                                    }
                                    string text = policy.DaysMessage;
                                    // Fills the three placeholders from MessageTokens. Replace
                                    // returns a new string, so the template in policy is left
                                    // unchanged.
                                    text = text.Replace(MessageTokens.DaysUsed, state.DaysUsed.ToString());
                                    text = text.Replace(MessageTokens.DaysTotal, policy.ExpirationDays.ToString());
                                    text = text.Replace(MessageTokens.DaysLeft, remaining.ToString());
                                    if (policy.TerminateOnExpiry)
                                    {
                                        // The backup termination timer is armed before ShowMessage
                                        // and runs on a thread-pool thread, so it can end the
                                        // process while the message is still on screen.
                                        if (IsLicensed)
                                        {
                                            ExpiryTimerHandler.ExpiryTimer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, LicenseLevel, 30000);
                                        }
                                        try
                                        {
                                            // Disables input to the main window so the application
                                            // can't be used while the message is shown. A missing
                                            // window handle or a native failure is ignored.
                                            EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    ShowMessage(text);
                                }
                                // Termination does not depend on ShowDaysMessage. When no message
                                // is configured, the process ends here without any notice.
                                if (policy.TerminateOnExpiry)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    // Reached only if TerminateProcess returned or threw. The lock
                                    // is released on exit.
                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static DayCountExpirationChecker()
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
            }
        }

        /// <summary>
        /// Expires the license once the accumulated time units reach policy.GlobalTimeLimit, adding
        /// one unit on each timer callback.
        /// </summary>
        private class GlobalTimeExpirationChecker
        {
            internal static GlobalTimeExpirationChecker Instance;

            internal Timer CheckTimer;

            private LicenseStatusCode policy;

            private LicenseState state;

            internal LaunchCounter Counter;

            private bool counterIncremented;

            private Type licensedType;

            private byte[] primaryBlob;

            private byte[] secondaryBlob;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void StopTimer()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                // Clears the shared reference even when no timer existed.
                Instance = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GlobalTimeExpirationChecker(LicenseStatusCode policy, LicenseState state, Type licensedType, byte[] primaryBlob, byte[] secondaryBlob)
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                this.primaryBlob = new byte[0];
                this.secondaryBlob = new byte[0];
                this.policy = policy;
                this.state = state;
                this.licensedType = licensedType;
                this.primaryBlob = primaryBlob;
                this.secondaryBlob = secondaryBlob;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CheckExpiration(object timerState)
            {
                lock (SyncRoot)
                {
                    // Each callback adds exactly one unit, so the used time grows with the number
                    // of ticks and not with the wall clock. It is saved on every tick, before the
                    // limit is checked.
                    state.GlobalTimeUsed++;
                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.GlobalTime_Current = state.GlobalTimeUsed;
                    SaveLicenseState(ref state, licensedType, true, null);
                    // Uses greater-or-equal, unlike the day checker. With a limit of 60, the
                    // sixtieth tick triggers expiry.
                    if (state.GlobalTimeUsed >= policy.GlobalTimeLimit)
                    {
                        if (!counterIncremented)
                        {
                            Counter.ExpiredCount++;
                            counterIncremented = true;
                        }
                        // Same counter rule as the other checkers. This method has no surrounding
                        // try/catch, so exceptions from the steps below reach the timer callback.
                        if ((policy.RequireCounterLimit && Counter.Threshold <= Counter.ExpiredCount) || (!policy.RequireCounterLimit && Counter.ExpiredCount > 0))
                        {
                            if (policy != null && policy.IsFullVersion)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
                            }
                            else
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                            {
                                IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                            }
                            CheckTimer.Dispose();
                            if (policy.ShowGlobalTimeMessage)
                            {
                                // GlobalTimeUsed is at least GlobalTimeLimit here, so remaining is
                                // zero or negative and the clamp yields 0.
                                int remaining = policy.GlobalTimeLimit - state.GlobalTimeUsed;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                string text = policy.GlobalTimeMessage;
                                text = text.Replace(MessageTokens.MinutesUsed, state.GlobalTimeUsed.ToString());
                                text = text.Replace(MessageTokens.MinutesTotal, policy.GlobalTimeLimit.ToString());
                                text = text.Replace(MessageTokens.MinutesLeft, remaining.ToString());
                                if (policy.TerminateOnExpiry)
                                {
                                    if (IsLicensed)
                                    {
                                        // Arms the shared backup termination timer, replacing any
                                        // timer another checker stored there.
                                        ExpiryTimerHandler.ExpiryTimer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, LicenseLevel, 30000);
                                    }
                                    try
                                    {
                                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                    }
                                    catch
                                    {
                                    }
                                }
                                ShowMessage(text);
                            }
                            // Unlike the other two checkers, this path has no return after
                            // termination. Control falls through to the end of the lock block.
                            if (policy.TerminateOnExpiry)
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
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static GlobalTimeExpirationChecker()
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
            }
        }

        /// <summary>
        /// A minimal License whose LicenseKey returns the key text given to the constructor. The
        /// provider argument is stored but not read in the code shown.
        /// </summary>
        private class EvaluationLicense : License
        {
            private object provider;

            private string keyText;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EvaluationLicense(object provider, string keyText)
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                this.provider = provider;
                this.keyText = keyText;
            }

            public override string LicenseKey
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return keyText;
                }
            }

            /// <summary>
            /// There is nothing to release, so callers may dispose instances freely.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose()
            {
            }
        }

        /// <summary>
        /// Expires the license once the saved last-run date reaches policy.ExpirationDate, keeping
        /// that date from moving backwards.
        /// </summary>
        private class DateExpirationChecker
        {
            internal static DateExpirationChecker Instance;

            internal Timer CheckTimer;

            /// <summary>
            /// Counts expiries in the same way as the other checkers. It must be assigned before
            /// the first tick reaches the expiry branch.
            /// </summary>
            internal LaunchCounter Counter;

            private bool counterIncremented;

            private LicenseStatusCode policy;

            private LicenseState state;

            private Type licensedType;

            private byte[] primaryBlob;

            private byte[] secondaryBlob;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DateExpirationChecker(LicenseStatusCode policy, LicenseState state, Type licensedType, byte[] primaryBlob, byte[] secondaryBlob)
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                this.primaryBlob = new byte[0];
                this.secondaryBlob = new byte[0];
                this.policy = policy;
                this.state = state;
                this.licensedType = licensedType;
                this.primaryBlob = primaryBlob;
                this.secondaryBlob = secondaryBlob;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void StopTimer()
            {
                if (CheckTimer != null)
                {
                    CheckTimer.Dispose();
                }
                Instance = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CheckExpiration(object timerState)
            {
                lock (SyncRoot)
                {
                    // Moves LastRunDate only forward. If the clock is set back, the stored later
                    // date is kept, so expiry still happens once that date has passed the limit.
                    if (DateTime.Compare(DateTime.Now, state.LastRunDate) >= 0)
                    {
                        state.LastRunDate = DateTime.Now;
                        // Saves on every forward step, so the latest date seen survives a restart.
                        SaveLicenseState(ref state, licensedType, true, null);
                    }
                    // Compares the stored date rather than DateTime.Now. A rolled-back clock
                    // therefore can't bring an expired license back.
                    if (state.LastRunDate >= policy.ExpirationDate)
                    {
                        if (!counterIncremented)
                        {
                            Counter.ExpiredCount++;
                            counterIncremented = true;
                        }
                        if ((policy.RequireCounterLimit && Counter.Threshold <= Counter.ExpiredCount) || (!policy.RequireCounterLimit && Counter.ExpiredCount > 0))
                        {
                            try
                            {
                                if (policy != null && policy.IsFullVersion)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
                                }
                                else
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
                                }
                                CheckTimer.Dispose();
                                if (policy.ShowDateMessage)
                                {
                                    string text = policy.DateMessage;
                                    // Both dates are formatted with DateTime.ToString, so the text
                                    // follows the current culture's format.
                                    text = text.Replace(MessageTokens.ExpirationDate, policy.ExpirationDate.ToString());
                                    text = text.Replace(MessageTokens.CurrentDate, DateTime.Now.ToString());
                                    if (policy.TerminateOnExpiry)
                                    {
                                        if (IsLicensed)
                                        {
                                            // Arms the backup termination timer before the
                                            // message, as the other checkers do.
                                            ExpiryTimerHandler.ExpiryTimer = new Timer(new ExpiryTimerHandler().OnTimerElapsed, null, LicenseLevel, 30000);
                                        }
                                        try
                                        {
                                            EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    ShowMessage(text);
                                }
                                if (policy.TerminateOnExpiry)
                                {
                                    try
                                    {
                                        TerminateProcess(GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    // Exits the callback after termination is attempted, skipping
                                    // the rest of the lock block.
                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static DateExpirationChecker()
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
            }
        }

        internal partial class XmlRsaAlgorithm : RSA
        {
            /// <summary>
            /// RSA implementation whose key parts are held as Arithmetic values and loaded from XML
            /// or from RSAParameters.
            /// </summary>
            private const int formatVersionOne = 1;

            private const int formatVersionTwo = 2;

            /// <summary>
            /// Shared by all instances, since it is static.
            /// </summary>
            internal static byte[] StaticKeyBytes;

            /// <summary>
            /// Key size in bytes. The default of 256 bytes matches a 2048-bit key, and the other
            /// constructor divides bits by 8, so 1024 gives 128.
            /// </summary>
            internal int keySizeBytes;

            internal Arithmetic Modulus;

            internal Arithmetic Exponent;

            internal Arithmetic P;

            internal Arithmetic Q;

            internal Arithmetic DP;

            internal Arithmetic DQ;

            internal Arithmetic InverseQ;

            internal Arithmetic D;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public XmlRsaAlgorithm()
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                keySizeBytes = 256;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public XmlRsaAlgorithm(int keySize)
            {
                BootstrapHost.RuntimeBootstrap.Initialize();
                // Integer division drops the remainder, so a keySize that is not a multiple of 8
                // is rounded down.
                keySizeBytes = keySize / 8;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xmlString)
            {
                // Parses the XML form of an RSA key element by element and assigns each recognised
                // element's value to the matching key part.
                StringReader reader = new StringReader(xmlString);
                XmlTextReader xmlTextReader = new XmlTextReader(reader);
                // Prohibiting DTD processing makes the reader throw XmlException on a DOCTYPE
                // instead of expanding it.
                xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
                XmlNodeType xmlNodeType;
                string text;
                Arithmetic emptyValue = null;
                D = null;
                // Resets every key part first, so any element missing from the XML leaves its part
                // null rather than holding a value from an earlier key.
                Modulus = Exponent = P = Q = DP = DQ = InverseQ = emptyValue;
                while (true)
                {
                    // MoveToContent skips whitespace, comments and the XML declaration. At the end
                    // of the input it returns None, which ends parsing.
                    xmlNodeType = xmlTextReader.MoveToContent();
                    switch (xmlNodeType)
                    {
                        case XmlNodeType.None:
                            return;
                        case XmlNodeType.Element:
                            text = xmlTextReader.Name;
                            // Each call compares the element name with one key-part name from the
                            // string table. A true result means the element was consumed and its
                            // value stored, so the loop moves on.
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(11950), ref Modulus))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(11968), ref Exponent))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(11988), ref P))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(11994), ref Q))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(12000), ref DP))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(12008), ref DQ))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(12016), ref InverseQ))
                            {
                                continue;
                            }
                            if (ReadElementValue(xmlTextReader, text, LicenseHelpers.StringTable.GetString(6864), ref D))
                            {
                                continue;
                            }
                            // An element matching no key-part name has its text read and ignored.
                            // For a container element this stops at its first child, so the
                            // children are parsed next.
                            xmlTextReader.ReadString();
                            continue;
                        case XmlNodeType.EndElement:
                            // Leaves the switch so that ReadEndElement below consumes the closing
                            // tag.
                            break;
                        default:
                            // Any other node type at this point, such as loose text, makes the
                            // whole string invalid.
                            throw new ArgumentException();
                    }
                    xmlTextReader.ReadEndElement();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void ImportParameters(RSAParameters parameters)
            {
                // Modulus and Exponent are always converted. Each private part is set only when
                // present, so importing a public-only key leaves D, P, Q, DP, DQ and InverseQ
                // null.
                Modulus = new Arithmetic(parameters.Modulus);
                Exponent = new Arithmetic(parameters.Exponent);
                P = ((!object.ReferenceEquals(parameters.P, null)) ? new Arithmetic(parameters.P) : null);
                Q = ((!object.ReferenceEquals(parameters.Q, null)) ? new Arithmetic(parameters.Q) : null);
                DP = ((!object.ReferenceEquals(parameters.DP, null)) ? new Arithmetic(parameters.DP) : null);
                DQ = ((!object.ReferenceEquals(parameters.DQ, null)) ? new Arithmetic(parameters.DQ) : null);
                InverseQ = ((!object.ReferenceEquals(parameters.InverseQ, null)) ? new Arithmetic(parameters.InverseQ) : null);
                D = ((!object.ReferenceEquals(parameters.D, null)) ? new Arithmetic(parameters.D) : null);
            }
        }
    }
}
