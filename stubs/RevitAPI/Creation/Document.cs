// Stand-in for the Revit API (Autodesk.Revit.Creation.Document): creates elements in a document.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document) { _document = document; }

        /// <summary>
        /// A group of the elements; owned by their view when they all belong to one view (a detail group).
        /// </summary>
        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            if (!_document.IsModifiable) throw new System.InvalidOperationException("Attempt to modify the model outside of a transaction.");
            List<ElementId> owners = elementIds.Select(id => _document.GetElement(id).OwnerViewId).Distinct().ToList();
            var group = new Group(_document) { Name = "Group " + (_document.Elements.OfType<Group>().Count() + 1) };
            group.MemberIds.AddRange(elementIds);
            if (owners.Count == 1) group.OwnerViewId = owners[0];
            return group;
        }
    }
}
