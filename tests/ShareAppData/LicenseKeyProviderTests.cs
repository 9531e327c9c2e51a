using System;
using System.ComponentModel;
using IntelliLock.Licensing;
using Licensing;
using Xunit;

namespace Tests.ShareAppData
{
    [Collection("Licence state")]
    public class LicenseKeyProviderTests
    {
        [LicenseProvider(typeof(LicenseKeyProvider))]
        private class Gated
        {
        }

        public LicenseKeyProviderTests()
        {
            LicenceState.Reset();
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertRefused(typeof(Gated));
        }

        [Fact]
        public void MalformedSavedKeyIsRefused()
        {
            // Text that is no Base64, and a blob whose 4-byte signature doesn't verify.
            foreach (string key in new[] { "no licence", Convert.ToBase64String(new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5 }) })
            {
                Assert.Null(new LicenseKeyProvider().GetLicense(new SavedKeyContext(key), typeof(Gated), null, false));
                Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
            }
        }

        [Fact]
        public void HardwareIdFollowsItsParts()
        {
            string id = LicenseKeyProvider.BuildLicenseSignature(true, true, true, true, true, true, false);
            Assert.Equal(id, LicenseKeyProvider.BuildLicenseSignature(true, true, true, true, true, true, false));
            Assert.NotEqual(id, LicenseKeyProvider.BuildLicenseSignature(true, true, true, true, true, false, false));

            // A stored key that isn't this machine's id is dropped and leaves the id as it was.
            LicenseKeyProvider.StoredKey = new string('0', 29);
            Assert.Equal(id, LicenseKeyProvider.BuildLicenseSignature(true, true, true, true, true, true, true));
            Assert.Null(LicenseKeyProvider.StoredKey);

            // Against a malformed id only the parts that are locked (here the MAC) fail.
            bool[] match = new bool[6];
            LicenseKeyProvider.HardwareFlags flags = new LicenseKeyProvider.HardwareFlags { Component3 = true, Value = "no id" };
            LicenseKeyProvider.CompareHardwareID(0, flags, ref match[0], ref match[1], ref match[2], ref match[3], ref match[4], ref match[5]);
            Assert.Equal(new[] { true, true, false, true, true, true }, match);
        }
    }
}
