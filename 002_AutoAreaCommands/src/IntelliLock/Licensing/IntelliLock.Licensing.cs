/*
 * Holds a license's settings and live counters: expiration, executions, runtime, global time,
 * instances, hardware locking, floating licensing and license server use. Most properties only
 * read or write a field, with no checks. Two differ. The LicenseStatus getter lets a custom
 * floating-license status take over for four failure values. Custom_Value has no field and reads
 * and writes NotificationData through LicenseKeyProvider under NotificationLock. CurrentLicense
 * gives static access to the license held by EvaluationMonitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace IntelliLock.Licensing
{
    internal class License
    {
        private DateTime expiration_date;
        private bool date_lock;
        private bool days_lock;
        private int days_time;
        /// <summary>
        /// Backs ExpirationDays_Current. Nothing here checks it against days_time, so it can go
        /// above the limit or below zero.
        /// </summary>
        private int days_time_current;
        private int uses;
        private int tolerancelevel;
        /// <summary>
        /// Backs Executions_Current. Like the other counters, it is stored as given, with no bound
        /// against uses.
        /// </summary>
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
        /// <summary>
        /// Backs LicenseStatus. The getter can hide it behind CustomFloatingLicenseCallStatus, and
        /// the setter writes only this field.
        /// </summary>
        private LicenseStatus status;
        /// <summary>
        /// Backs LicenseStatus_ExternalAssembly. It is separate from status, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        private LicenseStatus statusa;
        /// <summary>
        /// Backs LicenseStatus_HDD. It is also independent of status.
        /// </summary>
        private LicenseStatus statuse;
        private LicenseLocation location;
        private bool uselicenseserver;
        private string licenseserver;
        private bool floatinglicense;
        private string floatinglicenseurl;

        /// <summary>
        /// The six hardware-component flags back the HardwareLock_* properties. They are only
        /// stored here and are not passed to hardware-ID building by this class.
        /// </summary>
        private bool mainboard;
        private bool hdd;
        private bool cpu;
        private bool mac;
        private bool os;
        private bool bios;
        /// <summary>
        /// Backs TrialRestricted.
        /// </summary>
        private bool locks;
        /// <summary>
        /// The LicenseStatus getter reads this flag. When it is true, the getter looks at
        /// CustomFloatingLicenseCallStatus before falling back to status.
        /// </summary>
        internal bool CustomFloatingLicenseCall;
        /// <summary>
        /// Takes effect only while CustomFloatingLicenseCall is true, and only for the four
        /// floating or server failure values checked in the LicenseStatus getter.
        /// </summary>
        internal LicenseStatus CustomFloatingLicenseCallStatus;

        /// <summary>
        /// Goes through the FloatingLicense property rather than the field, so both properties read
        /// and write the same floatinglicense value.
        /// </summary>
        public bool FloatingLicense_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.FloatingLicense;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.FloatingLicense = value;
            }
        }

        public string FloatingLicenseServiceURL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.floatinglicenseurl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.floatinglicenseurl = value;
            }
        }

        /// <summary>
        /// Example: with CustomFloatingLicenseCall true and CustomFloatingLicenseCallStatus set to
        /// FloatingLicenseServerTimeout, this returns the timeout whatever status holds. If the
        /// custom status is any value other than the four checked, status is returned.
        /// </summary>
        public LicenseStatus LicenseStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if(this.CustomFloatingLicenseCall)
                {
                    //Use Custom Floating License
                    if (this.CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseUserExceeded)
                    {
                        return this.CustomFloatingLicenseCallStatus;
                    }
                    else if (this.CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerTimeout)
                    {
                        return this.CustomFloatingLicenseCallStatus;
                    }
                    else if (this.CustomFloatingLicenseCallStatus == LicenseStatus.ServerValidationFailed)
                    {
                        return this.CustomFloatingLicenseCallStatus;
                    }
                    else if (this.CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerError)
                    {
                        return this.CustomFloatingLicenseCallStatus;
                    }
                }

                return this.status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This does not clear CustomFloatingLicenseCall, so a later read can still return
                // the custom failure status instead of the value just set.
                this.status = value;
            }
        }

        public LicenseStatus LicenseStatus_ExternalAssembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.statusa;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.statusa = value;
            }
        }

        public LicenseStatus LicenseStatus_HDD
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.statuse;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.statuse = value;
            }
        }

        public LicenseLocation LicenseLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.location;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.location = value;
            }
        }

        /// <summary>
        /// Backs uselicenseserver. Only the flag and the server string are stored here; no server
        /// contact happens in this class.
        /// </summary>
        public bool RequireLicenseServerValidation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uselicenseserver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.uselicenseserver = value;
            }
        }

        public bool FloatingLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.floatinglicense;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.floatinglicense = value;
            }
        }

        public string LicenseServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.licenseserver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.licenseserver = value;
            }
        }

        /// <summary>
        /// Stored as given. No comparison with the current time happens in this class;
        /// ExpirationDate_Enabled holds whether the date applies.
        /// </summary>
        public DateTime ExpirationDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.expiration_date;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.expiration_date = value;
            }
        }

        public bool ExpirationDate_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.date_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.date_lock = value;
            }
        }

        public bool ExpirationDays_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.days_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.days_lock = value;
            }
        }

        /// <summary>
        /// The day limit. It is paired with ExpirationDays_Current and switched on or off by
        /// ExpirationDays_Enabled.
        /// </summary>
        public int ExpirationDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.days_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.days_time = value;
            }
        }

        public int ExpirationDays_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.days_time_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.days_time_current = value;
            }
        }

        /// <summary>
        /// The execution limit. The counter sits in Executions_Current, and the switch is
        /// Executions_Enabled.
        /// </summary>
        public int Executions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uses;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.uses = value;
            }
        }

        public int Executions_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uses_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.uses_current = value;
            }
        }

        public bool Executions_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uses_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.uses_lock = value;
            }
        }

        public bool Runtime_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.runtime_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.runtime_lock = value;
            }
        }

        /// <summary>
        /// The runtime value, with no unit or range enforced here. Runtime_Enabled switches it on
        /// or off.
        /// </summary>
        public int Runtime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.runtime_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.runtime_time = value;
            }
        }

        public bool GlobalTime_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.globaltime_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.globaltime_lock = value;
            }
        }

        /// <summary>
        /// The limit for the global-time lock. The running value is in GlobalTime_Current.
        /// </summary>
        public int GlobalTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.globaltime_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.globaltime_time = value;
            }
        }

        public int GlobalTime_Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.globaltime_current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.globaltime_current = value;
            }
        }

        /// <summary>
        /// The instance count, stored without checks. Instances_Enabled switches it on or off.
        /// </summary>
        public int Instances
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.instances;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.instances = value;
            }
        }

        public bool Instances_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.instances_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.instances_lock = value;
            }
        }

        /// <summary>
        /// The custom-lock switch. Custom_Value neither reads nor writes it.
        /// </summary>
        public bool Custom_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.custom_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.custom_lock = value;
            }
        }

        /// <summary>
        /// Reading builds the NotificationData in steps: GenerateKey(true) runs first, then
        /// GetProperty, GetTypeProperty with this type and RefreshProperty each get a chance to
        /// fill res by reference.
        /// </summary>
        public string Custom_Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // The setter takes the same NotificationLock, so a read and a write cannot
                    // interleave their provider calls.
                    lock (global::Licensing.LicenseKeyProvider.NotificationLock)
                    {
                        global::Licensing.LicenseKeyProvider.GenerateKey(true);
                        global::Licensing.LicenseKeyProvider.NotificationData res = null;
                        global::Licensing.LicenseKeyProvider.GetProperty(ref res, null, true);
                        global::Licensing.LicenseKeyProvider.GetTypeProperty(ref res, GetType(), null);
                        global::Licensing.LicenseKeyProvider.RefreshProperty(ref res, null, true);
                        // If none of the three calls filled res, a fresh NotificationData stands
                        // in so the Notification read below does not throw.
                        if (res == null)
                        {
                            res = new global::Licensing.LicenseKeyProvider.NotificationData();
                        }
                        // A null Notification becomes an empty string. The Replace swaps the two
                        // converted strings in the opposite direction from the setter.
                        return (res.Notification ?? "").Replace(TextResources.CryptoHelper.Convert(11986), TextResources.CryptoHelper.Convert(6992));
                    }
                }
                catch { }
                // Reached only when something inside the try threw, because the empty catch turns
                // any failure into an empty string.
                return "";
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // When this check returns true, the setter returns at once and stores nothing.
                if (TextResources.CryptoHelper.Calculate(104)) return;
                try
                {
                    lock (global::Licensing.LicenseKeyProvider.NotificationLock)
                    {
                        global::Licensing.LicenseKeyProvider.GenerateKey(true);
                        global::Licensing.LicenseKeyProvider.NotificationData res = null;
                        global::Licensing.LicenseKeyProvider.GetProperty(ref res, null, true);
                        global::Licensing.LicenseKeyProvider.GetTypeProperty(ref res, GetType(), null);
                        global::Licensing.LicenseKeyProvider.RefreshProperty(ref res, null, true);
                        if (res == null)
                        {
                            res = new global::Licensing.LicenseKeyProvider.NotificationData();
                        }

                        // A null value throws here, the empty catch swallows it, and SetProperty
                        // is never reached, so nothing is stored.
                        res.Notification = value.Replace(TextResources.CryptoHelper.Convert(6992), TextResources.CryptoHelper.Convert(11986));
                        // Writes the changed NotificationData back under this type, still inside
                        // NotificationLock, so the read and write act as one step.
                        global::Licensing.LicenseKeyProvider.SetProperty(ref res, GetType(), true, null);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The hardware-lock switch. HardwareID holds the ID string, and the HardwareLock_*
        /// properties hold the per-component flags.
        /// </summary>
        public bool HardwareLock_Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hardware_lock;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.hardware_lock = value;
            }
        }

        public string HardwareID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hid;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.hid = value;
            }
        }

        /// <summary>
        /// The getter returns the SortedList instance itself, so changes a caller makes to it show
        /// up in this License.
        /// </summary>
        public SortedList LicenseInformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.key_n_value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.key_n_value = value;
            }
        }

        /// <summary>
        /// Like the other five component flags, it is only stored here. No hardware is read and no
        /// ID is built by this property.
        /// </summary>
        public bool HardwareLock_Mainboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mainboard;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mainboard = value;
            }
        }

        public bool HardwareLock_HDD
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hdd;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.hdd = value;
            }
        }

        public bool HardwareLock_CPU
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cpu;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cpu = value;
            }
        }

        public bool HardwareLock_MAC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mac;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mac = value;
            }
        }

        public bool HardwareLock_OS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.os;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.os = value;
            }
        }

        public bool HardwareLock_BIOS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bios;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.bios = value;
            }
        }

        /// <summary>
        /// Backs the locks field. It is a plain flag with no other logic here.
        /// </summary>
        public bool TrialRestricted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.locks;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.locks = value;
            }
        }

        /// <summary>
        /// A plain int with no range enforced. The meaning of the number is left to whatever reads
        /// it.
        /// </summary>
        public int HardwareToleranceLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tolerancelevel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tolerancelevel = value;
            }
        }
    }

    /// <summary>
    /// Both members read EvaluationMonitor.CurrentLicense on every call, with no caching, so they
    /// always reflect that field's current object.
    /// </summary>
    static class CurrentLicense
    {
        public static License License
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return EvaluationMonitor.CurrentLicense;
            }
        }

        public static LicenseStatus LicenseStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Goes through the License.LicenseStatus getter, so the custom floating-license
                // override applies. If EvaluationMonitor.CurrentLicense is null, this throws
                // NullReferenceException.
                return EvaluationMonitor.CurrentLicense.LicenseStatus;
            }
        }
    }
}
