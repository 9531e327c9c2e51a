using System;
using TCADCATCOM.DL.Models;
using TCADCATCOM.SL;
using System.Net.Http;
using System.IO;
using static TCADCATCOM.SL.KeyFiles;

namespace JALVORO.SL;

public class WebServiceSrv : TCADCATCOM.SL.IWebServiceSrv
{
    /// <summary>
    /// Downloads the encrypted catalog text, decrypts it to JSON and deserializes it into a
    /// Catalog. Failures are logged rather than thrown, and the caller then gets a new empty
    /// Catalog.
    /// </summary>
    public Catalog GetCatalogData()
    {

        IEncryptionSrv encSrv = HostApp.IHstApp.GetService<IEncryptionSrv>();
        IJsonSrv jsonSrv = HostApp.IHstApp.GetService<IJsonSrv>();
        Catalog catalog = new Catalog();
        try
        {
            string strWebCat = GetCatFromWebViaStream(WebCatUri.URI_150_WIN);
            // An empty string means the download failed or had no body, so decryption and parsing
            // are skipped.
            if (!string.IsNullOrEmpty(strWebCat))
            {
                string strJson = encSrv.DecryptCatalog(strWebCat);
                catalog = jsonSrv.ReadStr<Catalog>(strJson);
            }
        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR("Web servce error at GetCatFromWebViaStream:  " + ex.Message, false);
        }
        return catalog;
    }

    /// <summary>
    /// Downloads the JSON from the info endpoint, parses it as a whole Catalog and returns only its
    /// CatalogInfo. Any exception is logged and a new empty CatalogInfo is returned.
    /// </summary>
    public CatalogInfo GetCatalogMetadata()
    {
        string strRes = string.Empty;
        IJsonSrv jsonSrv = HostApp.IHstApp.GetService<IJsonSrv>();
        CatalogInfo bimCatltInfo = new CatalogInfo();
        try
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(WebCatUri.URI_100_WIN_INFO);
            HttpResponseMessage response = client.GetAsync("").Result;
            if (response.IsSuccessStatusCode)
            {
                // Wait() blocks until the body has been read, so strRes is set before it is parsed
                // below.
                response.Content.ReadAsStringAsync().ContinueWith((t) => { strRes = t.Result; }).Wait();
            }
            // This runs even when the status was not successful, in which case strRes is still
            // empty.
            bimCatltInfo = jsonSrv.ReadStr<Catalog>(strRes).CatalogInfo;
        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR("Web servce error at GetCatalogMetadata :  " + ex.Message, false);
        }
        return bimCatltInfo;
    }

    /// <summary>
    /// Performs a blocking GET on strUri and reads the whole response stream into a string. On a
    /// non-success status or an exception it returns an empty string, which GetCatalogData treats
    /// as no data.
    /// </summary>
    private static string GetCatFromWebViaStream(string strUri)
    {        
        string dataObjects = string.Empty;
        try
        {
            HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(strUri);
            var result = httpClient.GetAsync("").Result;
            if (result.IsSuccessStatusCode)
            {
                // Wait() makes the stream read finish before dataObjects is returned.
                result.Content.ReadAsStreamAsync().ContinueWith((t) =>
                {
                    using (var reader = new StreamReader(t.Result))
                    {
                        dataObjects = reader.ReadToEnd();
                    }
                }).Wait();
            }
        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR("Web servce error at GetCatFromWebViaStream:  " + ex.Message, false);
        }
        return dataObjects;
    }
}
