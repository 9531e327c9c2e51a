using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TCADCATCOM.SL
{
    public interface IEncryptionSrv
    {
        string EncryptCatalog(string json);

        string DecryptCatalog(string text);
    }

    /// <summary>
    /// The catalog file format: the catalog's JSON encrypted with AES-256 (CBC) under the library's
    /// key, the 16-byte IV first, all in Base64.
    /// </summary>
    public class EncryptionSrv : IEncryptionSrv
    {
        private static readonly byte[] _key;

        static EncryptionSrv()
        {
            using (var sha = SHA256.Create())
                _key = sha.ComputeHash(Encoding.UTF8.GetBytes("TCADCATCOM.Catalog"));
        }

        public string EncryptCatalog(string json)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(json);
                        crypto.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public string DecryptCatalog(string text)
        {
            byte[] data = Convert.FromBase64String(text.Trim());
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
