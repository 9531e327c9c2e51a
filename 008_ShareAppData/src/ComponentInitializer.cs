/// <summary>
/// The obfuscated build set its runtime up in this call; this source has nothing to set up.
/// Internal, so it doesn't clash with 005's namespace ComponentInitializer.
/// </summary>
internal static class ComponentInitializer
{
    internal static void Initialize()
    {
    }
}
