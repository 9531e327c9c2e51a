/*
 * Holds one license's settings and status in plain fields behind properties, and gives static
 * access to the process-wide license instance. Most properties read and write their own backing
 * field directly, but FloatingLicense_Enabled and FloatingLicense share one field. LicenseStatus
 * lets a failed custom floating-license call override the stored status. Custom_Value keeps no
 * field: on each access it takes the EmbeddedLicenseProvider lock, rebuilds the license state, and
 * writes it back when set. CurrentLicense forwards to EvaluationMonitor.CurrentLicense, so its
 * accessors return whatever instance that member holds at the moment of the call.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using EmbeddedLicenseProvider = Licensing.EmbeddedLicenseProvider;

namespace IntelliLock.Licensing {
    /// <summary>
    /// No member compares these values with one another or with the clock. Each value is stored and
    /// returned exactly as it was set, so any limit checking happens in the code that sets and
    /// reads these properties.
    /// </summary>
    internal class License {

        /// <summary>
        /// Backing field for both FloatingLicense and FloatingLicense_Enabled, so setting either
        /// one changes the other.
        /// </summary>
        bool floatinglicense;
        string floatinglicenseurl;

        DateTime expiration_date;
        bool date_lock;
        bool days_lock;
        /// <summary>
        /// Backs ExpirationDays, and days_time_current backs ExpirationDays_Current. Nothing here
        /// keeps the current count at or below the total.
        /// </summary>
        int days_time;
        int days_time_current;
        int uses;
        /// <summary>
        /// Backs HardwareToleranceLevel and is stored with no range check.
        /// </summary>
        int tolerancelevel;
        int uses_current;
        bool uses_lock;
        bool runtime_lock;
        int runtime_time;
        bool globaltime_lock;
        int globaltime_time;
        int globaltime_current;
        int instances;
        bool instances_lock;
        bool custom_lock;
        bool hardware_lock;
        string hid;
        /// <summary>
        /// The getter returns the same SortedList instance that was assigned, so callers who change
        /// its entries change this license's data.
        /// </summary>
        SortedList key_n_value;
        /// <summary>
        /// Returned by the LicenseStatus getter only when no custom floating-license failure
        /// overrides it. statusa backs LicenseStatus_ExternalAssembly, and statuse backs
        /// LicenseStatus_HDD.
        /// </summary>
        LicenseStatus status;
        LicenseStatus statusa;
        LicenseStatus statuse;
        LicenseLocation location;
        bool uselicenseserver;
        string licenseserver;

        bool mainboard;
        bool hdd;
        bool cpu;
        bool mac;
        bool os;
        bool bios;
        /// <summary>
        /// Backs TrialRestricted.
        /// </summary>
        bool locks;

        /// <summary>
        /// Defaults to false. While it is false, CustomFloatingLicenseCallStatus has no effect on
        /// LicenseStatus.
        /// </summary>
        internal bool CustomFloatingLicenseCall = false;
        internal LicenseStatus CustomFloatingLicenseCallStatus;

        /// <summary>
        /// Alias for FloatingLicense, because both read and write floatinglicense.
        /// </summary>
        public bool FloatingLicense_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FloatingLicense; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FloatingLicense = value; }
        }

        public string FloatingLicenseServiceURL {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return floatinglicenseurl; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { floatinglicenseurl = value; }
        }

        public LicenseStatus LicenseStatus {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get {

                // Only the four failure statuses listed below override the stored status. For
                // example, with the flag set and CustomFloatingLicenseCallStatus equal to
                // FloatingLicenseUserExceeded, the getter returns that value even if status says
                // otherwise. Any other custom status falls through to status.
                if (this.CustomFloatingLicenseCall) {
                    switch (CustomFloatingLicenseCallStatus) {
                        case LicenseStatus.ServerValidationFailed:
                        case LicenseStatus.FloatingLicenseServerTimeout:
                        case LicenseStatus.FloatingLicenseServerError:
                        case LicenseStatus.FloatingLicenseUserExceeded:
                            return this.CustomFloatingLicenseCallStatus;
                    }
                }

                return status;
            }
            // Writes only the stored status. If a custom floating-license failure is active, the
            // getter still reports that failure instead.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.status = value; }
        }

        public LicenseStatus LicenseStatus_ExternalAssembly {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return statusa; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { statusa = value; }
        }

        public LicenseStatus LicenseStatus_HDD {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return statuse; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { statuse = value; }
        }

        public LicenseLocation LicenseLocation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return location; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { location = value; }
        }

        public bool RequireLicenseServerValidation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uselicenseserver; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uselicenseserver = value; }
        }

        public bool FloatingLicense {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return floatinglicense; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { floatinglicense = value; }
        }

        public string LicenseServer {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return licenseserver; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { licenseserver = value; }
        }


        public DateTime ExpirationDate {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return expiration_date; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { expiration_date = value; }
        }



        public bool ExpirationDate_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return date_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { date_lock = value; }
        }
        public bool ExpirationDays_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return days_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { days_lock = value; }
        }
        public int ExpirationDays {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return days_time; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { days_time = value; }
        }
        public int ExpirationDays_Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return days_time_current; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { days_time_current = value; }
        }

        public int Executions {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uses; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uses = value; }
        }

        public int Executions_Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uses_current; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uses_current = value; }
        }

        public bool Executions_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uses_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uses_lock = value; }
        }

        public bool Runtime_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return runtime_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { runtime_lock = value; }
        }
        public int Runtime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return runtime_time; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { runtime_time = value; }
        }

        public bool GlobalTime_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return globaltime_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { globaltime_lock = value; }
        }
        public int GlobalTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return globaltime_time; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { globaltime_time = value; }
        }
        public int GlobalTime_Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return globaltime_current; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { globaltime_current = value; }
        }

        public int Instances {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instances; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { instances = value; }
        }

        public bool Instances_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instances_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { instances_lock = value; }
        }

        public bool Custom_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return custom_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { custom_lock = value; }
        }

        public string Custom_Value {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The lock is taken through the ref lockTaken overload, so the finally block
                // releases it only if it was actually acquired.
                object syncRoot = null;
                bool lockTaken = false;
                try {
                    Monitor.Enter(syncRoot = EmbeddedLicenseProvider.SyncRoot, ref lockTaken);

                    EmbeddedLicenseProvider.LicenseState em = null;

                    // Runs before any state is loaded, and em is then reset to null so that each
                    // load step starts from an empty reference.
                    EmbeddedLicenseProvider.GenerateLicenseKey(true);
                    em = null;

                    // The three loads run in a fixed order, each taking em by reference and free
                    // to replace it. LoadAssemblyState is keyed by this object's runtime type.
                    EmbeddedLicenseProvider.LoadState(ref em, null, true);
                    EmbeddedLicenseProvider.LoadAssemblyState(ref em, GetType(), null);
                    EmbeddedLicenseProvider.LoadStoredState(ref em, null, true);

                    // If every load leaves em null, a default LicenseState is used. The getter
                    // then returns that state's Custom value.
                    if (null == em) {
                        em = new EmbeddedLicenseProvider.LicenseState();
                    }

                    // Semicolons are removed, so the returned text never contains ';'. For
                    // example, a stored value of "a;b;" is returned as "ab". If Custom is null,
                    // Replace throws and the catch below returns an empty string.
                    string ret = em.Custom.Replace(";", "");

                    return ret;

                } catch {
                    // Any failure while locking, loading or reading yields an empty string instead
                    // of an exception.
                    return "";
                } finally {
                    if (lockTaken) Monitor.Exit(syncRoot);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {

                object syncRoot = null;
                bool lockTaken = false;
                try {
                    Monitor.Enter(syncRoot = EmbeddedLicenseProvider.SyncRoot, ref lockTaken);

                    EmbeddedLicenseProvider.LicenseState em = null;

                    // Uses the same load sequence as the getter, so the value is written into the
                    // freshest state available. When nothing loads, a fresh default state is saved
                    // carrying only the new value.
                    EmbeddedLicenseProvider.GenerateLicenseKey(true);
                    em = null;

                    EmbeddedLicenseProvider.LoadState(ref em, null, true);
                    EmbeddedLicenseProvider.LoadAssemblyState(ref em, GetType(), null);
                    EmbeddedLicenseProvider.LoadStoredState(ref em, null, true);

                    if (null == em) {
                        em = new EmbeddedLicenseProvider.LicenseState();
                    }

                    // Semicolons are stripped before storing, for example "x;y" is stored as "xy".
                    // A null value makes Replace throw, and the empty catch below then drops the
                    // write with no error reported.
                    em.Custom = value.Replace(";", "");

                    // Saves under the same lock and with the same runtime type used for loading,
                    // so a read on another thread cannot interleave with this write.
                    EmbeddedLicenseProvider.SaveState(ref em, GetType(), true, null);

                } catch { } finally {
                    if (lockTaken) Monitor.Exit(syncRoot);
                }
            }
        }

        public bool HardwareLock_Enabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hardware_lock; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hardware_lock = value; }
        }
        public string HardwareID {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hid = value; }
        }

        public SortedList LicenseInformation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return key_n_value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { key_n_value = value; }
        }

        public bool HardwareLock_Mainboard {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mainboard; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mainboard = value; }
        }

        public bool HardwareLock_HDD {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hdd; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hdd = value; }
        }

        public bool HardwareLock_CPU {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cpu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { cpu = value; }
        }

        public bool HardwareLock_MAC {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mac; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mac = value; }
        }

        public bool HardwareLock_OS {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return os; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { os = value; }
        }

        public bool HardwareLock_BIOS {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bios; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { bios = value; }
        }

        public bool TrialRestricted {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return locks; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { locks = value; }
        }

        public int HardwareToleranceLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tolerancelevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tolerancelevel = value; }
        }
    }

    /// <summary>
    /// Holds no state of its own; each access reads EvaluationMonitor.CurrentLicense anew.
    /// </summary>
    internal static class CurrentLicense {
        public static License License {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return EvaluationMonitor.CurrentLicense; }
        }
        public static LicenseStatus LicenseStatus {
            // If EvaluationMonitor.CurrentLicense is null, this getter throws a
            // NullReferenceException, whereas the License getter simply returns null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return EvaluationMonitor.CurrentLicense.LicenseStatus; }
        }
    }
}
