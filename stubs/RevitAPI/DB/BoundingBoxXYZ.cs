// Stand-in for the Revit API (Autodesk.Revit.DB.BoundingBoxXYZ): an axis-aligned box.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }

        public XYZ Max { get; set; }
    }
}
