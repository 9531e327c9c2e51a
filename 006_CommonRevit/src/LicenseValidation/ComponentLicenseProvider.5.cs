/*
 * Timers enforce license limits. Each of three checker classes is built from cached options and
 * persisted license state, and its callback runs under the shared SyncRoot lock. The callback
 * updates and saves that state, compares it with a limit, and once the limit is passed and the
 * shared counter allows, marks the current license expired, stops its own timer, may show a
 * message and disable the main window, and ends the process when IsEncrypted is set.
 * ExpiryTimerHandler ends the process after a delay. LicenseValidator and TrialLicense hook into
 * LicenseManager, and RsaKeyParts loads RSA key parameters from XML or an RSAParameters value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

namespace LicenseValidation
{
  internal partial class ComponentLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Delayed process termination, armed by the checkers below with TerminateDelay as the first
    /// due time and a 30000 ms period.
    /// </summary>
    private class ExpiryTimerHandler
    {
      /// <summary>
      /// Shared by all checkers; each checker that arms termination overwrites this field with its
      /// new timer.
      /// </summary>
      internal static System.Threading.Timer ExpiryTimer;

      /// <summary>
      /// Disposes the timer before terminating so the 30-second period schedules no further runs;
      /// the state argument is unused, and failures from TerminateProcess are swallowed.
      /// </summary>
      internal void OnExpiryTimer(object e)
      {
        ComponentLicenseProvider.ExpiryTimerHandler.ExpiryTimer.Dispose();
        try
        {
          ComponentLicenseProvider.TerminateProcess(ComponentLicenseProvider.GetCurrentProcessHandle(), 1);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Expiry by calendar date: the stored IssuedDate follows the clock forward and is compared
    /// with options.NextCheck.
    /// </summary>
    private class DateExpiryChecker
    {
      /// <summary>
      /// Cleared by ReleaseTimer.
      /// </summary>
      internal static ComponentLicenseProvider.DateExpiryChecker Instance;
      /// <summary>
      /// Assigned by the caller. CheckExpiry disposes it without a null check, so it must be set
      /// before the expiry path can run.
      /// </summary>
      internal System.Threading.Timer CheckTimer;
      /// <summary>
      /// Shared use counter; the expiry rule reads its uses and ExpiryLimit fields.
      /// </summary>
      internal ComponentLicenseProvider.ExpiryCounter Counter;
      /// <summary>
      /// Ensures each instance adds at most one use to Counter, however many times the timer fires.
      /// </summary>
      private bool hasCounted;
      private ComponentLicenseProvider.KeyCache options;
      private ComponentLicenseProvider.LicenseState state;
      private Type targetType;
      private byte[] primaryBytes;
      private byte[] secondaryBytes;

      public DateExpiryChecker(
        ComponentLicenseProvider.KeyCache e,
        ComponentLicenseProvider.LicenseState r,
        Type s,
        byte[] t,
        byte[] u)
      {
        this.primaryBytes = new byte[0];
        this.secondaryBytes = new byte[0];
        this.options = e;
        this.state = r;
        this.targetType = s;
        this.primaryBytes = t;
        this.secondaryBytes = u;
      }

      /// <summary>
      /// Disposes the timer if present and always sets the static Instance to null, even if a
      /// different object is stored there.
      /// </summary>
      public void ReleaseTimer()
      {
        if (this.CheckTimer != null)
          this.CheckTimer.Dispose();
        ComponentLicenseProvider.DateExpiryChecker.Instance = null;
      }

      /// <summary>
      /// Timer callback that holds SyncRoot for the whole check, which serializes it against the
      /// other checkers and their SaveState writes.
      /// </summary>
      internal void CheckExpiry(object e)
      {
        Monitor.Enter(ComponentLicenseProvider.SyncRoot);
        try
        {
          // IssuedDate only ever moves forward. If it is 10:00 and the clock is set back to 9:00,
          // it stays at 10:00 and is not saved, so turning the clock back does not undo elapsed
          // time.
          if (DateTime.Compare(DateTime.Now, this.state.IssuedDate) >= 0)
          {
            this.state.IssuedDate = DateTime.Now;
            ComponentLicenseProvider.SaveState(ref this.state, this.targetType, true, null);
          }
          // Still before NextCheck: return without touching the counter.
          if (this.state.IssuedDate < this.options.NextCheck)
            return;
          // The first call past NextCheck adds one use; later calls on the same instance do not.
          if (!this.hasCounted)
          {
            this.Counter.uses++;
            this.hasCounted = true;
          }
          // Proceeds when the heartbeat is on and uses has reached ExpiryLimit, or the heartbeat
          // is off and uses is above zero. With the heartbeat on and a limit of 3, uses 2 returns
          // and uses 3 expires. With it off, uses 1 already expires.
          if (!(this.options.IsHeartbeatOn && this.Counter.ExpiryLimit <= this.Counter.uses) && (this.options.IsHeartbeatOn || this.Counter.uses <= 0L))
            return;
          try
          {
            // AllowSharing selects FullVersionExpired, otherwise EvaluationExpired.
            if (this.options != null && this.options.AllowSharing)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
            else
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
            // The status is copied into the field for the location the license was loaded from.
            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
            // Stops further checks so the expiry path runs once per checker.
            this.CheckTimer.Dispose();
            // The message comes from PrivacyText with two placeholders replaced by NextCheck and
            // the current time, both formatted with the current culture.
            if (this.options.IsLocalOnly)
            {
              string text = this.options.PrivacyText;
              string oldValue = ComponentLicenseProvider.LookupKeys.LookupKey19;
              string newValue = this.options.NextCheck.ToString();
              string str1 = text.Replace(oldValue, newValue);
              string oldValue1 = ComponentLicenseProvider.LookupKeys.LookupKey20;
              DateTime now = DateTime.Now;
              string str2 = now.ToString();
              string message = str1.Replace(oldValue1, str2);
              // In encrypted mode, termination is armed, when TerminateOnExpiry is set, and the
              // main window is disabled before the message is shown. A failure to disable the
              // window is ignored.
              if (this.options.IsEncrypted)
              {
                if (ComponentLicenseProvider.TerminateOnExpiry)
                  ComponentLicenseProvider.ExpiryTimerHandler.ExpiryTimer = new System.Threading.Timer(new TimerCallback(new ComponentLicenseProvider.ExpiryTimerHandler().OnExpiryTimer), null, ComponentLicenseProvider.TerminateDelay, 30000);
                try
                {
                  ComponentLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                }
                catch
                {
                }
              }
              // Shown only in local-only mode.
              ComponentLicenseProvider.ShowMessage(message);
            }
            // Without IsEncrypted the application keeps running after the status change and
            // message.
            if (!this.options.IsEncrypted)
              return;
            // Ends the process with exit code 1 once ShowMessage returns. The delayed timer armed
            // above also ends it if this point is not reached first.
            try
            {
              ComponentLicenseProvider.TerminateProcess(ComponentLicenseProvider.GetCurrentProcessHandle(), 1);
            }
            catch
            {
            }
          }
          catch
          {
          }
        }
        finally
        {
          // Released on every path, including the early returns.
          Monitor.Exit(ComponentLicenseProvider.SyncRoot);
        }
      }
    }

    /// <summary>
    /// Expiry by number of days used: state.Seats holds the running day count and state.StartDate
    /// the last day already counted.
    /// </summary>
    private class UsageDayChecker
    {
      internal static ComponentLicenseProvider.UsageDayChecker Instance;
      internal System.Threading.Timer CheckTimer;
      private ComponentLicenseProvider.KeyCache options;
      private ComponentLicenseProvider.LicenseState state;
      internal ComponentLicenseProvider.ExpiryCounter Counter;
      /// <summary>
      /// Limits this instance to one increment of Counter.uses.
      /// </summary>
      private bool hasCounted;
      private Type targetType;
      private byte[] primaryBytes;
      private byte[] secondaryBytes;

      public UsageDayChecker(
        ComponentLicenseProvider.KeyCache e,
        ComponentLicenseProvider.LicenseState r,
        Type s,
        byte[] t,
        byte[] u)
      {
        this.primaryBytes = new byte[0];
        this.secondaryBytes = new byte[0];
        this.options = e;
        this.state = r;
        this.targetType = s;
        this.primaryBytes = t;
        this.secondaryBytes = u;
      }

      /// <summary>
      /// Disposes the timer if present and always sets the static Instance to null.
      /// </summary>
      public void ReleaseTimer()
      {
        if (this.CheckTimer != null)
          this.CheckTimer.Dispose();
        ComponentLicenseProvider.UsageDayChecker.Instance = null;
      }

      /// <summary>
      /// Timer callback run under SyncRoot. It adds whole days elapsed since StartDate, then
      /// expires once the total exceeds options.CacheMinutes.
      /// </summary>
      internal void CheckUsageDays(object e)
      {
        Monitor.Enter(ComponentLicenseProvider.SyncRoot);
        try
        {
          int seats = this.state.Seats;
          // The comparison is true exactly when the whole-day difference is nonzero, because seats
          // equals seats plus the absolute difference only when that difference is 0.
          if (seats != this.state.Seats + Math.Abs(DateTime.Now.Subtract(this.state.StartDate).Days))
          {
            // Days are added only when the clock is later than StartDate. With StartDate three
            // days back, Seats grows by 3. If the clock is earlier, nothing is added.
            if (DateTime.Now.CompareTo(this.state.StartDate) > 0)
              this.state.Seats += Math.Abs(DateTime.Now.Subtract(this.state.StartDate).Days);
            // Resets to today at midnight whichever way the clock moved, so later calls count from
            // today.
            this.state.StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.ExpirationDays_Current = this.state.Seats;
            ComponentLicenseProvider.SaveState(ref this.state, this.targetType, true, null);
          }
          // The limit is inclusive. With CacheMinutes 30, Seats 30 returns here and Seats 31
          // continues toward expiry.
          if (this.state.Seats <= this.options.CacheMinutes)
            return;
          if (!this.hasCounted)
          {
            this.Counter.uses++;
            this.hasCounted = true;
          }
          // Same counter rule as the date checker: the heartbeat compares uses with ExpiryLimit;
          // otherwise any use above zero expires.
          if (!(this.options.IsHeartbeatOn && this.Counter.ExpiryLimit <= this.Counter.uses) && (this.options.IsHeartbeatOn || this.Counter.uses <= 0L))
            return;
          try
          {
            if (this.options != null && this.options.AllowSharing)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
            else
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
            if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
              IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
            // Stops this checker after expiry.
            this.CheckTimer.Dispose();
            if (this.options.IsCompressed)
            {
              // Days remaining. At this point Seats exceeds CacheMinutes, so the value is negative
              // and the clamp makes it 0.
              int num = this.options.CacheMinutes - this.state.Seats;
              if (num < 0)
                num = 0;
              string text1 = this.options.TitleText;
              // Replaces three placeholders in TitleText with the days used, the day limit and the
              // days remaining.
              string text2 = text1.Replace(ComponentLicenseProvider.LookupKeys.LookupKey15, this.state.Seats.ToString()).Replace(ComponentLicenseProvider.LookupKeys.LookupKey18, this.options.CacheMinutes.ToString()).Replace(ComponentLicenseProvider.LookupKeys.LookupKey16, num.ToString());
              if (this.options.IsEncrypted)
              {
                if (ComponentLicenseProvider.TerminateOnExpiry)
                  ComponentLicenseProvider.ExpiryTimerHandler.ExpiryTimer = new System.Threading.Timer(new TimerCallback(new ComponentLicenseProvider.ExpiryTimerHandler().OnExpiryTimer), null, ComponentLicenseProvider.TerminateDelay, 30000);
                try
                {
                  ComponentLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                }
                catch
                {
                }
              }
              ComponentLicenseProvider.ShowMessage(text2);
            }
            // Termination happens only in encrypted mode, as in the date checker.
            if (!this.options.IsEncrypted)
              return;
            try
            {
              ComponentLicenseProvider.TerminateProcess(ComponentLicenseProvider.GetCurrentProcessHandle(), 1);
            }
            catch
            {
            }
          }
          catch
          {
          }
        }
        finally
        {
          Monitor.Exit(ComponentLicenseProvider.SyncRoot);
        }
      }
    }

    /// <summary>
    /// Expiry by counted ticks: every callback adds one to state.MinorVersion, persists it, and
    /// expires once it reaches options.RenewDays.
    /// </summary>
    private class GlobalTimeChecker
    {
      internal static ComponentLicenseProvider.GlobalTimeChecker Instance;
      internal System.Threading.Timer CheckTimer;
      private ComponentLicenseProvider.KeyCache options;
      private ComponentLicenseProvider.LicenseState state;
      /// <summary>
      /// Shared counter, also used by the other checkers' expiry rule.
      /// </summary>
      internal ComponentLicenseProvider.ExpiryCounter Counter;
      private bool hasCounted;
      private Type targetType;
      private byte[] primaryBytes;
      private byte[] secondaryBytes;

      /// <summary>
      /// Disposes the timer if present and always sets the static Instance to null.
      /// </summary>
      public void ReleaseTimer()
      {
        if (this.CheckTimer != null)
          this.CheckTimer.Dispose();
        ComponentLicenseProvider.GlobalTimeChecker.Instance = null;
      }

      public GlobalTimeChecker(
        ComponentLicenseProvider.KeyCache e,
        ComponentLicenseProvider.LicenseState r,
        Type s,
        byte[] t,
        byte[] u)
      {
        this.primaryBytes = new byte[0];
        this.secondaryBytes = new byte[0];
        this.options = e;
        this.state = r;
        this.targetType = s;
        this.primaryBytes = t;
        this.secondaryBytes = u;
      }

      /// <summary>
      /// There is no catch around the expiry steps here, unlike the other two checkers. An
      /// exception propagates out of the timer callback after the finally block releases SyncRoot.
      /// </summary>
      internal void CheckGlobalTime(object e)
      {
        Monitor.Enter(ComponentLicenseProvider.SyncRoot);
        try
        {
          // Each tick is saved immediately, so the count carries over between runs through
          // SaveState.
          ++this.state.MinorVersion;
          IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.GlobalTime_Current = this.state.MinorVersion;
          ComponentLicenseProvider.SaveState(ref this.state, this.targetType, true, null);
          // The limit is reached when the count equals RenewDays. With RenewDays 60, tick 59
          // returns and tick 60 continues.
          if (this.state.MinorVersion < this.options.RenewDays)
            return;
          if (!this.hasCounted)
          {
            this.Counter.uses++;
            this.hasCounted = true;
          }
          // Same counter rule as the other checkers.
          if (!(this.options.IsHeartbeatOn && this.Counter.ExpiryLimit <= this.Counter.uses) && (this.options.IsHeartbeatOn || this.Counter.uses <= 0L))
            return;
          if (this.options != null && this.options.AllowSharing)
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.FullVersionExpired;
          else
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.EvaluationExpired;
          if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
          if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus;
          // Stops this checker after expiry.
          this.CheckTimer.Dispose();
          if (this.options.IsHashVerified)
          {
            // Ticks remaining. Here MinorVersion is at least RenewDays, so the clamp always yields
            // 0.
            int num1 = this.options.RenewDays - this.state.MinorVersion;
            if (num1 < 0)
              num1 = 0;
            string text1 = this.options.InvalidMessage;
            // Replaces three placeholders in InvalidMessage with the ticks counted, the limit and
            // the ticks remaining.
            string text2 = text1.Replace(ComponentLicenseProvider.LookupKeys.LookupKey25, this.state.MinorVersion.ToString()).Replace(ComponentLicenseProvider.LookupKeys.LookupKey26, this.options.RenewDays.ToString()).Replace(ComponentLicenseProvider.LookupKeys.LookupKey17, num1.ToString());
            if (this.options.IsEncrypted)
            {
              if (ComponentLicenseProvider.TerminateOnExpiry)
                ComponentLicenseProvider.ExpiryTimerHandler.ExpiryTimer = new System.Threading.Timer(new TimerCallback(new ComponentLicenseProvider.ExpiryTimerHandler().OnExpiryTimer), null, ComponentLicenseProvider.TerminateDelay, 30000);
              try
              {
                ComponentLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
              }
              catch
              {
              }
            }
            ComponentLicenseProvider.ShowMessage(text2);
          }
          // Without IsEncrypted the process continues after the status change.
          if (!this.options.IsEncrypted)
            return;
          try
          {
            ComponentLicenseProvider.TerminateProcess(ComponentLicenseProvider.GetCurrentProcessHandle(), 1);
          }
          catch
          {
          }
        }
        finally
        {
          Monitor.Exit(ComponentLicenseProvider.SyncRoot);
        }
      }
    }

    /// <summary>
    /// The attribute makes LicenseManager use ComponentLicenseProvider for this type.
    /// </summary>
    [LicenseProvider(typeof (ComponentLicenseProvider))]
    private class LicenseValidator
    {
      private void ValidateLicense()
      {
        // Runs license validation for a type resolved through RevitTypeLookup.
        // LicenseManager.Validate throws LicenseException when no valid license is granted.
        LicenseManager.Validate(Type.GetTypeFromHandle(RevitTypeLookup.TypeHandles.GetTypeHandle(33554463)));
      }
    }

    /// <summary>
    /// License object holding only the key string it is created with. Dispose does nothing.
    /// </summary>
    private class TrialLicense : License
    {
      private object owner;
      private string licenseKey;

      public TrialLicense(object e, string r)
      {
        this.owner = e;
        this.licenseKey = r;
      }

      public override string LicenseKey
      {
        get
        {
          return this.licenseKey;
        }
      }

      public override void Dispose()
      {
      }
    }

    internal partial class RsaKeyParts : RSA
    {
      /// <summary>
      /// Not assigned in this part of the class.
      /// </summary>
      internal static byte[] DefaultPadding;
      private const int VersionOne = 1;
      private const int VersionTwo = 2;
      /// <summary>
      /// Key length in bytes. The default 256 corresponds to a 2048-bit key.
      /// </summary>
      internal int KeySizeBytes;
      internal ComponentLicenseProvider.RsaNumber Modulus;
      internal ComponentLicenseProvider.RsaNumber Exponent;
      internal ComponentLicenseProvider.RsaNumber P;
      internal ComponentLicenseProvider.RsaNumber Q;
      internal ComponentLicenseProvider.RsaNumber DP;
      internal ComponentLicenseProvider.RsaNumber DQ;
      internal ComponentLicenseProvider.RsaNumber InverseQ;
      internal ComponentLicenseProvider.RsaNumber D;

      public RsaKeyParts()
      {
        this.KeySizeBytes = 256;
      }

      /// <summary>
      /// Takes the size in bits. Integer division gives 1024 → 128, and a size such as 1020
      /// truncates to 127.
      /// </summary>
      public RsaKeyParts(int e)
      {
        this.KeySizeBytes = e / 8;
      }

      /// <summary>
      /// Loads key parts from XML. Every part is cleared first so values from an earlier load
      /// cannot survive. Each element name is matched against eight localized names in order, and
      /// the chain stops at the first TryReadParameter that succeeds.
      /// </summary>
      public override void FromXmlString(string e)
      {
        StringReader input = new StringReader(e);
        XmlTextReader xmlTextReader = new XmlTextReader((TextReader) input);
        // A document containing a DTD makes the reader throw instead of expanding entities.
        xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
        this.D = null;
        this.Modulus = this.Exponent = this.P = this.Q = this.DP = this.DQ = this.InverseQ = null;
        while (true)
        {
          switch (xmlTextReader.MoveToContent())
          {
            // End of input: every part not found in the XML stays null.
            case XmlNodeType.None:
              return;
            case XmlNodeType.Element:
              string name = xmlTextReader.Name;
              if (!this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10080), ref this.Modulus) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10098), ref this.Exponent) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10118), ref this.P) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10124), ref this.Q) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10130), ref this.DP) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10138), ref this.DQ) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(10146), ref this.InverseQ) && !this.TryReadParameter(xmlTextReader, name, ResourceHelpers.LocalizedTexts.GetString(5000), ref this.D))
                xmlTextReader.ReadString();
              continue;
            case XmlNodeType.EndElement:
              xmlTextReader.ReadEndElement();
              continue;
            // MoveToContent skips comments, whitespace and processing instructions, so this branch
            // is reached by stray text, CDATA or entity nodes, which are rejected.
            default:
              throw new ArgumentException();
          }
        }
      }

      /// <summary>
      /// Modulus and Exponent are always wrapped. Each private part is wrapped only when present,
      /// so importing a public-only key leaves P, Q, DP, DQ, InverseQ and D null.
      /// </summary>
      public override void ImportParameters(
        System.Security.Cryptography.RSAParameters e)
      {
        this.Modulus = new ComponentLicenseProvider.RsaNumber(e.Modulus);
        this.Exponent = new ComponentLicenseProvider.RsaNumber(e.Exponent);
        this.P = e.P != null ? new ComponentLicenseProvider.RsaNumber(e.P) : null;
        this.Q = e.Q != null ? new ComponentLicenseProvider.RsaNumber(e.Q) : null;
        this.DP = e.DP != null ? new ComponentLicenseProvider.RsaNumber(e.DP) : null;
        this.DQ = e.DQ != null ? new ComponentLicenseProvider.RsaNumber(e.DQ) : null;
        this.InverseQ = e.InverseQ != null ? new ComponentLicenseProvider.RsaNumber(e.InverseQ) : null;
        this.D = e.D != null ? new ComponentLicenseProvider.RsaNumber(e.D) : null;
      }
    }
  }
}
