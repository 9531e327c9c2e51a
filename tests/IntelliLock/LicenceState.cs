using System;
using System.ComponentModel;
using System.Reflection;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests
{
    /// <summary>
    /// The runtime's current licence is process-wide. Every test class that reads or sets it
    /// joins this collection: its tests run one at a time and never beside another collection,
    /// and each begins from the reset in its constructor.
    /// </summary>
    [CollectionDefinition("Licence state", DisableParallelization = true)]
    public class LicenceStateCollection
    {
    }

    /// <summary>
    /// The licence state as the tests set it (the reset and the hook of the licensing contract),
    /// and the refusal every provider owes without a licence.
    /// </summary>
    internal static class LicenceState
    {
        /// <summary>
        /// No valid licence, so every check looks for its own and refuses without one.
        /// </summary>
        internal static void Reset()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense();
        }

        internal static void MarkValid()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        internal static void AssertRefused(Type gated)
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(gated));
            Assert.Equal(LicenseStatus.LicenseFileNotFound, EvaluationMonitor.CurrentLicense.LicenseStatus);
        }

        /// <summary>
        /// The provider's nested LicenseValidator validates the type its lookup names, and refuses.
        /// </summary>
        internal static void AssertValidatorRefused(Type provider)
        {
            Type validator = provider.GetNestedType("LicenseValidator", BindingFlags.NonPublic);
            MethodInfo validate = validator.GetMethod("ValidateLicense", BindingFlags.Instance | BindingFlags.NonPublic);
            Exception thrown = Assert.Throws<TargetInvocationException>(() => validate.Invoke(Activator.CreateInstance(validator, true), null));
            Assert.IsType<LicenseException>(thrown.InnerException);
            Assert.Equal(LicenseStatus.LicenseFileNotFound, EvaluationMonitor.CurrentLicense.LicenseStatus);
        }
    }

    /// <summary>
    /// A licence context that holds one saved key, whatever the type.
    /// </summary>
    internal class SavedKeyContext : LicenseContext
    {
        private readonly string key;

        internal SavedKeyContext(string key)
        {
            this.key = key;
        }

        public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly)
        {
            return key;
        }
    }
}
