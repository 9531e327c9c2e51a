// Stand-in for the Revit API (Autodesk.Revit.DB.ViewDrafting): a drafting view, holding the detail elements it owns.
namespace Autodesk.Revit.DB
{
    public class ViewDrafting : View
    {
        public ViewDrafting(Document document) : base(document) { }
    }
}
