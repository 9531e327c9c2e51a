using System;
using System.Collections.Generic;

namespace LicenseModels
{
    /// <summary>
    /// A licence as the provider hands it to its listeners.
    /// </summary>
    internal class LicenseInfo { }
}

namespace StatusModels
{
    /// <summary>
    /// A licence state as the provider hands it to its listeners.
    /// </summary>
    internal class LicenseStatus { }
}

namespace LicenseObjects
{
    /// <summary>
    /// The terms of one licence and its listeners. Setters store the values as given.
    /// </summary>
    internal class LicenseData
    {
        private readonly List<LicenseModels.LicenseInfo> licenseListeners = new List<LicenseModels.LicenseInfo>();
        private readonly List<StatusModels.LicenseStatus> statusListeners = new List<StatusModels.LicenseStatus>();
        private readonly bool[] flags = new bool[8];
        private LicenseModels.LicenseInfo license = new LicenseModels.LicenseInfo();
        private StatusModels.LicenseStatus status = new StatusModels.LicenseStatus();
        private string host;
        private int retryCount, maxUsers, pollInterval;
        private bool active, locked, trialMode, offlineMode, silentMode, enabled, hidden, persistent;

        internal string HardwareID;
        internal int Executions, ExpirationDays, GlobalTime, Instances, Runtime;
        internal DateTime ExpirationDate;
        internal string LicenseServer;
        internal bool FloatingLicense;

        internal void SetHost(string value) { host = value; }
        internal void SetFlag1(bool value) { flags[0] = value; }
        internal void SetFlag2(bool value) { flags[1] = value; }
        internal void SetFlag3(bool value) { flags[2] = value; }
        internal void SetFlag4(bool value) { flags[3] = value; }
        internal void SetFlag5(bool value) { flags[4] = value; }
        internal void SetFlag6(bool value) { flags[5] = value; }
        internal void SetFlag7(bool value) { flags[6] = value; }
        internal void SetFlag8(bool value) { flags[7] = value; }
        internal void SetRetryCount(int value) { retryCount = value; }
        internal void SetActive(bool value) { active = value; }
        internal void SetLocked(bool value) { locked = value; }
        internal void SetTrialMode(bool value) { trialMode = value; }
        internal void SetOfflineMode(bool value) { offlineMode = value; }
        internal void SetMaxUsers(int value) { maxUsers = value; }
        internal void SetSilentMode(bool value) { silentMode = value; }
        internal void SetPollInterval(int value) { pollInterval = value; }
        internal void SetEnabled(bool value) { enabled = value; }
        internal void SetHidden(bool value) { hidden = value; }
        internal void SetPersistent(bool value) { persistent = value; }

        internal void AddLicenseListener(LicenseModels.LicenseInfo listener) { licenseListeners.Add(listener); }
        internal void RemoveLicenseListener(LicenseModels.LicenseInfo listener) { licenseListeners.Remove(listener); }
        internal void AddStatusListener(StatusModels.LicenseStatus listener) { statusListeners.Add(listener); }
        internal void RemoveStatusListener(StatusModels.LicenseStatus listener) { statusListeners.Remove(listener); }

        internal LicenseModels.LicenseInfo GetLicense() { return license; }
        internal StatusModels.LicenseStatus GetStatus() { return status; }

        /// <summary>
        /// Whether the licence is in use: active, enabled and not locked.
        /// </summary>
        internal object GetState() { return active && enabled && !locked; }
    }
}
