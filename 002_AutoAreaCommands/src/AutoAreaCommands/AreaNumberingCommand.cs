using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;

namespace AutoAreaCommands
{
    /// <summary>
    /// The area numbering dialog: the first free area number and the typical floor.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AreaNumberingCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Protect.IsCanExecute())
            {
                AreaNumberingView view = new AreaNumberingView();
                view.ViewModel = new AreaNumberingViewModel(view, commandData);
                return view.ShowDialog() == true ? Result.Succeeded : Result.Cancelled;
            }
            return Result.Failed;
        }
    }
}
