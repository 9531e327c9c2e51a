/*
 * Builds and checks hardware IDs by handing both jobs to LicenseKeyProvider. GetHardwareID
 * initializes the provider and builds the ID while holding the provider's shared lock.
 * ValidateHardwareID asks the provider to check every component against a given ID, then copies
 * the provider's six flags into its own outputs in a different order. The constructor only runs
 * bootstrap preparation.
 */
using System.Management;
using System.Runtime.CompilerServices;

namespace IntelliLock.Licensing
{
    /// <summary>
    /// This class is responsible for accessing the underlying hardware components.
    /// </summary>
    internal class HardwareID
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHardwareID(
            bool incMainboard,
            bool incHDD,
            bool incCPU,
            bool incMAC,
            bool incOS,
            bool incBIOS)
        {
            // Holding LockObject keeps Initialize and GetHardwareID together as one step, so
            // another thread using the same lock cannot run between them.
            lock (global::Licensing.LicenseKeyProvider.LockObject)
            {
                global::Licensing.LicenseKeyProvider.Initialize(false);
                // The provider takes the flags as mainboard, CPU, MAC, HDD, OS, BIOS, so incHDD
                // moves from second to fourth position.
                return global::Licensing.LicenseKeyProvider.GetHardwareID(incMainboard, incCPU, incMAC, incHDD, incOS, incBIOS);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ValidateHardwareID(
            string _hid,
            out bool result1,
            out bool result2,
            out bool result3,
            out bool result4,
            out bool result5,
            out bool result6)
        {
            bool result1a, result2a, result3a, result4a, result5a, result6a;
            result1a = false;
            result2a = false;
            result3a = false;
            result4a = false;
            result5a = false;
            result6a = false;

            // When this check fails, all six outputs are false and the provider is never called.
            // Out parameters must be set on every path, which is why the locals are copied out
            // here.
            if (!TextResources.CryptoHelper.Calculate(100))
            {
                result1 = result1a;
                result2 = result2a;
                result3 = result3a;
                result4 = result4a;
                result5 = result5a;
                result6 = result6a;
                return;
            }

            global::Licensing.LicenseKeyProvider.HardwareCheckResult res = new global::Licensing.LicenseKeyProvider.HardwareCheckResult();

            // Every HL flag is set to true, so each component is checked against _hid.
            res.HLHDD = true;
            res.HLCPU = true;
            res.HLMAC = true;
            res.HLOS = true;
            res.HLBIOS = true;
            res.HLMB = true;
            res.HID = _hid;

            global::Licensing.LicenseKeyProvider.ValidateHardwareID(0, res, ref result1a, ref result2a, ref result3a, ref result4a, ref result5a, ref result6a);

            // The provider's fourth flag goes to result2, its second to result3 and its third to
            // result4. The first, fifth and sixth keep their places. For example, if only result4a
            // comes back true, the caller sees result2 true.
            result1 = result1a;
            result2 = result4a;
            result3 = result2a;
            result4 = result3a;
            result5 = result5a;
            result6 = result6a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HardwareID()
        {
            Bootstrap.Initializer.Prepare();
        }
    }
}
