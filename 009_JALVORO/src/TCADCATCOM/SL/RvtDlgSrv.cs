using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace TCADCATCOM.SL
{
    public interface IRvtDlgSrv
    {
        void Info(string message);

        void Info(string title, string message);

        void Warning(string message);

        void Error(string message);

        bool QuestionYesNo(string message);

        /// <summary>
        /// The path the user chose to save to, or an empty string.
        /// </summary>
        string SaveFileDialogShow(string filter, string initialDirectory, string fileName);

        bool SelectFileDialog(out string path, string filter, string title);
    }

    /// <summary>
    /// Messages on Revit's task dialogs, file choice on the Windows Forms file dialogs.
    /// </summary>
    public class RvtDlgSrv : IRvtDlgSrv
    {
        private const string Title = "BIM Catalog Manager";

        public static IRvtDlgSrv Instance { get; } = new RvtDlgSrv();

        public void Info(string message) => Info(Title, message);

        public void Info(string title, string message) => Show(title, message, TaskDialogIcon.TaskDialogIconInformation, TaskDialogCommonButtons.Ok);

        public void Warning(string message) => Show(Title, message, TaskDialogIcon.TaskDialogIconWarning, TaskDialogCommonButtons.Ok);

        public void Error(string message) => Show(Title, message, TaskDialogIcon.TaskDialogIconError, TaskDialogCommonButtons.Ok);

        public bool QuestionYesNo(string message) =>
            Show(Title, message, TaskDialogIcon.TaskDialogIconNone, TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No) == TaskDialogResult.Yes;

        public string SaveFileDialogShow(string filter, string initialDirectory, string fileName)
        {
            using (var dialog = new SaveFileDialog { Filter = filter, InitialDirectory = initialDirectory, FileName = fileName, OverwritePrompt = true })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        public bool SelectFileDialog(out string path, string filter, string title)
        {
            using (var dialog = new OpenFileDialog { Filter = filter, Title = title, CheckFileExists = true })
            {
                bool chosen = dialog.ShowDialog() == DialogResult.OK;
                path = chosen ? dialog.FileName : string.Empty;
                return chosen;
            }
        }

        private static TaskDialogResult Show(string title, string message, TaskDialogIcon icon, TaskDialogCommonButtons buttons) =>
            new TaskDialog(title) { MainIcon = icon, MainInstruction = message, CommonButtons = buttons }.Show();
    }
}
