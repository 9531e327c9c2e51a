// Stand-in for the Revit API (Autodesk.Revit.UI.TaskDialogResult): the button a task dialog was closed with.
namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8
    }
}
