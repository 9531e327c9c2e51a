/*
 * Computes planar geometry on Revit points using only X and Y. It gives the direction angle from
 * one point to another, in radians from 0 up to 2π, and a midpoint whose Z is set to 0.
 */
using Autodesk.Revit.DB;
using System;
using System.Runtime.CompilerServices;

namespace CommonRevit.MathCalculations
{
    public static class RevitMath
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double WAngle(XYZ pt1, XYZ pt2, double tolerance)
        {
            // Only the XY projection counts and Z differences are ignored; coincident points give
            // 0/0, so the angle is NaN.
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;
            double num2 = Math.Sqrt((dx * dx) + (dy * dy));
            // Acos alone covers only 0 to π, so a downward vector is mirrored: (0,0) to (0,-1)
            // gives 2π − π/2 = 3π/2.
            if (dy < 0)
            {
                num2 = (6.283185307179586 - Math.Acos(dx / num2));
            }
            else
            {
                num2 = Math.Acos(dx / num2);
            }
            // Angles within tolerance of a full turn snap to 0.
            if (Math.Abs(6.283185307179586 - num2) < tolerance)
            {
                num2 = 0;
            }
            return num2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double WAngle(XYZ pt1, XYZ pt2)
        {
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;
            double num2 = Math.Sqrt((dx * dx) + (dy * dy));
            if (dy < 0)
            {
                num2 = (6.283185307179586 - Math.Acos(dx / num2));
            }
            else
            {
                num2 = Math.Acos(dx / num2);
            }
            // Same calculation as the first overload, but the snap uses the shared application
            // tolerance.
            if (Math.Abs(6.283185307179586 - num2) < ShareAppData.ShareData.TOLERANCE)
            {
                num2 = 0;
            }
            return num2;
        }
        /* 
         * method return  midpoint XYZ object
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ GetMidPoint(ref XYZ pt1, ref XYZ pt2)
        {
            double num;
            double num1;
            double num2;
            double num3;
            // The loop body runs exactly once, so (0,0) and (4,2) yield (2,1,0).
            while (true)
            {
                num = pt1.X;
                num1 = pt2.X;
                num += (num1 - num) / 2;
                num2 = pt1.Y;
                num3 = pt2.Y;
                break;
            }
            num2 += (num3 - num2) / 2;
            return new XYZ(num, num2, 0);
        }
    }
}
