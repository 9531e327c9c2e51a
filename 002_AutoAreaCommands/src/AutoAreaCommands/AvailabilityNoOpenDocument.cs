/*
 * Makes the command available only while the Revit UI has no active document open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace AutoAreaCommands
{
    public class AvailabilityNoOpenDocument : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return applicationData.ActiveUIDocument == null;
        }
    }
}
