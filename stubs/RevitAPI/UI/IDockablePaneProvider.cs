// Stand-in for the Revit API (Autodesk.Revit.UI.IDockablePaneProvider): gives a dockable pane its content.
namespace Autodesk.Revit.UI
{
    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }
}
