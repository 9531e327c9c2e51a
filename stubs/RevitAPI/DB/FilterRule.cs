// Stand-in for the Revit API (Autodesk.Revit.DB.FilterRule): a rule on one value of an element.
namespace Autodesk.Revit.DB
{
    public abstract class FilterRule
    {
        public abstract bool ElementPasses(Element element);
    }
}
