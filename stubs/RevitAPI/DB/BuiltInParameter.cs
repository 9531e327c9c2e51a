// Stand-in for the Revit API (Autodesk.Revit.DB.BuiltInParameter): the built-in parameters (negative ids, as in Revit).
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter : long
    {
        INVALID = -1,
        ELEM_TYPE_PARAM = -1002052,
        CURVE_ELEM_LENGTH = -1004005,
        HOST_AREA_COMPUTED = -1012805,
        HOST_VOLUME_COMPUTED = -1012806
    }
}
