// Stand-in for the Revit API (Autodesk.Revit.DB.UnitUtils): converts from internal units (feet, square and cubic feet).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class UnitUtils
    {
        private static readonly Dictionary<ForgeTypeId, double> _perInternalUnit = new Dictionary<ForgeTypeId, double>
        {
            { UnitTypeId.Feet, 1.0 },
            { UnitTypeId.Meters, 0.3048 },
            { UnitTypeId.Centimeters, 30.48 },
            { UnitTypeId.Millimeters, 304.8 },
            { UnitTypeId.SquareFeet, 1.0 },
            { UnitTypeId.SquareMeters, 0.09290304 },
            { UnitTypeId.CubicFeet, 1.0 },
            { UnitTypeId.CubicMeters, 0.028316846592 },
            { UnitTypeId.SquareMillimeters, 92903.04 },
            { UnitTypeId.SquareCentimeters, 929.0304 },
            { UnitTypeId.MetersCentimeters, 0.3048 },
            { UnitTypeId.Degrees, 180 / Math.PI }
        };

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            if (unitTypeId == null || !_perInternalUnit.TryGetValue(unitTypeId, out double factor))
                throw new ArgumentException("Invalid unit: " + unitTypeId?.TypeId);
            return value * factor;
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value / ConvertFromInternalUnits(1, unitTypeId);

        public static IList<ForgeTypeId> GetAllUnits() => _perInternalUnit.Keys.ToList();
    }
}
