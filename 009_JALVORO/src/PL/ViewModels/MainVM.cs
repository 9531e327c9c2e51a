using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Autodesk.Revit.DB;
using CommunityToolkit.Mvvm.Input;
using JALVORO.DL;
using JALVORO.DL.Models;
using JALVORO.PL.Models;
using JALVORO.PL.Views;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;

namespace JALVORO.PL.ViewModels
{
    /// <summary>
    /// The main panel: the settings, the Revit unit types, the catalog library and the active catalog,
    /// loaded when the panel is made, and the view shown in its work area.
    /// </summary>
    public class MainVM : BaseVM
    {
        public const string UnitsRvtCatalogFile = "UnitsRvtCatalog.json";

        private CatalogInfoM _activeCatalogInfo;
        private AppSettingsM _appSettings;
        private List<CatalogInfoM> _catalogs;
        private object _workPanelView;

        public MainVM()
        {
            ShowCatBrowserCmd = new RelayCommand<object>(_ => OnShowCatBrowser());
            RvtParameterMapingCmd = new RelayCommand<object[]>(OnRvtParameterMaping);
            IDataProvider dp = HostApp.IHstApp.GetService<IDataProvider>();
            ShowSelectedItemsCmd = new RelayCommand(dp.GetRvtSelectedItemsProps);
            ShowRvtItemsWithDataCmd = new RelayCommand(dp.OnShowRevitItemsWithData);
            ShowRvtItemsWithoutDataCmd = new RelayCommand(dp.OnShowRevitItemsWithoutData);
            ExportRvtMapCmd = new RelayCommand(dp.ExportRvtMap);
            ImportRvtMapCmd = new RelayCommand(dp.ImportRvtMap);
            RemoveAllRvtMapSettingsCmd = new RelayCommand(dp.RemoveAllRvtMapSettings);
            NewCatalogCmd = LibraryWriteCmd(() => dp.CatConvertFromXlsxToJson(true));
            UpdateCatalogCmd = LibraryWriteCmd(() => dp.CatConvertFromXlsxToJson());
            UpdateCatalogByWebCmd = LibraryWriteCmd(() => dp.UpdataCatalogByWeb());
            DeleteCatalogCmd = LibraryWriteCmd(() => dp.DeleteCatalog(ActiveCatalogInfo.Uid));
            UpdateCatalogInfoCmd = LibraryWriteCmd(() => dp.UpdateCatalogInfo(ActiveCatalogInfo.Name, ActiveCatalogInfo.Description, ActiveCatalogInfo.Version));
            UpdateCatalogUnitDefinitionsCmd = new RelayCommand(OnUpdateCatalogUnitDefinitions);
            SelectActiveCatalogCmd = new RelayCommand<CatalogInfoM>(OnSelectActiveCatalog, c => c != null);
            CalculateCmd = new RelayCommand<string>(OnCalculate);
            ShowSelectedCatalogItemsCmd = new RelayCommand(OnShowSelectedCatalogItems);

            IDataProvider dataProvider = HostApp.IHstApp.GetService<IDataProvider>();
            AppSettings = dataProvider.AppSettingsRead();
            UnitsRvtCatalogM = dataProvider.LoadUnitsRvtCatalog(Path.Combine(DllHelper.GetApp_Data_Dir(), UnitsRvtCatalogFile));
            LoadLibrary();
        }

        /// <summary>
        /// Revit's interface language, set at start-up.
        /// </summary>
        public static string LanguageType { get; set; } = string.Empty;

        public static Document CurDocument => HostApp.IHstApp.GetService<HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;

        /// <summary>
        /// The catalog as it was before a search, restored when the search is cancelled.
        /// </summary>
        public static CatalogM TmpCatalogMClone { get; set; }

        public static UnitsRvtCatalogM UnitsRvtCatalogM { get; set; } = new UnitsRvtCatalogM();

        public StatusBarVM StatusBar { get; } = new StatusBarVM();

