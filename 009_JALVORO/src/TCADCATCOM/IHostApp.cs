namespace TCADCATCOM
{
    /// <summary>
    /// The add-in that hosts the catalog services: its service container and its folder.
    /// </summary>
    public interface IHostApp
    {
        T GetService<T>();

        string GetCurrentDir();

        string GetAppPath();
    }
}
