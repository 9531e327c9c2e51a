// Stand-in for the Revit API (Autodesk.Revit.UI.UIDocument): a document open in the UI.
namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
    }
}
