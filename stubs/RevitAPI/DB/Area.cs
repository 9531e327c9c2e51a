// Stand-in for the Revit API (Autodesk.Revit.DB.Area): an area of an area plan.
namespace Autodesk.Revit.DB
{
    public class Area : SpatialElement
    {
        public Area(Document document) : base(document) { }
    }
}
