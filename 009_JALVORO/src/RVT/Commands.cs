using System;
using System.Windows.Threading;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Views;

namespace JALVORO.RVT.Commands
{
    /// <summary>
    /// Shows or hides the add-in's dockable pane.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ShowHideMainAppPanelCmd : IExternalCommand, IExternalCommandAvailability
    {
        public static readonly DockablePaneId PaneId = new DockablePaneId(new Guid("6f3c2a41-8d0e-4b7a-9c55-2e1f0d7b9a13"));

        /// <summary>
        /// Makes the pane's view and view model, with the request handler and external event they
        /// use, and registers the pane under this title.
        /// </summary>
        public static void ExecuteOnStartup(UIControlledApplication application, string title)
        {
            var handler = new RvtRequestHandler();
            HostApp.HostVM = new HostVM(ExternalEvent.Create(handler), handler, Dispatcher.CurrentDispatcher);
            HostApp.HostView = new HostView();
            application.RegisterDockablePane(PaneId, title, HostApp.HostView);
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute()) return Result.Failed;
            HostApp.HostVM.RvtDataProvider.RvtUIApp = commandData.Application;
            DockablePane pane = commandData.Application.GetDockablePane(PaneId);
            if (pane.IsShown()) pane.Hide();
            else pane.Show();
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
    }

    /// <summary>
    /// Links the active catalog's elements to the project's elements as an exported workbook lists them.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ImportProjElementsCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute()) return Result.Failed;
            return RvtReqestCmds.Instance.ImportProjElementsCmd(commandData.Application.ActiveUIDocument, HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid)
                ? Result.Succeeded : Result.Cancelled;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => applicationData.ActiveUIDocument != null;
    }

    /// <summary>
    /// Writes the project's elements linked to the active catalog, and their links, into a workbook.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ExportProjElementsCmd : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute()) return Result.Failed;
            return RvtReqestCmds.Instance.ExportProjElementsCmd(commandData.Application.ActiveUIDocument, HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid)
                ? Result.Succeeded : Result.Cancelled;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => applicationData.ActiveUIDocument != null;
    }
}
