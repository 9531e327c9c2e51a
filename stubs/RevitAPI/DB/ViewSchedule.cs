// Stand-in for the Revit API (Autodesk.Revit.DB.ViewSchedule): a schedule.
namespace Autodesk.Revit.DB
{
    public class ViewSchedule : View
    {
        public ViewSchedule(Document document) : base(document) { }
    }
}
