// Stand-in for the Revit API (Autodesk.Revit.DB.BoundarySegment): one curve of a room's or area's boundary.
namespace Autodesk.Revit.DB
{
    public class BoundarySegment
    {
        private readonly Curve _curve;

        internal BoundarySegment(Curve curve) { _curve = curve; }

        public Curve GetCurve() => _curve;
    }
}
