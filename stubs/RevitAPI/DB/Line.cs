// Stand-in for the Revit API (Autodesk.Revit.DB.Line): a straight bounded curve; its parameter is the distance from end point 0.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Line : Curve
    {
        private Line(XYZ start, XYZ end) : base(start, end) { }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < ShortCurveTolerance)
                throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return new Line(endpoint1, endpoint2);
        }

        public override double Length => GetEndPoint(0).DistanceTo(GetEndPoint(1));

        private XYZ Unit => (GetEndPoint(1) - GetEndPoint(0)).Normalize();

        public override IntersectionResult Project(XYZ point)
        {
            double t = Clamp((point - GetEndPoint(0)).DotProduct(Unit));
            XYZ foot = GetEndPoint(0) + t * Unit;
            return new IntersectionResult(foot, t, foot.DistanceTo(point));
        }

        private double Clamp(double t) => Math.Max(0, Math.Min(Length, t));

        private double Off(XYZ point) => (point - GetEndPoint(0)).CrossProduct(Unit).GetLength();

        internal SetComparisonResult Meet(Line other, List<XYZ> points)
        {
            XYZ a = GetEndPoint(0), d = Unit, b = other.GetEndPoint(0), e = other.Unit;
            if (Off(b) <= VertexTolerance && Off(other.GetEndPoint(1)) <= VertexTolerance
                && other.Off(a) <= VertexTolerance && other.Off(GetEndPoint(1)) <= VertexTolerance)
            {
                // Collinear: the stretch of this line that the other covers.
                double s0 = (b - a).DotProduct(d), s1 = (other.GetEndPoint(1) - a).DotProduct(d);
                double from = Math.Max(0, Math.Min(s0, s1)), to = Math.Min(Length, Math.Max(s0, s1));
                if (to - from > VertexTolerance)
                    return SetComparisonResult.Equal;
                if (to - from < -VertexTolerance)
                    return SetComparisonResult.Disjoint;
                points.Add(a + Clamp((from + to) / 2) * d);
                return SetComparisonResult.Subset;
            }
            double c = d.DotProduct(e), denominator = 1 - c * c;
            if (denominator < 1e-18)
                return SetComparisonResult.Disjoint;
            // Closest points of the two segments: those of the unbounded lines, clamped on this one, then on the other, then on this one.
            XYZ w = a - b;
            double t = Clamp((c * e.DotProduct(w) - d.DotProduct(w)) / denominator);
            double u = other.Clamp((a + t * d - b).DotProduct(e));
            t = Clamp((b + u * e - a).DotProduct(d));
            if ((a + t * d).DistanceTo(b + u * e) <= VertexTolerance)
                points.Add(a + t * d);
            return SetComparisonResult.Overlap;
        }
    }
}
