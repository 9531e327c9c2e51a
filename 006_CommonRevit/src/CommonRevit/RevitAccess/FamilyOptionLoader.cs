using Autodesk.Revit.DB;

namespace CommonRevit.RevitAccess;

/// <summary>
/// Answers a family load that meets the family already in the project: the file's family replaces
/// it, parameter values included.
/// </summary>
public class FamilyOptionLoader : IFamilyLoadOptions
{
    public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
    {
        overwriteParameterValues = true;
        return true;
    }

    public bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
    {
        source = FamilySource.Family;
        overwriteParameterValues = true;
        return true;
    }
}
