// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage.AccessLevel): who may read or write a schema's data.
namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public,
        Vendor,
        Application
    }
}
