// Stand-in for the Revit API (Autodesk.Revit.UI.Events.ViewActivatedEventArgs): a view became active, perhaps of another
// document; the sender is the UIApplication.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(Document document, View previousActiveView)
        {
            Document = document;
            CurrentActiveView = document.ActiveView;
            PreviousActiveView = previousActiveView;
        }

        public Document Document { get; }

        public View CurrentActiveView { get; }

        public View PreviousActiveView { get; }
    }
}
