namespace AutoAreaUI.Process
{
    /// <summary>
    /// The obfuscated build's flag (Process.Flow.m_flow, read from AutoAreaUI.Model) that lets the guarded code run; it always did.
    /// </summary>
    internal static class Flow
    {
        internal static bool m_flow = true;
    }
}
