/*
 * Reads the document's length and area format options once, at construction. For each it stores a
 * factor from Revit's internal feet, a format string of zeros and a count of decimals. The
 * conversion methods then scale values in feet or square feet by the stored length factor.
 */
using Autodesk.Revit.DB;
using System;
using System.Runtime.CompilerServices;

namespace ShareAppData.NorveVik
{
    public class CurrentUnits
    {
        /// <summary>
        /// Metres per foot; the metre case below uses it as its factor.
        /// </summary>
        const double lenFac = 0.3048;
        const int max_prescrition = 12;
        /// <summary>
        /// Decides when the scaled accuracy has reached 1 in the decimal-count loop.
        /// </summary>
        const double tolerance = 0.000000001;
        public int iRoundAngle = 3;
        public string sRoundAngle = "0.000";
        public string sRoundLength = "0.";
        public double dRoundLength;
        public int iRoundLength = 0;
        public string sRoundArea = "0.";
        public double dRoundArea;
        public int iRoundArea = 0;

        /// <summary>
        /// Reads the document's length and area display units: their factors from feet and their
        /// rounding.
        /// </summary>
        public CurrentUnits(Document m_document)
        {
            FormatUnits(m_document, ref sRoundLength, ref dRoundLength, ref iRoundLength, ref convLenght, SpecTypeId.Length);
            FormatUnits(m_document, ref sRoundArea, ref dRoundArea, ref iRoundArea, ref convArea, SpecTypeId.Area);
        }
        public double ConvertLength(double length)
        {
            return length * convLenght;
        }
        public double ConvertAreaToLength(double area)
        {
            // Squares the length factor, so square feet become square display units. With
            // millimetres, 304.8 squared gives 92903.04.
            return area * convLenght * convLenght;
        }
        /// <summary>
        /// Inverse of ConvertAreaToLength: divides twice by the length factor to get back square
        /// feet.
        /// </summary>
        public double AreaFromLengthToFoot(double area)
        {
            return area / convLenght / convLenght;
        }
        private double convLenght;
        private double convArea;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FormatUnits(Document m_document, ref string sRound, ref double dRound, ref int iRound, ref double conv, ForgeTypeId spec)
        {
            FormatOptions formatOptions = m_document.GetUnits().GetFormatOptions(spec);
            // A unit not in this chain leaves conv unchanged, so it keeps its previous value,
            // which is 0 on a fresh instance.
            if (formatOptions.GetUnitTypeId() == UnitTypeId.Millimeters)
                conv = 304.8;
            else if (formatOptions.GetUnitTypeId() == UnitTypeId.Centimeters)
                conv = 30.48;
            else if (formatOptions.GetUnitTypeId() == UnitTypeId.Meters)
                conv = lenFac;
            else if (formatOptions.GetUnitTypeId() == UnitTypeId.SquareMillimeters)
                conv = 92903.04000000001;
            else if (formatOptions.GetUnitTypeId() == UnitTypeId.SquareCentimeters)
                conv = 929.0304000000001;
            else if (formatOptions.GetUnitTypeId() == UnitTypeId.SquareMeters)
                conv = 0.09290304;
            double accuracy = formatOptions.Accuracy;
            dRound = accuracy;
            sRound = "0.";
            // Counts decimals by multiplying accuracy by 10 until it equals 1. For example, 0.01
            // gives "0.00" and 2, and 1 gives "0." with no added digits. A value that never
            // reaches 1, such as 0.5, stops after 12 steps. iRound adds to its incoming value,
            // which the constructor passes as 0.
            for (int i = 0; i < max_prescrition; i++)
            {
                if (Math.Abs(accuracy - 1.0) < tolerance)
                    break;
                sRound = sRound + "0";
                iRound = iRound + 1;
                accuracy *= 10.0;
            }
        }
    }
}
