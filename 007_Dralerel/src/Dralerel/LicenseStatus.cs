namespace Dralerel
{
    /// <summary>
    /// Licence state of a product, as its licence library's WorkAllowed returns it (same values)
    /// </summary>
    public enum LicenseStatus
    {
        Licensed,
        Trial,
        Demo,
        Educational,
        Network
    }
}
