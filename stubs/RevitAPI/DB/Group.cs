// Stand-in for the Revit API (Autodesk.Revit.DB.Group): a group of elements (a detail group when it is owned by a view).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Group : Element
    {
        private readonly List<ElementId> _memberIds = new List<ElementId>();

        public Group(Document document) : base(document) { }

        public IList<ElementId> GetMemberIds() => new List<ElementId>(_memberIds);

        internal List<ElementId> MemberIds => _memberIds;
    }
}
