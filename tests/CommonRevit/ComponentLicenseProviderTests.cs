using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using IntelliLock.Licensing;
using LicenseValidation;
using Xunit;

namespace Tests.CommonRevit
{
    [Collection("Licence state")]
    public class ComponentLicenseProviderTests
    {
        [LicenseProvider(typeof(ComponentLicenseProvider))]
        private class Gated
        {
        }

        public ComponentLicenseProviderTests()
        {
            LicenceState.Reset();
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertValidatorRefused(typeof(ComponentLicenseProvider));
        }

        [Fact]
        public void MalformedKeyIsRefused()
        {
            // Not Base64, and a blob whose signature length is negative.
            foreach (string key in new[] { "not a key", Convert.ToBase64String(new byte[] { 255, 255, 255, 255, 1, 2 }) })
            {
                Assert.Null(new ComponentLicenseProvider().GetLicense(new SavedKeyContext(key), typeof(Gated), null, true));
                Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
            }
            Assert.False(ComponentLicenseProvider.KeyCache.ValidateLicense(null));
            Assert.False(new ComponentLicenseProvider.KeyCache().VerifyLicenseBlob(new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5 }));
        }
    }

    /// <summary>
    /// The evaluation checkers are private to the provider: each tick is run once by reflection,
    /// with the notice and the process end switched off.
    /// </summary>
    [Collection("Licence state")]
    public class ExpiryCheckerTests : IDisposable
    {
        public void Dispose()
        {
            File.Delete(ComponentLicenseProvider.StatePath(GetType()));
        }

        private static ComponentLicenseProvider.KeyCache Options()
        {
            ComponentLicenseProvider.KeyCache options = new ComponentLicenseProvider.KeyCache();
            options.IsEncrypted = options.IsLocalOnly = options.IsCompressed = options.IsHashVerified = false;
            return options;
        }

        private LicenseStatus Tick(string checker, string method, ComponentLicenseProvider.KeyCache options, ComponentLicenseProvider.LicenseState state)
        {
            LicenceState.MarkValid();
            Type type = typeof(ComponentLicenseProvider).GetNestedType(checker, BindingFlags.NonPublic);
            object instance = Activator.CreateInstance(type, options, state, GetType(), null, null);
            type.GetField("Counter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, Activator.CreateInstance(typeof(ComponentLicenseProvider).GetNestedType("ExpiryCounter", BindingFlags.NonPublic)));
            type.GetField("CheckTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, new Timer(_ => { }));
            type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { null });
            return EvaluationMonitor.CurrentLicense.LicenseStatus;
        }

        [Fact]
        public void UsageDaysExpireAfterTheLimit()
        {
            // The limit (CacheMinutes) is 31 days; the days since StartDate are added up.
            ComponentLicenseProvider.LicenseState state = new ComponentLicenseProvider.LicenseState { StartDate = DateTime.Today.AddDays(-10), Seats = 0 };
            Assert.Equal(LicenseStatus.Licensed, Tick("UsageDayChecker", "CheckUsageDays", Options(), state));
            Assert.Equal(10, state.Seats);
            Assert.Equal(DateTime.Today, state.StartDate);

            state = new ComponentLicenseProvider.LicenseState { StartDate = DateTime.Today.AddDays(-40), Seats = 0 };
            Assert.Equal(LicenseStatus.EvaluationExpired, Tick("UsageDayChecker", "CheckUsageDays", Options(), state));
        }

        [Fact]
        public void GlobalTimeExpiresAtTheLimit()
        {
            // Each tick counts one; the limit (RenewDays) is 60.
            Assert.Equal(LicenseStatus.Licensed, Tick("GlobalTimeChecker", "CheckGlobalTime", Options(), new ComponentLicenseProvider.LicenseState { MinorVersion = 58 }));
            Assert.Equal(LicenseStatus.EvaluationExpired, Tick("GlobalTimeChecker", "CheckGlobalTime", Options(), new ComponentLicenseProvider.LicenseState { MinorVersion = 59 }));
        }

        [Fact]
        public void DateExpiresAndAClockSetBackDoesNotHelp()
        {
            ComponentLicenseProvider.KeyCache options = Options();
            options.NextCheck = DateTime.Now.AddDays(5);
            Assert.Equal(LicenseStatus.Licensed, Tick("DateExpiryChecker", "CheckExpiry", options, new ComponentLicenseProvider.LicenseState { IssuedDate = DateTime.Now.AddDays(-1) }));
            // A later time was seen before the limit: the clock now reads earlier, still expired.
            Assert.Equal(LicenseStatus.EvaluationExpired, Tick("DateExpiryChecker", "CheckExpiry", options, new ComponentLicenseProvider.LicenseState { IssuedDate = DateTime.Now.AddDays(10) }));
        }
    }
}
