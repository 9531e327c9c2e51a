// Stand-in for the Revit API (Autodesk.Revit.DB.AreaScheme): an area scheme.
namespace Autodesk.Revit.DB
{
    public class AreaScheme : Element
    {
        public AreaScheme(Document document) : base(document) { }
    }
}
