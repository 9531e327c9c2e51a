using IntelliLock.Licensing;

namespace AutoAreaCommands
{
    /// <summary>
    /// The commands' licence check: the licensing runtime's current licence, valid only once a check has stored it.
    /// </summary>
    internal static class Protect
    {
        internal static bool IsCanExecute()
        {
            return EvaluationMonitor.licensechecked && EvaluationMonitor.CurrentLicense.LicenseStatus == LicenseStatus.Licensed;
        }
    }
}
