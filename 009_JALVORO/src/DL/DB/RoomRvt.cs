using System.Collections.Generic;

namespace JALVORO.DL.DB
{
    /// <summary>
    /// A room, the ids of the model elements in it and the catalog elements linked to them.
    /// </summary>
    public class RoomRvt
    {
        public string Name { get; set; } = string.Empty;

        public string Number { get; set; } = string.Empty;

        public List<int> ElementIds { get; } = new List<int>();

        public List<object> CatElmntIdColl { get; } = new List<object>();

        public bool IsRoomContainElmnt(int elementId) => ElementIds.Contains(elementId);
    }
}
