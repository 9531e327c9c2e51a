using System;
using System.Collections;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using ResourceLicenseProvider = Licensing.ResourceLicenseProvider;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Holds license terms as plain fields. Setters store values as given, with no range checks and
    /// no cross-checks: a counter may exceed its limit, and a date may be set while its lock flag
    /// is off. Custom_Value is the only member that reads or writes outside this object.
    /// </summary>
    class License
    {
        private DateTime expiration_date;
        private bool date_lock;
        private bool days_lock;

        private int days_time;
        private int days_time_current;

        /// <summary>
        /// Each *_current counter sits beside its limit, and nothing in this class keeps the
        /// counter at or below that limit.
        /// </summary>
        private int uses;
        private int tolerancelevel;
        private int uses_current;
        private bool uses_lock;

        private bool runtime_lock;
        private int runtime_time;

        private bool globaltime_lock;
        private int globaltime_time;
        private int globaltime_current;

        private int instances;
        private bool instances_lock;

        private bool custom_lock;
        private bool hardware_lock;
        private string hid;

        private SortedList key_n_value;

        private LicenseStatus status;
        private LicenseStatus statusa;
        private LicenseStatus statuse;

        private LicenseLocation location;

        private bool uselicenseserver;
        private string licenseserver;
        private bool floatinglicense;

        private bool mainboard;
        private bool hdd;
        private bool cpu;
        private bool mac;
        private bool os;
        private bool bios;
        private bool locks;

        /// <summary>
        /// This is an alias of FloatingLicense, and both read and write the floatinglicense field.
        /// </summary>
        public bool FloatingLicense_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return FloatingLicense;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FloatingLicense = value;
            }
        }

        private string floatinglicenseurl;
        public string FloatingLicenseServiceURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return floatinglicenseurl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                floatinglicenseurl = value;
            }
        }

        /// <summary>
        /// These are internal, so only code in this assembly sets them. They take effect only
        /// through the LicenseStatus getter.
        /// </summary>
        internal bool CustomFloatingLicenseCall;
        internal LicenseStatus CustomFloatingLicenseCallStatus;
        public LicenseStatus LicenseStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The custom-call status overrides the stored status only for these four failure
                // values. Any other value, including a success, falls back to status. The setter
                // writes only status, so it cannot clear an active override.
                if (CustomFloatingLicenseCall)
                {
                    if (CustomFloatingLicenseCallStatus == LicenseStatus.ServerValidationFailed
                        || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseUserExceeded
                        || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerTimeout
                        || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerError)
                    {
                        return CustomFloatingLicenseCallStatus;
                    }
                }
                return status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                status = value;
            }
        }
        /// <summary>
        /// This status is kept separately and the LicenseStatus getter never consults it.
        /// </summary>
        public LicenseStatus LicenseStatus_ExternalAssembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                return statusa;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                statusa = value;
            }
        }
        /// <summary>
        /// This status is kept separately and the LicenseStatus getter never consults it.
        /// </summary>
        public LicenseStatus LicenseStatus_HDD
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                return statuse;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                statuse = value;
            }
        }
        public LicenseLocation LicenseLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return location;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                location = value;
            }
        }
        public bool RequireLicenseServerValidation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return uselicenseserver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uselicenseserver = value;
            }
        }
        public bool FloatingLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return floatinglicense;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                floatinglicense = value;
            }
        }
        public string LicenseServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return licenseserver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                licenseserver = value;
            }
        }

        public DateTime ExpirationDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return expiration_date;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                expiration_date = value;
            }
        }
        public bool ExpirationDate_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return date_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                date_lock = value;
            }
        }
        public bool ExpirationDays_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return days_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                days_lock = value;
            }
        }
        public int ExpirationDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return days_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                days_time = value;
            }
        }
        public int ExpirationDays_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return days_time_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                days_time_current = value;
            }
        }
        public int Executions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return uses;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uses = value;
            }
        }
        public int Executions_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return uses_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uses_current = value;
            }
        }
        public bool Executions_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return uses_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uses_lock = value;
            }
        }
        public bool Runtime_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return runtime_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                runtime_lock = value;
            }
        }

        public int Runtime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return runtime_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                runtime_time = value;
            }
        }

        public bool GlobalTime_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return globaltime_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                globaltime_lock = value;
            }
        }
        public int GlobalTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return globaltime_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                globaltime_time = value;
            }
        }
        public int GlobalTime_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return globaltime_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                globaltime_current = value;
            }
        }
        public int Instances
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instances;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                instances = value;
            }
        }
        public bool Instances_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instances_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                instances_lock = value;
            }
        }
        public bool Custom_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return custom_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                custom_lock = value;
            }
        }
        public string Custom_Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // The getter and setter take the same lock, so a read cannot interleave with
                    // the setter's load, modify and save sequence.
                    lock (ResourceLicenseProvider.E6W8tkaP1F)
                    {
                        ResourceLicenseProvider.oa0jkW9U29(true);
                        ResourceLicenseProvider.PCWtOWIIVfsm8DSefl settings = null;
                        ResourceLicenseProvider.lMcj7u3NeB(ref settings, null, true);
                        ResourceLicenseProvider.krrjOiKows(ref settings, GetType(), null);
                        ResourceLicenseProvider.h7OjSU0Onv(ref settings, null, true);
                        // The load steps may leave settings null. A new instance stands in so the
                        // member access below does not dereference null.
                        if (settings == null)
                        {
                            settings = new ResourceLicenseProvider.PCWtOWIIVfsm8DSefl();
                        }
                        // This swaps the same two strings as the setter, but in reverse, so the
                        // two calls must stay mirrored for a written value to read back unchanged.
                        // If the stored field is null, Replace throws and the catch returns an
                        // empty string.
                        return settings.H4xsib1Ogy.Replace(Utilities.LicenseCrypto.Xkqp1CKB3(10404), Utilities.LicenseCrypto.Xkqp1CKB3(5410));
                    }
                }
                catch { }
                // An empty string is returned both for an empty value and for any failure while
                // loading, so callers cannot tell the two apart.
                return "";
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // When this check fails, the value is dropped without an exception.
                if (!(Utilities.LicenseCrypto.DgXJecUb7(104)))
                {
                    return;
                }
                try
                {
                    lock (ResourceLicenseProvider.E6W8tkaP1F)
                    {
                        ResourceLicenseProvider.oa0jkW9U29(true);
                        ResourceLicenseProvider.PCWtOWIIVfsm8DSefl settings = null;
                        ResourceLicenseProvider.lMcj7u3NeB(ref settings, null, true);
                        ResourceLicenseProvider.krrjOiKows(ref settings, GetType(), null);
                        ResourceLicenseProvider.h7OjSU0Onv(ref settings, null, true);
                        // If nothing was loaded, the object saved below holds constructor defaults
                        // plus this value.
                        if (settings == null)
                        {
                            settings = new ResourceLicenseProvider.PCWtOWIIVfsm8DSefl();
                        }
                        // A null value throws here, and the empty catch swallows it, so nothing is
                        // saved.
                        settings.H4xsib1Ogy = value.Replace(Utilities.LicenseCrypto.Xkqp1CKB3(5410), Utilities.LicenseCrypto.Xkqp1CKB3(10404));
                        // Saving happens inside the lock and after the replacement. A failure here
                        // is swallowed, so the caller gets no sign that the write did not persist.
                        ResourceLicenseProvider.M9BjbYcuS6(ref settings, GetType(), true, null);
                    }
                }
                catch { }
            }
        }
        public bool HardwareLock_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hardware_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hardware_lock = value;
            }
        }
        public string HardwareID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hid;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hid = value;
            }
        }
        /// <summary>
        /// This returns and stores the list reference itself, so changes a caller makes to the list
        /// are seen by this object.
        /// </summary>
        public SortedList LicenseInformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return key_n_value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                key_n_value = value;
            }
        }
        public bool HardwareLock_Mainboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mainboard;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mainboard = value;
            }
        }
        public bool HardwareLock_HDD
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hdd;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hdd = value;
            }
        }
        public bool HardwareLock_CPU
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return cpu;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cpu = value;
            }
        }
        public bool HardwareLock_MAC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mac;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mac = value;
            }
        }
        public bool HardwareLock_OS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return os;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                os = value;
            }
        }
        public bool HardwareLock_BIOS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bios;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bios = value;
            }
        }
        public bool TrialRestricted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return locks;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                locks = value;
            }
        }

        /// <summary>
        /// This is stored only. Nothing in this class reads it.
        /// </summary>
        public int HardwareToleranceLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tolerancelevel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                tolerancelevel = value;
            }
        }
    }
}
