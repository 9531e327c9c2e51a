namespace BootstrapHost
{
    /// <summary>
    /// The obfuscated build set its runtime up in these calls; this source has nothing to set up.
    /// </summary>
    internal static class RuntimeBootstrap
    {
        internal static void Initialize()
        {
        }

        internal static void SLV0fFIsptsZtjvFft17()
        {
        }
    }
}
