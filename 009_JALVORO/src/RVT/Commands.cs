using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Views;

namespace JALVORO.RVT.Commands
{
    /// <summary>
    /// Shows or hides the add-in's panel, a window owned by Revit's main window.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ShowHideMainAppPanelCmd : IExternalCommand, IExternalCommandAvailability
    {
        private static string _title = string.Empty;
        private static Window _window;

        /// <summary>
        /// Makes the panel's view and view model, with the request handler and external event they use.
        /// </summary>
        public static void ExecuteOnStartup(UIControlledApplication application, string title)
        {
            _title = title;
            var handler = new RvtRequestHandler();
            HostApp.HostVM = new HostVM(ExternalEvent.Create(handler), handler, Dispatcher.CurrentDispatcher);
            HostApp.HostView = new HostView { DataContext = HostApp.HostVM };
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute()) return Result.Failed;
            HostApp.HostVM.RvtDataProvider.RvtUIApp = commandData.Application;
            if (_window == null)
            {
                _window = new Window { Title = _title, Content = HostApp.HostView, Width = 420, Height = 720 };
                new WindowInteropHelper(_window).Owner = HostApp.WinHendler;
                _window.Closing += (s, e) =>
                {
                    e.Cancel = true;
                    _window.Hide();
                };
            }
            if (_window.IsVisible) _window.Hide();
            else _window.Show();
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
    }

    /// <summary>
    /// Importing project elements from a spreadsheet: this version has no import, so the command is never available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ImportProjElementsCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) => Result.Cancelled;

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => false;
    }

    [Transaction(TransactionMode.Manual)]
    public class ExportProjElementsCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute()) return Result.Failed;
            RvtReqestCmds.Instance.ExportProjElementsCmd(commandData.Application.ActiveUIDocument, HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid);
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
    }
}
