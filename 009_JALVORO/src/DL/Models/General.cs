using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;

namespace JALVORO.DL.Models
{
    /// <summary>
    /// Messages of the data provider.
    /// </summary>
    public static class General
    {
        public const string TEXT_START = "Calculation: ";
        public const string TEXT_CAL_HEADER = "reading the model";
        public const string TEXT_CAL_SELECTION = "Calculation report";
        public const string TEXT_CAL_EXPORT_ERR = "The calculation could not be written to ";
        public const string TEXT_ACTIVECAT_ERR = "The settings could not be written: the active catalog is chosen for this session only.";
        public const string TEXT_ERROR = "Error: ";
        public const string TEXT_ERROR_3 = "The catalog cannot be loaded: ";
        public const string TEXT_ERROR_4 = "The settings could not be read, defaults are used: ";
        public const string TEXT_ERROR_5 = "Export failed: ";
        public const string TEXT_ERROR_6 = "The catalog information was not saved: ";
        public const string TEXT_ERROR_7 = "The file ";
        public const string TEXT_ERROR_8 = " is open in another program.";
        public const string TEXT_ERROR_9 = " cannot be written.";
        public const string TEXT_CAT_CFG = "Catalog configuration";
        public const string TEXT_NEWCAT_NAME = "New catalog";
        public const string TEXT_COPY = "Catalog";
        public const string TEXT_UPDATED = " (updated)";
        public const string TXT_5 = "{0} mapping rules exported.";
        public const string TXT_6 = "The mapping file was made with Revit in {0}; it cannot be imported.";
        public const string TXT_7 = "{0} mapping rules imported.";
        public const string TXT_ERR_3 = "No catalog spreadsheet was chosen.";
        public const string TXT_ERR_3_LOAD = " does not exist.";
        public const string TXT_ERR_4 = "The spreadsheet ";
        public const string TXT_ERR_5 = " cannot be converted.";
        public const string TXT_ERR_6 = "the file ";
        public const string TXT_ERR_9 = "Catalog conversion: ";
        public const string TXT_ERR_14 = "The catalog could not be updated from the web.";
        public const string TXT_ERR_15 = "Web catalog update: ";
    }

    public static class RvtDlgConsts
    {
        public const string XCAT_FILTER = "Catalog (*.xcat)|*.xcat";
        public const string XLSX_FILTER = "Excel workbook (*.xlsx)|*.xlsx";
        public const string MAP_FILTER = "Catalog mapping (*.json)|*.json";
        public const string TITLE_SELECTCATALOGS = "Select a file";
    }

    public static class GeomConsts
    {
        public const string TEXT_CATBROWSER_VIEW = "CatalogBrowserTreeView";
    }

    public class CalcReportStartEndTimeM
    {
        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public void UpdateStartTime() => StartTime = DateTime.Now;

        public void UpdateEndTime() => EndTime = DateTime.Now;
    }

    /// <summary>
    /// The units of a catalog being made and how each is calculated.
    /// </summary>
    public class CatalogEditorM
    {
        public ObservableCollection<UnitsCatalogM> UnitsCatalogs { get; set; } = new ObservableCollection<UnitsCatalogM>();

        public List<CatalogUnitDefinition> CatalogUnitDefinitions { get; set; } = new List<CatalogUnitDefinition>();
    }
}
