// Stand-in for the Revit API (Autodesk.Revit.DB.Level): a level at its elevation (feet).
namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public Level(Document document) : base(document) { }

        public double Elevation { get; set; }
    }
}
