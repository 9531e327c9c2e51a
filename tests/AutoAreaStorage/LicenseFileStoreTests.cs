using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using IntelliLock.Licensing;
using LicenseUtilities;
using Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaStorage
{
    [Collection("Licence state")]
    public class LicenseFileStoreTests
    {
        [LicenseProvider(typeof(LicenseFileStore))]
        private class Gated
        {
        }

        public LicenseFileStoreTests()
        {
            LicenceState.Reset();
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertRefused(typeof(Gated));

            LicenceState.MarkValid();
            LicenseManager.Validate(typeof(Gated));
        }

        [Fact]
        public void LicenceFileIsFoundWhereItIsStoredAndRefusedUnsigned()
        {
            // Where StoreLicenseAsResource writes it: the name from the (hidden) string table.
            string path = LicenseFileStore.GetPrimaryLicensePath(LicenseFileStore.GetLicenseFileName(null));
            LicenseFileStore.WriteLicenseFile(path, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5, 6 });
            try
            {
                Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(Gated)));
                Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
                Assert.Equal(LicenseLocation.HDD, EvaluationMonitor.CurrentLicense.LicenseLocation);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TermsApplyHardwareLockAndExpiry()
        {
            LicenseFileStore.Refresh(false);
            string own = LicenseFileStore.ComputeHardwareID(true, true, true, true, true, true);
            string lockedTo = "HardwareLock_Enabled|True|HardwareLock_HDD|True|HardwareLock_CPU|True|HardwareID|";
            string expired = "|ExpirationDate_Enabled|True|ExpirationDate|2000-01-01";

            // Locked to this machine, so only the past date refuses it.
            Assert.Equal(LicenseStatus.FullVersionExpired, ResourceLicenseProvider.ReadTerms(new RuntimeLicense(), Terms(lockedTo + own + expired), LicenseFileStore.MatchesHardware));
            Assert.Equal(LicenseStatus.HardwareNotMatched, ResourceLicenseProvider.ReadTerms(new RuntimeLicense(), Terms(lockedTo + "0-0-0-0-0-0" + expired), LicenseFileStore.MatchesHardware));
            Assert.Equal(LicenseStatus.InvalidSignature, ResourceLicenseProvider.ReadTerms(new RuntimeLicense(), Terms("ExpirationDate|tomorrow"), LicenseFileStore.MatchesHardware));
        }

        private static byte[] Terms(string e)
        {
            byte[] text = Encoding.Unicode.GetBytes(e);
            byte[] data = new byte[4 + text.Length];
            Array.Copy(text, 0, data, 4, text.Length);
            return data;
        }
    }
}
