// Stand-in for the Revit API (Autodesk.Revit.UI.Selection.Selection): the elements selected in the UI.
namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
    }
}
