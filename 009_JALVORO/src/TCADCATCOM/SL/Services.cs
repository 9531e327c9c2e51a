using System;
using System.Collections.Generic;
using System.Data;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.Utils;

namespace TCADCATCOM.SL
{
    public interface IFileSrv
    {
    }

    public class FileSrv : IFileSrv
    {
    }

    public interface IXlsxSrv
    {
        DataTable ExcelReadAndSaveDT(string fileName, int indexSheet, int firstRow, int maxAmountColumns);

        Catalog ExcelToCatalog(DataTable dataTable, ExcelConfiguration xlsxConf, List<CatalogUnitDefinition> catalogUnitDefinitions);

        bool ExportCalculateItemToExcel(string fileFullPath, List<CalculateItemM> calculateItemMs, string calcTime, string progectName);

        void ExportReutToExcel(string fileFullPath, DataTable dataTblReut, string calcTime, string progectName);

        string ExcelWrite(DataTable dtExcel, string outputFileName, string sheetName);

        List<string> GetSheetsList(string fileFullPath);

        List<List<string>> GetExcelSheetData(string fileFullPath, string sheetName);
    }

    public interface IWebServiceSrv
    {
        Catalog GetCatalogData();

        CatalogInfo GetCatalogMetadata();
    }

    public static class KeyFiles
    {
        /// <summary>
        /// The web catalog's addresses, from the settings file: the encrypted catalog and its metadata.
        /// </summary>
        public static class WebCatUri
        {
            public static string URI_150_WIN => Setting(s => s.WebCatalogUri);

            public static string URI_100_WIN_INFO => Setting(s => s.WebCatalogInfoUri);

            private static string Setting(Func<AppSettings, string> get)
            {
                try
                {
                    return get(new AppSettingsSrv().Read(DllHelper.GetAssemblyDir())) ?? string.Empty;
                }
                catch (Exception ex)
                {
                    LogSrv.App.WRN("No web catalog address: " + ex.Message);
                    return string.Empty;
                }
            }
        }
    }

    public static class ConstSrv
    {
        public const string MsgErrorFileCreateDirectory = "The directory could not be created.";
    }
}
