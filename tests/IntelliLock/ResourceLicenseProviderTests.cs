using System;
using System.ComponentModel;
using System.Security.Cryptography;
using IntelliLock.Licensing;
using Licensing;
using Xunit;

namespace Tests.IntelliLock
{
    [Collection("Licence state")]
    public class ResourceLicenseProviderTests
    {
        [LicenseProvider(typeof(ResourceLicenseProvider))]
        private class Gated
        {
        }

        public ResourceLicenseProviderTests()
        {
LicenceState.Reset();
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertRefused(typeof(Gated));
        }

        [Fact]
        public void TestSetupMarksLicenceValid()
        {
            LicenceState.MarkValid();
            LicenseManager.Validate(typeof(Gated));
        }

        [Fact]
        public void RuntimeFirstReadAndLoadLicenseRefuse()
        {
            // No provider has checked yet: the first read runs the runtime's own check.
            EvaluationMonitor.licensechecked = false;
            Assert.Equal(LicenseStatus.LicenseFileNotFound, EvaluationMonitor.CurrentLicense.LicenseStatus);

            byte[] unsigned = { 4, 0, 0, 0, 1, 2, 3, 4, 5 };
            EvaluationMonitor.LoadLicense(Convert.ToBase64String(unsigned));
            Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
            LicenceState.Reset();
            EvaluationMonitor.LoadLicense(unsigned);
            Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
        }

        [Fact]
        public void MalformedLicenceIsRefused()
        {
            Assert.False(ResourceLicenseProvider.LicenseValidator.ValidateLicense(null));
            byte[] negativeLength = { 255, 255, 255, 255, 1, 2 };
            Assert.Null(new ResourceLicenseProvider().Validate(null, typeof(Gated), null, true, true, false, false, "", "", negativeLength, false, false, false));
            Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
        }
    }

    public class HardwareIdTests
    {
        [Fact]
        public void IdMatchesThisMachinePartByPart()
        {
            bool board, disk, cpu, bios, mac, os;
            HardwareID.ValidateHardwareID(HardwareID.GetHardwareID(true, true, true, true, true, true), out board, out disk, out cpu, out bios, out mac, out os);
            Assert.Equal(new[] { true, true, true, true, true, true }, new[] { board, disk, cpu, bios, mac, os });

            // An id of the disk alone matches on the disk only.
            HardwareID.ValidateHardwareID(HardwareID.GetHardwareID(false, false, false, true, false, false), out board, out disk, out cpu, out bios, out mac, out os);
            Assert.Equal(new[] { false, true, false, false, false, false }, new[] { board, disk, cpu, bios, mac, os });
        }
    }

    public class LicenseKeyTableTests
    {
        [Fact]
        public void SignatureCheckAcceptsOnlyTheSignedData()
        {
            // A throwaway test key: the product's own public key is a hidden resource.
            RSACryptoServiceProvider signer = new RSACryptoServiceProvider(1024);
            byte[] data = { 1, 2, 3, 4, 5 };
            byte[] signature = signer.SignData(data, MD5.Create());
            ResourceLicenseProvider.LicenseKeyTable table = new ResourceLicenseProvider.LicenseKeyTable(1024);
            table.ImportParameters(signer.ExportParameters(false));

            Assert.True(table.VerifySignature(data, signature));
            data[0] = 9;
            Assert.False(table.VerifySignature(data, signature));
        }
    }
}
