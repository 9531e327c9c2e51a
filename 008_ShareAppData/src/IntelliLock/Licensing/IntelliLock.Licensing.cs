/*
 * Holds one license's restriction settings and counters (expiry date and days, executions,
 * runtime, global time, instances, hardware components, tolerance), along with license-server
 * settings, floating-license settings and several status values. Almost every property is a plain
 * wrapper over one field, and the class never compares a limit with its current value.
 * LicenseStatus is one of two exceptions: a failed floating-license call can override the stored
 * status. Custom_Value is the other: it is stored in no field and is loaded, and when set also
 * written, through LicenseKeyProvider under its CustomDataLock on every access, with one decrypted
 * token swapped for another in each direction.
 */
using System;
using System.Collections;
using Licensing;

namespace IntelliLock.Licensing;

internal class License
{
	/// <summary>
	/// Expiry date, read and written through ExpirationDate; its on/off switch is date_lock,
	/// exposed as ExpirationDate_Enabled.
	/// </summary>
	private DateTime expiration_date;

	private bool date_lock;

	private bool days_lock;

	/// <summary>
	/// The day limit, exposed as ExpirationDays; days_time_current below holds the running count,
	/// exposed as ExpirationDays_Current.
	/// </summary>
	private int days_time;

	private int days_time_current;

	private int uses;

	/// <summary>
	/// Exposed as HardwareToleranceLevel; the setter stores any int, with no range enforced.
	/// </summary>
	private int tolerancelevel;

	/// <summary>
	/// The running count of executions, paired with the limit in uses and with the switch in
	/// uses_lock.
	/// </summary>
	private int uses_current;

	private bool uses_lock;

	private bool runtime_lock;

	/// <summary>
	/// Runtime has only a switch and a limit; unlike days, executions and global time, it has no
	/// current counter.
	/// </summary>
	private int runtime_time;

	private bool globaltime_lock;

	private int globaltime_time;

	/// <summary>
	/// The running global-time count, exposed as GlobalTime_Current next to the globaltime_time
	/// limit.
	/// </summary>
	private int globaltime_current;

	private int instances;

	private bool instances_lock;

	/// <summary>
	/// The custom lock keeps only this switch as a field; its value is read from LicenseKeyProvider
	/// each time Custom_Value is accessed.
	/// </summary>
	private bool custom_lock;

	private bool hardware_lock;

	private string hid;

	/// <summary>
	/// Exposed as LicenseInformation by reference, so a caller that changes the returned list
	/// changes this license's list too.
	/// </summary>
	private SortedList key_n_value;

	/// <summary>
	/// The stored status. The LicenseStatus getter returns it unless a failed floating-license call
	/// overrides it.
	/// </summary>
	private LicenseStatus status;

	/// <summary>
	/// Exposed as LicenseStatus_ExternalAssembly and independent of the LicenseStatus getter.
	/// </summary>
	private LicenseStatus statusa;

	/// <summary>
	/// Exposed as LicenseStatus_HDD and, like statusa, never consulted by the LicenseStatus getter.
	/// </summary>
	private LicenseStatus statuse;

	private LicenseLocation location;

	/// <summary>
	/// Exposed as RequireLicenseServerValidation; the server address itself is kept in
	/// licenseserver.
	/// </summary>
	private bool uselicenseserver;

	private string licenseserver;

	/// <summary>
	/// Backs both FloatingLicense and FloatingLicense_Enabled, so setting either one changes both.
	/// </summary>
	private bool floatinglicense;

	private string floatinglicenseurl;

	/// <summary>
	/// The six component flags, mainboard through bios, are each exposed as HardwareLock_X and are
	/// stored separately from the overall hardware_lock switch.
	/// </summary>
	private bool mainboard;

	private bool hdd;

	private bool cpu;

	private bool mac;

	private bool os;

	private bool bios;

	/// <summary>
	/// Exposed as TrialRestricted.
	/// </summary>
	private bool locks;

