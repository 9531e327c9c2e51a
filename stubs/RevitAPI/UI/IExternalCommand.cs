// Stand-in for the Revit API (Autodesk.Revit.UI.IExternalCommand): a command the host runs from a ribbon button.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }
}
