// Stand-in for the Revit API (Autodesk.Revit.DB.FormatOptions): the unit a spec is shown in and the rounding step.
namespace Autodesk.Revit.DB
{
    public class FormatOptions
    {
        private ForgeTypeId _unitTypeId;

        public FormatOptions(ForgeTypeId unitTypeId, double accuracy)
        {
            _unitTypeId = unitTypeId;
            Accuracy = accuracy;
        }

        public double Accuracy { get; set; }

        public ForgeTypeId GetUnitTypeId() => _unitTypeId;
    }
}
