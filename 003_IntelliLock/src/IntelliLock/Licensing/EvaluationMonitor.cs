using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Licensing;
using RuntimeSetup;
using Utilities;

namespace IntelliLock.Licensing
{
	/// <summary>
	/// This holds the process-wide license state and its notifications. All access to timers and
	/// events goes through ResourceLicenseProvider.SyncRoot.
	/// </summary>
	internal class EvaluationMonitor
	{
		internal delegate void LicenseCheckFinishedEventHandler();

		public delegate void FlaotingLicenseServerTimeoutEventHandler();

		public delegate void FlaotingLicenseServerConnectionTimeoutEventHandler(string connectionID);

		[MethodImpl(MethodImplOptions.NoInlining)]
		static EvaluationMonitor()
		{
			LicenseBootstrap.Initialize();
			EvaluationMonitor.license = new License();
			EvaluationMonitor.licensechecked = false;
			EvaluationMonitor.asyncacces = false;
			EvaluationMonitor.AsyncTimer = null;
			EvaluationMonitor.TimeOutTimer = null;
			EvaluationMonitor.callbackdone = false;
		}

		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinished
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// This is a lock-free subscribe: it combines and compare-exchanges, retrying until
				// no other thread has changed the list in between.
				EvaluationMonitor.LicenseCheckFinishedEventHandler current = EvaluationMonitor.aa;
				EvaluationMonitor.LicenseCheckFinishedEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.LicenseCheckFinishedEventHandler combined = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.aa, combined, previous);
				}
				while (current != previous);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler current = EvaluationMonitor.aa;
				EvaluationMonitor.LicenseCheckFinishedEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.LicenseCheckFinishedEventHandler remaining = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.aa, remaining, previous);
				}
				while (current != previous);
			}
		}

		internal static event EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler current = EvaluationMonitor.ab;
				EvaluationMonitor.LicenseCheckFinishedEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.LicenseCheckFinishedEventHandler combined = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.ab, combined, previous);
				}
				while (current != previous);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				EvaluationMonitor.LicenseCheckFinishedEventHandler current = EvaluationMonitor.ab;
				EvaluationMonitor.LicenseCheckFinishedEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.LicenseCheckFinishedEventHandler remaining = (EvaluationMonitor.LicenseCheckFinishedEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.LicenseCheckFinishedEventHandler>(ref EvaluationMonitor.ab, remaining, previous);
				}
				while (current != previous);
			}
		}

		public static event EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler FlaotingLicenseServerTimeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler current = EvaluationMonitor.ac;
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler combined = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.ac, combined, previous);
				}
				while (current != previous);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler current = EvaluationMonitor.ac;
				EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler remaining = (EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler>(ref EvaluationMonitor.ac, remaining, previous);
				}
				while (current != previous);
			}
		}

		public static event EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler FlaotingLicenseServerConnectionTimeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler current = EvaluationMonitor.ad;
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler combined = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.ad, combined, previous);
				}
				while (current != previous);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler current = EvaluationMonitor.ad;
				EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler previous;
				do
				{
					previous = current;
					EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler remaining = (EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler>(ref EvaluationMonitor.ad, remaining, previous);
				}
				while (current != previous);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ServerTimeout(string connectionID)
		{
			// This is raised without the lock and without a retry timer. A timeout reported while
			// no listener is attached is not delivered later.
			if (EvaluationMonitor.ad != null)
			{
				EvaluationMonitor.ad(connectionID);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ServerTimeout()
		{
			// This mirrors the finished notification. The handler runs under the shared lock, and
			// the retry timer covers a listener that subscribes after the timeout occurred.
			lock (ResourceLicenseProvider.SyncRoot)
			{
				if (EvaluationMonitor.ac != null)
				{
					if (EvaluationMonitor.TimeOutTimer != null)
					{
						// Change(-1, -1) disables the timer before the reference is dropped, so no
						// further callbacks are queued.
						EvaluationMonitor.TimeOutTimer.Change(-1, -1);
						EvaluationMonitor.TimeOutTimer = null;
					}
					EvaluationMonitor.ac();
				}
				else if (EvaluationMonitor.TimeOutTimer == null)
				{
					// Due time and period are both 2000 ms. The timer keeps firing until a
					// listener exists, and it is then stopped in CheckTimeoutStatus.
					EvaluationMonitor.TimeOutTimer = new Timer(new TimerCallback(EvaluationMonitor.CheckTimeoutStatus), null, 2000, 2000);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckTimeoutStatus(object state)
		{
			lock (ResourceLicenseProvider.SyncRoot)
			{
				// Both conditions are re-checked under the lock. This keeps a pending timer tick
				// from raising the event a second time once ServerTimeout has already handled it.
				if (EvaluationMonitor.ac != null && EvaluationMonitor.TimeOutTimer != null)
				{
					EvaluationMonitor.TimeOutTimer.Change(-1, -1);
					EvaluationMonitor.TimeOutTimer = null;
					EvaluationMonitor.ac();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckFinished()
		{
			// If this flag check fails, nothing is notified: no listener is called and no timer is
			// started.
			if (!LicenseCrypto.CheckFlag(108))
			{
				return;
			}
			// callbackdone makes the listener call and the attribute scan happen only once per
			// process. Later calls skip to the finished notification below.
			if (!EvaluationMonitor.callbackdone)
			{
				EvaluationMonitor.callbackdone = true;
				if (EvaluationMonitor.ab != null)
				{
					EvaluationMonitor.ab();
				}
				string attributeTypeName = LicenseCrypto.GetString(11020);
				string feature = LicenseCrypto.GetString(11100);
				try
				{
					// Every type in the resolved type's assembly is scanned. A type qualifies only
					// if it carries an attribute whose full type name and Feature both match the
					// two strings read above.
					Type[] types = Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554465)).Assembly.GetTypes();
					for (int i = 0; i < types.Length; i++)
					{
						object[] typeAttributes = types[i].GetCustomAttributes(false);
						bool marked = false;
						for (int j = 0; j < typeAttributes.Length; j++)
						{
							// Both the attribute type name and its Feature must match. A name
							// match alone is not enough.
							if (typeAttributes[j].GetType().FullName == attributeTypeName && ((ObfuscationAttribute)typeAttributes[j]).Feature == feature)
							{
								marked = true;
								break;
							}
						}
						if (marked)
						{
							MethodInfo[] methods = types[i].GetMethods();
							for (int k = 0; k < methods.Length; k++)
							{
								MethodInfo method = methods[k];
								object[] methodAttributes = method.GetCustomAttributes(false);
								for (int m = 0; m < methodAttributes.Length; m++)
								{
									if (methodAttributes[m].GetType().FullName == attributeTypeName && ((ObfuscationAttribute)methodAttributes[m]).Feature == feature)
									{
										// Each matching method is invoked with a null target and
										// no arguments, so it must be static and parameterless.
										// Any exception ends the whole scan, and the empty catch
										// swallows it.
										method.Invoke(null, new object[0]);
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
			// The finished event is raised under the shared lock. If no listener is attached yet,
			// a 2000 ms repeating timer keeps retrying, so a listener that subscribes late is
			// still notified once.
			lock (ResourceLicenseProvider.SyncRoot)
			{
				if (EvaluationMonitor.aa != null)
				{
					if (EvaluationMonitor.AsyncTimer != null)
					{
						EvaluationMonitor.AsyncTimer.Change(-1, -1);
						EvaluationMonitor.AsyncTimer = null;
					}
					EvaluationMonitor.aa();
				}
				else if (EvaluationMonitor.AsyncTimer == null)
				{
					EvaluationMonitor.AsyncTimer = new Timer(new TimerCallback(EvaluationMonitor.CheckAsyncStatus), null, 2000, 2000);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CheckAsyncStatus(object state)
		{
			lock (ResourceLicenseProvider.SyncRoot)
			{
				// Both conditions are re-checked under the lock for the same reason as in
				// CheckTimeoutStatus.
				if (EvaluationMonitor.aa != null && EvaluationMonitor.AsyncTimer != null)
				{
					EvaluationMonitor.AsyncTimer.Change(-1, -1);
					EvaluationMonitor.AsyncTimer = null;
					EvaluationMonitor.aa();
				}
			}
		}

		public static License CurrentLicense
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				lock (ResourceLicenseProvider.SyncRoot)
				{
					// Validation runs only on the first access, and only when asyncacces is false.
					// Later reads return the cached license object.
					if (!EvaluationMonitor.licensechecked && !EvaluationMonitor.asyncacces)
					{
						// Validation and CheckFinished both run while the shared lock is held.
						// Listeners called from CheckFinished therefore run on this thread, inside
						// that lock.
						new ResourceLicenseProvider().Validate(System.ComponentModel.LicenseManager.CurrentContext, Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554499)), null, true, false, false, false, "", "", null, false, false, false);
						EvaluationMonitor.CheckFinished();
					}
					return EvaluationMonitor.license;
				}
			}
			// Every provider's check stores its result here; later checks read it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				lock (ResourceLicenseProvider.SyncRoot)
				{
					EvaluationMonitor.license = value;
					EvaluationMonitor.licensechecked = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(string license)
		{
			// The text is converted to bytes and also passed on, so the info file can be written.
			EvaluationMonitor.StoreLicenseAsResource(ResourceLicenseProvider.ToLicenseBytes(license), license);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(byte[] licenseData)
		{
			EvaluationMonitor.StoreLicenseAsResource(licenseData, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StoreLicenseAsResource(byte[] licenseData, string license)
		{
			// If this flag check fails, nothing is stored.
			if (!LicenseCrypto.CheckFlag(112))
			{
				return;
			}
			try
			{
				// First the Base64 form is saved in the current license context. A failure here is
				// ignored, and the file write below is still attempted.
				System.ComponentModel.LicenseContext licenseContext = System.ComponentModel.LicenseManager.CurrentContext;
				if (licenseContext != null)
				{
					licenseContext.SetSavedLicenseKey(Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554457)), Convert.ToBase64String(licenseData));
				}
			}
			catch
			{
			}
			string licenseName = ResourceLicenseProvider.ResolveLicenseName(LicenseCrypto.GetString(1744));
			try
			{
				string licensePath = ResourceLicenseProvider.GetApplicationLicensePath(licenseName);
				ResourceLicenseProvider.WriteLicenseFile(licensePath, licenseData);
				// The info file is written only when the text form is known. Its first line is the
				// license text and its second line is the Base64 hash of the bytes.
				if (license != null)
				{
					string infoPath = ResourceLicenseProvider.GetLicenseInfoPath(licenseName);
					string[] lines = new string[2];
					lines[0] = license;
					lines[1] = Convert.ToBase64String(LicenseCrypto.ComputeHash(licenseData));
					File.WriteAllLines(infoPath, lines);
				}
			}
			catch (Exception)
			{
				try
				{
					string fallbackPath = ResourceLicenseProvider.GetFallbackLicensePath(licenseName);
					ResourceLicenseProvider.WriteLicenseFile(fallbackPath, licenseData);
				}
				catch
				{
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetCurrentLicenseAsByteArray()
		{
			return ResourceLicenseProvider.CurrentLicenseBytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicense(string license)
		{
			// Loading validates the given text and then reruns the finish logic. Because
			// callbackdone is already true after the first check, only the finished event is
			// raised again.
			lock (ResourceLicenseProvider.SyncRoot)
			{
				new ResourceLicenseProvider().Validate(System.ComponentModel.LicenseManager.CurrentContext, Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554503)), null, true, true, false, false, "", license, null, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicense(byte[] licenseData)
		{
			// This is the same as the string overload, except the license is passed as raw bytes.
			lock (ResourceLicenseProvider.SyncRoot)
			{
				new ResourceLicenseProvider().Validate(System.ComponentModel.LicenseManager.CurrentContext, Type.GetTypeFromHandle(ResourceLookup.ResourceLookup.ResolveTypeHandle(33554503)), null, true, true, false, false, "", "", licenseData, false, false, false);
				EvaluationMonitor.CheckFinished();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EvaluationMonitor()
		{
			LicenseBootstrap.Initialize();
		}

		private static License license;

		internal static bool licensechecked;

		internal static bool asyncacces;

		internal static Timer AsyncTimer;

		internal static Timer TimeOutTimer;

		private static EvaluationMonitor.LicenseCheckFinishedEventHandler aa;

		private static EvaluationMonitor.LicenseCheckFinishedEventHandler ab;

		private static EvaluationMonitor.FlaotingLicenseServerTimeoutEventHandler ac;

		private static EvaluationMonitor.FlaotingLicenseServerConnectionTimeoutEventHandler ad;

		internal static bool callbackdone;
	}
}
