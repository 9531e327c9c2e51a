// Stand-in for the Revit API (Autodesk.Revit.DB.DetailLine): a straight detail curve.
namespace Autodesk.Revit.DB
{
    public class DetailLine : DetailCurve
    {
        public DetailLine(Document document) : base(document) { }
    }
}
