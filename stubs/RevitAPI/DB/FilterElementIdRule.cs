// Stand-in for the Revit API (Autodesk.Revit.DB.FilterElementIdRule): compares an element-id value of an element with a rule value.
namespace Autodesk.Revit.DB
{
    public class FilterElementIdRule : FilterRule
    {
        private readonly ParameterValueProvider _valueProvider;
        private readonly FilterNumericRuleEvaluator _evaluator;
        private readonly ElementId _ruleValue;

        public FilterElementIdRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue)
        {
            _valueProvider = valueProvider;
            _evaluator = evaluator;
            _ruleValue = ruleValue;
        }

        public override bool ElementPasses(Element element)
        {
            ElementId value = _valueProvider.GetElementIdValue(element);
            return value != null && _evaluator.Evaluate(value.Value, _ruleValue.Value);
        }
    }
}
