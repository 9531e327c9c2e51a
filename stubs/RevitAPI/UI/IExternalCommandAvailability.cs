// Stand-in for the Revit API (Autodesk.Revit.UI.IExternalCommandAvailability): the host asks it whether a command may run.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }
}
