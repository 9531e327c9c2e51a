// Stand-in for the Revit API (Autodesk.Revit.UI.DockablePane): a registered pane, set up by its provider when first shown.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class DockablePane
    {
        internal static readonly Dictionary<DockablePaneId, DockablePane> Registered = new Dictionary<DockablePaneId, DockablePane>();

        private readonly IDockablePaneProvider _provider;
        private DockablePaneProviderData _data;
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
            if (_data == null)
            {
                _data = new DockablePaneProviderData();
                _provider.SetupDockablePane(_data);
            }
            _shown = true;
        }

        public void Hide() => _shown = false;
    }
}
