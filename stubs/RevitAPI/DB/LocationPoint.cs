// Stand-in for the Revit API (Autodesk.Revit.DB.LocationPoint): an element's insertion point and its rotation in plan.
using System;

namespace Autodesk.Revit.DB
{
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; private set; }

        /// <summary>Radians, counter-clockwise seen from above.</summary>
        public double Rotation { get; private set; }

        public override bool Move(XYZ translation)
        {
            Point += translation;
            return true;
        }

        public override bool Rotate(Line axis, double angle)
        {
            XYZ c = axis.GetEndPoint(0), v = Point - c;
            Point = new XYZ(c.X + v.X * Math.Cos(angle) - v.Y * Math.Sin(angle), c.Y + v.X * Math.Sin(angle) + v.Y * Math.Cos(angle), Point.Z);
            Rotation += angle;
            return true;
        }
    }
}
