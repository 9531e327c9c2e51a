using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// Both members read EvaluationMonitor.CurrentLicense on every call. LicenseStatus dereferences
    /// it, so a null license throws NullReferenceException.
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
                return EvaluationMonitor.CurrentLicense.LicenseStatus;
            }
        }
    }
}
