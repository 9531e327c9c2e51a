using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TCADCATCOM.PL.Models;

namespace TCADCATCOM.DL.Models
{
    public static class Mapper
    {
        /// <summary>
        /// One row per element parameter, checked when the catalog element calculates from it; with
        /// filter set only the checked rows are returned.
        /// </summary>
        public static List<RuleCalcListItem> MapToRuleCalcItems(List<CalcSettings.Parameter> calcParameters, ObservableCollection<ParameterM> parameters, bool filter)
        {
            var items = parameters.Select(p => new RuleCalcListItem
            {
                ParameterName = p.GetBuiltInParameterName(),
                DisplayName = p.ParameterName,
                StringValue = p.StringValue,
                Value = p.ConvertParamValue,
                IsChecked = calcParameters.Exists(c => c.Name == p.GetBuiltInParameterName())
            });
            return (filter ? items.Where(x => x.IsChecked) : items).ToList();
        }
    }

    public class RuleCalcListItem
    {
        public string ParameterName { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public string StringValue { get; set; } = string.Empty;
        public double Value { get; set; }
        public bool IsChecked { get; set; }
    }

    public static class RvtMapHelper
    {
        /// <summary>
        /// The quantity a rule gives: the sum of its checked parameter values.
        /// </summary>
        public static double CalcValue(List<RuleCalcListItem> items) => items.Where(x => x.IsChecked).Sum(x => x.Value);
    }
}
