using System;
using System.IO;
using Newtonsoft.Json;
using TCADCATCOM.DL.Models;

namespace TCADCATCOM.SL
{
    public interface IAppSettingsSrv
    {
        AppSettings Read(string dir);

        bool Write(AppSettings settings, string dir);
    }

    /// <summary>
    /// The settings file AppSettings.json in the add-in's folder.
    /// </summary>
    public class AppSettingsSrv : IAppSettingsSrv
    {
        public const string FileName = "AppSettings.json";

        /// <summary>
        /// Throws when the file is missing or unreadable.
        /// </summary>
        public AppSettings Read(string dir) =>
            JsonConvert.DeserializeObject<AppSettings>(File.ReadAllText(Path.Combine(dir, FileName))) ?? throw new InvalidDataException(FileName + " is empty.");

        /// <summary>
        /// Writes the settings, keeping the web catalog addresses already in the file when these have none.
        /// </summary>
        public bool Write(AppSettings settings, string dir)
        {
            try
            {
                string path = Path.Combine(dir, FileName);
                if (File.Exists(path) && (settings.WebCatalogUri == null || settings.WebCatalogInfoUri == null))
                {
                    AppSettings stored = ReadStored(path);
                    settings.WebCatalogUri ??= stored?.WebCatalogUri;
                    settings.WebCatalogInfoUri ??= stored?.WebCatalogInfoUri;
                }
                File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                LogSrv.App.ERR("AppSettings not written: " + ex.Message);
                return false;
            }
        }

        private static AppSettings ReadStored(string path)
        {
            try
            {
                return JsonConvert.DeserializeObject<AppSettings>(File.ReadAllText(path));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
