// Stand-in for the Revit API (Autodesk.Revit.DB.StorageType): how a parameter stores its value.
namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }
}
