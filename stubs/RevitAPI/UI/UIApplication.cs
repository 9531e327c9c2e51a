// Stand-in for the Revit API (Autodesk.Revit.UI.UIApplication): the running session, with the document active in the UI.
namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; set; }

        public ApplicationServices.Application Application { get; set; } = new ApplicationServices.Application();

        /// <summary>
        /// Revit's main window on the screen, in pixels.
        /// </summary>
        public DB.Rectangle MainWindowExtents { get; set; } = new DB.Rectangle(0, 0, 1920, 1080);

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Registered[id];
    }
}
