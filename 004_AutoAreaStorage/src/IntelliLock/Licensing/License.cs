/*
 * Holds one license's settings and evaluated state: on/off flags for each kind of limit with their
 * limits and current counters, the hardware components to bind to, server and floating-license
 * settings, and three separate status values. Nearly every member is a property over a private
 * field. LicenseStatus can return a recorded floating-license error instead of its stored value.
 * Custom_Value has no field: each get or set goes through LicenseFileStore under its sync lock.
 * All accessors are marked NoInlining.
 */
using System;
using System.Collections;

namespace IntelliLock.Licensing
{
	internal class License
	{
		private DateTime expiration_date;
		/// <summary>
		/// Each limit has its own bool saying whether it applies; the limit and counter fields next
		/// to it hold their values whether or not that bool is set.
		/// </summary>
		private bool date_lock;

		private bool days_lock;
		private int days_time;
		/// <summary>
		/// Current day count, exposed as ExpirationDays_Current next to the days_time limit behind
		/// ExpirationDays.
		/// </summary>
		private int days_time_current;

		private int uses;
		/// <summary>
		/// tolerancelevel sits among the execution fields but is exposed as HardwareToleranceLevel.
		/// </summary>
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
		/// <summary>
		/// Exposed as LicenseInformation; the getter returns the same SortedList reference, so
		/// callers that change its entries change this license's list.
		/// </summary>
		private SortedList key_n_value;
		/// <summary>
		/// status backs LicenseStatus, statusa backs LicenseStatus_ExternalAssembly and statuse
		/// backs LicenseStatus_HDD; none is derived from another here.
		/// </summary>
		private LicenseStatus status;
		private LicenseStatus statusa;
		private LicenseStatus statuse;
		private LicenseLocation location;

		private bool uselicenseserver;
		private string licenseserver;

		private bool floatinglicense;
		private string floatinglicenseurl;

		/// <summary>
		/// These six flags back the HardwareLock_* properties; mac is exposed as HardwareLock_MAC.
		/// </summary>
		private bool mainboard;
		private bool hdd;
		private bool cpu;
		private bool mac;
		private bool os;
		private bool bios;
		/// <summary>
		/// locks backs TrialRestricted; its explicit false matches the default value.
		/// </summary>
		private bool locks = false;

		/// <summary>
		/// These two fields are read only by the LicenseStatus getter, where a recorded error
		/// status can replace the stored one.
		/// </summary>
		internal bool CustomFloatingLicenseCall = false;
		internal LicenseStatus CustomFloatingLicenseCallStatus;

		/// <summary>
		/// Alias for FloatingLicense, so both read and write the same floatinglicense field.
		/// </summary>
		public bool FloatingLicense_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{
				return FloatingLicense;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{
				FloatingLicense = value;
			}
		}
		
