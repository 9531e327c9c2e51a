/*
 * Connects the plug-in's view models to its services and to the Revit data provider. Each public
 * method gets the services it needs from HostApp.IHstApp when it is called. Most methods also read
 * the active catalog's Uid from MainVM and pass it on, so ActiveCatalogInfo must be set before
 * they run. A calculation gets elements, builds a calc report, derives Result1 from it, runs
 * CalculateData on Result1 and maps the results for the grids. The class also converts xlsx sheets
 * into encrypted catalog files, updates a catalog from the web service, exports and imports
 * mapping rules, and edits or deletes catalog files. The instance keeps no state of its own; only
 * the static singleton fields exist.
 */
using Autodesk.Revit.UI;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JALVORO.DL.Models;
using JALVORO.PL.Models;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Views;
using JALVORO.RVT;
using JALVORO.SL;
using TCADCATCOM.DL.Models;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.PL.Models;
using TCADCATCOM.PL.ViewModels;
using TCADCATCOM.PL.Views;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;
using Mapper = JALVORO.PL.Models.Mapper;

namespace JALVORO.DL;

/// <summary>
/// Implements IDataProvider. Callers may use the App singleton or construct the class directly,
/// because the constructor is public. Both behave the same, since the class has no instance fields
/// and every method resolves its services anew.
/// </summary>
public class DataProvider : IDataProvider
{
    #region app

    /// <summary>
    /// Set once, the first time App is read. Marked volatile so that a thread reading it sees the
    /// fully built object.
    /// </summary>
    private static volatile DataProvider _instance;
    /// <summary>
    /// The only lock in the class. It guards the creation of _instance and nothing else.
    /// </summary>
    private static readonly object syncRoot = new object();

    /// <summary>
    /// Lazy singleton. Every read takes the lock, not only the first one, so only one DataProvider
    /// is ever created, even when several threads read App for the first time at once.
    /// </summary>
    public static IDataProvider App
    {
        get
        {
            lock (syncRoot)
            {
                if (_instance == null)
                {
                    // Runs only while _instance is still null. Later reads skip it and return the
                    // same object.
                    _instance = new DataProvider();
                }
            }
            return _instance;
        }
    }

    #endregion app

    /// <summary>
    /// Empty because every dependency is fetched from HostApp.IHstApp inside each method.
    /// </summary>
    public DataProvider()
    {
    }

    /* ========================= app functions ===========================*/

    #region datagrid functions

    public List<object> Calculte(string calculate_type)
    {
        // Runs a calculation on the elements chosen by the filter name calculate_type for the
        // active catalog. It returns four entries in a fixed order: mapped calc items, mapped
        // Result1 rows, the start and end time, and the undeclared catalog ids. Callers depend on
        // this order.
        HostVM hostVM = HostApp.IHstApp.GetService<HostVM>();
        ICatalogCalculationSrv catalogCalculationSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();

        List<object> collRes = new List<object>();

        // The progress bar uses a scale of 10. It is set to 1 here, to 5 after Result1, and to 10
        // just before it is hidden.
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        // progress bar init
        StatusBarVM statusBar = mainVM.StatusBar;
        statusBar.UpdateProgressBar(
           General.TEXT_START + General.TEXT_CAL_HEADER,
           isPbVisible: true, isPbIndeterminate: false, isPbActive: true, pbMaximum: 10, pbValue: 1);

        // The start time is taken before the elements are fetched, so the measured span covers
        // collecting elements, building the report and calculating.
        CalcReportStartEndTimeM calcReportStartEndTimeM = new CalcReportStartEndTimeM();
        calcReportStartEndTimeM.UpdateStartTime();
        // The filter name and the active catalog Uid together decide which elements enter the
        // calculation.
        List<object> rvtElements = hostVM.RvtDataProvider.GetRvtElements(calculate_type, mainVM.ActiveCatalogInfo.Uid);
        // The report holds one row per element with the catalog elements linked to it; the later
        // stages all read it.
        List<object> calcReport = catalogCalculationSrv.FillCalcReport(hostVM.RvtDataProvider.RvtUIApp.ActiveUIDocument,
            rvtElements.Cast<Autodesk.Revit.DB.Element>().ToList(), mainVM.ActiveCatalogInfo.Uid);
        // The undeclared catalog ids come from the same report as Result1, so both describe the
        // same set of elements.
        List<string> notDeclCats = catalogCalculationSrv.GetNotDeclaredCatIds(calcReport);
        // Result1 is both returned (after mapping) and passed to CalculateData. The two grid
        // outputs therefore come from one intermediate list.
        List<object> result1Items = catalogCalculationSrv.Result1(calcReport);
        // progress bar value 5
        statusBar.UpdateProgressBar(
            General.TEXT_START + General.TEXT_CAL_HEADER,
            isPbVisible: true, isPbIndeterminate: false, isPbActive: true, pbMaximum: 10, pbValue: 5);
        List<object> calculateItems = catalogCalculationSrv.CalculateData(result1Items);
        // The end time is taken before mapping, so mapping to view models is not part of the
        // reported span.
        calcReportStartEndTimeM.UpdateEndTime();
        // The entries are added in the order callers read them: calc items, Result1 rows, times,
        // undeclared ids.
        collRes.Add(Mapper.MapToCalcItemM(calculateItems));
        collRes.Add(Mapper.MapToResult1(result1Items));
        collRes.Add(calcReportStartEndTimeM);
        collRes.Add(notDeclCats);
        // progress bar value 10
        statusBar.UpdateProgressBar(
           General.TEXT_START + General.TEXT_CAL_HEADER,
           isPbVisible: true, isPbIndeterminate: false, isPbActive: true, pbMaximum: 10, pbValue: 10);
        // progress bar stop
        statusBar.UpdateProgressBar(string.Empty, isPbVisible: false);
        // No step in this method has a try/catch, so an exception from any service reaches the
        // caller and the later progress-bar updates do not run.
        return collRes;
    }

    #endregion datagrid functions

    #region revitdataprovider functions

