using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using JALVORO.DL;
using TCADCATCOM.DL.Models.CalcSettings;
using CalcParameter = TCADCATCOM.DL.Models.CalcSettings.Parameter;
using JALVORO.DL.Models;
using JALVORO.PL.Models;
using JALVORO.PL.Views;
using JALVORO.SL;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;

namespace JALVORO.PL.ViewModels
{
    /// <summary>
    /// Where the catalog is in a spreadsheet: the sheet, the first row and the column of each field,
    /// offered with the workbook's sheets and the names in the row above the first one.
    /// </summary>
    public class ExcelConfigurationVM : BaseDialogVM
    {
        public ExcelConfigurationVM(string xlsxPath = "")
        {
            XlsxPath = xlsxPath;
            if (string.IsNullOrEmpty(xlsxPath)) return;
            var xlsxSrv = new XlsxSrv(LogSrv.App);
            Sheets = xlsxSrv.GetSheetsList(xlsxPath);
            if (Sheets.Count > 0 && Configuration.StartRow > 0)
                Columns = xlsxSrv.GetExcelRow(xlsxPath, Sheets[Configuration.IndexShit], Configuration.StartRow - 1);
        }

        public string XlsxPath { get; }

        public List<string> Sheets { get; } = new List<string>();

        public List<string> Columns { get; } = new List<string>();

        public ExcelConfigurationM Configuration { get; } = new ExcelConfigurationM();

        public ExcelConfigurationM GetExcelConfigurationM() => Configuration;

        public bool ShowDialog(ExcelConfigurationView excelConfigurationView, string titleName, double MinWidth, double MinHeight) =>
            ShowDialog(excelConfigurationView, titleName, MinWidth, MinHeight, true, MinWidth, MinHeight, true);
    }

    /// <summary>
    /// The units of a new catalog and how each is calculated; a unit not yet set is not calculated ("None").
    /// </summary>
    public class CatalogEditorVM : BaseDialogVM
    {
        public CatalogEditorVM(CatalogEditorM catalogEditorM)
        {
            CatalogEditorM = catalogEditorM;
            foreach (UnitsCatalogM unit in catalogEditorM.UnitsCatalogs.Where(u => u.UnitsRvt == null))
                unit.UnitsRvt = unit.UnitsRvts.FirstOrDefault(r => r.Uid == "None") ?? new UnitsRvtM { Uid = "None", Type = "None" };
        }

        public CatalogEditorM CatalogEditorM { get; }

        public ObservableCollection<UnitsCatalogM> UnitsCatalogs => CatalogEditorM.UnitsCatalogs;

        public bool ShowDialog(CatalogEditorView catalogEditorView, string titleName, double MinWidth, double MinHeight) =>
            ShowDialog(catalogEditorView, titleName, MinWidth, MinHeight, true, MinWidth, MinHeight, true);
    }

    /// <summary>
    /// The parameter mapping of a catalog element to a model element.
    /// </summary>
    public class RvtParametersMapingVM : BaseVM
    {
        public RvtParametersMapingVM()
        {
            SaveCmd = new RelayCommand(OnSave);
        }

        /// <summary>
        /// Links the catalog element to the model element (or its type, as RvtElement.RvtCmdType
        /// says), its quantity calculated from the checked parameters.
        /// </summary>
        public RelayCommand SaveCmd { get; }

        public ObservableCollection<ParameterM> Parameters { get; set; }

        public TreeItemM CatalogItem { get; set; }

        public RvtSelectedElmntM RvtElement { get; set; }

        public ObservableCollection<RuleCalcListItem> Rules { get; set; }

        private void OnSave()
        {
            var mainVM = HostApp.IHstApp.GetService<MainVM>();
            var catalogElement = new CatalogElement(mainVM.ActiveCatalogInfo.Uid, CatalogItem.ItemId, CatalogItem.Description);
            foreach (RuleCalcListItem rule in Rules.Where(r => r.IsChecked))
                catalogElement.Parameters.Add(new CalcParameter(rule.ParameterName,
                    Parameters.FirstOrDefault(p => p.GetBuiltInParameterName() == rule.ParameterName)?.IsBuiltInParameter ?? false, string.Empty));
            HostApp.IHstApp.GetService<IDataProvider>().UpdateRvtElmntColl(RvtElement.RvtCmdType, catalogElement, RvtElement.Inst_UId);
        }
    }

    /// <summary>
    /// The catalog elements the selected elements have in common.
    /// </summary>
    public class SelectedCatalogItemsVM : BaseVM
    {
        private ObservableCollection<SelectedCatalogItemM> _selectedCatalogItems = new ObservableCollection<SelectedCatalogItemM>();

        public ObservableCollection<SelectedCatalogItemM> SelectedCatalogItems
        {
            get => _selectedCatalogItems;
            set => SetProperty(ref _selectedCatalogItems, value);
        }
    }

    /// <summary>
    /// An estimate: the calculated catalog elements, the model elements' rows, when it ran and the catalog
    /// elements that could not be calculated; exported to a workbook.
    /// </summary>
    public class CalculateItemsVM : BaseVM
    {
        private ObservableCollection<CalculateItemM> _calculateItems = new ObservableCollection<CalculateItemM>();
        private ObservableCollection<DebugM.Result1M> _elementRows = new ObservableCollection<DebugM.Result1M>();
        private CalcReportStartEndTimeM _startEndTime = new CalcReportStartEndTimeM();
        private List<string> _notDeclaredCatIds = new List<string>();

        public CalculateItemsVM()
        {
            ExportToExcelCmd = new RelayCommand(OnExportToExcel);
        }

        public ObservableCollection<CalculateItemM> CalculateItems
        {
            get => _calculateItems;
            set => SetProperty(ref _calculateItems, value);
        }

        /// <summary>
        /// Each catalog element linked to each model element, with the element's room.
        /// </summary>
        public ObservableCollection<DebugM.Result1M> ElementRows
        {
            get => _elementRows;
            set => SetProperty(ref _elementRows, value);
        }

        public CalcReportStartEndTimeM StartEndTime
        {
            get => _startEndTime;
            set => SetProperty(ref _startEndTime, value);
        }

        public List<string> NotDeclaredCatIds
        {
            get => _notDeclaredCatIds;
            set => SetProperty(ref _notDeclaredCatIds, value);
        }

        public RelayCommand ExportToExcelCmd { get; }

        private void OnExportToExcel()
        {
            IRvtDlgSrv dlgSrv = HostApp.IHstApp.GetService<IRvtDlgSrv>();
            Autodesk.Revit.DB.Document document = MainVM.CurDocument;
            string savePath = dlgSrv.SaveFileDialogShow(RvtDlgConsts.XLSX_FILTER, Path.GetDirectoryName(document.PathName), document.GetDocNameWithoutExtension());
            if (string.IsNullOrEmpty(savePath)) return;
            if (!HostApp.IHstApp.GetService<IDataProvider>().ExportCalculateItemToExcel(savePath, CalculateItems,
                StartEndTime.StartTime.ToString("dd.MM.yyyy HH:mm:ss"), document.GetDocNameWithoutExtension()))
                dlgSrv.Warning(General.TEXT_CAL_EXPORT_ERR + savePath);
        }
    }
}
