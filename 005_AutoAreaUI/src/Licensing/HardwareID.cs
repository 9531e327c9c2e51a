// copy built in 003_IntelliLock
namespace IntelliLock.Licensing {
    internal class HardwareID {
        public static string GetHardwareID(bool processorID, bool networkCardID, bool harddriveID, bool bios, bool sysFile, bool diskID) {
            lock (global::Licensing.EmbeddedLicenseProvider.KeyLock) {
                global::Licensing.EmbeddedLicenseProvider.tSVjM3Qepq(false);
                return global::Licensing.EmbeddedLicenseProvider.ia9j5D1Ig3(processorID, harddriveID, bios, networkCardID, sysFile, diskID);
            }
        }
        public static void ValidateHardwareID(string hwString, out bool processor, out bool nic, out bool hd, out bool bios, out bool sysFile, out bool diskID) {
            var verifier = new global::Licensing.EmbeddedLicenseProvider.LicenseVerifier();
            verifier.hvVsH03AP7 = true;
            verifier.kdXsUQhiLR = true;
            verifier.U9msQVYZ3l = true;
            verifier.mTQshJKJjr = true;
            verifier.L8Fs5MDx9U = true;
            verifier.eyQsae1FAt = true;
            verifier.VIusB5uAi9 = hwString;
            bool processorValid = false;
            bool hdValid = false;
            bool biosValid = false;
            bool nicValid = false;
            bool sysFileValid = false;
            bool diskValid = false;
            global::Licensing.EmbeddedLicenseProvider.FmujrfQrfe(0, verifier, ref processorValid, ref hdValid, ref biosValid, ref nicValid, ref sysFileValid, ref diskValid);
            processor = processorValid;
            nic = nicValid;
            hd = hdValid;
            bios = biosValid;
            sysFile = sysFileValid;
            diskID = diskValid;
        }
    }
}
