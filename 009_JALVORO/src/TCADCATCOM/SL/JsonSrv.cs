using System.IO;
using Newtonsoft.Json;
using TCADCATCOM.DL.Models;

namespace TCADCATCOM.SL
{
    public interface IJsonSrv
    {
        /// <summary>
        /// Reads a JSON file, decrypting it first when it holds an encrypted catalog.
        /// </summary>
        T Read<T>(string path);

        T ReadStr<T>(string json);

        void Write(object model, string path);

        void WriteEncryptedCat(IEncryptionSrv encryptionSrv, Catalog catalog, string path);
    }

    public class JsonSrv : IJsonSrv
    {
        private readonly IEncryptionSrv _encryptionSrv;

        public JsonSrv(IEncryptionSrv encryptionSrv)
        {
            _encryptionSrv = encryptionSrv;
        }

        public T Read<T>(string path)
        {
            string text = File.ReadAllText(path).Trim();
            if (!text.StartsWith("{") && !text.StartsWith("["))
                text = _encryptionSrv.DecryptCatalog(text);
            return ReadStr<T>(text);
        }

        public T ReadStr<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public void Write(object model, string path) => File.WriteAllText(path, JsonConvert.SerializeObject(model, Formatting.Indented));

        public void WriteEncryptedCat(IEncryptionSrv encryptionSrv, Catalog catalog, string path) =>
            File.WriteAllText(path, encryptionSrv.EncryptCatalog(JsonConvert.SerializeObject(catalog)));
    }
}
