// Stand-in for the Revit API (Autodesk.Revit.UI.Events.IdlingEventArgs): the host is idle; the sender is the UIApplication.
using System;

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs
    {
    }
}
