using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace JALVORO.RVT
{
    /// <summary>
    /// Keeps the panel's data provider on the running Revit session, so that MainVM.CurDocument is the
    /// document in front: set when a view is activated (a document opened or switched to) and when
    /// Revit is idle.
    /// </summary>
    public class RvtEvents
    {
        private readonly UIControlledApplication _application;

        public RvtEvents(UIControlledApplication application)
        {
            _application = application;
        }

        public void On()
        {
            _application.Idling += OnSession;
            _application.ViewActivated += OnSession;
        }

        public void Off()
        {
            _application.Idling -= OnSession;
            _application.ViewActivated -= OnSession;
        }

        private void OnSession(object sender, System.EventArgs e)
        {
            if (sender is UIApplication uiApp && HostApp.HostVM?.RvtDataProvider != null)
                HostApp.HostVM.RvtDataProvider.RvtUIApp = uiApp;
        }
    }
}
