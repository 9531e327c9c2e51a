using System.Collections.Generic;
using System.Threading;

namespace lanviTec
{
    /// <summary>
    /// Key names of the licence settings mapped to their place, built on first use.
    /// </summary>
    internal static class SettingKeys
    {
        internal static Dictionary<string, int> KeyIndex;
    }

    /// <summary>
    /// A timer the provider starts for a licence check, and stops when that check is done.
    /// </summary>
    internal class LicenseTimer
    {
        internal Timer Timer;

        internal void ReleaseTimer()
        {
            if (Timer != null)
            {
                Timer.Dispose();
                Timer = null;
            }
        }
    }

    internal class ProcessStepZero : LicenseTimer { }

    internal class AssemblyLicenseWatcher : LicenseTimer { }

    internal class ProcessStepTwo : LicenseTimer { }

    internal class DailyUsageTimer : LicenseTimer { }
}
