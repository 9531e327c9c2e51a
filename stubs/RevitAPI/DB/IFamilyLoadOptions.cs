// Stand-in for the Revit API (Autodesk.Revit.DB.IFamilyLoadOptions): answers a family load that meets a family already loaded.
namespace Autodesk.Revit.DB
{
    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);

        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }
}
