using System.Management;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using ResourceLicenseProvider = Licensing.ResourceLicenseProvider;

namespace IntelliLock.Licensing
{
    class HardwareID
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHardwareID(bool enableMainBoardID, bool enableCpuID, bool enableBIOSID, bool enableHardDriveSerialNumber, bool enableMacAddress, bool enableSystemUUID)
        {
            // The fingerprint is built under this shared lock, so it never runs alongside other
            // work that holds the same lock object.
            lock (ResourceLicenseProvider.Qq38LJaG8f)
            {
                ResourceLicenseProvider.tSVjM3Qepq(false);
                // The callee takes the flags in a different order than this method's parameters:
                // BIOS and hard drive come before CPU. Keep this mapping when either signature
                // changes.
                return ResourceLicenseProvider.ia9j5D1Ig3(enableMainBoardID, enableBIOSID, enableHardDriveSerialNumber, enableCpuID, enableMacAddress, enableSystemUUID);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ValidateHardwareID(string hid, out bool ID_Mainboard, out bool ID_HardDisk, out bool ID_CPU, out bool ID_Bios, out bool ID_MAC, out bool ID_OS)
        {
            // Out parameters must be assigned on every path, so this early exit reports every
            // component as false.
            if (Utilities.LicenseCrypto.DgXJecUb7(100))
            {
                ID_Mainboard = false;
                ID_HardDisk = false;
                ID_CPU = false;
                ID_Bios = false;
                ID_MAC = false;
                ID_OS = false;
                return;
            }

            ResourceLicenseProvider.LicenseValidator validator = new ResourceLicenseProvider.LicenseValidator();
            validator.hvVsH03AP7 = true;
            validator.kdXsUQhiLR = true;
            validator.U9msQVYZ3l = true;
            validator.mTQshJKJjr = true;
            validator.L8Fs5MDx9U = true;
            validator.eyQsae1FAt = true;
            validator.VIusB5uAi9 = hid;

            bool ID_Mainboard1 = false;
            bool ID_CPU1 = false;
            bool ID_Bios1 = false;
            bool ID_HardDisk1 = false;
            bool ID_MAC1 = false;
            bool ID_OS1 = false;
            // The ref arguments run Mainboard, CPU, Bios, HardDisk, MAC, OS, which is not the
            // order of this method's out parameters; the copies below map them back by name.
            ResourceLicenseProvider.FmujrfQrfe(0, validator, ref ID_Mainboard1, ref ID_CPU1, ref ID_Bios1, ref ID_HardDisk1, ref ID_MAC1, ref ID_OS1);

            ID_Mainboard = ID_Mainboard1;
            ID_HardDisk = ID_HardDisk1;
            ID_CPU = ID_CPU1;
            ID_Bios = ID_Bios1;
            ID_MAC = ID_MAC1;
            ID_OS = ID_OS1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HardwareID()
        {
            RuntimeSetup.LicenseBootstrap.SLV0fFIsptsZtjvFft17();
        }
    }
}
