using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;

namespace AutoAreaCommands
{
    /// <summary>
    /// Divides the selected rooms and areas: the area type dialog, then the division shown by its progress.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DivideAreasCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Protect.IsCanExecute())
            {
                using HostForm hostForm = new HostForm();
                SelectAreaTypeView view = SelectAreaTypeView.Instance;
                DividePolygonsViewModel dialog = new DividePolygonsViewModel(view, commandData, hostForm);
                view.DataContext = dialog;
                hostForm.eHost.Child = view;
                hostForm.ShowDialog();
                if (dialog.DialogResult != DialogResult.OK)
                    return Result.Cancelled;

                ProgressView progressView = new ProgressView();
                progressView.ViewModel = new ProgressViewModel(progressView, commandData) { DividePolygons = dialog };
                return progressView.ShowDialog() == true ? Result.Succeeded : Result.Cancelled;
            }
            return Result.Failed;
        }
    }
}
