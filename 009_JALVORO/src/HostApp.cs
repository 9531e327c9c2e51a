/*
 * Acts as the Revit external application. OnStartup records Revit's main window handle, wraps the
 * window and subscribes to application events, and builds the dependency-injection container. It
 * then copies Revit's UI language name into MainVM, adds a ribbon tab with three command buttons,
 * and finally resolves MainView with MainVM and hands the view to HostVM as the main panel. The
 * static properties hold these shared objects for the rest of the add-in, and OnShutdown turns the
 * event subscriptions off again. HostInit must run before any GetService call, since Services is
 * null until then.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

using Microsoft.Extensions.DependencyInjection;

using TCADCATCOM;
using TCADCATCOM.Utils;
using TCADCATCOM.SL;

using JALVORO.SL;
using JALVORO.DL;

using JALVORO.PL.Views;
using JALVORO.PL.ViewModels;

using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;


namespace JALVORO
{
  // ----------------------------------------------------------
  public class HostApp : IHostApp, IExternalApplication
  // ----------------------------------------------------------
  {
    //-----------------------------------------------
    private readonly ILogSrv _log;

    /// <summary>
    /// Raw handle of Revit's main window, stored in OnStartup and exposed statically together with
    /// its NativeWindow wrapper.
    /// </summary>
    public static nint WinHendler;
    public static NativeWindow RvtNativeWindow;

    /// <summary>
    /// Set to this instance in OnStartup after the ribbon is built; it stays null if startup throws
    /// earlier.
    /// </summary>
    public static IHostApp IHstApp { get; set; }
    /// <summary>
    /// Built once by HostInit; GetService resolves every service from this provider.
    /// </summary>
    public static IServiceProvider Services { get; private set; }
    public static RVT.RvtWindow RvtMainWindow { get; private set; }
    public static RVT.RvtEvents RvtAppEvents { get; private set; }
    public static RVT.Ribbon RvtRibbon { get; private set; }

    public static HostVM HostVM { get; set; }
    public static HostView HostView { get; set; }
    //-----------------------------------------------

    public readonly string CURR_DIR = string.Empty;
    /// <summary>
    /// Assembly file name passed with the image folder name to BitmapHelper to load the ribbon
    /// icons.
    /// </summary>
    public readonly string AppPath = @"JALVORO-2025.dll";

    //-----------------------------------------------
    public HostApp()
    {
      _log = LogSrv.App;

      // Captured once here and readonly, so GetCurrentDir returns this same folder for the
      // object's lifetime.
      CURR_DIR = AssemblyDirectory;
    }
    //-----------------------------------------------
    public Result OnShutdown(UIControlledApplication application)
    {
      try
      {
        // If startup failed before RevitInit, RvtAppEvents is still null; the resulting exception
        // is caught below and shutdown reports Failed.
        RvtAppEvents.Off();
      }
      catch (Exception ex)
      {

        _log.ERR(ex.Message ?? "");
        return Result.Failed;
      }
      return Result.Succeeded;
    }
    //-----------------------------------------------
    public Result OnStartup(UIControlledApplication application)
    {
      try
      {
        _log.INF("Solution was started");
        WinHendler = application.MainWindowHandle;
        RvtNativeWindow = NativeWindow.FromHandle(WinHendler);
        
        // Order matters: RevitInit creates the event wrapper that OnShutdown relies on, and
        // HostInit must come before SetMainPanelView, which resolves views through Services.
        RevitInit(application);
        HostInit();

        LanguageType _lang = application.ControlledApplication.Language;


        // Stored as the enum member name, so LanguageType.English_USA becomes the string
        // "English_USA".
        MainVM.LanguageType = Enum.GetName(typeof(LanguageType), _lang);


        RibbonInit(application);
        IHstApp = this;
        SetMainPanelView<MainView, MainVM>();
      }
      catch (Exception ex)
      {
        _log.ERR("Error on start: " + ex.Message);
        // Any startup exception is logged, then shown in a modal Revit dialog before Revit is told
        // the add-in failed.
        MsgErr(ex.Message ?? "");
        return Result.Failed;
      }
      return Result.Succeeded;
    }
    //-----------------------------------------------
    public static void MsgErr(string msg)
    {
      string _cmd = "show-msg-error";
      // TitleAutoPrefix false stops Revit from prefixing the title with the add-in name; the fixed
      // Id identifies this kind of dialog.
      TaskDialog rvtDlg = new TaskDialog("Error Message!")
      {
        TitleAutoPrefix = false,
        MainIcon = TaskDialogIcon.TaskDialogIconError,
        Id = _cmd,
        MainInstruction =
          "Due to an error, execution of the process has been stopped!",
        MainContent = msg,
        CommonButtons = TaskDialogCommonButtons.Ok
      };

      // Show blocks until the user presses OK.
      rvtDlg.Show();
    }
    //-----------------------------------------------
    private void RevitInit(UIControlledApplication application)
    {
      // Creates the window wrapper and switches event handling on; OnShutdown later calls Off on
      // this same RvtAppEvents object.
      RvtMainWindow = new RVT.RvtWindow(application.MainWindowHandle);
      RvtAppEvents = new RVT.RvtEvents(application);
      RvtAppEvents.On();
      // Passes the same name string that is used for the ribbon tab and panel to the show/hide
      // command's startup routine.
      RVT.Commands.ShowHideMainAppPanelCmd.ExecuteOnStartup
                     (application, "JALVORO-2025");
    }
    //-----------------------------------------------
    private void RibbonInit(UIControlledApplication application)
    {
      RvtRibbon = new RVT.Ribbon(application);

      // Creates the ribbon entry first; the panel below is then created with the same name string
      // for both of its arguments.
      RvtRibbon.InitRibbon("JALVORO-2025");



      RibbonPanel l1_panel = RvtRibbon.InitRibbonPanel("JALVORO-2025",
                                                       "JALVORO-2025");
      // Every button receives the Catalogues subfolder of the app data directory as its last
      // argument.
      string _share_dir =
        Path.Combine(DllHelper.GetApp_Data_Dir(), "Catalogues");
      // Each button pairs an internal name, a caption normalized by the helper, the command class
      // Revit runs on click, an icon loaded via AppPath and the Img folder, and a tooltip; two
      // captions carry a \n line break.
      RvtRibbon.AddTopCmdPushButton(l1_panel, "btnMain",
        RibbonPushButtonHelper.NormalizeButtonCmdText("Main"),
        typeof(RVT.Commands.ShowHideMainAppPanelCmd),
        BitmapHelper.GetBitmapImage("RibbonIconShowHideApp16x16",
                                     AppPath, _img_dir),
        24, 24, "BIM Catalog Manager", _share_dir);

      RvtRibbon.AddTopCmdPushButton(l1_panel, "btnImportProjElements",
        RibbonPushButtonHelper.NormalizeButtonCmdText("Import Project\nElements"),
        typeof(RVT.Commands.ImportProjElementsCmd),
        BitmapHelper.GetBitmapImage("RibbonIconImportProjElements16x16",
                                    AppPath, _img_dir),
        24, 24, "Import Project Elements from Excel table",
        _share_dir);

      RvtRibbon.AddTopCmdPushButton(l1_panel, "btnExportProjElements",
        RibbonPushButtonHelper.NormalizeButtonCmdText("Export Project\nElements"),
        typeof(RVT.Commands.ExportProjElementsCmd),
        BitmapHelper.GetBitmapImage("RibbonIconExportProjElements16x16",
                                    AppPath, _img_dir),
        24, 24, "Export Project Elements into Excel table",
        _share_dir);

    }
    //-----------------------------------------------
    public T GetService<T>() => Services.GetRequiredService<T>();
    //-----------------------------------------------
    private void HostInit()
    {
      Services = _initAppServices();
    }
    //-----------------------------------------------
    private IServiceProvider _initAppServices()
    {
      // Every registration is a singleton, so each view and view model is created once and the
      // same object is returned on every later resolve; panels therefore keep their state between
      // showings.
      var services = new ServiceCollection();
      // Singletone
      services.AddSingleton<ILogSrv, LogSrv>();
      services.AddSingleton<IRvtDlgSrv, RvtDlgSrv>();
      services.AddSingleton<IJsonSrv, JsonSrv>();
      services.AddSingleton<IFileSrv, FileSrv>();
      services.AddSingleton<IXlsxSrv, XlsxSrv>();
      services.AddSingleton<IAppSettingsSrv, AppSettingsSrv>();
      services.AddSingleton<IEncryptionSrv, EncryptionSrv>();
      services.AddSingleton<IDataProvider, DataProvider>();
      services.AddSingleton<IWebServiceSrv, WebServiceSrv>();
      services.AddSingleton<ICalcMapinRulesSrv, CalcMapinRulesSrv>();
      services.AddSingleton<ICatalogSrv, CatalogSrv>();
      services.AddSingleton<ICatalogCalculationSrv, CatalogCalculationSrv>();

      // HostVM and HostView are registered as the instances currently held in the static
      // properties rather than created by the container, so GetService<HostVM> returns exactly
      // that object.
      services.AddSingleton<HostVM>(HostVM);
      services.AddSingleton<HostView>(HostView);

      services.AddSingleton<MainVM>();
      services.AddSingleton<MainView>();

      services.AddSingleton<CatalogBrowserTreeVM>();
      services.AddSingleton<CatalogBrowserTreeView>();

      services.AddSingleton<MainDescriptionView>();
      services.AddSingleton<MainDescriptionVM>();

      services.AddSingleton<RvtParametersMaping>();
      services.AddSingleton<RvtParametersMapingVM>();


      services.AddSingleton<SelectedCatalogItemsVM>();
      services.AddSingleton<SelectedCatalogItemsView>();

      services.AddSingleton<CalculateItemsView>();
      services.AddSingleton<CalculateItemsVM>();

      services.AddSingleton<ExcelConfigurationVM>();
      services.AddSingleton<ExcelConfigurationView>();

      return services.BuildServiceProvider();
    }
    //-----------------------------------------------
    private T SetMainPanelView<T, U>()
    {
      // Both types are resolved from the container, so T and U must be registered in
      // _initAppServices.
      T _view = GetService<T>();
      U _vm = GetService<U>();

      // The pattern match checks the base type and binds the cast in one step; a type outside
      // BaseView or BaseVM stops startup with an exception naming it.
      if (_view is not BaseView view)
        throw new Exception(typeof(T).ToString() +
                            " is not type of BaseView");

      if (_vm is not BaseVM vm)
        throw new Exception(typeof(U).ToString() +
                            " is not type of BaseVM");
      // The view model is bound as DataContext before the view is published, so HostVM never
      // receives an unbound view.
      view.DataContext = vm;

      // Publishes the view as the main panel content of the shared HostVM singleton.
      GetService<HostVM>().MainPanelView = view as BaseView;
      // Returns the same view object typed as T; OnStartup ignores the result.
      return (T)Convert.ChangeType(view, typeof(T));
    }
    //-----------------------------------------------
    public string GetCurrentDir() => CURR_DIR;

    public string GetAppPath() => AppPath;

    /// <summary>
    /// Icon folder name passed to BitmapHelper together with AppPath.
    /// </summary>
    private static string _img_dir = "Img";

    public static string AssemblyDirectory
    {
      get
      {
        // CodeBase is a file URI and UriBuilder.Path keeps its escapes, so "C:/My Addins/x.dll"
        // arrives as "C:/My%20Addins/x.dll"; UnescapeDataString restores the space, and
        // GetDirectoryName drops the file name.
        UriBuilder uri = new(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        string path = Uri.UnescapeDataString(uri.Path);
        return Path.GetDirectoryName(path);
      }
    }
    //-----------------------------------------------
  }
}
