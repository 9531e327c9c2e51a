using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;

namespace AutoAreaCommands
{
    /// <summary>
    /// AutoArea's settings of the project, in their dialog.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PropertiesCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Protect.IsCanExecute())
            {
                using HostForm hostForm = new HostForm();
                PropertiesView view = PropertiesView.Instance;
                view.DataContext = new PropertiesViewModel(view, commandData, hostForm);
                hostForm.eHost.Child = view;
                hostForm.ShowDialog();
                return Result.Succeeded;
            }
            return Result.Failed;
        }
    }
}
