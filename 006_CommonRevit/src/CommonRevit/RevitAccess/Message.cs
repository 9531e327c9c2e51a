/*
 * Shows Revit TaskDialog boxes for information or errors. All of them share one title, which is
 * read into a static field when the class is first used. Each method builds a new dialog, sets the
 * main text, optionally adds the expandable detail text, and picks an information or error icon
 * before calling Show.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.UI;

namespace CommonRevit.RevitAccess;

public static class Message
{
    /// <summary>
    /// Set once in the static initializer, so every dialog from this class gets the same caption.
    /// </summary>
    private static readonly string _title = ResourceHelpers.LocalizedTexts.Xkqp1CKB3(456);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowMessage(string content)
    {
        TaskDialog dialog = new TaskDialog(_title)
        {
            MainContent = content,
            MainIcon = TaskDialogIcon.TaskDialogIconInformation
        };
        dialog.Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowError(string content)
    {
        TaskDialog dialog = new TaskDialog(_title)
        {
            MainContent = content,
            MainIcon = TaskDialogIcon.TaskDialogIconError
        };
        dialog.Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowMessage(string content, string expandedContent)
    {
        // ExpandedContent stays hidden until the user expands the dialog's details area.
        TaskDialog dialog = new TaskDialog(_title)
        {
            MainContent = content,
            ExpandedContent = expandedContent,
            MainIcon = TaskDialogIcon.TaskDialogIconInformation
        };
        dialog.Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShowError(string content, string expandedContent)
    {
        TaskDialog dialog = new TaskDialog(_title)
        {
            MainContent = content,
            ExpandedContent = expandedContent,
            MainIcon = TaskDialogIcon.TaskDialogIconError
        };
        dialog.Show();
    }
}
