// Stand-in for the Revit API (Autodesk.Revit.DB.FindReferenceTarget): what a ReferenceIntersector returns.
namespace Autodesk.Revit.DB
{
    public enum FindReferenceTarget
    {
        Element,
        Mesh,
        Edge,
        Curve,
        Face,
        All
    }
}