    /// <summary>
    /// Forwards to the Revit data provider held by HostVM.
    /// </summary>
    public void MoveMouseToActiveViewAndLeftClick()
    {
        RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        rvtDataProvider.MoveMouseToActiveViewAndLeftClick();
    }

    /// <summary>
    /// Passes the instance id unchanged to the Revit data provider and returns its answer.
    /// </summary>
    public bool IsRvtElmntContainJoin(string rvtElmntInstId)
    {
        RvtDataProvider RvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        return RvtDataProvider.IsRvtElmntContainJoin(rvtElmntInstId);
    }

    /// <summary>
    /// Forwards to TestHostApp on the Revit data provider.
    /// </summary>
    public void TestRvtUiDoc()
    {
        RvtDataProvider RvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        RvtDataProvider.TestHostApp();
    }

    #endregion revitdataprovider functions

    #region catalog list

    /// <summary>
    /// Reads the catalog file at fullPath with IJsonSrv and maps its CatalogInfo. If the read
    /// fails, the error is logged and the default Catalog created at the start is mapped instead,
    /// so a read error does not reach the caller.
    /// </summary>
    public CatalogInfoM GetCatalogInfo(string fullPath)
    {
        Catalog catalog = new Catalog();
        try
        {
            catalog = HostApp.IHstApp.GetService<IJsonSrv>().Read<Catalog>(fullPath);
        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR(General.TEXT_ERROR + ex.Message);
        }
        return Mapper.Map(catalog.CatalogInfo);
    }

    #endregion catalog list

    #region appsettings

    /// <summary>
    /// Reads the settings from the host's current directory. On failure the error is logged and the
    /// default AppSettingsM created at the start is returned.
    /// </summary>
    public AppSettingsM AppSettingsRead()
    {
        AppSettingsM appSettingsM = new AppSettingsM();
        try
        {
            appSettingsM = Mapper.Map(HostApp.IHstApp.GetService<IAppSettingsSrv>().Read(HostApp.IHstApp.GetCurrentDir()));
        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR(General.TEXT_ERROR_4 + ex.Message);
        }


        return appSettingsM;
    }

    /// <summary>
    /// Writes to the same directory that AppSettingsRead reads from and returns the service's
    /// result. Unlike the read, exceptions are not caught here.
    /// </summary>
    public bool AppSettingsWrite(AppSettingsM model)
    {
        return HostApp.IHstApp.GetService<IAppSettingsSrv>().Write(Mapper.Map(model), HostApp.IHstApp.GetCurrentDir());
    }

    #endregion appsettings

    #region загрузка каталога

    public void LoadCatalogDataCmd()
    {
    }

