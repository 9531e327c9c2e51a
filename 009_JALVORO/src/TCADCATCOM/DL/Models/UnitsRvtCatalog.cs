using System.Collections.Generic;

namespace TCADCATCOM.DL.Models
{
    /// <summary>
    /// The Revit unit types a catalog unit can be calculated as, each with its calculation units.
    /// </summary>
    public class UnitsRvtCatalog
    {
        public List<UnitsRvt> UnitsRvts { get; set; } = new List<UnitsRvt>();
    }

    public class UnitsRvt
    {
        public string Uid { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public List<CalculationUnit> Calculation_units { get; set; } = new List<CalculationUnit>();
    }

    /// <summary>
    /// A calculation unit and the Revit unit it reads, by the unit names of Revit 2020 and of Revit 2023 on.
    /// </summary>
    public class CalculationUnit
    {
        public string Uid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string rvt_mapping_2020 { get; set; } = string.Empty;
        public string rvt_mapping_2023 { get; set; } = string.Empty;
    }
}
