using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using IntelliLock.Licensing;
using LicenseGuard;
using Xunit;
using Policy = LicenseGuard.EvaluationLicenseProvider.LicenseStatusCode;
using State = LicenseGuard.EvaluationLicenseProvider.LicenseState;

namespace Tests.LicenseGuard
{
    [Collection("Licence state")]
    public class EvaluationLicenseProviderTests : IDisposable
    {
        public EvaluationLicenseProviderTests()
        {
            LicenceState.Reset();
        }

        public void Dispose()
        {
            // The checkers save the evaluation state of the type they watch, here this class.
            File.Delete(EvaluationLicenseProvider.GetFallbackLicensePath(EvaluationLicenseProvider.GetLicenseName("." + GetType().FullName)));
        }

        private static LicenseStatus Status
        {
            get { return EvaluationMonitor.CurrentLicense.LicenseStatus; }
        }

        /// <summary>
        /// One tick of the named expiry checker, with a fresh launch counter.
        /// </summary>
        private static void Tick(string checker, Policy policy, State state)
        {
            Type type = typeof(EvaluationLicenseProvider).GetNestedType(checker, BindingFlags.NonPublic);
            object instance = Activator.CreateInstance(type, policy, state, typeof(EvaluationLicenseProviderTests), null, null);
            type.GetField("Counter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, new EvaluationLicenseProvider.LaunchCounter());
            type.GetField("CheckTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, new Timer(_ => { }));
            type.GetMethod("CheckExpiration", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { null });
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertValidatorRefused(typeof(EvaluationLicenseProvider));
        }

        [Fact]
        public void MalformedLicenceIsRefused()
        {
            Policy policy = new Policy();
            Assert.False(policy.ParseLicenseData(new byte[] { 1, 2 }));
            Assert.False(policy.ParseLicenseData(new byte[] { 255, 255, 255, 255, 1, 2 }));
            Assert.Null(new EvaluationLicenseProvider().CheckLicense(null, typeof(object), null, true, true, false, false, "", "", new byte[] { 8, 0, 0, 0, 1 }, false, false, false));
            Assert.Equal(LicenseStatus.InvalidSignature, Status);
        }

        [Fact]
        public void DayCountAddsWholeDaysAndExpiresPastTheLimit()
        {
            State state = new State { DaysUsed = 5, LastCheckDate = DateTime.Now.AddDays(-3) };
            Tick("DayCountExpirationChecker", new Policy { ExpirationDays = 8 }, state);
            Assert.Equal(8, state.DaysUsed);
            Assert.Equal(DateTime.Today, state.LastCheckDate);
            Assert.Equal(8, EvaluationMonitor.CurrentLicense.ExpirationDays_Current);
            Assert.Equal(LicenseStatus.NotChecked, Status);

            Tick("DayCountExpirationChecker", new Policy { ExpirationDays = 7, IsFullVersion = true }, state);
            Assert.Equal(LicenseStatus.FullVersionExpired, Status);
        }

        [Fact]
        public void GlobalTimeExpiresOnTheLimit()
        {
            State state = new State { GlobalTimeUsed = 58 };
            Tick("GlobalTimeExpirationChecker", new Policy { GlobalTimeLimit = 60 }, state);
            Assert.Equal(LicenseStatus.NotChecked, Status);
            Tick("GlobalTimeExpirationChecker", new Policy { GlobalTimeLimit = 60 }, state);
            Assert.Equal(60, EvaluationMonitor.CurrentLicense.GlobalTime_Current);
            Assert.Equal(LicenseStatus.EvaluationExpired, Status);
        }

        [Fact]
        public void DateExpiresFromTheLatestDateSeen()
        {
            State state = new State();
            Tick("DateExpirationChecker", new Policy { ExpirationDate = DateTime.Now.AddDays(1) }, state);
            Assert.Equal(LicenseStatus.NotChecked, Status);
            Assert.True(state.LastRunDate > DateTime.Now.AddMinutes(-1));

            // A clock set back does not bring the last run date back.
            state.LastRunDate = DateTime.Now.AddDays(2);
            Tick("DateExpirationChecker", new Policy { ExpirationDate = DateTime.Now.AddDays(1) }, state);
            Assert.Equal(LicenseStatus.EvaluationExpired, Status);
        }
    }
}
