// Stand-in for the Revit API (Autodesk.Revit.DB.Curve): a bounded curve between two end points (straight, as the stand-in's Line).
namespace Autodesk.Revit.DB
{
    public class Curve
    {
        private readonly XYZ _start;
        private readonly XYZ _end;

        protected Curve(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        public XYZ GetEndPoint(int index) => index == 0 ? _start : _end;

        public XYZ Evaluate(double parameter, bool normalized)
        {
            double t = normalized ? parameter : parameter / (_end - _start).GetLength();
            return _start + t * (_end - _start);
        }
    }
}