		/// <summary>
		/// Stored apart from LicenseServer; the floating-license URL and the license server string
		/// are separate fields.
		/// </summary>
		public string FloatingLicenseServiceURL 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return floatinglicenseurl; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				floatinglicenseurl = value; 
			}
		}

		public LicenseStatus LicenseStatus 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				// The override is only considered when a custom floating call has been recorded;
				// otherwise the stored status is returned unchanged.
				if (CustomFloatingLicenseCall)
                {
					// Only these four error outcomes take over. Any other recorded value falls
					// through to the stored status. For example, with CustomFloatingLicenseCall
					// true and FloatingLicenseUserExceeded recorded, the getter returns
					// FloatingLicenseUserExceeded even if status holds something else.
					if (CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerError || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerTimeout || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseUserExceeded || CustomFloatingLicenseCallStatus == LicenseStatus.ServerValidationFailed)
                    {
						return CustomFloatingLicenseCallStatus;
					}
				}

				return status; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				// Writes only the stored status and leaves the override untouched; while one of
				// the four errors is recorded, the getter keeps returning it and not the value set
				// here.
				status = value; 
			}
		}

		public LicenseStatus LicenseStatus_ExternalAssembly 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return statusa; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				statusa = value; 
			}
		}

		public LicenseStatus LicenseStatus_HDD 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return statuse; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				statuse = value; 
			}
		}

		public LicenseLocation LicenseLocation 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return location; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				location = value; 
			}
		}
		/// <summary>
		/// Backed by uselicenseserver; the property and field names differ.
		/// </summary>
		public bool RequireLicenseServerValidation 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return uselicenseserver; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				uselicenseserver = value; 
			}
		}
		public bool FloatingLicense 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return floatinglicense; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				floatinglicense = value; 
			}
		}
		public string LicenseServer 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return licenseserver; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				licenseserver = value; 
			}
		}
		public DateTime ExpirationDate 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return expiration_date; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				expiration_date = value; 
			}
		}
		public bool ExpirationDate_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return date_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				date_lock = value; 
			}
		}

		public bool ExpirationDays_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return days_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				days_lock = value; 
			}
		}
		/// <summary>
		/// Limit for the day-count lock; ExpirationDays_Enabled says whether it applies.
		/// </summary>
		public int ExpirationDays 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return days_time; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				days_time = value; 
			}
		}

		public int ExpirationDays_Current 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return days_time_current; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				days_time_current = value; 
			}
		}

		/// <summary>
		/// Executions is the limit (uses); the running count is kept separately in uses_current via
		/// Executions_Current.
		/// </summary>
		public int Executions 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return uses; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				uses = value; 
			}
		}
		public int Executions_Current 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return uses_current; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				uses_current = value; 
			}
		}

		public bool Executions_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return uses_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				uses_lock = value; 
			}
		}

		public bool Runtime_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return runtime_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				runtime_lock = value; 
			}
		}
		/// <summary>
		/// Runtime value, gated by Runtime_Enabled.
		/// </summary>
		public int Runtime 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return runtime_time; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				runtime_time = value; 
			}
		}

		public bool GlobalTime_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return globaltime_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				globaltime_lock = value; 
			}
		}
		/// <summary>
		/// GlobalTime is the limit and GlobalTime_Current the counter; both apply only when
		/// GlobalTime_Enabled is set.
		/// </summary>
		public int GlobalTime 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return globaltime_time; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				globaltime_time = value; 
			}
		}
		public int GlobalTime_Current 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return globaltime_current; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				globaltime_current = value;
			}
		}
		/// <summary>
		/// Instance limit, gated by Instances_Enabled.
		/// </summary>
		public int Instances 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{ 
				return instances; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				instances = value; 
			}
		}

		public bool Instances_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return instances_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				instances_lock = value; 
			}
		}

		public bool Custom_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return custom_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				custom_lock = value; 
			}
		}
		public string Custom_Value 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// No backing field: each read rebuilds the data from the store, so repeated reads
				// can be costly and reflect any save made in between.
				try
				{
					// syncRoot, not hardwareSyncRoot, is taken, so the
					// Prepare–Load–LoadForType–Read sequence does not interleave with another
					// store call that takes the same lock.
					lock (LicenseUtilities.LicenseFileStore.syncRoot)
					{
						// The getter and setter run the same steps in the same order, each passing
						// data by ref from a null start; keep the two sequences in step.
						LicenseUtilities.LicenseFileStore.Prepare(true);
						LicenseUtilities.LicenseFileStore.LicenseData data = null;
						LicenseUtilities.LicenseFileStore.Load(ref data, null, true);
						// GetType() gives this object's runtime type, which is also the type the
						// setter saves under.
						LicenseUtilities.LicenseFileStore.LoadForType(ref data, GetType(), null);
						LicenseUtilities.LicenseFileStore.Read(ref data, null, true);
						// If the store produced nothing, a fresh LicenseData stands in and its
						// default CustomValue is used.
						if (data == null)
						{
							data = new LicenseUtilities.LicenseFileStore.LicenseData();
						}
						return data.CustomValue.Replace("\u0001\0\0", "\0\u0001\0");
					}
				}
				catch {}

				// Reached only when the store calls or Replace throw, so a failure and an empty
				// value look the same to callers.
				return "";
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				// Existing data is loaded first so that it can be saved back with only CustomValue
				// changed.
				try
				{
					lock (LicenseUtilities.LicenseFileStore.syncRoot)
					{
						LicenseUtilities.LicenseFileStore.Prepare(true);
						LicenseUtilities.LicenseFileStore.LicenseData data = null;
						LicenseUtilities.LicenseFileStore.Load(ref data, null, true);
						LicenseUtilities.LicenseFileStore.LoadForType(ref data, GetType(), null);
						LicenseUtilities.LicenseFileStore.Read(ref data, null, true);
						if (data == null)
						{
							data = new LicenseUtilities.LicenseFileStore.LicenseData();
						}
						// A null value makes Replace throw; the catch below swallows it and
						// nothing is saved.
						data.CustomValue = value.Replace("\0\u0001\0", "\u0001\0\0");
						// Saves under the same runtime type used by LoadForType, so the getter
						// reads back what is written here.
						LicenseUtilities.LicenseFileStore.Save(ref data, GetType(), true, null);
					}
				}
				catch {}
			}
		}

		public bool HardwareLock_Enabled 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return hardware_lock; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				hardware_lock = value; 
			}
		}

		public string HardwareID 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return hid; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				hid = value; 
			}
		}

		/// <summary>
		/// The key/value list given to callers; assigning replaces the whole list reference.
		/// </summary>
		public SortedList LicenseInformation 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return key_n_value; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				key_n_value = value; 
			}
		}
		public bool HardwareLock_Mainboard 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return mainboard; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				mainboard = value; 
			}
		}

		public bool HardwareLock_HDD 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return hdd; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				hdd = value; 
			}
		}

		public bool HardwareLock_CPU 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return cpu; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				cpu = value; 
			}
		}

		public bool HardwareLock_MAC 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return mac; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				mac = value; 
			}
		}

		public bool HardwareLock_OS 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return os; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				os = value; 
			}
		}

		public bool HardwareLock_BIOS 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return bios; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				bios = value; 
			}
		}

		/// <summary>
		/// Plain flag over locks; nothing in this class acts on it.
		/// </summary>
		public bool TrialRestricted 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return locks; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				locks = value; 
			}
		}

		/// <summary>
		/// Tolerance value stored alongside the hardware lock settings; this class stores it and
		/// does not use it.
		/// </summary>
		public int HardwareToleranceLevel 
		{ 
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{ 
				return tolerancelevel; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set 
			{ 
				tolerancelevel = value; 
			}
		}
	}
}
