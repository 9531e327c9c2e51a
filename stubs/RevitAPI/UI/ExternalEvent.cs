// Stand-in for the Revit API (Autodesk.Revit.UI.ExternalEvent): an event that asks the host to run a handler in API context;
// the host runs the pending handlers with RunPending.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public class ExternalEvent
    {
        private static readonly List<ExternalEvent> _pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }

        public bool IsPending => _pending.Contains(this);

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        public ExternalEventRequest Raise()
        {
            if (IsPending) return ExternalEventRequest.Pending;
            _pending.Add(this);
            return ExternalEventRequest.Accepted;
        }

        public static void RunPending(UIApplication app)
        {
            foreach (ExternalEvent e in _pending.ToList())
            {
                _pending.Remove(e);
                e._handler.Execute(app);
            }
        }
    }
}
