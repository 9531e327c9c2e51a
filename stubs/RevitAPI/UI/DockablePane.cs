// Stand-in for the Revit API (Autodesk.Revit.UI.DockablePane): a registered pane, shown or hidden; the stand-in host draws
// no pane, so it never asks the provider for the pane's content.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class DockablePane
    {
        internal static readonly Dictionary<DockablePaneId, DockablePane> Registered = new Dictionary<DockablePaneId, DockablePane>();

        private readonly IDockablePaneProvider _provider;
        private bool _shown;

        internal DockablePane(string title, IDockablePaneProvider provider)
        {
            Title = title;
            _provider = provider;
        }

        public string Title { get; }

        public bool IsShown() => _shown;

        public void Show()
        {
            _shown = true;
        }

        public void Hide() => _shown = false;
    }
}
