namespace RuntimeHost
{
    /// <summary>
    /// Keeps the data handed on to the running host, and gives it back as the host's context.
    /// </summary>
    internal static class ApplicationEvents
    {
        private static byte[] context;

        internal static object GetContext() { return context; }

        internal static void HandleData(byte[] data) { context = data; }
    }
}