    /// <summary>
    /// Turns a chosen xlsx file into an encrypted catalog file. With isNewCatalog, the sheet layout
    /// and unit definitions come from two dialogs and a new catalog is built. Otherwise the active
    /// catalog's stored layout and unit definitions are reused, and the result is passed through
    /// Mapper.OverwriteCatalog with the current catalog. Any exception is logged and not rethrown.
    /// </summary>
    public void CatConvertFromXlsxToJson(bool isNewCatalog = false)
    {
        IRvtDlgSrv dlgService = HostApp.IHstApp.GetService<IRvtDlgSrv>();
        IEncryptionSrv encryptionService = HostApp.IHstApp.GetService<IEncryptionSrv>();
        IXlsxSrv xlsxService = HostApp.IHstApp.GetService<IXlsxSrv>();
        ILogSrv logSrv = HostApp.IHstApp.GetService<ILogSrv>();
        IJsonSrv jsonSrv = HostApp.IHstApp.GetService<IJsonSrv>();
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        
        try
        {
            // Read once here, but used only in the branch that updates an existing catalog.
            CatalogInfoM activeCatalogInfo = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo;

            string catToConvertPath = _getInputCatXlsxFile();
            // An empty path from the file picker ends the conversion with a logged error, and
            // nothing is written.
            if (string.IsNullOrEmpty(catToConvertPath))
            {
                logSrv.ERR(General.TXT_ERR_3);
                return;
            }

            ExcelConfiguration? excelConfiguration = null;
            List<CatalogUnitDefinition> catalogUnitDefinitions = new List<CatalogUnitDefinition>();
            // Used only as a probe path for the writability check. The file that is actually saved
            // is chosen later in a save dialog.
            string lastSavePath = _getOutputCatFilePath(catToConvertPath);
            
            // The validator has already shown its warnings. The exception thrown here goes to the
            // catch at the end of the method, where it is logged.
            if (!_isValidXlsxByConfigurator(catToConvertPath, lastSavePath))
            {
                throw new Exception(General.TXT_ERR_4 + catToConvertPath + General.TXT_ERR_5);
            }

            // The stopwatch runs from after validation until the file is written. In the
            // new-catalog branch this includes the time the user spends in both dialogs.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Each branch fills the table with its own sheet layout: the one chosen in the dialog,
            // or the one stored with the active catalog.
            var dataTable = new DataTable();

            if (isNewCatalog)
            {
                //окно с настройкой excelconfiguration
                ExcelConfigurationVM excelConfigurationVM = new ExcelConfigurationVM(catToConvertPath);

                // If the layout dialog returns false, the method ends with no file written and no
                // message shown.
                if (_showExcelConfigurationDialog(excelConfigurationVM))
                {
                    excelConfiguration = Mapper.Map(excelConfigurationVM.GetExcelConfigurationM());
                    // IndexShit, StartRow and MaxAmountColumns select the sheet, the first row
                    // read and the column limit.
                    dataTable = xlsxService.ExcelReadAndSaveDT(catToConvertPath, excelConfiguration.IndexShit, excelConfiguration.StartRow, excelConfiguration.MaxAmountColumns);
                    // This first pass uses the still-empty unit definition list. It only yields
                    // the units shown in the editor; the catalog is built again after the editor
                    // closes.
                    Catalog catalog = xlsxService.ExcelToCatalog(dataTable, excelConfiguration, catalogUnitDefinitions);

                    CatalogM catalogM = Mapper.Map(catalog, catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions);
                    //окно с настройкой предполагаемых величин и их единиц измерения
                    CatalogEditorM? newCatalogM = new CatalogEditorM();
                    // The editor edits newCatalogM itself, which is why its UnitsCatalogs are read
                    // back from the same object after the dialog.
                    newCatalogM.UnitsCatalogs = catalogM.CatalogInfo.Units.UnitsCatalogs;
                    newCatalogM.CatalogUnitDefinitions = catalogM.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions;

                    CatalogEditorVM editorVM = new CatalogEditorVM(newCatalogM);

                    if (_showCatalogEditorDialog(editorVM))
                    {
                        catalogUnitDefinitions = Mapper.MapCatUnitDefColl(newCatalogM.UnitsCatalogs); //приводим к нужному типу AllowedUnitOfMeasurement
                        // Same table and same layout as the first pass; only the unit definitions
                        // chosen in the editor differ.
                        catalog = xlsxService.ExcelToCatalog(dataTable, excelConfiguration, catalogUnitDefinitions);

                        // A new catalog gets a new GUID, a creation stamp in dd.MM.yyyy HH:mm:ss
                        // format, and the default new-catalog name.
                        catalog.CatalogInfo.Uid = Guid.NewGuid().ToString();
                        catalog.CatalogInfo.CreatedDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                        catalog.CatalogInfo.Name = General.TEXT_NEWCAT_NAME;

                        string filter = RvtDlgConsts.XCAT_FILTER;
                        // The save dialog opens in the catalogs root folder with TEXT_COPY as the
                        // suggested file name.
                        string savePath = dlgService.SaveFileDialogShow(filter, mainVM.AppSettings.CatalogsRootPath, General.TEXT_COPY);

                        jsonSrv.WriteEncryptedCat(encryptionService, catalog, savePath);
                        stopwatch.Stop();
                        dlgService.Info($"Конвертация xlsx такалога проведена, загрузка каталога укукла {stopwatch.Elapsed}");
                    }
                }
            }
            else
            {
                // The active catalog supplies the layout and unit definitions, so the new sheet
                // must have the same structure as the one it was built from.
                Catalog catalog = GetCatalogById(activeCatalogInfo.Uid);
                excelConfiguration = catalog.CatalogInfo.CatalogConfiguration.ExcelConfiguration;
                catalogUnitDefinitions = catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions;
                dataTable = xlsxService.ExcelReadAndSaveDT(catToConvertPath, excelConfiguration.IndexShit, excelConfiguration.StartRow, excelConfiguration.MaxAmountColumns);
                Catalog newCatalog = xlsxService.ExcelToCatalog(dataTable, excelConfiguration, catalogUnitDefinitions);

                // What gets saved is the object returned by OverwriteCatalog, built from the
                // freshly read catalog and the current one.
                newCatalog = Mapper.OverwriteCatalog(newCatalog, catalog);

                string filter = RvtDlgConsts.XCAT_FILTER;
                // The dialog suggests the current catalog's folder and file name, so accepting the
                // defaults targets the file that catalog was loaded from.
                string savePath = dlgService.SaveFileDialogShow(filter, Path.GetDirectoryName(catalog.CatalogInfo.CatalogFullPath), Path.GetFileNameWithoutExtension(catalog.CatalogInfo.CatalogFullPath));
                jsonSrv.WriteEncryptedCat(encryptionService, newCatalog, savePath);
                stopwatch.Stop();
                dlgService.Info($"Конвертация xlsx такалога проведена, загрузка каталога укукла {stopwatch.Elapsed}");
            }
        }
        catch (Exception ex)
        {
            // Catches every failure in the flow, including the thrown validation error. In this
            // catch the user gets no dialog, only the log entry.
            logSrv.ERR(General.TEXT_ERROR + ex.Message);
        }
    }

    // The views are made in these methods of their own, so that the conversion's code loads where
    // WPF is absent (the tests under Mono).
    private static bool _showExcelConfigurationDialog(ExcelConfigurationVM excelConfigurationVM)
    {
        // A new view is made on each call. The dialog's bool result is returned, and true lets the
        // caller go on.
        ExcelConfigurationView excelConfigurationUI = new ExcelConfigurationView();
        return excelConfigurationVM.ShowDialog(excelConfigurationView: excelConfigurationUI,
            titleName: General.TEXT_CAT_CFG, MinWidth: 700, MinHeight: 450);
    }

    /// <summary>
    /// Internal rather than private, so other code in the assembly can open the same editor dialog.
    /// </summary>
    internal static bool _showCatalogEditorDialog(CatalogEditorVM editorVM)
    {
        CatalogEditorView catalogEditorView = new CatalogEditorView();
        return editorVM.ShowDialog(catalogEditorView: catalogEditorView,
            titleName: General.TEXT_CAT_CFG, MinWidth: 700, MinHeight: 450);
    }

    /// <summary>
    /// Builds a probe path beside the input file. Date parts are not zero-padded: for price.xlsx in
    /// folder D at hour 9, the result is D\&lt;year&gt;_&lt;month&gt;_&lt;day&gt;_9_price.xlsx.
    /// </summary>
    private string _getOutputCatFilePath(string fileName)
    {
        FileInfo fileInfo = new FileInfo(fileName);
        string fileDirPath = fileInfo.Directory.FullName;
        string fileShortName = fileInfo.Name;
        DateTime currentTime = DateTime.Now;
        string savePath = $"{currentTime.Year}_{currentTime.Month}_{currentTime.Day}_{currentTime.Hour}_{fileShortName}";
        return Path.Combine(fileDirPath, savePath);
    }

    /// <summary>
    /// Returns whatever the picker puts in its out parameter. The picker's bool result is not
    /// checked here; the caller treats an empty path as nothing chosen.
    /// </summary>
    private string _getInputCatXlsxFile()
    {
        IRvtDlgSrv dlgService = HostApp.IHstApp.GetService<IRvtDlgSrv>();

        string catToConvertPath = String.Empty;

        string filter = RvtDlgConsts.XLSX_FILTER;
        dlgService.SelectFileDialog(out catToConvertPath, filter, RvtDlgConsts.TITLE_SELECTCATALOGS);
        return catToConvertPath;
    }

