/*
 * Converts between the project's RVT_PARAMETER_TYPE enumeration and Revit ForgeTypeId spec
 * identifiers through two Map extension methods, one for each direction. The forward Map pairs
 * each of thirteen enum values with one SpecTypeId and falls back to the text spec. The reverse
 * Map checks the same thirteen spec ids in turn and falls back to INVALID. The two methods share
 * no state, so a pairing present in only one of them maps one way only.
 */
using Autodesk.Revit.DB;
using System;

namespace CommonRevit.RevitAccess
{
    public static class MapRvtParamType
    {
        /// <summary>
        /// Extension on the enum, called as type.Map(). It gives the spec id to use for a parameter
        /// of that kind and always returns a spec, never null.
        /// </summary>
        public static ForgeTypeId Map(this RVT_PARAMETER_TYPE type)
        {
            switch(type)
            {
                case RVT_PARAMETER_TYPE.TEXT:
                    return SpecTypeId.String.Text;
                case RVT_PARAMETER_TYPE.INTEGER:
                    return SpecTypeId.Int.Integer;
                case RVT_PARAMETER_TYPE.NUMBER:
                    return SpecTypeId.Number;
                case RVT_PARAMETER_TYPE.LENGHT:
                    return SpecTypeId.Length;
                case RVT_PARAMETER_TYPE.AREA:
                    return SpecTypeId.Area;
                case RVT_PARAMETER_TYPE.VOLUME:
                    return SpecTypeId.Volume;
                case RVT_PARAMETER_TYPE.ANGLE:
                    return SpecTypeId.Angle;
                case RVT_PARAMETER_TYPE.URL:
                    return SpecTypeId.String.Url;
                case RVT_PARAMETER_TYPE.MATERIAL:
                    return SpecTypeId.Reference.Material;
                case RVT_PARAMETER_TYPE.YES_NO:
                    return SpecTypeId.Boolean.YesNo;
                case RVT_PARAMETER_TYPE.IMAGE:
                    return SpecTypeId.Reference.Image;
                case RVT_PARAMETER_TYPE.MULTILINE_TEXT:
                    return SpecTypeId.String.MultilineText;
                case RVT_PARAMETER_TYPE.WEIGHT:
                    return SpecTypeId.Weight;
                // Every enum value not listed here, INVALID included, becomes the text spec. So a
                // spec that the reverse Map turned into INVALID comes back as
                // SpecTypeId.String.Text, not as the spec it started from.
                default:
                    return SpecTypeId.String.Text;
            }
        }
        /// <summary>
        /// Compares the spec id against each supported SpecTypeId with == down a fixed chain and
        /// returns the enum value of the first match.
        /// </summary>
        public static RVT_PARAMETER_TYPE Map(this ForgeTypeId type)
        {
            if (type == SpecTypeId.Length)
            {
                return RVT_PARAMETER_TYPE.LENGHT;
            }
            else if(type == SpecTypeId.Area)
            {
                return RVT_PARAMETER_TYPE.AREA;
            }
            else if (type == SpecTypeId.Volume)
            {
                return RVT_PARAMETER_TYPE.VOLUME;
            }
            else if (type == SpecTypeId.Angle)
            {
                return RVT_PARAMETER_TYPE.ANGLE;
            }
            else if (type == SpecTypeId.String.Text)
            {
                return RVT_PARAMETER_TYPE.TEXT;
            }
            else if (type == SpecTypeId.Int.Integer)
            {
                return RVT_PARAMETER_TYPE.INTEGER;
            }
            else if (type == SpecTypeId.Number)
            {
                return RVT_PARAMETER_TYPE.NUMBER;
            }
            else if (type == SpecTypeId.String.Url)
            {
                return RVT_PARAMETER_TYPE.URL;
            }
            else if (type == SpecTypeId.Reference.Material)
            {
                return RVT_PARAMETER_TYPE.MATERIAL;
            }
            else if (type == SpecTypeId.Boolean.YesNo)
            {
                return RVT_PARAMETER_TYPE.YES_NO;
            }
            else if (type == SpecTypeId.Reference.Image)
            {
                return RVT_PARAMETER_TYPE.IMAGE;
            }
            else if (type == SpecTypeId.String.MultilineText)
            {
                return RVT_PARAMETER_TYPE.MULTILINE_TEXT;
            }
            else if (type == SpecTypeId.Weight)
            {
                return RVT_PARAMETER_TYPE.WEIGHT;
            }
            else
            {
                // Reached by any spec not tested above. Unlike the forward Map, there is no
                // fallback to text, so callers must handle INVALID.
                return RVT_PARAMETER_TYPE.INVALID;
            }
        }
    }
}
