using Autodesk.Revit.DB;
using ShareAppData.NorveVik;
using Xunit;

namespace Tests.ShareAppData
{
    public class CurrentUnitsTests
    {
        [Fact]
        public void DisplayUnitsGiveFactorsAndRounding()
        {
            var doc = new Document();
            doc.GetUnits().SetFormatOptions(SpecTypeId.Length, new FormatOptions(UnitTypeId.Centimeters, 0.01));
            var units = new CurrentUnits(doc);

            Assert.Equal(60.96, units.ConvertLength(2), 9);
            Assert.Equal(929.0304, units.ConvertAreaToLength(1), 9);
            Assert.Equal(1, units.AreaFromLengthToFoot(929.0304), 9);
            Assert.Equal("0.00", units.sRoundLength);
            Assert.Equal(2, units.iRoundLength);
            Assert.Equal("0.00", units.sRoundArea);

            // A step that is no power of ten never reaches 1: the decimals stop at 12.
            doc.GetUnits().SetFormatOptions(SpecTypeId.Area, new FormatOptions(UnitTypeId.SquareMeters, 0.5));
            Assert.Equal(12, new CurrentUnits(doc).iRoundArea);
        }
    }
}
