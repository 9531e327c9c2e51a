// Stand-in for the Revit API (Autodesk.Revit.UI.TaskDialog): a message box; with no user at the stand-in host it is answered by
// Answer when a test sets one of its buttons there, else by its first button.
namespace Autodesk.Revit.UI
{
    public class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }

        public static TaskDialogResult? Answer { get; set; }

        /// <summary>
        /// The dialog shown last: what the user would have read.
        /// </summary>
        public static TaskDialog LastShown { get; private set; }

        public string Title { get; }

        public bool TitleAutoPrefix { get; set; } = true;

        public TaskDialogIcon MainIcon { get; set; }

        public string Id { get; set; }

        public string MainInstruction { get; set; }

        public string MainContent { get; set; }

        public string ExpandedContent { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;

        public TaskDialogResult Show()
        {
            LastShown = this;
            if (Answer.HasValue && Offers(Answer.Value)) return Answer.Value;
            foreach (TaskDialogResult result in new[] { TaskDialogResult.Ok, TaskDialogResult.Yes, TaskDialogResult.No, TaskDialogResult.Cancel, TaskDialogResult.Retry, TaskDialogResult.Close })
            {
                if (Offers(result)) return result;
            }
            return TaskDialogResult.Close;
        }

        private bool Offers(TaskDialogResult result)
        {
            switch (result)
            {
                case TaskDialogResult.Ok: return CommonButtons.HasFlag(TaskDialogCommonButtons.Ok);
                case TaskDialogResult.Yes: return CommonButtons.HasFlag(TaskDialogCommonButtons.Yes);
                case TaskDialogResult.No: return CommonButtons.HasFlag(TaskDialogCommonButtons.No);
                case TaskDialogResult.Cancel: return CommonButtons.HasFlag(TaskDialogCommonButtons.Cancel);
                case TaskDialogResult.Retry: return CommonButtons.HasFlag(TaskDialogCommonButtons.Retry);
                case TaskDialogResult.Close: return CommonButtons.HasFlag(TaskDialogCommonButtons.Close);
                default: return false;
            }
        }
    }
}
