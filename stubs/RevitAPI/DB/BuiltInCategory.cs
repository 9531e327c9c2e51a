// Stand-in for the Revit API (Autodesk.Revit.DB.BuiltInCategory): the built-in categories (negative ids, as in Revit).
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory : long
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Doors = -2000023,
        OST_Windows = -2000014,
        OST_Floors = -2000032,
        OST_Rooms = -2000160,
        OST_Areas = -2003200,
        OST_Views = -2000279
    }
}
