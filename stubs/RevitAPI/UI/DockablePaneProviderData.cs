// Stand-in for the Revit API (Autodesk.Revit.UI.DockablePaneProviderData): the content a provider sets up for its pane.
using System.Windows;

namespace Autodesk.Revit.UI
{
    public class DockablePaneProviderData
    {
        public FrameworkElement FrameworkElement { get; set; }
    }
}
