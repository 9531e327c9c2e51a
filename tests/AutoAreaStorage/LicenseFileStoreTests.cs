using System.ComponentModel;
using System.IO;
using IntelliLock.Licensing;
using LicenseUtilities;
using Xunit;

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
    }
}
