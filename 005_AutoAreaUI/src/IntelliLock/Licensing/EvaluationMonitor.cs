/*
 * Holds the process-wide license state and tells subscribers when a license check or a
 * floating-server wait has ended. CurrentLicense and both LoadLicense overloads run
 * EmbeddedLicenseProvider.Validate while holding EmbeddedLicenseProvider.SyncRoot, then call
 * CheckFinished. CheckFinished raises LicenseCheckFinished, or, if nobody has subscribed yet,
 * starts a two-second polling timer that raises it once a handler appears. ServerTimeout uses the
 * same pattern with its own timer for FlaotingLicenseServerTimeout. StoreLicenseAsResource saves
 * license bytes through the license context and to files whose paths EmbeddedLicenseProvider
 * derives.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using Licensing;

namespace IntelliLock.Licensing {
	/// <summary>
	/// All state is static; the instance constructor only runs the bootstrap initializer.
	/// </summary>
	internal class EvaluationMonitor {
		/// <summary>
		/// Raised by CheckFinished or CheckAsyncStatus, always while SyncRoot is held.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished;

		/// <summary>
		/// Raised at most once per process, in CheckFinished before the attribute scan and outside
		/// the lock.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHID;

		/// <summary>
		/// Raised by ServerTimeout or by the timer it arms; the handler runs while SyncRoot is
		/// held.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public static event EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout;

		/// <summary>
		/// Raised synchronously with the connection ID; no lock is taken and no timer replays it if
		/// nobody is subscribed.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public static event EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ServerTimeout(string connectionID)
		{
			if (EvaluationMonitor.FlaotingLicenseServerConnectionTimeout != null)
			{
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeout(connectionID);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ServerTimeout()
		{
			object obj = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				// Enter with a ref flag so the finally block releases the lock only if it was
				// actually taken.
				Monitor.Enter(obj, ref flag);
				// With a subscriber the event fires at once; without one a timer retries every
				// 2000 ms (first tick at 2 s), so a timeout raised before the host subscribes is
				// not lost.
				if (EvaluationMonitor.FlaotingLicenseServerTimeout != null)
				{
					if (EvaluationMonitor.TimeOutTimer != null)
					{
						// Change(-1, -1) disables the timer before the reference is dropped.
						EvaluationMonitor.TimeOutTimer.Change(-1, -1);
						EvaluationMonitor.TimeOutTimer = null;
					}
					EvaluationMonitor.FlaotingLicenseServerTimeout();
				}
				else if (EvaluationMonitor.TimeOutTimer == null)
				{
					EvaluationMonitor.TimeOutTimer = new Timer(new TimerCallback(EvaluationMonitor.CheckTimeoutStatus), null, 2000, 2000);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Timer callback for TimeOutTimer; obj is the null state given at creation and is not
		/// used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckTimeoutStatus(object obj)
		{
			object obj2 = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj2, ref flag);
				// Checking TimeOutTimer too means a tick that was already queued when the timer
				// was stopped finds it null and does nothing, so one armed timer raises the event
				// once.
				if (EvaluationMonitor.FlaotingLicenseServerTimeout != null && EvaluationMonitor.TimeOutTimer != null)
				{
					EvaluationMonitor.TimeOutTimer.Change(-1, -1);
					EvaluationMonitor.TimeOutTimer = null;
					EvaluationMonitor.FlaotingLicenseServerTimeout();
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj2);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckFinished()
		{
			// Returns at once unless CryptoFactory.IsFlagSet(396) is true.
			if (!CryptoFactory.IsFlagSet(396))
			{
				return;
			}
			// callbackdone limits the HID event and the reflection pass to the first call; the
			// LicenseCheckFinished part below runs on every call.
			if (!EvaluationMonitor.callbackdone)
			{
				EvaluationMonitor.callbackdone = true;
				if (EvaluationMonitor.LicenseCheckFinishedHID != null)
				{
					EvaluationMonitor.LicenseCheckFinishedHID();
				}
				string text = AppResources.CryptoFactory.GetString(16634);
				string feature = AppResources.CryptoFactory.GetString(16714);
				// Scans every type in the assembly of the resolved type; a type qualifies when one
				// of its own attributes has the full type name in text and a Feature equal to
				// feature, and each public method of that type carrying such an attribute is then
				// invoked.
				try
				{
					Type[] types = Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554527)).Assembly.GetTypes();
					for (int j = 0; j < types.Length; j++)
					{
						object[] customAttributes = types[j].GetCustomAttributes(false);
						bool marked = false;
						for (int i = 0; i < customAttributes.Length; i++)
						{
							if (customAttributes[i].GetType().FullName == text && ((ObfuscationAttribute)customAttributes[i]).Feature == feature)
							{
								marked = true;
								break;
							}
						}
						if (marked)
						{
							MethodInfo[] methods = types[j].GetMethods();
							for (int n = 0; n < methods.Length; n++)
							{
								object[] customAttributes2 = methods[n].GetCustomAttributes(false);
								for (int k = 0; k < customAttributes2.Length; k++)
								{
									if (customAttributes2[k].GetType().FullName == text && ((ObfuscationAttribute)customAttributes2[k]).Feature == feature)
									{
										// A null target with no arguments works only for static
										// parameterless methods; any exception, from reflection or
										// from the invoked method, ends the whole scan in the
										// empty catch.
										methods[n].Invoke(null, new object[0]);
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
			// Same subscribe-or-poll pattern as ServerTimeout, using AsyncTimer and
			// CheckAsyncStatus.
			object obj = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				if (EvaluationMonitor.LicenseCheckFinished != null)
				{
					if (EvaluationMonitor.AsyncTimer != null)
					{
						EvaluationMonitor.AsyncTimer.Change(-1, -1);
						EvaluationMonitor.AsyncTimer = null;
					}
					EvaluationMonitor.LicenseCheckFinished();
				}
				else if (EvaluationMonitor.AsyncTimer == null)
				{
					EvaluationMonitor.AsyncTimer = new Timer(new TimerCallback(EvaluationMonitor.CheckAsyncStatus), null, 2000, 2000);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		/// <summary>
		/// Timer callback for AsyncTimer; once a handler exists it disables itself and raises
		/// LicenseCheckFinished.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckAsyncStatus(object obj)
		{
			object obj2 = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj2, ref flag);
				if (EvaluationMonitor.LicenseCheckFinished != null && EvaluationMonitor.AsyncTimer != null)
				{
					EvaluationMonitor.AsyncTimer.Change(-1, -1);
					EvaluationMonitor.AsyncTimer = null;
					EvaluationMonitor.LicenseCheckFinished();
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj2);
				}
			}
		}

		public static License CurrentLicense {

			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				object obj = EmbeddedLicenseProvider.SyncRoot;
				bool flag = false;
				License result;
				try
				{
					Monitor.Enter(obj, ref flag);
					// Validation runs only while neither licensechecked nor asyncacces is set;
					// this class assigns them only in the static constructor.
					if (!EvaluationMonitor.licensechecked && !EvaluationMonitor.asyncacces)
					{
						new EmbeddedLicenseProvider().Validate(LicenseManager.CurrentContext, Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554561)), null, true, false, false, false, string.Empty, string.Empty, null, false, false, false);
						// CheckFinished takes SyncRoot again; Monitor is re-entrant, so the nested
						// Enter on this thread succeeds.
						EvaluationMonitor.CheckFinished();
					}
					// The static constructor sets this field to a new License, and nothing in this
					// class reassigns it.
					result = EvaluationMonitor.license;
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(obj);
					}
				}
				return result;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(string path)
		{
			// Passing path on makes the three-argument overload also write the path file.
			EvaluationMonitor.StoreLicenseAsResource(EmbeddedLicenseProvider.ReadAllBytes(path), path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(byte[] lic)
		{
			// A null path skips the path file.
			EvaluationMonitor.StoreLicenseAsResource(lic, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(byte[] lic, string licPath)
		{
			// When flag 400 is set, nothing is stored.
			if (CryptoFactory.IsFlagSet(400))
			{
				return;
			}
			string assemblyKeyName;
			try
			{
				// Saves the bytes, Base64-encoded, as the context's saved key for the resolved
				// type; failures here are ignored so file storage still runs.
				LicenseContext currentContext = LicenseManager.CurrentContext;
				if (currentContext != null)
				{
					currentContext.SetSavedLicenseKey(Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554519)), Convert.ToBase64String(lic));
				}
			}
			catch
			{
			}
			assemblyKeyName = EmbeddedLicenseProvider.GetAssemblyKeyName(AppResources.CryptoFactory.GetString(7434));
			try
			{
				// Primary store: raw bytes to the resource key path, then, if a source path is
				// known, a two-line file holding that path and the Base64 of the
				// CryptoFactory-encrypted bytes.
				string resourceKeyName = EmbeddedLicenseProvider.GetResourceKeyPath(assemblyKeyName);
				EmbeddedLicenseProvider.WriteAllBytes(resourceKeyName, lic);
				if (licPath != null)
				{
					string path = EmbeddedLicenseProvider.GetLicensePathFile(assemblyKeyName);
					File.WriteAllLines(path, new string[]{licPath, Convert.ToBase64String(AppResources.CryptoFactory.Encrypt(lic))});
				}
			}
			catch (Exception)
			{
				try
				{
					// If either primary write throws, the raw bytes go to the fallback path
					// instead, even when the first write succeeded; a failure here is swallowed
					// too.
					string fileKeyName = EmbeddedLicenseProvider.GetFallbackKeyPath(assemblyKeyName);
					EmbeddedLicenseProvider.WriteAllBytes(fileKeyName, lic);
				}
				catch
				{
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetCurrentLicenseAsByteArray()
		{
			// Returns what EmbeddedLicenseProvider holds without triggering validation.
			return EmbeddedLicenseProvider.CurrentLicenseBytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicense(string path)
		{
			object obj = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				// Unlike CurrentLicense, the fifth argument is true and the file path is passed,
				// and validation runs on every call regardless of licensechecked.
				new EmbeddedLicenseProvider().Validate(LicenseManager.CurrentContext, Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554565)), null, true, true, false, false, string.Empty, path, null, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicense(byte[] lic)
		{
			object obj = EmbeddedLicenseProvider.SyncRoot;
			bool flag = false;
			try
			{
				Monitor.Enter(obj, ref flag);
				// Same as the path overload, but the bytes go in the tenth argument and the path
				// is empty.
				new EmbeddedLicenseProvider().Validate(LicenseManager.CurrentContext, Type.GetTypeFromHandle(Metadata.TypeHandleResolver.Resolve(33554565)), null, true, true, false, false, string.Empty, string.Empty, lic, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(obj);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EvaluationMonitor()
		{
			ComponentInitializer.Bootstrap.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static EvaluationMonitor()
		{
			// Runs the bootstrap before any field is set, then puts the flags and both timers in
			// their idle state.
			ComponentInitializer.Bootstrap.Initialize();
			EvaluationMonitor.license = new License();
			EvaluationMonitor.licensechecked = false;
			EvaluationMonitor.asyncacces = false;
			EvaluationMonitor.AsyncTimer = null;
			EvaluationMonitor.TimeOutTimer = null;
			EvaluationMonitor.callbackdone = false;
		}

		private static License license;

		internal static bool licensechecked;

		internal static bool asyncacces;

		/// <summary>
		/// Non-null only while CheckFinished waits for a LicenseCheckFinished subscriber; read and
		/// written under SyncRoot.
		/// </summary>
		internal static Timer AsyncTimer;

		/// <summary>
		/// Non-null only while ServerTimeout waits for a FlaotingLicenseServerTimeout subscriber;
		/// read and written under SyncRoot.
		/// </summary>
		internal static Timer TimeOutTimer;

		/// <summary>
		/// Set by CheckFinished and never cleared in this class.
		/// </summary>
		internal static bool callbackdone;

		internal delegate void LicenseCheckFinishedEventHandler();

		public delegate void FlaotingLicenseServerTimeoutEventHandler();

		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);
	}
}
