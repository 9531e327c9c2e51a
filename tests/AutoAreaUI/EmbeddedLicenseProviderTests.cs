using System;
using System.ComponentModel;
using System.Reflection;
using IntelliLock.Licensing;
using Licensing;
using Xunit;

namespace Tests.AutoAreaUI
{
    [Collection("Licence state")]
    public class EmbeddedLicenseProviderTests
    {
        [LicenseProvider(typeof(EmbeddedLicenseProvider))]
        private class Gated
        {
        }

        public EmbeddedLicenseProviderTests()
        {
            LicenceState.Reset();
            EmbeddedLicenseProvider.HardwareValues = null;
            EmbeddedLicenseProvider.licenseKey = null;
        }

        private static object CallPrivate(Type type, string name, object[] args)
        {
            return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void CheckRefusesWithoutLicence()
        {
            LicenceState.AssertRefused(typeof(Gated));
        }

        [Fact]
        public void MalformedLicenceIsRefused()
        {
            // A negative signature length, then a length past the end of the data.
            foreach (byte[] data in new[] { new byte[] { 255, 255, 255, 255, 1, 2 }, new byte[] { 100, 0, 0, 0, 1, 2 } })
            {
                Assert.Null(new EmbeddedLicenseProvider().Validate(null, typeof(Gated), null, true, true, false, false, "", "", data, false, false, false));
                Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
            }
        }

        [Fact]
        public void KeyBlocksAreReadByTheirLengthByte()
        {
            object[] args = { 1, new byte[] { 9, 2, 7, 8, 3 } };
            Assert.Equal(new byte[] { 7, 8 }, (byte[])CallPrivate(typeof(EmbeddedLicenseProvider.LicenseVerifier), "ReadLengthPrefixed", args));
            Assert.Equal(4, args[0]);

            // The block at offset 4 claims three bytes that the data doesn't hold.
            Assert.Throws<TargetInvocationException>(() => CallPrivate(typeof(EmbeddedLicenseProvider.LicenseVerifier), "ReadLengthPrefixed", args));
        }

        [Fact]
        public void HardwareIdFollowsOnlyTheIncludedPartsAndALongStoredKey()
        {
            EmbeddedLicenseProvider.HardwareValues = new[] { "mac", "board", "bios", "disk", "cpu", "uuid" };
            string all = EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, true);
            string noDisk = EmbeddedLicenseProvider.ComposeKeyFragments(true, true, false, true, true, true, true);

            EmbeddedLicenseProvider.HardwareValues[3] = "other disk";
            Assert.Equal(noDisk, EmbeddedLicenseProvider.ComposeKeyFragments(true, true, false, true, true, true, true));
            Assert.NotEqual(all, EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, true));

            // A stored key counts from 29 characters on, and only where the caller asks for it.
            string id = EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, true);
            EmbeddedLicenseProvider.licenseKey = new string('K', 28);
            Assert.Equal(id, EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, true));
            EmbeddedLicenseProvider.licenseKey = new string('K', 29);
            Assert.Equal(id, EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, false));
            Assert.NotEqual(id, EmbeddedLicenseProvider.ComposeKeyFragments(true, true, true, true, true, true, true));
        }

        [Fact]
        public void ClockCheckPassesTicksASecondApartAndTakesTheStamp()
        {
            EmbeddedLicenseProvider.lastCheckTime = DateTime.Now.AddHours(-1);
            CallPrivate(typeof(EmbeddedLicenseProvider), "CheckClockTampering", new object[] { null, null });
            Assert.True(DateTime.Now - EmbeddedLicenseProvider.lastCheckTime < TimeSpan.FromMinutes(1));
        }
    }
}
