// Stand-in for the Revit API (Autodesk.Revit.DB.Arc): a bounded circular arc running counter-clockwise about its normal from end point 0 to end point 1; its parameter is the angle (radians) from end point 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Arc : Curve
    {
        private readonly XYZ _normal;
        private readonly XYZ _xAxis;
        private readonly XYZ _yAxis;
        private readonly double _sweep;

        private Arc(XYZ end0, XYZ end1, XYZ center, XYZ normal) : base(end0, end1)
        {
            Center = center;
            Radius = end0.DistanceTo(center);
            _normal = normal;
            _xAxis = (end0 - center).Normalize();
            _yAxis = normal.CrossProduct(_xAxis);
            _sweep = AngleOf(end1);
        }

        /// <summary>The arc from end0 through pointOnArc to end1; throws when the three points are (within VertexTolerance) collinear.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ chord = end1 - end0, normal = (pointOnArc - end0).CrossProduct(end1 - pointOnArc);
            if (chord.GetLength() < ShortCurveTolerance || normal.GetLength() / chord.GetLength() < VertexTolerance)
                throw new Exceptions.ArgumentsInconsistentException("The points are collinear or too close to define an arc.");
            // Circumcentre of the three points, from pointOnArc.
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc, n = a.CrossProduct(b);
            XYZ center = pointOnArc + 1 / (2 * n.DotProduct(n)) * (a.DotProduct(a) * b - b.DotProduct(b) * a).CrossProduct(n);
            return new Arc(end0, end1, center, normal.Normalize());
        }

        public double Radius { get; }

        public XYZ Center { get; }

        /// <summary>The axis the arc runs counter-clockwise about.</summary>
        public XYZ Normal => _normal;

        public override double Length => Radius * _sweep;

        private double AngleOf(XYZ point)
        {
            XYZ v = point - Center;
            double angle = Math.Atan2(v.DotProduct(_yAxis), v.DotProduct(_xAxis));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        private XYZ PointAt(double angle) => Center + Radius * Math.Cos(angle) * _xAxis + Radius * Math.Sin(angle) * _yAxis;

        public override XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? parameter * _sweep : parameter);

        public override IntersectionResult Project(XYZ point)
        {
            double angle = AngleOf(point);
            if (angle > _sweep)
                angle = GetEndPoint(0).DistanceTo(point) <= GetEndPoint(1).DistanceTo(point) ? 0 : _sweep;
            XYZ foot = PointAt(angle);
            return new IntersectionResult(foot, angle, foot.DistanceTo(point));
        }

        internal void Meet(Line line, List<XYZ> points)
        {
            XYZ a = line.GetEndPoint(0), d = (line.GetEndPoint(1) - a).Normalize(), w = a - Center;
            double length = line.Length, wn = w.DotProduct(_normal), dn = d.DotProduct(_normal);
            var ts = new List<double>();
            if (Math.Abs(wn) <= VertexTolerance && Math.Abs(wn + length * dn) <= VertexTolerance)
            {
                // In the arc's plane: the line's points at Radius from the centre (one where it touches the circle).
                double wx = w.DotProduct(_xAxis), wy = w.DotProduct(_yAxis), dx = d.DotProduct(_xAxis), dy = d.DotProduct(_yAxis);
                double dd = dx * dx + dy * dy, mid = -(wx * dx + wy * dy) / dd;
                double h = Math.Sqrt(Math.Max(0, wx * wx + wy * wy - mid * mid * dd));
                if (Math.Abs(h - Radius) <= VertexTolerance)
                    ts.Add(mid);
                else if (h < Radius)
                    ts.AddRange(new[] { mid - Math.Sqrt((Radius * Radius - h * h) / dd), mid + Math.Sqrt((Radius * Radius - h * h) / dd) });
            }
            else if (Math.Abs(dn) > 1e-12)
                ts.Add(-wn / dn);
            foreach (double t in ts.Where(t => t >= -VertexTolerance && t <= length + VertexTolerance))
            {
                XYZ point = a + Math.Max(0, Math.Min(length, t)) * d;
                if (Project(point).Distance <= VertexTolerance)
                    points.Add(point);
            }
        }
    }
}
