// Stand-in for the Revit API (Autodesk.Revit.UI.UIControlledApplication): the host at start-up, with its main window and ribbon.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class UIControlledApplication
    {
        private readonly List<RibbonPanel> _panels = new List<RibbonPanel>();

        public IntPtr MainWindowHandle { get; set; }

        public ControlledApplication ControlledApplication { get; } = new ControlledApplication();

        public event EventHandler<IdlingEventArgs> Idling;

        /// <summary>
        /// Stand-in host: raises Idling with the session as sender.
        /// </summary>
        public void OnIdling(UIApplication application) => Idling?.Invoke(application, new IdlingEventArgs());

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        /// <summary>
        /// Stand-in host: the session's active document is shown in its active view; raises ViewActivated.
        /// </summary>
        public void OnViewActivated(UIApplication application, DB.View previousActiveView = null) =>
            ViewActivated?.Invoke(application, new ViewActivatedEventArgs(application.ActiveUIDocument.Document, previousActiveView));

        public void CreateRibbonTab(string tabName)
        {
            if (Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(t => t.Id == tabName))
                throw new ArgumentException("The tab already exists: " + tabName);
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Title = tabName });
        }

        public List<RibbonPanel> GetRibbonPanels() => _panels.ToList();

        public List<RibbonPanel> GetRibbonPanels(string tabName) => _panels.Where(p => p.TabName == tabName).ToList();

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (DockablePane.Registered.ContainsKey(id))
                throw new ArgumentException("A dockable pane with this id is already registered.");
            DockablePane.Registered[id] = new DockablePane(title, provider);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(t => t.Id == tabName))
                throw new ArgumentException("No such tab: " + tabName);
            if (_panels.Any(p => p.TabName == tabName && p.Name == panelName))
                throw new ArgumentException("The panel already exists on the tab: " + panelName);
            var panel = new RibbonPanel(panelName) { TabName = tabName };
            _panels.Add(panel);
            return panel;
        }
    }
}
