// Stand-in for the Revit API (Autodesk.Revit.DB.ViewSection): a section view.
namespace Autodesk.Revit.DB
{
    public class ViewSection : View
    {
        public ViewSection(Document document) : base(document) { }
    }
}
