// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture.Room): a room, whose extent is its bounding box.
namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public Room(Document document) : base(document) { }

        public bool IsPointInRoom(XYZ point)
        {
            BoundingBoxXYZ box = BoundingBox;
            return box != null
                && point.X >= box.Min.X && point.X <= box.Max.X
                && point.Y >= box.Min.Y && point.Y <= box.Max.Y
                && point.Z >= box.Min.Z && point.Z <= box.Max.Z;
        }
    }
}
