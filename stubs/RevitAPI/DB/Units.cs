// Stand-in for the Revit API (Autodesk.Revit.DB.Units): a document's display units per spec; a new one has the metric template's
// (millimetres, square metres at 0.01, cubic metres at 0.01, degrees at 0.01).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Units
    {
        private readonly Dictionary<ForgeTypeId, FormatOptions> _options = new Dictionary<ForgeTypeId, FormatOptions>
        {
            { SpecTypeId.Length, new FormatOptions(UnitTypeId.Millimeters, 1) },
            { SpecTypeId.Area, new FormatOptions(UnitTypeId.SquareMeters, 0.01) },
            { SpecTypeId.Volume, new FormatOptions(UnitTypeId.CubicMeters, 0.01) },
            { SpecTypeId.Angle, new FormatOptions(UnitTypeId.Degrees, 0.01) }
        };

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => _options[specTypeId];

        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => _options[specTypeId] = options;
    }
}
