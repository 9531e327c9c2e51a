// Stand-in for the Revit API (Autodesk.Revit.DB.Curve): a bounded curve between two end points, the base of Line and Arc.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class Curve
    {
        private readonly XYZ _start;
        private readonly XYZ _end;

        protected Curve(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        public XYZ GetEndPoint(int index) => index == 0 ? _start : _end;

        public virtual XYZ Evaluate(double parameter, bool normalized)
        {
            double t = normalized ? parameter : parameter / (_end - _start).GetLength();
            return _start + t * (_end - _start);
        }

        // Revit's tolerances in feet: Application.ShortCurveTolerance (shortest curve) and VertexTolerance (points closer are one).
        internal const double ShortCurveTolerance = 0.00256026455729167;
        internal const double VertexTolerance = 0.0005233832795;

        public abstract double Length { get; }

        /// <summary>Nearest point of the bounded curve (clamped to its end points).</summary>
        public abstract IntersectionResult Project(XYZ point);

        /// <summary>
        /// Points (within VertexTolerance, touching end points included) on both bounded curves: Overlap with the array, or Disjoint
        /// and a null array. Collinear lines sharing a stretch give Equal and sharing only an end point Subset with that point.
        /// Each result lies on this curve, with its parameter.
        /// </summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            var points = new List<XYZ>();
            SetComparisonResult result = SetComparisonResult.Overlap;
            Arc arc = this as Arc ?? curve as Arc;
            Line line = curve as Line ?? this as Line;
            if (this is Line first && curve is Line second)
                result = first.Meet(second, points);
            else if (arc != null && line != null)
                arc.Meet(line, points);
            else
                throw new NotSupportedException("The stand-in intersects lines with lines and arcs only.");
            resultArray = points.Count == 0 ? null : new IntersectionResultArray(points.ConvertAll(Project));
            return points.Count == 0 && result == SetComparisonResult.Overlap ? SetComparisonResult.Disjoint : result;
        }
    }
}
