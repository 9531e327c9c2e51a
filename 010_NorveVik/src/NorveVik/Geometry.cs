/*
 * Plane geometry on XYZ points that ignores Z: the direction angle from one point to another, the
 * angle between two rays at a shared vertex, and the intersection of two segments. Angles are in
 * radians, in the range [0, 2π).
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace NorveVik
{
    public class Geometry
    {
        const double tolerance = 0.000001;

        public static double WAngle(XYZ pt1, XYZ pt2)
        {
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;
            // If the two points share X and Y, dl is 0 and dx/dl is NaN, so the angle is NaN.
            double dl = Math.Sqrt(dx * dx + dy * dy);
            // Acos only gives 0 to π, so a direction pointing downward is mirrored into π to 2π.
            // Example: from (0,0) to (0,-1), acos(0) = π/2, which gives 3π/2.
            if (dy < 0)
            {
                dl = 2.0 * Math.PI - Math.Acos(dx / dl);
            }
            else
            {
                dl = Math.Acos(dx / dl);
            }
            // A value within tolerance of 2π is snapped to 0, which keeps the result below 2π.
            if (Math.Abs(2.0 * Math.PI - dl) < tolerance)
            {
                dl = 0;
            }
            return dl;
        }

        /// <summary>
        /// Angle at pt2, turning counterclockwise from the ray toward pt3 to the ray toward pt1.
        /// Example: with pt2 at the origin, pt1 (0,1) and pt3 (1,0), a1 = π/2 and a2 = 0, which
        /// gives π/2. Rays in the same direction give 0, not 2π.
        /// </summary>
        public static double WAngle3points(XYZ pt1, XYZ pt2, XYZ pt3)
        {
            double a1 = WAngle(pt2, pt1);
            double a2 = WAngle(pt2, pt3);
            double a3 = 0;
            if (Math.Abs(a1 - a2) < tolerance)
            {
                return a3;
            }
            else if (a2 > a1)
            {
                a3 = a1 - a2 + 2.0 * Math.PI;
            }
            else
            {
                a3 = a1 - a2;
            }
            return a3;
        }

        /// <summary>
        /// Intersects segment pt1-pt2 with segment pt3-pt4 on plan. Returns false when the
        /// slopes match within tolerance, or when the point lies outside either segment. Example:
        /// (0,0)-(2,2) with (0,2)-(2,0) gives true and (1,1).
        /// </summary>
        public static bool IntersecLines(XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4, ref XYZ pt_rez)
        {
            // Slopes are compared with an absolute tolerance. For a vertical segment, this
            // division gives an infinity.
            double k1 = (pt1.Y - pt2.Y) / (pt1.X - pt2.X);
            double k2 = (pt3.Y - pt4.Y) / (pt3.X - pt4.X);

            if (Math.Abs(k1 - k2) < tolerance)
            {
                return false;
            }

            // temp is the cross-product determinant of the two directions with its sign flipped.
            // The Y formula below is the X formula with X and Y swapped, and its denominator is
            // temp with the opposite sign.
            double temp = pt2.Y * pt4.X - pt2.Y * pt3.X - pt1.Y * pt4.X + pt1.Y * pt3.X - pt4.Y * pt2.X + pt1.X * pt4.Y + pt2.X * pt3.Y - pt1.X * pt3.Y;

            double t_x = (pt3.Y * pt2.X * pt4.X - pt3.Y * pt1.X * pt4.X - pt1.Y * pt2.X * pt4.X + pt1.Y * pt2.X * pt3.X + pt2.Y * pt1.X * pt4.X - pt1.X * pt2.Y * pt3.X - pt4.Y * pt2.X * pt3.X + pt4.Y * pt1.X * pt3.X) / temp;

            double t_y = (pt3.X * pt2.Y * pt4.Y - pt3.X * pt1.Y * pt4.Y - pt1.X * pt2.Y * pt4.Y + pt1.X * pt2.Y * pt3.Y + pt2.X * pt1.Y * pt4.Y - pt1.Y * pt2.X * pt3.Y - pt4.X * pt2.Y * pt3.Y + pt4.X * pt1.Y * pt3.Y) / (pt2.X * pt4.Y - pt2.X * pt3.Y - pt1.X * pt4.Y + pt1.X * pt3.Y - pt4.X * pt2.Y + pt1.Y * pt4.X + pt2.Y * pt3.X - pt1.Y * pt3.X);

            // The result takes pt1's Z.
            pt_rez = new XYZ(t_x, t_y, pt1.Z);

            if (pt1.X < pt2.X)
            {
                // Each of the four checks takes one segment and one axis. A point is rejected only
                // when it is outside the segment's range and more than tolerance from both of its
                // ends, so points just past an end still count.
                if ((!(pt_rez.X >= pt1.X) || !(pt_rez.X <= pt2.X)) && !(Math.Abs(pt1.X - pt_rez.X) < tolerance) && !(Math.Abs(pt2.X - pt_rez.X) < tolerance))
                {
                    return false;
                }
            }
            else if ((!(pt_rez.X >= pt2.X) || !(pt_rez.X <= pt1.X)) && !(Math.Abs(pt1.X - pt_rez.X) < tolerance) && !(Math.Abs(pt2.X - pt_rez.X) < tolerance))
            {
                return false;
            }

            if (pt3.X < pt4.X)
            {
                if ((!(pt_rez.X >= pt3.X) || !(pt_rez.X <= pt4.X)) && !(Math.Abs(pt3.X - pt_rez.X) < tolerance) && !(Math.Abs(pt4.X - pt_rez.X) < tolerance))
                {
                    return false;
                }
            }
            else if ((!(pt_rez.X >= pt4.X) || !(pt_rez.X <= pt3.X)) && !(Math.Abs(pt3.X - pt_rez.X) < tolerance) && !(Math.Abs(pt4.X - pt_rez.X) < tolerance))
            {
                return false;
            }

            if (pt1.Y < pt2.Y)
            {
                if ((!(pt_rez.Y >= pt1.Y) || !(pt_rez.Y <= pt2.Y)) && !(Math.Abs(pt1.Y - pt_rez.Y) < tolerance) && !(Math.Abs(pt2.Y - pt_rez.Y) < tolerance))
                {
                    return false;
                }
            }
            else if ((!(pt_rez.Y >= pt2.Y) || !(pt_rez.Y <= pt1.Y)) && !(Math.Abs(pt1.Y - pt_rez.Y) < tolerance) && !(Math.Abs(pt2.Y - pt_rez.Y) < tolerance))
            {
                return false;
            }

            if (pt3.Y < pt4.Y)
            {
                if ((!(pt_rez.Y >= pt3.Y) || !(pt_rez.Y <= pt4.Y)) && !(Math.Abs(pt3.Y - pt_rez.Y) < tolerance) && !(Math.Abs(pt4.Y - pt_rez.Y) < tolerance))
                {
                    return false;
                }
            }
            else if ((!(pt_rez.Y >= pt4.Y) || !(pt_rez.Y <= pt3.Y)) && !(Math.Abs(pt3.Y - pt_rez.Y) < tolerance) && !(Math.Abs(pt4.Y - pt_rez.Y) < tolerance))
            {
                return false;
            }
            // Reached only when the point lies within the X and Y ranges of both segments.
            return true;
        }
    }
}
