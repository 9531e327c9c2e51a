// Stand-in for the Revit API (Autodesk.Revit.DB.Architecture.RoomTag): the tag of a room in a view.
namespace Autodesk.Revit.DB.Architecture
{
    public class RoomTag : Element
    {
        public RoomTag(Document document) : base(document) { }

        public Room Room { get; set; }
    }
}
