/*
 * Reads the document's display units for length and area, then derives a factor from Revit's
 * internal feet or square feet to those units, plus a rounding format and digit count. The
 * constructor runs FormatUnits once for each unit type. The public conversion methods use only the
 * length factor, squaring it for areas.
 */
using System;
using Autodesk.Revit.DB;

namespace NorveVik
{
    public class CurrentUnits
    {
        const double lenFac = 0.3048;
        /// <summary>
        /// Upper limit on the decimal digits. When the rounding never scales to 1, all 12 zeros are
        /// added.
        /// </summary>
        const int max_prescrition = 12;
        const double tolerance = 0.000000001;

        public double dRoundLength;
        public int iRoundLength;

        public double dRoundArea;
        public int iRoundArea;

        public int iRoundAngle = 3;
        public string sRoundAngle = "0.000";
        public string sRoundLength = "";
        public string sRoundArea = "";

        /// <summary>
        /// Stays at 1.0 for any display unit that FormatUnits does not list, for example feet.
        /// </summary>
        double convLenght = 1.0;
        double convArea = 1.0;

        public CurrentUnits(Document m_document)
        {
            
            FormatUnits(m_document, ref sRoundLength, ref dRoundLength, ref iRoundLength, ref convLenght, UnitType.UT_Length);
            FormatUnits(m_document, ref sRoundArea, ref dRoundArea, ref iRoundArea, ref convArea, UnitType.UT_Area);
        }

        public double ConvertLength(double length)
        {
            return length * convLenght;
        }

        /// <summary>
        /// Multiplies by the square of the length factor. For millimetres, 304.8 × 304.8 = 92903.04
        /// square millimetres per square foot; convArea is not used here.
        /// </summary>
        public double ConvertAreaToLength(double area)
        {
            return area * convLenght * convLenght;
        }
        
        public double AreaFromLengthToFoot(double area)
        {
            // Inverse of ConvertAreaToLength: divides by the square of the length factor.
            return area / convLenght / convLenght;
        }

        void FormatUnits(Document m_document, ref string sRound, ref double dRound, ref int iRound, ref double conv, UnitType dup)
        {
            var format = m_document.GetUnits().GetFormatOptions(dup);
            // The length and area units share one chain of branches. A call for one unit type only
            // ever matches that type's branches, and an unmatched unit leaves conv unchanged.
            if (format.DisplayUnits == DisplayUnitType.DUT_MILLIMETERS)
            {
                conv = 304.8;
            }
            else if (format.DisplayUnits == DisplayUnitType.DUT_CENTIMETERS)
            {
                conv = 30.48;
            }
            else if (format.DisplayUnits == DisplayUnitType.DUT_METERS)
            {
                conv = lenFac; // meter
            }
            else if (format.DisplayUnits == DisplayUnitType.DUT_SQUARE_MILLIMETERS)
            {
                conv = 92903.04000000001;
            }
            else if (format.DisplayUnits == DisplayUnitType.DUT_SQUARE_CENTIMETERS)
            {
                conv = 929.0304000000001;
            }
            else if (format.DisplayUnits == DisplayUnitType.DUT_SQUARE_METERS)
            {
                conv = 0.09290304;
            }
            // Example: rounding 0.01 adds "0" with d becoming 0.1, then another "0" with d
            // becoming 1.0, and returns. That gives "0.00" with iRound 2. A rounding of 1 gives
            // "0." and 0.
            double d = format.GetRounding();
            dRound = d;
            sRound = "0.";
            for (int i = 0; i < max_prescrition; i++)
            {
                if (Math.Abs(d - 1.0) < tolerance)
                {
                    return;
                }
                sRound += "0";
                // iRound counts up from the field's current value, which is 0 when the constructor
                // calls this.
                iRound++;
                d = d * 10.0;
            }
        }
    }
}
