// Stand-in for the Revit API (Autodesk.Revit.DB.View3D): a 3D view.
namespace Autodesk.Revit.DB
{
    public class View3D : View
    {
        public View3D(Document document) : base(document) { }
    }
}
