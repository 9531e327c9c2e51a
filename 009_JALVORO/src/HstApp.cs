namespace HostApp
{
    /// <summary>
    /// The host's service container for the files that import it as a namespace (using HostApp;).
    /// </summary>
    public static class IHstApp
    {
        public static T GetService<T>() => JALVORO.HostApp.IHstApp.GetService<T>();
    }
}
