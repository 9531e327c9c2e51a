// Stand-in for the Revit API (Autodesk.Revit.DB.SpatialElementBoundaryOptions): how boundaries are read; the stand-in has one way.
namespace Autodesk.Revit.DB
{
    public class SpatialElementBoundaryOptions
    {
    }
}