    /// <summary>
    /// A missing input file gives one warning and returns false at once. Otherwise both checks run,
    /// and each failure adds its own warning, so the user may see two.
    /// </summary>
    private bool _isValidXlsxByConfigurator(string inputPath, string outputPath)
    {
        ILogSrv logSrv = HostApp.IHstApp.GetService<ILogSrv>();
        IRvtDlgSrv dlgService = HostApp.IHstApp.GetService<IRvtDlgSrv>();
        bool isValid = true;

        var inputFileInfo = new FileInfo(inputPath);
        if (!inputFileInfo.Exists)
        {
            string messText = $"{General.TXT_ERR_6}{inputPath}{General.TXT_ERR_3_LOAD}";
            logSrv.ERR(General.TXT_ERR_9 + messText);
            dlgService.Warning(General.TEXT_ERROR_3 + messText);
            isValid = false;
            return isValid;
        }

        //можно ли открыть файл?
        bool canOpenInput = false;
        bool canOpenOutpt = false;

        try
        {
            // Opening with FileShare.None throws IOException while another process has the file
            // open, which marks the input as not readable.
            File.Open(inputPath, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
            canOpenInput = true;
        }
        catch (IOException ex)
        {
            logSrv.ERR(General.TEXT_ERROR + ex.Message);
            canOpenInput = false;
        }

        //можно ли сохранять в новый файл?
        try
        {
            // Opening the probe path for writing and then deleting it shows whether the folder
            // accepts a new file. Only IOException is caught here, so other exceptions leave this
            // method.
            File.OpenWrite(outputPath).Dispose();
            File.Delete(outputPath);
            canOpenOutpt = true;
        }
        catch (IOException ex)
        {
            logSrv.ERR(General.TEXT_ERROR + ex.Message);
            canOpenOutpt = false;
        }

        //сообщения
        if (!canOpenInput)
        {
            // Each warning names the path it concerns, so the user can tell the input problem from
            // the output problem.
            dlgService.Warning(General.TEXT_ERROR_7 + inputPath + General.TEXT_ERROR_8);
            isValid = false;
        }

        if (!canOpenOutpt)
        {
            dlgService.Warning(General.TEXT_ERROR_7 + outputPath + General.TEXT_ERROR_9);
            isValid = false;
        }
        return isValid;
    }

    #endregion загрузка каталога

    #region MAIN CATALOGS functions

    /// <summary>
    /// Forwards to ICatalogSrv, which loads the units catalog from the given file.
    /// </summary>
    public UnitsRvtCatalogM LoadUnitsRvtCatalog(string fileFullPass)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        return catalogSrv.LoadUnitsRvtCatalog(fileFullPass);
    }

