// Stand-in for the Revit API (Autodesk.Revit.DB.SpatialElement): a room or area, bounded by loops of curves in plan.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
        public SpatialElement(Document document) : base(document) { }

        public string Number { get; set; } = string.Empty;

        /// <summary>
        /// The boundary loops (the outer one first), each a closed chain of curves; empty when not enclosed.
        /// </summary>
        public IList<IList<Curve>> Boundary { get; } = new List<IList<Curve>>();

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) =>
            Boundary.Select(loop => (IList<BoundarySegment>)loop.Select(c => new BoundarySegment(c)).ToList()).ToList();

        /// <summary>
        /// The plan area (square feet) inside the boundary, inner loops taken away: 0 when not enclosed.
        /// </summary>
        public double Area => Math.Abs(Boundary.Sum(loop => loop.Sum(SignedArea)));

        // A curve's part of the area enclosed (Green's theorem in plan): its chord's, and for an arc the segment
        // between chord and arc, counter-clockwise seen from above positive.
        private static double SignedArea(Curve curve)
        {
            XYZ a = curve.GetEndPoint(0), b = curve.GetEndPoint(1);
            double chord = (a.X * b.Y - b.X * a.Y) / 2;
            if (!(curve is Arc arc))
                return chord;
            double sweep = arc.Length / arc.Radius;
            return chord + Math.Sign(arc.Normal.Z) * arc.Radius * arc.Radius * (sweep - Math.Sin(sweep)) / 2;
        }
    }
}
