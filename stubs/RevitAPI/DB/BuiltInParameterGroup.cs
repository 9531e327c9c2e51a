// Stand-in for the Revit API (Autodesk.Revit.DB.BuiltInParameterGroup): the groups parameters are shown under.
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameterGroup
    {
        INVALID = -1
    }
}