	/// <summary>
	/// Public field with no property wrapper; when true, the LicenseStatus getter checks
	/// CustomFloatingLicenseCallStatus before it returns the stored status.
	/// </summary>
	internal bool CustomFloatingLicenseCall;

	internal LicenseStatus CustomFloatingLicenseCallStatus;

	/// <summary>
	/// Alias of FloatingLicense: the getter and setter pass straight through to it.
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
			// The override applies only when the flag is set and the call status is one of the
			// four failure values below. For example, with the flag true and
			// FloatingLicenseUserExceeded, that value is returned whatever status holds; with the
			// flag true and any other call status, or with the flag false, status is returned.
			if (CustomFloatingLicenseCall)
			{
				if (CustomFloatingLicenseCallStatus == LicenseStatus.ServerValidationFailed || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseUserExceeded || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerTimeout || CustomFloatingLicenseCallStatus == LicenseStatus.FloatingLicenseServerError)
				{
					return CustomFloatingLicenseCallStatus;
				}
			}
			return status;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		set
		{
			// Writes only the stored status and leaves the override fields unchanged, so a later
			// read can still return the floating-call failure instead of this value.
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
			try
			{
				// The getter and setter run the same load sequence under CustomDataLock, so a read
				// cannot interleave with a write from another thread that also takes this lock.
				lock (LicenseKeyProvider.CustomDataLock)
				{
					// Called before any read, and in the same order in the setter.
					LicenseKeyProvider.CreateLicenseKey(true);
					LicenseKeyProvider.CustomData data = null;
					// data starts null and passes by ref through three readers in turn; whatever
					// the last of them leaves behind is used.
					LicenseKeyProvider.ReadCustomData(ref data, null, true);
					LicenseKeyProvider.ReadTypeCustomData(ref data, GetType(), null);
					LicenseKeyProvider.ReadStoredCustomData(ref data, null, true);
					// If no reader produced a record, a fresh CustomData is used so the Replace
					// below has an object to work on.
					if (data == null)
					{
						data = new LicenseKeyProvider.CustomData();
					}
					// The stored form holds the token from DecryptString(12716); on read it
					// becomes DecryptString(7728). The setter applies the reverse swap, so a round
					// trip gives back the text that was set.
					return data.Value.Replace(CryptoUtilities.DecryptString(12716), CryptoUtilities.DecryptString(7728));
				}
			}
			catch
			{
			}
			// Reached only when a step inside the try threw. A failure in loading, decrypting or
			// replacing therefore surfaces as an empty string, not as an exception.
			return "";
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		set
		{
			try
			{
				lock (LicenseKeyProvider.CustomDataLock)
				{
					// The existing record is loaded first, so the write below keeps whatever other
					// contents the readers placed in data and replaces only its Value.
					LicenseKeyProvider.CreateLicenseKey(true);
					LicenseKeyProvider.CustomData data = null;
					LicenseKeyProvider.ReadCustomData(ref data, null, true);
					LicenseKeyProvider.ReadTypeCustomData(ref data, GetType(), null);
					LicenseKeyProvider.ReadStoredCustomData(ref data, null, true);
					if (data == null)
					{
						data = new LicenseKeyProvider.CustomData();
					}
					// Reverse of the getter's swap. A null value throws here, the exception is
					// swallowed, and nothing is written.
					data.Value = value.Replace(CryptoUtilities.DecryptString(7728), CryptoUtilities.DecryptString(12716));
					// Any exception from loading, substituting or writing is swallowed by the
					// empty catch, so the setter gives no sign of whether the value was saved.
					LicenseKeyProvider.WriteCustomData(ref data, GetType(), true, null);
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Overall hardware-lock switch; it is stored apart from the six HardwareLock_ component flags,
	/// and this class never combines them.
	/// </summary>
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

	/// <summary>
	/// The stored hardware ID string. This class does not compare it with the current machine; the
	/// static HardwareID helpers handle that.
	/// </summary>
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
	/// Returns and accepts the list by reference, with no copy in either direction.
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
	/// Backed by the locks field, whose name does not match the property name.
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
	/// No clamping: negative and very large values are kept as given.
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
