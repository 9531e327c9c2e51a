// Stand-in for the Revit API (Autodesk.Revit.UI.TaskDialogIcon): the icon of a task dialog.
namespace Autodesk.Revit.UI
{
    public enum TaskDialogIcon
    {
        TaskDialogIconNone,
        TaskDialogIconWarning,
        TaskDialogIconError,
        TaskDialogIconInformation,
        TaskDialogIconShield
    }
}
