// Stand-in for the Revit API (Autodesk.Revit.DB.AreaTag): the tag of an area in a view.
namespace Autodesk.Revit.DB
{
    public class AreaTag : Element
    {
        public AreaTag(Document document) : base(document) { }

        public Area Area { get; set; }
    }
}
