// Stand-in for the Revit API (Autodesk.Revit.DB.View): a view of the document and the elements hidden in it.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        public View(Document document) : base(document) { }

        internal HashSet<ElementId> HiddenElementIds { get; } = new HashSet<ElementId>();

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            foreach (ElementId id in elementIdSet)
                HiddenElementIds.Add(id);
        }
    }
}
