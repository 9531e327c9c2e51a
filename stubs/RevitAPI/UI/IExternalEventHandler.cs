// Stand-in for the Revit API (Autodesk.Revit.UI.IExternalEventHandler): work the host runs for a raised external event.
namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }
}
