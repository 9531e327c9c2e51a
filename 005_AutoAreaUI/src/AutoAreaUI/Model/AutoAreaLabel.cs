/*
 * Maps a Revit annotation symbol's parameters to and from a plain object holding string fields for
 * area, type, number, formula, floor and code, plus the element id. ConvertLanrerexLableToAppModel
 * reads every parameter whose upper-cased name matches a StringConstants name, and
 * FillLanrerexLabelAppModelToRevitLabel writes the same fields back using the same matching. Area
 * is read as Revit's formatted value text and written back by parsing the text before a separator
 * as a double. Code travels as an integer converted to and from its string form.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using ShareAppData;
using System;
using System.Linq;

namespace AutoAreaUI.Model
{
    public class AutoAreaLabel
    {
        string _area;
        string _type;
        string _number;
        string _formula;
        string _floor;
        string _code;
        ElementId _revitId;
        public AutoAreaLabel()
        {
        }
        public string Area
        {
            get { return _area; }
            set { _area = value; }
        }
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }
        public string Formula
        {
            get { return _formula; }
            set { _formula = value; }
        }
        public string Floor
        {
            get { return _floor; }
            set { _floor = value; }
        }
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        public ElementId RevitId
        {
            get { return _revitId; }
            set { _revitId = value; }
        }

        // Fill properties in app class from Revit Area Label

        public static AutoAreaLabel ConvertLanrerexLableToAppModel(AnnotationSymbol symb)
        {
            AutoAreaLabel label = new AutoAreaLabel();
            label.RevitId = symb.Id;
            foreach (Parameter par in symb.Parameters)
            {
                // A parameter without a definition ends the whole read, and the caller gets null
                // instead of a partly filled label; the write method skips such parameters
                // instead.
                if (par.Definition == null) { return null; }
                // Names are upper-cased before comparison, so matching ignores the case of the
                // Revit parameter name. Area is read with AsValueString, so it holds formatted
                // display text and not the raw number.
                if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Area) { label.Area = par.AsValueString(); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Formula) { label.Formula = par.AsString(); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Type) { label.Type = par.AsString(); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Floor) { label.Floor = par.AsString(); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Code) { label.Code = par.AsInteger().ToString(); }
                else if (par.Definition.Name.ToUpper() == StringConstants.areaTagNumber_ParameterName) { label.Number = par.AsString(); }
            }
            // Fields with no matching parameter stay null.
            return label;
        }

        public static void FillLanrerexLabelAppModelToRevitLabel(ref AnnotationSymbol symb, AutoAreaLabel label)
        {
            foreach (Parameter par in symb.Parameters)
            {
                if (par.Definition == null) { continue; }
                // Setting a parameter changes the document, so Revit only allows this inside an
                // open transaction. int.Parse on Code throws if Code is null or is not an integer
                // string.
                if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Area) { par.Set(GetAreaFromRevitSymb(label.Area)); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Formula) { par.Set(label.Formula); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Type) { par.Set(label.Type); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Floor) { par.Set(label.Floor); }
                else if (par.Definition.Name.ToUpper() == StringConstants.ParameterName_Code) { par.Set(int.Parse(label.Code)); }
                else if (par.Definition.Name.ToUpper() == StringConstants.areaTagNumber_ParameterName) { par.Set(label.Number); }
            }
        }
        // Converts text to Double

        private static double GetAreaFromRevitSymb(string str)
        {
            string[] splitArray = null, RoomArea = null;
            splitArray = new string[] { global::AppResources.CryptoFactory.Xkqp1CKB3(4780) };
            // Keeps the first non-empty piece before the separator, so an empty or separator-only
            // string gives zero.
            RoomArea = str.Split(splitArray, StringSplitOptions.RemoveEmptyEntries);
            if (RoomArea.Length == 0) { return 0; }
            else
                return StringToDouble(RoomArea[0]);
        }

        private static double StringToDouble(string str)
        {
            double dbl = 0D;
            // The TryParse result is ignored, so unparseable text leaves dbl at zero. Parsing uses
            // the current culture.
            Double.TryParse(str, out dbl);
            return dbl;
        }
    }
}
