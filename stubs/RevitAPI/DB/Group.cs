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

        public GroupType GroupType => Document.GetElement(GetTypeId()) as GroupType;

        /// <summary>A group bears its type's name.</summary>
        public override string Name
        {
            get => GroupType?.Name ?? base.Name;
            set
            {
                if (GroupType != null) GroupType.Name = value;
                else base.Name = value;
            }
        }

        /// <summary>Deletes the group (its type stays), its members staying in the model; gives the members' ids.</summary>
        public ICollection<ElementId> UngroupMembers()
        {
            IList<ElementId> members = GetMemberIds();
            _memberIds.Clear();
            Document.Delete(Id);
            return members;
        }
    }
}
