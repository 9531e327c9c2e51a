// Stand-in for the Revit API (Autodesk.Revit.DB.ViewPlan): a plan view (floor or area plan) of a level.
namespace Autodesk.Revit.DB
{
    public class ViewPlan : View
    {
        public ViewPlan(Document document) : base(document) { }

        /// <summary>The area scheme of an area plan, else null.</summary>
        public AreaScheme AreaScheme { get; set; }
    }
}
