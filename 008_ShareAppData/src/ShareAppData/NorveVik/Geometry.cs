/*
 * Does plane geometry on Revit points using only X and Y. It gives the direction angle of a
 * vector, the angle between two rays that share a vertex, and the crossing point of two segments.
 * WAngle3points builds on WAngle, and all three methods use the same tolerance for equality tests.
 */
using System;
using Autodesk.Revit.DB;

namespace ShareAppData.NorveVik
{
	public class Geometry
	{
		private const double tolerance = 0.000001;
		/// <summary>
		/// Returns the direction of pt1→pt2 in radians in [0, 2π), counter-clockwise from +X. Acos
		/// covers only [0, π], so a negative dy mirrors the result: (0,0)→(0,-1) gives 3π/2.
		/// Coincident points divide by zero length and yield NaN.
		/// </summary>
		public static double WAngle(XYZ pt1, XYZ pt2)
		{
			double dx = pt2.X - pt1.X;
			double dy = pt2.Y - pt1.Y;
			double length = Math.Sqrt(dx * dx + dy * dy);
			double dRez;
			if (dy < 0)
				dRez = 2 * Math.PI - Math.Acos(dx / length);
			else
				dRez = Math.Acos(dx / length);
			// An angle within tolerance of 2π, which comes from a tiny negative dy, snaps to 0 so
			// the range stays half-open.
			if (Math.Abs(2 * Math.PI - dRez) < tolerance)
				dRez = 0;
			return dRez;
		}

		/// <summary>
		/// Measures counter-clockwise at vertex pt2 from ray pt2→pt3 to ray pt2→pt1, wrapped into
		/// [0, 2π). With pt2 at the origin, pt3 at (1,0) and pt1 at (0,1) the result is π/2;
		/// swapping pt1 and pt3 gives 3π/2.
		/// </summary>
		public static double WAngle3points(XYZ pt1, XYZ pt2, XYZ pt3)
		{
			double angle1 = WAngle(pt2, pt1);
			double angle2 = WAngle(pt2, pt3);
			double dRez = 0;
			// Coincident rays return 0 rather than 2π.
			if (Math.Abs(angle1 - angle2) < tolerance)
				return dRez;
			if (angle2 > angle1)
				dRez = angle1 - angle2 + 2 * Math.PI;
			else
				dRez = angle1 - angle2;
			return dRez;
		}

		/// <summary>
		/// Segments with equal slopes return false and leave pt_rez untouched. Otherwise pt_rez is
		/// set before the range checks, so it holds the infinite-line crossing even when false is
		/// returned.
		/// </summary>
		public static bool IntersecLines(XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4, ref XYZ pt_rez)
		{
			double slope1 = (pt1.Y - pt2.Y) / (pt1.X - pt2.X);
			double slope2 = (pt3.Y - pt4.Y) / (pt3.X - pt4.X);
			if (Math.Abs(slope1 - slope2) < tolerance)
				return false;
			// Closed-form crossing of the two infinite lines. For example, (0,0)-(2,2) with
			// (0,2)-(2,0) gives (1,1), which passes every check below. Z is taken from pt1.
			double x = (pt3.Y * pt2.X * pt4.X - pt3.Y * pt1.X * pt4.X - pt1.Y * pt2.X * pt4.X + pt1.Y * pt2.X * pt3.X + pt2.Y * pt1.X * pt4.X - pt1.X * pt2.Y * pt3.X - pt4.Y * pt2.X * pt3.X + pt4.Y * pt1.X * pt3.X) / (pt2.Y * pt4.X - pt2.Y * pt3.X - pt1.Y * pt4.X + pt1.Y * pt3.X - pt4.Y * pt2.X + pt1.X * pt4.Y + pt2.X * pt3.Y - pt1.X * pt3.Y);
			double y = (pt3.X * pt2.Y * pt4.Y - pt3.X * pt1.Y * pt4.Y - pt1.X * pt2.Y * pt4.Y + pt1.X * pt2.Y * pt3.Y + pt2.X * pt1.Y * pt4.Y - pt1.Y * pt2.X * pt3.Y - pt4.X * pt2.Y * pt3.Y + pt4.X * pt1.Y * pt3.Y) / (pt2.X * pt4.Y - pt2.X * pt3.Y - pt1.X * pt4.Y + pt1.X * pt3.Y - pt4.X * pt2.Y + pt1.Y * pt4.X + pt2.Y * pt3.X - pt1.Y * pt3.X);
			pt_rez = new XYZ(x, y, pt1.Z);

			// Each of the four checks rejects the point if it lies outside a segment's X or Y
			// range, unless it is within tolerance of one of that segment's endpoint coordinates.
			bool nearX1 = Math.Abs(pt1.X - pt_rez.X) < tolerance;
			bool nearX2 = Math.Abs(pt2.X - pt_rez.X) < tolerance;
			if (pt1.X < pt2.X)
			{
				if (!(pt_rez.X >= pt1.X && pt_rez.X <= pt2.X) && !nearX1 && !nearX2)
					return false;
			}
			else
			{
				if (!(pt_rez.X >= pt2.X && pt_rez.X <= pt1.X) && !nearX1 && !nearX2)
					return false;
			}

			bool nearX3 = Math.Abs(pt3.X - pt_rez.X) < tolerance;
			bool nearX4 = Math.Abs(pt4.X - pt_rez.X) < tolerance;
			if (pt3.X < pt4.X)
			{
				if (!(pt_rez.X >= pt3.X && pt_rez.X <= pt4.X) && !nearX3 && !nearX4)
					return false;
			}
			else
			{
				if (!(pt_rez.X >= pt4.X && pt_rez.X <= pt3.X) && !nearX3 && !nearX4)
					return false;
			}

			bool nearY1 = Math.Abs(pt1.Y - pt_rez.Y) < tolerance;
			bool nearY2 = Math.Abs(pt2.Y - pt_rez.Y) < tolerance;
			if (pt1.Y < pt2.Y)
			{
				if (!(pt_rez.Y >= pt1.Y && pt_rez.Y <= pt2.Y) && !nearY1 && !nearY2)
					return false;
			}
			else
			{
				if (!(pt_rez.Y >= pt2.Y && pt_rez.Y <= pt1.Y) && !nearY1 && !nearY2)
					return false;
			}

			bool nearY3 = Math.Abs(pt3.Y - pt_rez.Y) < tolerance;
			bool nearY4 = Math.Abs(pt4.Y - pt_rez.Y) < tolerance;
			if (pt3.Y < pt4.Y)
			{
				if (!(pt_rez.Y >= pt3.Y && pt_rez.Y <= pt4.Y) && !nearY3 && !nearY4)
					return false;
			}
			else
			{
				if (!(pt_rez.Y >= pt4.Y && pt_rez.Y <= pt3.Y) && !nearY3 && !nearY4)
					return false;
			}
			return true;
		}
	}
}
