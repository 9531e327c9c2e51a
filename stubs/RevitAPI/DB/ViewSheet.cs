// Stand-in for the Revit API (Autodesk.Revit.DB.ViewSheet): a sheet.
namespace Autodesk.Revit.DB
{
    public class ViewSheet : View
    {
        public ViewSheet(Document document) : base(document) { }
    }
}
