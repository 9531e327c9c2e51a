// Stand-in for the Revit API (Autodesk.Revit.DB.ElementParameterFilter): passes the elements whose parameter meets a rule.
namespace Autodesk.Revit.DB
{
    public class ElementParameterFilter : ElementFilter
    {
        private readonly FilterRule _rule;

        public ElementParameterFilter(FilterRule rule) { _rule = rule; }

        public override bool PassesFilter(Element element) => _rule.ElementPasses(element);
    }
}
