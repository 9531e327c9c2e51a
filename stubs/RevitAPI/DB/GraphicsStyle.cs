// Stand-in for the Revit API (Autodesk.Revit.DB.GraphicsStyle): a line style, named.
namespace Autodesk.Revit.DB
{
    public class GraphicsStyle : Element
    {
        public GraphicsStyle(Document document) : base(document) { }
    }
}
