namespace ComponentInitializer
{
    /// <summary>
    /// The obfuscated build set its runtime up in this call; this source has nothing to set up.
    /// </summary>
    internal static class Bootstrap
    {
        internal static void Initialize()
        {
        }
    }
}
