using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.ViewModel;

namespace AutoAreaCommands
{
    /// <summary>
    /// Brings the area groups' labels up to date with their views and area types.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class RefreshAreasCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Protect.IsCanExecute())
            {
                // The refresh changes the groups and opens no transaction of its own.
                using Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document, "Refresh areas");
                transaction.Start();
                Result result = AutoAreaRefreshCalculation.RefreshCommand(commandData);
                transaction.Commit();
                return result;
            }
            return Result.Failed;
        }
    }
}