        public bool IsDebug { get; set; }

        public CatalogInfoM ActiveCatalogInfo
        {
            get => _activeCatalogInfo;
            set => SetProperty(ref _activeCatalogInfo, value);
        }

        /// <summary>
        /// The catalogs of the library.
        /// </summary>
        public List<CatalogInfoM> Catalogs
        {
            get => _catalogs;
            private set => SetProperty(ref _catalogs, value);
        }

        public AppSettingsM AppSettings
        {
            get => _appSettings;
            set => SetProperty(ref _appSettings, value);
        }

        public BaseView WorkPanelView
        {
            get => (BaseView)_workPanelView;
            set => SetProperty(ref _workPanelView, value);
        }

        public RelayCommand<object> ShowCatBrowserCmd { get; }

        /// <summary>
        /// Shows the parameter mapping of a catalog element: [parameters, catalog item, selected element, rules].
        /// </summary>
        public RelayCommand<object[]> RvtParameterMapingCmd { get; }

        /// <summary>
        /// The catalog elements linked to the selected elements and their types, in the selected-items dialog.
        /// </summary>
        public RelayCommand ShowSelectedItemsCmd { get; }

        public RelayCommand ShowRvtItemsWithDataCmd { get; }

        public RelayCommand ShowRvtItemsWithoutDataCmd { get; }

        /// <summary>
        /// The mapping rules (the links of the model's types and elements) to a file, from a file, and cleared.
        /// </summary>
        public RelayCommand ExportRvtMapCmd { get; }

        public RelayCommand ImportRvtMapCmd { get; }

        public RelayCommand RemoveAllRvtMapSettingsCmd { get; }

        /// <summary>
        /// A new catalog from a workbook; the active one updated from a workbook or from the web; the active one deleted.
        /// </summary>
        public RelayCommand NewCatalogCmd { get; }

        public RelayCommand UpdateCatalogCmd { get; }

        public RelayCommand UpdateCatalogByWebCmd { get; }

        public RelayCommand DeleteCatalogCmd { get; }

        /// <summary>
        /// The active catalog's name, description and version, as edited in ActiveCatalogInfo, saved to its file;
        /// its unit definitions edited and saved.
        /// </summary>
        public RelayCommand UpdateCatalogInfoCmd { get; }

        public RelayCommand UpdateCatalogUnitDefinitionsCmd { get; }

        /// <summary>
        /// Makes a catalog of the library the active one and keeps it in the settings.
        /// </summary>
        public RelayCommand<CatalogInfoM> SelectActiveCatalogCmd { get; }

        /// <summary>
        /// The estimate of the model's elements (an RvtFilterType name; without one the report selection is asked:
        /// all elements of the project or the selection) in the work area.
        /// </summary>
        public RelayCommand<string> CalculateCmd { get; }

        /// <summary>
        /// The catalog elements the selected elements have in common, in the work area.
        /// </summary>
        public RelayCommand ShowSelectedCatalogItemsCmd { get; }

        /// <summary>
        /// A command writing to the library, after which the library and the active catalog are read again.
        /// </summary>
        private RelayCommand LibraryWriteCmd(Action write) => new RelayCommand(() =>
        {
            write();
            LoadLibrary();
        });

        private void LoadLibrary()
        {
            IDataProvider dataProvider = HostApp.IHstApp.GetService<IDataProvider>();
            dataProvider.LoadAllCatalogs(AppSettings.CatalogsRootPath);
            Catalogs = dataProvider.GetCatalogInfoColl();
            ActiveCatalogInfo = Catalogs.Find(c => c.Uid == AppSettings.ActiveCatalog.Uid) ?? new CatalogInfoM();
        }

        private void OnSelectActiveCatalog(CatalogInfoM catalog)
        {
            AppSettings.ActiveCatalog.Uid = catalog.Uid;
            if (!HostApp.IHstApp.GetService<IDataProvider>().AppSettingsWrite(AppSettings))
                HostApp.IHstApp.GetService<IRvtDlgSrv>().Warning(General.TEXT_ACTIVECAT_ERR);
            LoadLibrary();
        }

