// Stand-in for the Revit API (Autodesk.Revit.DB.FamilySource): which copy of a shared nested family is kept on loading.
namespace Autodesk.Revit.DB
{
    public enum FamilySource
    {
        Project,
        Family
    }
}
