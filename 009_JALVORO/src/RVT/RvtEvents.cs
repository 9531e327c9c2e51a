using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace JALVORO.RVT
{
    /// <summary>
    /// Keeps the panel's data provider on the running Revit session.
    /// </summary>
    public class RvtEvents
    {
        private readonly UIControlledApplication _application;

        public RvtEvents(UIControlledApplication application)
        {
            _application = application;
        }

        public void On() => _application.Idling += OnIdling;

        public void Off() => _application.Idling -= OnIdling;

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            if (sender is UIApplication uiApp && HostApp.HostVM?.RvtDataProvider != null)
                HostApp.HostVM.RvtDataProvider.RvtUIApp = uiApp;
        }
    }
}
