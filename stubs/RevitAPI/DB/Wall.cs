// Stand-in for the Revit API (Autodesk.Revit.DB.Wall): a wall.
namespace Autodesk.Revit.DB
{
    public class Wall : Element
    {
        public Wall(Document document) : base(document) { }
    }
}
