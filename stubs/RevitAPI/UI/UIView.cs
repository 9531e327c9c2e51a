// Stand-in for the Revit API (Autodesk.Revit.UI.UIView): the window of a view open in the UI.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIView
    {
        internal UIView(ElementId viewId) { ViewId = viewId; }

        public ElementId ViewId { get; }

        public Rectangle WindowRectangle { get; set; } = new Rectangle(0, 0, 800, 600);

        public Rectangle GetWindowRectangle() => WindowRectangle;
    }
}
