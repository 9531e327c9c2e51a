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
                // The refresh reads the settings (in a transaction of their own), then changes each
                // group in a transaction of its own.
                return AutoAreaRefreshCalculation.RefreshCommand(commandData);
            }
            return Result.Failed;
        }
    }
}
