/*
 * Supplies a System.ComponentModel LicenseProvider whose GetLicense runs the license check in
 * CheckLicense, either on the calling thread or on a BackgroundWorker, and blocks re-entry with
 * the static isLicensing flag. All mutable state is static and shared by every instance; the
 * static constructor sets it, and the worker and priming paths take SyncRoot around their check.
 * EvaluationMonitor.CheckFinished follows each check: directly after a synchronous check and
 * priming, and from the completion handler after a background run. PrimeLicenseCache runs one
 * check outside the component model, and two formatters build messages from the current
 * LicenseManager context. The class also declares Win32 imports for windows, processes, files and
 * network adapters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IntelliLock.Licensing;

namespace LicenseGuard
{
    [DesignTimeVisible(false)]
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// GetLicense compares this value with the result of GetCheckSeed, and the outcome decides
        /// whether the check runs synchronously or on a background worker.
        /// </summary>
        private const int CheckSeed = 1718264361;

        private const double TwoPowMinus31 = 4.656612873077393e-10;

        private const double TwoPowMinus32 = 2.3283064365386963e-10;

        private const uint ScrambleKeyA = 842502087u;

        private const uint ScrambleKeyB = 3579807591u;

        private const uint ScrambleKeyC = 273326509u;

        private const uint Bit30Mask = 1073741824u;

        private const uint SignBitMask = 2147483648u;

        private const uint FlagValid = 1u;

        private const uint FlagInvalid = 2u;

        private const uint PhaseInit = 1u;

        private const uint PhaseLoad = 2u;

        private const uint PhaseVerify = 3u;

        private const uint PhaseFinish = 4u;

        private uint readCount;

        private uint writeCount;

        private uint handleValue;

        private uint bytesRead;

        private uint bytesWritten;

        /// <summary>
        /// Win32 entry points; parameters keep the native order, so p0 of EnableWindow is the
        /// window handle and p1 the enable flag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr p0, bool p1);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr p0, [Out] StringBuilder p1, [In][MarshalAs(UnmanagedType.U4)] int p2);

        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool TerminateProcess(IntPtr p0, int p1);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// These file imports pass handles as uint, so a handle from the uint-returning CreateFile
        /// below can flow straight into GetFileSize, ReadFile, WriteFile and CloseHandle; ReadFile
        /// and WriteFile report the transferred byte count through the ref argument.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint p0, IntPtr p1);

        [DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string p0, uint p1, uint p2, IntPtr p3, uint p4, uint p5, IntPtr p6);

        /// <summary>
        /// Binds the same CreateFile export a second time under another name, this time returning
        /// the handle as IntPtr.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFileHandle(string p0, uint p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint p0, byte[] p1, uint p2, ref uint p3, IntPtr p4);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint p0);

        /// <summary>
        /// The buffer size goes by reference because the native call reads it as the buffer length
        /// and writes back the size it needs.
        /// </summary>
        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr p0, ref long p1);

        /// <summary>
        /// Monitor taken by the background worker, its completion handler and PrimeLicenseCache, so
        /// those paths cannot run their steps at the same time.
        /// </summary>
        internal static object SyncRoot;

        internal static object ListLock;

        private static SortedList licenseCache;

        private static SortedList typeCache;

        /// <summary>
        /// Set while GetLicense is running; a nested call sees it and returns a plain
        /// EvaluationLicense instead of checking again.
        /// </summary>
        private static bool isLicensing;

        /// <summary>
        /// Guards PrimeLicenseCache so its check runs at most once per AppDomain.
        /// </summary>
        private static bool isInitialized;

        internal static byte[] EmptyBuffer;

        internal static byte[] KeyMaterial;

        internal static byte[] InitVector;

        internal static string KeyPrefix;

        internal static string LicenseFile;

        private static System.Timers.Timer checkTimer;

        private static DateTime lastCheckTime;

        private static byte[] cachedBlob;

        private static bool isCachedValid;

        private static string userName;

        private static string companyName;

        private static string licenseKey;

        private static string licenseOwner;

        private static bool isTrialActive;

        private static bool isRegistered;

        private static object stateLock;

        private static bool isValidated;

        internal static bool IsLicensed;

        /// <summary>
        /// Starts at -1, so any code reading it before a check has run sees a value outside the
        /// non-negative range.
        /// </summary>
        internal static int LicenseLevel;

        /// <summary>
        /// Null until a check assigns a status; readers must allow for null.
        /// </summary>
        internal static LicenseStatusCode CurrentStatus;

        private static string pendingMessage;

        internal static string LastGeneratedKey;

        internal static string ProductCode;

        private static string buyUrl;

        private static bool isPurchased;

        private static string registrationUrl;

        private static bool isOnline;

        private static string serverAddress;

        private static bool isSerialValid;

        private static string serialNumber;

        private static bool isUpgradeAvailable;

        private static Hashtable featureTable;

        private static string featureKey;

        private static bool isFeatureEnabled;

        private static string featureName;

        private static bool isRestricted;

        private static string restrictionReason;

        private static bool isCounterActive;

        private static Hashtable counterTable;

        private static string counterKey;

        private static bool isCounterSet;

        private static string lastError;

        private static bool hasError;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static EvaluationLicenseProvider()
        {
            SyncRoot = new object();
            ListLock = new object();
            licenseCache = new SortedList();
            typeCache = new SortedList();
            isLicensing = false;
            isInitialized = false;
            EmptyBuffer = new byte[0];
            // Placeholder key material; the real values are supplied at build time.
            KeyMaterial = new byte[32];
            InitVector = new byte[16];
            KeyPrefix = "";
            LicenseFile = "";
            cachedBlob = new byte[0];
            isCachedValid = false;
            userName = string.Empty;
            companyName = string.Empty;
            licenseKey = string.Empty;
            licenseOwner = string.Empty;
            isTrialActive = false;
            isRegistered = false;
            stateLock = new object();
            isValidated = false;
            IsLicensed = false;
            LicenseLevel = -1;
            CurrentStatus = null;
            pendingMessage = null;
            LastGeneratedKey = "";
            ProductCode = "";
            buyUrl = "";
            isPurchased = false;
            registrationUrl = "";
            isOnline = false;
            serverAddress = "";
            isSerialValid = false;
            serialNumber = "";
            isUpgradeAvailable = false;
            featureTable = new Hashtable();
            featureKey = "";
            isFeatureEnabled = false;
            featureName = "";
            isRestricted = false;
            restrictionReason = "";
            isCounterActive = false;
            counterTable = new Hashtable();
            counterKey = "";
            isCounterSet = false;
            lastError = "";
            hasError = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCheckSeed()
        {
            return CheckSeed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLicenseCheckWork(object e, DoWorkEventArgs r)
        {
            object[] array = (object[])r.Argument;
            LicenseContext context = array[0] as LicenseContext;
            Type type = array[1] as Type;
            object instance = array[2];
            // Unboxes directly, so anything other than a boxed bool in slot 3 throws
            // InvalidCastException on the worker thread.
            bool allowExceptions = (bool)array[3];
            bool asyncacces = false;
            object obj = null;
            try
            {
                // The ref flag becomes true only once the lock is actually held, so the finally
                // block releases SyncRoot only if Enter succeeded.
                Monitor.Enter(obj = SyncRoot, ref asyncacces);
                // The returned license becomes the worker's Result, which RunWorkerCompleted can
                // read.
                r.Result = CheckLicense(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
            finally
            {
                if (asyncacces)
                {
                    Monitor.Exit(obj);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLicenseCheckCompleted(object e, RunWorkerCompletedEventArgs r)
        {
            bool asyncacces = false;
            object obj = null;
            try
            {
                Monitor.Enter(obj = SyncRoot, ref asyncacces);
                EvaluationMonitor.CheckFinished();
            }
            finally
            {
                if (asyncacces)
                {
                    Monitor.Exit(obj);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override global::System.ComponentModel.License GetLicense(LicenseContext e, Type r, object s, bool t)
        {
            EvaluationMonitor.asyncacces = true;
            // Re-entry guard: a call made while another check is under way gets an
            // EvaluationLicense with an empty key instead of a second check.
            if (isLicensing)
            {
                return new EvaluationLicense(this, "");
            }
            isLicensing = true;
            bool flag = true;
            // In design mode the background branch is off, so a check in the designer always runs
            // on the calling thread.
            if (e != null && e.UsageMode == LicenseUsageMode.Designtime)
            {
                flag = false;
            }
            // The background branch needs both a seed mismatch and a non-design context; otherwise
            // control falls through to the synchronous check.
            if (GetCheckSeed() != CheckSeed && flag)
            {
                global::System.ComponentModel.BackgroundWorker backgroundWorker = new global::System.ComponentModel.BackgroundWorker();
                backgroundWorker.DoWork += OnLicenseCheckWork;
                backgroundWorker.RunWorkerCompleted += OnLicenseCheckCompleted;
                // The array order (context, type, instance, flag) must match the unpacking in
                // OnLicenseCheckWork.
                backgroundWorker.RunWorkerAsync(new object[4] { e, r, s, t });
                // The caller gets a placeholder license at once; the real result goes only to the
                // worker's Result.
                return new EvaluationLicense(this, "");
            }
            global::System.ComponentModel.License result = CheckLicense(e, r, s, t, false, false, false, "", "", null, false, false, false);
            // Cleared only after the synchronous check so later calls can check again;
            // CheckFinished then signals completion to EvaluationMonitor.
            isLicensing = false;
            EvaluationMonitor.CheckFinished();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrimeLicenseCache()
        {
            if (!isInitialized)
            {
                // Set before the lock is taken, so a second caller returns at once even while the
                // first one is still checking.
                isInitialized = true;
                bool lockTaken = false;
                object obj = null;
                try
                {
                    Monitor.Enter(obj = SyncRoot, ref lockTaken);
                    // The type under check is resolved from a metadata token in this module, and
                    // the boxed true goes in the instance slot.
                    new EvaluationLicenseProvider().CheckLicense(null, typeof(EvaluationLicenseProvider).Module.ResolveType(33554445), true, true, false, false, false, "", "", null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatLicenseError(string coll)
        {
            string text = DescribeLicenseContext(LicenseManager.CurrentContext);
            return string.Format("RuntimeLRQP232VKP3JFOP3ZHJ3LTTS4L7Q34T55J7D7A23VGL42I6466OOTC57S2ZOT5KJV632R52WTP3H3SWYDRLPURHHCJIIXIXIIKOQBXYLKIF5J36RVER3MIK63M7K3O36USUDI3EMX77GP4A5EYT4NCXPDA6XKBXRMTSRM4U64BH6JZ2KG2KEH53WN4NP4HBYQ6KXAC5LH2OTWOGXR2LM7IBJSUS6MFXPLN7Z7SJUZ54QFR3AF47KJH7NNLLZHHQDPMSX7Z7XPAR5FW3FUGXCMGMKK7Y7OMAGVEV4362Y5M5P4W76TZECL4U{0}", text, typeof(EvaluationLicenseProvider).Assembly.GetName().Name + " (" + coll);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatLicenseWarning(string coll)
        {
            string text = DescribeLicenseContext(LicenseManager.CurrentContext);
            return string.Format("EnterpriseLQOZ2IIEUE5X44CBLQIABPH2MCIMXSAAZF3HZLCWFCEORYHU2ARBYAWF3XBFHZ7JA4Y2GFGYVEP77TO4PEDDONV3MTPWDR2NCU45SQ2Y3CRN4GUOKE6ON4LUVUC4F7U7XGOBQEXZ2KL26UBINCJBDUEKCQ6ZF3M3N3Y36EAF7ATVKDXH4TFHMZMZLRFQ4GPXYCGCWI6ASHZBAZ2ULCTP37VNX3FZBUDXAQH6KPNVM7U5WROV56KVG2UBP6P7E24PLBF4DG7PHBPL4IJM6TMYZVW4IIM754KJDMK3EGKL57{0}", text, typeof(EvaluationLicenseProvider).Assembly.GetName().Name + " (" + coll);
        }
    }
}
