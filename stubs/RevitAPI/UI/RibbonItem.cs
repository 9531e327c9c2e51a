// Stand-in for the Revit API (Autodesk.Revit.UI.RibbonItem): an item on a ribbon panel.
namespace Autodesk.Revit.UI
{
    public class RibbonItem
    {
        private ContextualHelp _help;

        internal RibbonItem(string name) { Name = name; }

        public string Name { get; }

        public string ToolTip { get; set; }

        public void SetContextualHelp(ContextualHelp contextualHelp) => _help = contextualHelp;
    }
}
