// Stand-in for the Revit API (Autodesk.Revit.DB.FilterNumericEquals): passes equal values.
namespace Autodesk.Revit.DB
{
    public class FilterNumericEquals : FilterNumericRuleEvaluator
    {
        public override bool Evaluate(long value, long ruleValue) => value == ruleValue;
    }
}
