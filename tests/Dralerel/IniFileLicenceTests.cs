using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Dralerel;
using IniConfig;
using IntelliLock.Licensing;
using lanviTec;
using Xunit;
using LicenseStatus = IntelliLock.Licensing.LicenseStatus;

namespace Tests.Dralerel
{
    // IniFile is gated by DecryptingLicenseProvider; the runtime's current licence is process-wide.
    [Collection("Licence state")]
    public class IniFileLicenceTests
    {
        public IniFileLicenceTests()
        {
            LicenceState.Reset();
        }

        [Fact]
        public void IniFileIsRefusedWithoutAValidLicence()
        {
            LicenceState.AssertRefused(typeof(IniFile));

            Assert.Null(new DecryptingLicenseProvider().GetLicense(new SavedKeyContext(Convert.ToBase64String(new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5, 6 })), typeof(IniFile), null, true));
            Assert.Equal(LicenseStatus.InvalidSignature, EvaluationMonitor.CurrentLicense.LicenseStatus);
        }

        [Fact]
        public void DialogSavesTheManagerPathThatTheNetworkCheckReadsAndTheManagerRefuses()
        {
            LicenceState.MarkValid();
            string manager = Path.Combine(Protection.GetLicensePath(), "NLManager.dll");
            File.WriteAllText(Protection.netIniPath, "INI\n");
            try
            {
                using (NetLicenceDlg dialog = new NetLicenceDlg())
                {
                    ((TextBox)typeof(NetLicenceDlg).GetField("tbNetPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = manager;
                    typeof(NetLicenceDlg).GetMethod("btOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                Assert.Equal(new[] { "INI", "PATH=" + manager }, File.ReadAllLines(Protection.netIniPath));
                Assert.Equal(manager, IniFile.ReadIniValue(Protection.netIniPath, "INI", "PATH"));

                Assert.Empty(AutoCADLoaderTests.Dialogs(() => Assert.False(new Protection("Sample").CheckNetLicense())));
                Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "NLManager");
                Assert.Empty(AutoCADLoaderTests.Dialogs(() => Assert.False(Protection.CheckStateForCurrentPasport("Sample"))));
            }
            finally
            {
                File.Delete(Protection.netIniPath);
            }
        }
    }
}
