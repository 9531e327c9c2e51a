// Stand-in for the Revit API (Autodesk.Revit.DB.FilterNumericRuleEvaluator): compares a value with a rule value.
namespace Autodesk.Revit.DB
{
    public abstract class FilterNumericRuleEvaluator
    {
        public abstract bool Evaluate(long value, long ruleValue);
    }
}