    /// <summary>
    /// Returns the units catalog held by ICatalogSrv.
    /// </summary>
    public UnitsRvtCatalogM GetUnitsRvtCatalog()
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        return catalogSrv.GetUnitsRvtCatalog();
    }

    #endregion MAIN CATALOGS functions

    #region CATALOGS functions

    /// <summary>
    /// Loads every catalog under libFullPath through ICatalogSrv. The catalog lookups below go
    /// through the same service.
    /// </summary>
    public void LoadAllCatalogs(string libFullPath)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        catalogSrv.LoadAllCatalogs(libFullPath);
    }

    /// <summary>
    /// Forwards the catalog info to ICatalogSrv to update its unit definitions.
    /// </summary>
    public void UpdateCatalogUnitDefinitions(CatalogInfoM catalogInfoM)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        catalogSrv.UpdateCatalogUnitDefinitions(catalogInfoM);
    }

    #endregion

    #region CATALOG functions

    /// <summary>
    /// Returns the mapped CatalogM. GetCatalogById returns the raw Catalog, which conversion, web
    /// update, renaming and deletion change and write.
    /// </summary>
    public CatalogM GetCatalogMById(string catalogId)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        return catalogSrv.GetCatalogMById(catalogId);
    }
    public Catalog GetCatalogById(string catalogId)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        return catalogSrv.GetCatalogById(catalogId);
    }

    /// <summary>
    /// Returns the catalog info list from ICatalogSrv.
    /// </summary>
    public List<CatalogInfoM> GetCatalogInfoColl()
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        return catalogSrv.GetCatalogInfoColl();
    }

    #endregion

    #region RVT functions

    /// <summary>
    /// The UI document is passed as object and given to the provider unchanged. A failed export is
    /// logged and not rethrown.
    /// </summary>
    public void ExportProjElements(object rvtUiDoc, string catalogUid)
    {
        try
        {
            RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
            rvtDataProvider.ExportProjElements(rvtUiDoc, catalogUid);
        }
        catch (Exception error)
        {
            ILogSrv logSrv = HostApp.IHstApp.GetService<ILogSrv>();
            logSrv.ERR(General.TEXT_ERROR_5 + error.Message);
        }
    }

    /// <summary>
    /// Same error handling as ExportProjElements, but only for the selected elements.
    /// </summary>
    public void ExportSelectedElements(object rvtUiDoc)
    {
        try
        {
            RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
            rvtDataProvider.ExportSelectedElements(rvtUiDoc);
        }
        catch (Exception error)
        {
            ILogSrv logSrv = HostApp.IHstApp.GetService<ILogSrv>();
            logSrv.ERR(General.TEXT_ERROR_5 + error.Message);
        }
    }

    /// <summary>
    /// Sends the active catalog Uid, itemId and command type to UpdateCatalogData. It returns
    /// nothing.
    /// </summary>
    public void GetActiveRvtDocSelection(string itemId, RvtCmdType rvtCmdType)
    {
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;
        var rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        rvtDataProvider.UpdateCatalogData(catalogUid, itemId, rvtCmdType);       
    }

    /// <summary>
    /// Like GetActiveRvtDocSelection, but the elements are given by their numeric ids.
    /// </summary>
    public void UpdateCatalogDataById(string itemId, List<long> instIds, RvtCmdType rvtCmdType)
    {
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;
        var rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        rvtDataProvider.UpdateCatalogDataById(catalogUid, itemId, instIds, rvtCmdType);
    }
    
    /// <summary>
    /// Gets the current selection with the "selection" filter, then asks the provider for the
    /// properties of those elements.
    /// </summary>
    public void GetRvtSelectedItemsProps()
    {
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;
        var rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        var elements = rvtDataProvider.GetRvtElements(RvtFilterType.selection.ToString(), catalogUid);
        rvtDataProvider.GetRvtSelectedItemsProps(catalogUid, elements);        
    }
    
    /// <summary>
    /// Works on the active document. The caller's list is copied into a new List before it is
    /// passed to the service.
    /// </summary>
    public void CalculateRvtTypeItem(IList<SelectedTreeViewItemM> childs, string decCatUID, long rvtObjId, string catId)
    {
        var document = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
        var catalogCalculationSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        catalogCalculationSrv.CalculateRvtTypeItem(childs.ToList(), document, decCatUID, rvtObjId, catId);
    }

    /// <summary>
    /// Copies the catalog id list and calculates a single instance in the active document.
    /// </summary>
    public void CalculateRvtInstanceItem(long _rvtObjId, IList<CatalogIdM> _catalogIds, string _decCatUID)
    {
        var document = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
        var catalogCalculationSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        catalogCalculationSrv.CalculateRvtInstanceItem(_rvtObjId, _catalogIds.ToList(), document, _decCatUID);
    }

    /// <summary>
    /// Differs from OnShowSelectectedTypeOnRevit only in the command type: RVTTOCATALOG here,
    /// CATALOGTORVT there.
    /// </summary>
    public void OnShowSelectedOnRevit(List<long> elementIds)
    {
        var rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        var mainVM = HostApp.IHstApp.GetService<MainVM>();
        rvtDataProvider.ShowSelectedElmnts(elementIds, RvtCmdType.RVTTOCATALOG, mainVM.ActiveCatalogInfo.Uid);
    }

    public void OnShowSelectectedTypeOnRevit(List<long> elementIds)
    {
        var rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        var mainVM = HostApp.IHstApp.GetService<MainVM>();
        rvtDataProvider.ShowSelectedElmnts(elementIds, RvtCmdType.CATALOGTORVT, mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// Shows every element that has data for the active catalog (filter "withcat") by collecting
    /// their numeric ids.
    /// </summary>
    public void OnShowRevitItemsWithData()
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        HostVM hostVM = HostApp.IHstApp.GetService<HostVM>();
        var elements = hostVM.RvtDataProvider.GetRvtElements(RvtFilterType.withcat.ToString(), mainVM.ActiveCatalogInfo.Uid);
        List<long> elementIds = new List<long>();
        foreach (Autodesk.Revit.DB.Element element in elements)
        {
            elementIds.Add(element.Id.Value);
        }
        hostVM.RvtDataProvider.ShowSelectedElmnts(elementIds, RvtCmdType.RVTTOCATALOG, mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// Makes two lookups per element, and each lookup resolves the services and the document again,
    /// so the work grows with the number of linked elements.
    /// </summary>
    public void OnShowRvtItemsByCatId(string catElmntId)
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        var rvtElements = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.GetRvtElements(RvtFilterType.withcat.ToString(), mainVM.ActiveCatalogInfo.Uid);
        List<long> rvtElementIds = new List<long>();

        // An element is added when the catalog element is linked to it or to its type.
        foreach (Autodesk.Revit.DB.Element rvtElement in rvtElements)
        {
            if (IsRvtElmntContainCatElmnt(RvtCmdType.SELECT, rvtElement.UniqueId, catElmntId)
                || IsRvtElmntContainCatElmnt(RvtCmdType.UPDATE, rvtElement.UniqueId, catElmntId))
            {
                rvtElementIds.Add(rvtElement.Id.Value);
            }
        }

        var hostVM = HostApp.IHstApp.GetService<HostVM>();
        hostVM.RvtDataProvider.ShowSelectedElmnts(rvtElementIds, RvtCmdType.RVTTOCATALOG, mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// Mirror of OnShowRevitItemsWithData, using the "withoutcat" filter.
    /// </summary>
    public void OnShowRevitItemsWithoutData()
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        HostVM hostVM = HostApp.IHstApp.GetService<HostVM>();
        var elements = hostVM.RvtDataProvider.GetRvtElements(RvtFilterType.withoutcat.ToString(), mainVM.ActiveCatalogInfo.Uid);
        List<long> elementIds = new List<long>();
        foreach (Autodesk.Revit.DB.Element element in elements)
        {
            elementIds.Add(element.Id.Value);
        }
        hostVM.RvtDataProvider.ShowSelectedElmnts(elementIds, RvtCmdType.RVTTOCATALOG, mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// Removes the given catalog id from the element, within the active catalog only.
    /// </summary>
    public void UnlinkCatalogData(long rvtObjId, string elvadexCatIdForRemove)
    {
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;

        RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        rvtDataProvider.UnlinkCatData(rvtObjId, elvadexCatIdForRemove, catalogUid);
    }

    /// <summary>
    /// Copies the observable collection to a list and returns the writer's result.
    /// </summary>
    public bool ExportCalculateItemToExcel(string fileFullPath, ObservableCollection<CalculateItemM> calculateItemMs,
        string calctTime, string progectName)
    {

        IXlsxSrv xlsxSrv = HostApp.IHstApp.GetService<IXlsxSrv>();
        return xlsxSrv.ExportCalculateItemToExcel(fileFullPath, calculateItemMs.ToList(), calctTime, progectName);
    }

    /// <summary>
    /// Passes the report table to the writer. Unlike the calc-item export, it returns no result.
    /// </summary>
    public void ExportReutToExcel(string fileFullPath, DataTable dataReut, string calctTime, string progectName)
    {

        IXlsxSrv xlsxSrv = HostApp.IHstApp.GetService<IXlsxSrv>();
        xlsxSrv.ExportReutToExcel(fileFullPath, dataReut, calctTime, progectName);
    }

    /// <summary>
    /// Runs the same report steps as Calculte, but only on the current selection, and stops at
    /// Result1.
    /// </summary>
    public ObservableCollection<SelectedCatalogItemM> GetCatElmsFromSelectedRvtObject()
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        var rvtElements = rvtDataProvider.GetRvtElements(RvtFilterType.selection.ToString(), mainVM.ActiveCatalogInfo.Uid);
        ICatalogCalculationSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        List<object> calcReport = catalogSrv.FillCalcReport(rvtDataProvider.RvtUIApp.ActiveUIDocument,
            rvtElements.Cast<Autodesk.Revit.DB.Element>().ToList(), mainVM.ActiveCatalogInfo.Uid);
        List<object> objs = catalogSrv.Result1(calcReport);
        return Mapper.MapToSelectedCatItems(objs);
    }

    /// <summary>
    /// Returns the elements given by the "selectionall" filter for the active catalog.
    /// </summary>
    public List<object> GetAllRvtSelectedElmnts()
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        return HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.GetRvtElements(RvtFilterType.selectionall.ToString(), mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// With onlyPossibles, only parameters matching the units catalog are requested; otherwise all
    /// parameters are requested and null is passed as the units catalog. The count and area cases
    /// below return their own single entry and ignore that list.
    /// </summary>
    public ObservableCollection<ParameterM> GetPossibleParams(string rvtInstElmntUId, string rvtTypeElmntUId, UnitsCatalogM _unitsCatalog, bool onlyPossibles = false)
    {
        var catalogSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        Autodesk.Revit.DB.Document document = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
        List<Autodesk.Revit.DB.Parameter> parameters = new List<Autodesk.Revit.DB.Parameter>();
        if (onlyPossibles)
        {
            //добавляем все параметры которые добавлены в rvt_mapping - те добавляем все с ucat iscalc
            parameters = catalogSrv.GetPossibleParams(document, rvtInstElmntUId, rvtTypeElmntUId, true, _unitsCatalog);
        }
        else
        {
            parameters = catalogSrv.GetPossibleParams(document, rvtInstElmntUId, rvtTypeElmntUId, false, null);
        }

        // The counted unit (as CalculateRvtTypeItem counts it) is measured by no parameter: it offers
        // the count itself, one piece an element.
        if (_unitsCatalog.UnitsRvt.Uid.Equals("38d71202-5e1b-4626-b39b-16f7a7dfa502"))
        {
            // One built-in entry with the value 1, so each element counts as one piece.
            return new ObservableCollection<ParameterM> { new ParameterM { ParameterName = "Count", StringValue = "1", IsBuiltInParameter = true, ConvertParamValue = 1, Rvt_Mapping = "Count" } };
        }
        // Area units offer one built-in entry, the element's area in the catalog's unit: the first
        // of its parameters measured in one of the unit's areas.
        if (_unitsCatalog.UnitsRvt.Type.Equals("Area", StringComparison.OrdinalIgnoreCase))
        {
            // This entry is built from a second query made with onlyPossibles set to true,
            // whatever the caller passed.
            var item = new ParameterM();
            item.ParameterName = "Area";
            item.StringValue = "Km2";
            item.IsBuiltInParameter = true;
            // Takes the first mapped parameter's converted value; with none, it is 0. For example,
            // if the first matching area parameter converts to 12.5, the single Area entry carries
            // 12.5.
            item.ConvertParamValue = Mapper.Map(catalogSrv.GetPossibleParams(document, rvtInstElmntUId, rvtTypeElmntUId, true, _unitsCatalog),
                _unitsCatalog.CalculationUnit.Rvt_mapping_per_version).FirstOrDefault()?.ConvertParamValue ?? 0;
            item.Rvt_Mapping = "Area";

            return new ObservableCollection<ParameterM>
            {
                item
            };
        }
        else
        {
            // For any other unit, every fetched parameter is mapped using the unit's per-version
            // mapping.
            return Mapper.Map(parameters, _unitsCatalog.CalculationUnit.Rvt_mapping_per_version);
        }
    }

    #endregion RVT functions

    #region DATAGRID functions

    /// <summary>
    /// Resolves the active document and catalog Uid on every call, so the answer always reflects
    /// the current state of the active catalog.
    /// </summary>
    public bool IsRvtElmntContainCatElmnt(RvtCmdType rvtCmdType, string rvtElmntId, string catElmntId)
    {
        ICatalogCalculationSrv catalogCalculationSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        Autodesk.Revit.DB.Document document = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;

        return catalogCalculationSrv.IsRvtElmntContainCatElmnt(document, rvtCmdType, rvtElmntId, catElmntId, catalogUid);
    }

    /// <summary>
    /// Same resolution as IsRvtElmntContainCatElmnt, but returns the linked catalog element itself.
    /// </summary>
    public CatalogElement GetCatElmntFromRvtElmnt(RvtCmdType rvtCmdType, string rvtElmntInstId, string catElmntId)
    {
        ICatalogCalculationSrv catalogCalculationSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();
        Autodesk.Revit.DB.Document document = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;

        return catalogCalculationSrv.GetCatElmntFromRvtElmnt(document, rvtCmdType, rvtElmntInstId, catElmntId, catalogUid);
    }

    /// <summary>
    /// Stores catElmnt on the element with the given instance id, under the active catalog.
    /// </summary>
    public void UpdateRvtElmntColl(RvtCmdType rvtCmdType, CatalogElement catElmnt, string rvtElmntInstId)
    {
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;

        HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.UpdateCatData(rvtCmdType, catElmnt, rvtElmntInstId, catalogUid);

    }

    /// <summary>
    /// Passes the element's UniqueId, so the result matches a call made with that id directly.
    /// </summary>
    public CatalogElement GetCatalogElement(RvtCmdType rvtCmdType, Autodesk.Revit.DB.Element element, string itemId)
    {
        return GetCatElmntFromRvtElmnt(rvtCmdType, element.UniqueId, itemId);
    }

    /// <summary>
    /// The possible parameters of the element and its type, each name once.
    /// </summary>
    public ObservableCollection<ParameterM> GetDictinctValueInCatalogElements(Autodesk.Revit.DB.Element element, Autodesk.Revit.DB.Document document, UnitsCatalogM unitsCatalog, bool onlyPossibles = false)
    {
        // An element with no type element passes an empty type id.
        string typeUid = document.GetElement(element.GetTypeId())?.UniqueId ?? string.Empty;
        // GroupBy keeps the first parameter of each name, in the order GetPossibleParams returns
        // them. Two entries named Length become one.
        return new ObservableCollection<ParameterM>(GetPossibleParams(element.UniqueId, typeUid, unitsCatalog, onlyPossibles)
            .GroupBy(x => x.ParameterName).Select(x => x.First()));
    }

    /// <summary>
    /// Passes the element's UniqueId on to UpdateRvtElmntColl.
    /// </summary>
    public void AddValueInCatalogElement(RvtCmdType rvtCmdType, CatalogElement catalogElement, Autodesk.Revit.DB.Element element)
    {
        UpdateRvtElmntColl(rvtCmdType, catalogElement, element.UniqueId);
    }

    #endregion DATAGRID functions

    #region UUIDS INTERFACE

    #region update catalog

    /// <summary>
    /// Fetches the web metadata and data before comparing, and finds the local catalog by the web
    /// catalog's Uid. It returns true only when the web catalog is newer and the user agrees. It
    /// returns false when it is not newer, when the user declines, or on any error.
    /// </summary>
    public bool UpdataCatalogByWeb()
    {
        IRvtDlgSrv dlgService = HostApp.IHstApp.GetService<IRvtDlgSrv>();
        IEncryptionSrv encryptionService = HostApp.IHstApp.GetService<IEncryptionSrv>();

        try
        {
            IWebServiceSrv webServiceSrv = HostApp.IHstApp.GetService<IWebServiceSrv>();
            CatalogInfo newCatalogInfo = webServiceSrv.GetCatalogMetadata();
            Catalog newCatalog = webServiceSrv.GetCatalogData();
            Catalog currentCatalog = HostApp.IHstApp.GetService<ICatalogSrv>().GetCatalogById(newCatalogInfo.Uid);

            // проверка на более новую версию
            if (currentCatalog.CatalogInfo.IsNewerCatalog(newCatalogInfo))
            {
                if (dlgService.QuestionYesNo($"Обновить каталог {newCatalogInfo.Name}\n{newCatalogInfo.Version}_{newCatalogInfo.CreatedDate}?"))
                {
                    //изменяем текущую elvadexCatalog
                    Catalog updatedCatalog = updateCurrentCat(newCatalogInfo, newCatalog, currentCatalog);
                    // The current file is backed up, keeping up to 3 backups, before the same path
                    // is overwritten.
                    CatalogHelper.SaveToBackup(updatedCatalog.CatalogInfo.CatalogFullPath, backupCount: 3);
                    HostApp.IHstApp.GetService<IJsonSrv>().WriteEncryptedCat(encryptionService, updatedCatalog, updatedCatalog.CatalogInfo.CatalogFullPath);
                    dlgService.Info($"Каталог обновлен.");
                    return true;
                }
            }

        }
        catch (Exception ex)
        {
            // Any failure, including in the web calls, shows one generic warning and logs the
            // message.
            dlgService.Warning(message: General.TXT_ERR_14);
            HostApp.IHstApp.GetService<ILogSrv>().ERR(General.TXT_ERR_15 + ex.Message);
        }

        return false;
    }

    /// <summary>
    /// Changes oldCatalog in place and returns it. Only the name (with the TEXT_UPDATED suffix),
    /// version, date, description and Data change; every other field stays as in the local catalog.
    /// </summary>
    private Catalog updateCurrentCat(CatalogInfo newCatalogInfo, Catalog newCatalog, Catalog oldCatalog)
    {
        oldCatalog.CatalogInfo.Name = newCatalogInfo.Name + General.TEXT_UPDATED;
        oldCatalog.CatalogInfo.Version = newCatalogInfo.Version;
        oldCatalog.CatalogInfo.CreatedDate = newCatalogInfo.CreatedDate;
        oldCatalog.CatalogInfo.Description = newCatalogInfo.Description;
        oldCatalog.Data = newCatalog.Data;
        return oldCatalog;
    }
    #endregion update catalog

    #region TreeItem.rvtcat functions

    /// <summary>
    /// Wraps the service's tree items for itemId in the active catalog in a new collection.
    /// </summary>
    public ObservableCollection<TreeItemM> GetCatItemById(string _itemId)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        return new ObservableCollection<TreeItemM>(catalogSrv.GetCatItemCollById(mainVM.ActiveCatalogInfo.Uid, _itemId));
    }

    #endregion TreeItem.rvtcat functions

    #region mapping functions

    /// <summary>
    /// The save dialog opens in the model's folder with &lt;model name&gt;_&lt;catalog name&gt; as
    /// the suggested name. An empty path means no export.
    /// </summary>
    public void ExportRvtMap()
    {
        IRvtDlgSrv dlgSrv = HostApp.IHstApp.GetService<IRvtDlgSrv>();
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();

        string filter = RvtDlgConsts.MAP_FILTER;
        string savePath = dlgSrv.SaveFileDialogShow(filter, Path.GetDirectoryName(MainVM.CurDocument.PathName),
            MainVM.CurDocument.GetDocNameWithoutExtension() + '_' + mainVM.ActiveCatalogInfo.Name);
        if (!string.IsNullOrEmpty(savePath))
        {
            var hostVM = HostApp.IHstApp.GetService<HostVM>();
            var rvtDataProvider = hostVM.RvtDataProvider;
            List<object> SelCatRvtItems = rvtDataProvider.GetRvtElements(RvtFilterType.withcat.ToString(), mainVM.ActiveCatalogInfo.Uid);
            MappingRules mapping = rvtDataProvider.GetRvtMaping(SelCatRvtItems, mainVM.ActiveCatalogInfo.Uid);
            // The file is stamped with the current language, so ImportRvtMap can refuse a file
            // written under another language.
            mapping.LanguageType = MainVM.LanguageType;
            HostApp.IHstApp.GetService<IJsonSrv>().Write(mapping, savePath);
            // The status bar shows how many rule elements were written.
            mainVM.StatusBar.Message = string.Format(General.TXT_5, mapping.RuleElements.Count);
        }
    }

    /// <summary>
    /// Casts every element linked to the active catalog to Element, then clears their mapping
    /// settings for that catalog.
    /// </summary>
    public void RemoveAllRvtMapSettings()
    {
        var mainVM = HostApp.IHstApp.GetService<MainVM>();
        var hostVM = HostApp.IHstApp.GetService<HostVM>();
        var rvtDataProvider = hostVM.RvtDataProvider;

        List<object> SelCatRvtItems = hostVM.RvtDataProvider.GetRvtElements(RvtFilterType.withcat.ToString(), mainVM.ActiveCatalogInfo.Uid);
        List<Autodesk.Revit.DB.Element> rvtElements = new List<Autodesk.Revit.DB.Element>();
        SelCatRvtItems.ForEach(x => rvtElements.Add((Autodesk.Revit.DB.Element)x));

        rvtDataProvider.RemoveAllRvtMapSettings(rvtElements, mainVM.ActiveCatalogInfo.Uid);
    }

    /// <summary>
    /// Reads a mapping file chosen by the user and applies it to every project element (filter
    /// "projectall"), not only to elements already linked.
    /// </summary>
    public void ImportRvtMap()
    {
        IRvtDlgSrv dlgSrv = HostApp.IHstApp.GetService<IRvtDlgSrv>();
        IJsonSrv jsonSrv = HostApp.IHstApp.GetService<IJsonSrv>();
        MainVM? mainVM = HostApp.IHstApp.GetService<MainVM>();
        string catalogUid = mainVM.ActiveCatalogInfo.Uid;
        RvtDataProvider rvtDataProvider = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;

        string filter = RvtDlgConsts.MAP_FILTER;
        string openPath;
        if (dlgSrv.SelectFileDialog(out openPath, filter, RvtDlgConsts.TITLE_SELECTCATALOGS))
        {
            MappingRules mapping = jsonSrv.Read<MappingRules>(openPath);
            // On a language mismatch, the warning names the file's language and nothing is
            // imported.
            if (!mapping.LanguageType.Equals(MainVM.LanguageType))
            {
                dlgSrv.Warning(string.Format(General.TXT_6, mapping.LanguageType));
                return;
            }

            List<object> rvtElements = rvtDataProvider.GetRvtElements(RvtFilterType.projectall.ToString(), catalogUid);
            rvtDataProvider.ImportCatData(mapping, rvtElements, catalogUid);
            mainVM.StatusBar.Message = string.Format(General.TXT_7, mapping.RuleElements.Count);
        }
    }

    #endregion mapping functions

    #region FAIL FAMILIES functions

    /// <summary>
    /// Looks only at elements linked to the active catalog and leaves the matching on
    /// notDeclaredCatId to RvtDataAccess.
    /// </summary>
    public List<NotDeclaredCatItem> GetNotDeclaredCatItemColl(string notDeclaredCatId)
    {
        RvtDataProvider rvtData = HostApp.IHstApp.GetService<HostVM>().RvtDataProvider;
        string catalogUid = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;
        var rvtElements = rvtData.GetRvtElements(RvtFilterType.withcat.ToString(), catalogUid);
        return RvtDataAccess.GetCatFromRvtElmnts(rvtData.RvtUIApp.ActiveUIDocument, rvtElements, catalogUid, notDeclaredCatId);
    }

    #endregion FAIL FAMILIES functions

    #region FROUTDOCKABLEPANEL functions

    /// <summary>
    /// Changes the name, description and version of the active catalog and writes the file back
    /// encrypted to its own path. Failures are logged and not rethrown.
    /// </summary>
    public void UpdateCatalogInfo(string name, string description, string version)
    {
        ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();
        IEncryptionSrv encryptionService = HostApp.IHstApp.GetService<IEncryptionSrv>();
        try
        {
            Catalog catalog = catalogSrv.GetCatalogById(mainVM.ActiveCatalogInfo.Uid);
            catalog.CatalogInfo.Name = name;
            catalog.CatalogInfo.Description = description;
            catalog.CatalogInfo.Version = version;

            IJsonSrv JsonService = HostApp.IHstApp.GetService<IJsonSrv>();
            JsonService.WriteEncryptedCat(encryptionService, catalog, catalog.CatalogInfo.CatalogFullPath);

        }
        catch (Exception ex)
        {
            HostApp.IHstApp.GetService<ILogSrv>().ERR(General.TEXT_ERROR_6 + ex.Message);
        }
    }
    /// <summary>
    /// Returns false when the file is already gone or the user declines. Otherwise it deletes the
    /// file and returns true.
    /// </summary>
    public bool DeleteCatalog(string catUID)
    {
        MainVM mainVM = HostApp.IHstApp.GetService<MainVM>();

        Catalog catalog = HostApp.IHstApp.GetService<ICatalogSrv>().GetCatalogById(catUID);
        IRvtDlgSrv dlgService = HostApp.IHstApp.GetService<IRvtDlgSrv>();

        if (!File.Exists(catalog.CatalogInfo.CatalogFullPath))
        {
            return false;
        }

        if (!dlgService.QuestionYesNo($"Удалить каталог?\n{Path.GetFileName(catalog.CatalogInfo.CatalogFullPath)}"))
        {
            return false;
        }

        // Deletes only the file on disk.
        File.Delete(catalog.CatalogInfo.CatalogFullPath);
        // Deleting the active catalog leaves no catalog active; the browser view is then shown.
        if (mainVM.ActiveCatalogInfo.Uid == catUID)
        {
            mainVM.ActiveCatalogInfo.Uid = string.Empty;
        }
        // Runs after every successful deletion, whether or not the deleted catalog was the active
        // one.
        mainVM.ShowCatBrowserCmd.Execute(GeomConsts.TEXT_CATBROWSER_VIEW);
        return true;
    }

    #endregion FROUTDOCKABLEPANEL functions
}

#endregion UUIDS INTERFACE
