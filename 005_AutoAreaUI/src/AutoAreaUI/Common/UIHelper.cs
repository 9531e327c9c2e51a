using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace AutoAreaUI.Common
{
    /// <summary>
    /// Places the dialogs over Revit's main window.
    /// </summary>
    public static class UIHelper
    {
        public static void MoveWindowToCenter(Window window, ExternalCommandData commandData)
        {
            Rectangle revit = commandData.Application.MainWindowExtents;
            window.Left = revit.Left + (revit.Right - revit.Left - window.ActualWidth) / 2;
            window.Top = revit.Top + (revit.Bottom - revit.Top - window.ActualHeight) / 2;
        }

        public static void MoveWindowToLeftUpCorner(Window window, ExternalCommandData commandData)
        {
            Rectangle revit = commandData.Application.MainWindowExtents;
            window.Left = revit.Left;
            window.Top = revit.Top;
        }
    }
}
