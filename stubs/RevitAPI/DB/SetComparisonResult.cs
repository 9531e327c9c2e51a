// Stand-in for the Revit API (Autodesk.Revit.DB.SetComparisonResult): how two curves meet (Curve.Intersect).
namespace Autodesk.Revit.DB
{
    public enum SetComparisonResult
    {
        Disjoint,
        Overlap,
        Subset,
        Equal
    }
}
