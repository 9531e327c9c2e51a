/*
 * Holds the application's shared license state and raises its license events. CurrentLicense and
 * both LoadLicense overloads run LicenseKeyProvider.GetLicense_ while holding
 * LicenseKeyProvider.SyncRoot, and then call CheckFinished. CheckFinished can invoke marked
 * methods by reflection, and it then raises LicenseCheckFinished. When a finished or timeout event
 * has no subscriber yet, a timer polls every 2000 ms, raises the event once a handler appears, and
 * then stops itself. StoreLicenseAsResource saves license bytes to the current license context and
 * to files under an application data folder.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Licensing;
using MetadataHandles;

namespace IntelliLock.Licensing
{
	internal class EvaluationMonitor
	{
		internal delegate void LicenseCheckFinishedEventHandler();
		/// <summary>
		/// Returned by CurrentLicense; this file only reads it.
		/// </summary>
		private static License license = new License();
		/// <summary>
		/// If either this or asyncacces is true, CurrentLicense returns the stored license without
		/// running a check.
		/// </summary>
		internal static bool licensechecked=false;
		internal static bool asyncacces=false;

		/// <summary>
		/// Non-null only while CheckAsyncStatus is polling for a LicenseCheckFinished subscriber.
		/// </summary>
		internal static System.Threading.Timer AsyncTimer;
		/// <summary>
		/// Non-null only while CheckTimeoutStatus is polling for a FlaotingLicenseServerTimeout
		/// subscriber.
		/// </summary>
		internal static System.Threading.Timer TimeOutTimer;
		public delegate void FlaotingLicenseServerTimeoutEventHandler();
		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinished;
		internal static event LicenseCheckFinishedEventHandler LicenseCheckFinishedHID;
		public static event FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout;
		public static event FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout;
		
		/// <summary>
		/// Raises the per-connection event at once, without the lock or a polling timer, so the
		/// notice is dropped if no handler is attached.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void ServerTimeout(string connectionID)
		{
			if (FlaotingLicenseServerConnectionTimeout != null)
			{
				FlaotingLicenseServerConnectionTimeout(connectionID);
			}
		}
		/// <summary>
		/// If a handler exists, stops any pending poll timer and raises the event. Otherwise it
		/// starts a timer that first fires after 2000 ms and then every 2000 ms. A repeat call
		/// while that timer runs does not start a second one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void ServerTimeout()
		{
			lock (LicenseKeyProvider.SyncRoot)
			{
				if (FlaotingLicenseServerTimeout != null)
				{
					if (TimeOutTimer != null)
					{
						TimeOutTimer.Change(Timeout.Infinite, Timeout.Infinite);
						TimeOutTimer = null;
					}
					FlaotingLicenseServerTimeout();
				}
				else
				{
					if (TimeOutTimer == null)
					{
						TimeOutTimer = new System.Threading.Timer(new TimerCallback(CheckTimeoutStatus), null, 2000, 2000);
					}
				}
			}
		}
		/// <summary>
		/// Does nothing until a handler exists, and then stops and clears the timer before raising
		/// the event. Both paths hold the same lock and test TimeOutTimer, so a callback already
		/// queued cannot raise the event a second time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void CheckTimeoutStatus(object sender)
		{
			lock (LicenseKeyProvider.SyncRoot)
			{
				if (FlaotingLicenseServerTimeout != null)
				{
					if (TimeOutTimer != null)
					{
						TimeOutTimer.Change(Timeout.Infinite, Timeout.Infinite);
						TimeOutTimer = null;
						FlaotingLicenseServerTimeout();
					}
				}
			}
		}
		/// <summary>
		/// Returns at once if GetFlag(108) is set. The first call past that check raises
		/// LicenseCheckFinishedHID. It then scans every type in the assembly of the resolved type
		/// and invokes each public method whose attribute, and whose type's attribute, match
		/// attributeName and feature. Invoke gets a null target and no arguments, so an instance
		/// method or one that takes parameters throws. Any exception ends the whole scan silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void CheckFinished()
		{
			if (TextResources.CryptoHelper.GetFlag(108))
			{
				return;
			}

			if (!callbackdone)
			{
				// Set before the scan, so later or re-entrant calls skip it; this file never
				// resets it.
				callbackdone = true;
				if (LicenseCheckFinishedHID != null)
				{
					LicenseCheckFinishedHID();
				}

				string attributeName = TextResources.CryptoHelper.GetString(12602);
				string feature = TextResources.CryptoHelper.GetString(12682);
				try
				{
					Type[] types = Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554463)).Assembly.GetTypes();
					for (int j = 0; j < types.Length; j++)
					{
						object[] attributes = types[j].GetCustomAttributes(false);
						bool flag = false;
						for (int k = 0; k < attributes.Length; k++)
						{
							if (attributes[k].GetType().FullName == attributeName)
							{
								if (((System.Reflection.ObfuscationAttribute)attributes[k]).Feature == feature)
								{
									flag = true;
									break;
								}
							}
						}
						if (flag)
						{
							System.Reflection.MethodInfo[] mi = types[j].GetMethods();
							for (int i = 0; i < mi.Length; i++)
							{
								attributes = mi[i].GetCustomAttributes(false);
								for (int l = 0; l < attributes.Length; l++)
								{
									if (attributes[l].GetType().FullName == attributeName)
									{
										if (((System.Reflection.ObfuscationAttribute)attributes[l]).Feature == feature)
										{
											mi[i].Invoke(null, new object[] { });
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}
			}

			// Uses the same handoff as ServerTimeout: it raises the event now, or it starts a 2000
			// ms poll that calls CheckAsyncStatus.
			lock (LicenseKeyProvider.SyncRoot)
			{
				if (LicenseCheckFinished != null)
				{
					if (AsyncTimer != null)
					{
						AsyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
						AsyncTimer = null;
					}
					LicenseCheckFinished();
				}
				else
				{
					if (AsyncTimer == null)
					{
						AsyncTimer = new System.Threading.Timer(new TimerCallback(CheckAsyncStatus), null, 2000, 2000);
					}
				}
			}
		}
internal static bool callbackdone = false;
		/// <summary>
		/// Timer callback for LicenseCheckFinished that mirrors CheckTimeoutStatus, including the
		/// null check that prevents a double raise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
internal static void CheckAsyncStatus(object sender)
		{
			lock (LicenseKeyProvider.SyncRoot)
			{
				if (LicenseCheckFinished != null)
				{
					if (AsyncTimer != null)
					{
						AsyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
						AsyncTimer = null;
						LicenseCheckFinished();
					}
				}
			}
		}
		public static License CurrentLicense
		{
			// Checks under the lock unless asyncacces or licensechecked is set. This getter does
			// not set licensechecked itself.
			[MethodImpl(MethodImplOptions.NoInlining)]
get
			{
				lock (LicenseKeyProvider.SyncRoot)
				{
					if (!licensechecked && asyncacces==false)
					{
						LicenseKeyProvider l=new LicenseKeyProvider();
						l.GetLicense_(System.ComponentModel.LicenseManager.CurrentContext,Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554497)),null,true,false,false,false,"","",null,false,false,false);
						CheckFinished();
					}

					return license;
				}
			}
		}
		/// <summary>
		/// Reads the file's bytes through GetLicenseDataBinary and passes the name along, so the
		/// text copy is also written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static void StoreLicenseAsResource(string licensefilename)
		{
			StoreLicenseAsResource(LicenseKeyProvider.GetLicenseDataBinary(licensefilename),licensefilename);
		}
		/// <summary>
		/// Passes a null file name, so only the binary file is written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static void StoreLicenseAsResource(byte[] licensedata)
		{
			StoreLicenseAsResource(licensedata,null);
		}
		/// <summary>
		/// Does nothing unless GetFlag(112) is set. It first stores the Base64 bytes as the saved
		/// key in the license context and ignores any failure. It then writes the bytes to the key
		/// path, and when a file name is given it writes two lines: the name, then the Base64 of
		/// TransformData's output. If either file write throws, the bytes go to the fallback path,
		/// and a failure there is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static void StoreLicenseAsResource(byte[] licensedata,string licensefilename)
		{
			if (!TextResources.CryptoHelper.GetFlag(112))
			{
				return;
			}

			try
			{
				System.ComponentModel.LicenseContext context=System.ComponentModel.LicenseManager.CurrentContext;
				if(context!=null)
				{
					context.SetSavedLicenseKey(Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554456)),Convert.ToBase64String(licensedata));
				}
			}
			catch{}

			string roamingpath=LicenseKeyProvider.GetApplicationdata_(TextResources.CryptoHelper.GetString(3710));

			string filepath;

			// save license to file in user application data folder
			try
			{
				filepath=LicenseKeyProvider.GetLicenseKeyPath(roamingpath);
				LicenseKeyProvider.WriteConfigurationFile(filepath,licensedata);
				if(licensefilename!=null)
				{
					filepath=LicenseKeyProvider.GetLicenseTextPath(roamingpath);
					System.IO.File.WriteAllLines(filepath,new string[]{licensefilename,Convert.ToBase64String(TextResources.CryptoHelper.TransformData(licensedata))});
				}
			}
			catch(Exception)
			{
				try
				{
					filepath=LicenseKeyProvider.GetFallbackLicensePath(roamingpath);
					LicenseKeyProvider.WriteConfigurationFile(filepath,licensedata);
				}
				catch{}
			}
		}
		/// <summary>
		/// Gets the license data as Binary array
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static byte[] GetCurrentLicenseAsByteArray()
		{
			return LicenseKeyProvider.BinaryData_;
		}
		/// <summary>
		/// Sets the current (evaluation) license to the provided license string
		/// </summary>
		/// <param name="licensestring">The license string to set</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
public static void LoadLicense(string licensestring)
		{
			// Always runs a check with the string as the license source, unlike CurrentLicense.
			// CheckFinished takes SyncRoot again, which Monitor allows on the same thread.
			lock (LicenseKeyProvider.SyncRoot)
			{
				new LicenseKeyProvider().GetLicense_(System.ComponentModel.LicenseManager.CurrentContext, Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554501)), null, true, true, false, false, "", licensestring, null, false, false, false);
				CheckFinished();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
public static void LoadLicense(byte[] licensedata)
		{
			// Same as the string overload, but passes the bytes after the two empty strings.
			lock (LicenseKeyProvider.SyncRoot)
			{
				new LicenseKeyProvider().GetLicense_(System.ComponentModel.LicenseManager.CurrentContext, Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554501)), null, true, true, false, false, "", "", licensedata, false, false, false);
				CheckFinished();
			}
		}
	}
}
