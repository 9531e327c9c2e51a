namespace Bootstrap
{
    /// <summary>
    /// Called before the string tables are first read.
    /// </summary>
    internal static class Bootstrapper
    {
        /// <summary>
        /// The original build set up its string tables here; this source holds none, so there is
        /// nothing to set up.
        /// </summary>
        internal static void Initialize() { }
    }
}
