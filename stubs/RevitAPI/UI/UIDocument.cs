// Stand-in for the Revit API (Autodesk.Revit.UI.UIDocument): a document open in the UI.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        private readonly List<UIView> _views = new List<UIView>();

        public UIDocument(Document document) { Document = document; }

        public Document Document { get; }

        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }

        public Selection.Selection Selection => Document.Selection;

        public ICollection<ElementId> ShownElementIds { get; private set; } = new List<ElementId>();

        public void ShowElements(ICollection<ElementId> elementIds) => ShownElementIds = new List<ElementId>(elementIds);

        public IList<UIView> GetOpenUIViews()
        {
            if (ActiveView != null && !_views.Exists(v => v.ViewId == ActiveView.Id))
                _views.Add(new UIView(ActiveView.Id));
            return _views;
        }
    }
}
