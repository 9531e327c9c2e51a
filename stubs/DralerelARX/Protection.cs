// Stand-in for a product licence library, <product>ARX.dll, that Dralerel loads by file name: its licence check, which always refuses.
namespace DralerelARX
{
    /// <summary>
    /// Licence state of the product; same values as Dralerel's LicenseStatus, and one for no licence.
    /// </summary>
    public enum LicenseStatus
    {
        Licensed,
        Trial,
        Demo,
        Educational,
        Network,
        Unlicensed
    }

    public class Protection
    {
        /// <summary>
        /// Loads the product's licence. The product's keys are not part of this source, so no licence
        /// can be verified and none is loaded.
        /// </summary>
        public bool LoadLicense()
        {
            return false;
        }

        /// <summary>
        /// Whether a function of the product may run: with no licence loaded, none may.
        /// </summary>
        public LicenseStatus WorkAllowed(string product, string function)
        {
            return LicenseStatus.Unlicensed;
        }
    }
}
