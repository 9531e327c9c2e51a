// Stand-in for the Revit API (Autodesk.Revit.DB.View): a view of the document and the elements hidden in it.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        public View(Document document) : base(document) { }

        public ViewType ViewType { get; set; }

        /// <summary>The level of a plan view, else null.</summary>
        public Level GenLevel { get; set; }

        /// <summary>The view's direction to the right on the screen (the model's X in a plan).</summary>
        public XYZ RightDirection { get; set; } = XYZ.BasisX;

        internal HashSet<ElementId> HiddenElementIds { get; } = new HashSet<ElementId>();

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            foreach (ElementId id in elementIdSet)
                HiddenElementIds.Add(id);
        }
    }
}