        private void OnUpdateCatalogUnitDefinitions()
        {
            var catalogInfo = (CatalogInfoM)ActiveCatalogInfo.Clone();
            var editorM = new CatalogEditorM { UnitsCatalogs = catalogInfo.Units.UnitsCatalogs, CatalogUnitDefinitions = catalogInfo.CatalogConfiguration.CatalogUnitDefinitions };
            if (!DataProvider._showCatalogEditorDialog(new CatalogEditorVM(editorM))) return;
            catalogInfo.CatalogConfiguration.CatalogUnitDefinitions = editorM.UnitsCatalogs.MapCatUnitDefColl();
            HostApp.IHstApp.GetService<IDataProvider>().UpdateCatalogUnitDefinitions(catalogInfo);
            LoadLibrary();
        }

        private void OnCalculate(string filter)
        {
            filter ??= AskReportSelection();
            if (filter == null) return;
            List<object> result = HostApp.IHstApp.GetService<IDataProvider>().Calculte(filter);
            var calculateVM = HostApp.IHstApp.GetService<CalculateItemsVM>();
            calculateVM.CalculateItems = (ObservableCollection<CalculateItemM>)result[0];
            calculateVM.ElementRows = (ObservableCollection<DebugM.Result1M>)result[1];
            calculateVM.StartEndTime = (CalcReportStartEndTimeM)result[2];
            calculateVM.NotDeclaredCatIds = (List<string>)result[3];
            BaseView view = HostApp.IHstApp.GetService<CalculateItemsView>();
            view.DataContext = calculateVM;
            WorkPanelView = view;
        }

        /// <summary>
        /// The RvtFilterType name of the elements chosen in the report selection, or null. The view is made in
        /// this method of its own, so that the estimate's code loads where WPF is absent (the tests under Mono).
        /// </summary>
        private static string AskReportSelection()
        {
            var view = new CalculateReportSelectionView();
            if (!new BaseDialogVM().ShowDialog(view, General.TEXT_CAL_SELECTION, 360, 180, false, 360, 180, false))
                return null;
            return (view.ViewAllElements.IsChecked == true ? RvtFilterType.projectall : RvtFilterType.selection).ToString();
        }

        private void OnShowSelectedCatalogItems()
        {
            var selectedVM = HostApp.IHstApp.GetService<SelectedCatalogItemsVM>();
            selectedVM.SelectedCatalogItems = HostApp.IHstApp.GetService<IDataProvider>().GetCatElmsFromSelectedRvtObject();
            BaseView view = HostApp.IHstApp.GetService<SelectedCatalogItemsView>();
            view.DataContext = selectedVM;
            WorkPanelView = view;
        }

        private void OnShowCatBrowser()
        {
            var browserVM = HostApp.IHstApp.GetService<CatalogBrowserTreeVM>();
            browserVM.CatalogM = HostApp.IHstApp.GetService<IDataProvider>().GetCatalogMById(ActiveCatalogInfo.Uid);
            BaseView view = HostApp.IHstApp.GetService<CatalogBrowserTreeView>();
            view.DataContext = browserVM;
            WorkPanelView = view;
        }

        private void OnRvtParameterMaping(object[] args)
        {
            var mapingVM = HostApp.IHstApp.GetService<RvtParametersMapingVM>();
            mapingVM.Parameters = (ObservableCollection<ParameterM>)args[0];
            mapingVM.CatalogItem = (TreeItemM)args[1];
            mapingVM.RvtElement = (RvtSelectedElmntM)args[2];
            mapingVM.Rules = (ObservableCollection<RuleCalcListItem>)args[3];
            BaseView view = HostApp.IHstApp.GetService<RvtParametersMaping>();
            view.DataContext = mapingVM;
            WorkPanelView = view;
        }
    }
}
