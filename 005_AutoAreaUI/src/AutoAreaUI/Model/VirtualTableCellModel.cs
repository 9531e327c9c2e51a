/*
 * Turns one Revit table parameter into a cell model. Its definition name is split on "_Sqr_" into
 * parts, and fixed label prefixes and substrings pick a row type and a column type. Those types
 * decide whether the parts become a row number, numeric codes or name text. The constructor runs
 * these steps in a fixed order: type detection reads the label, code parsing reads the types, and
 * the manual-update check reads the parsed parts and codes. Content is held as a string and read
 * or written through converter-backed accessors, and a static constructor validates a license
 * before the type is first used.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using ShareAppData;
using AutoAreaUI.Common;
using CommonRevit.Converters;
using System.Linq;

namespace AutoAreaUI.Model
{
    // this class used to support for each cell
    [System.ComponentModel.LicenseProvider(typeof(Licensing.EmbeddedLicenseProvider))]
    public class VirtualTableCellModel
    {        
        private VirtualTableModel _vtm;
        /// <summary>
        /// Kept so that cell parsing can re-read the parameter's string value after the label has
        /// been parsed.
        /// </summary>
        private Parameter _p;
        public string LabelName { get; set; } // label.name
        /// <summary>
        /// Filled only for Name-column rows, by joining the label parts after the first with no
        /// separator.
        /// </summary>
        public string Name { get; set; } // label.name without space bewtween letter and number
        /// <summary>
        /// LabelName split on "_Sqr_" with empty pieces dropped; part 0 is read as the row number
        /// and later parts as codes or name text.
        /// </summary>
        public List<string> LabelPartsOfName { get; set; }
        private string _lableNameSeparator;
        private string _lableNotAppName;
        private string _content;
        public bool IsBasedOnSymbols { get; set; }
        public List<AnnotationSymbol> BasedOnSymbolsList { get; set; }
        public TableUpdateType UpdateType { get; set; }
        public RowType RowType { get; set; }
        public ColumnType ColumnType { get; set; }
        public CellTypeFirstPage CellTypeFirstPage { get; set; }
        public int RowNumber { get; set; }
        /// <summary>
        /// Numbers taken from the label parts after the first; they are compared against
        /// ShareData.ManualUpdateCodes to decide manual updating.
        /// </summary>
        public List<int> Codes { get; set; }

        /// <summary>
        /// The cell of a table parameter, its name parsed as "row_Sqr_code_Sqr_code", its content the parameter's.
        /// "PageTitle..." cells are the user's.
        /// </summary>
        public VirtualTableCellModel(Parameter p, VirtualTableModel vtm)
        {
            _p = p;
            _vtm = vtm;
            _lableNameSeparator = "_Sqr_";
            _lableNotAppName = "PageTitle";
            LabelName = p.Definition.Name;
            Codes = new List<int>();
            BasedOnSymbolsList = new List<AnnotationSymbol>();
            SetContentAsString(p.AsString());
            // ParseLabelName must run before ParseLabelCodes and IsManualUpdated, which both index
            // LabelPartsOfName, and SetColumnAndRowTypes must come before ParseLabelCodes, whose
            // branches test RowType and ColumnType.
            ParseLabelName(LabelName);
            SetColumnAndRowTypes(LabelName);
            ParseLabelCodes();
            // UpdateType is only ever raised to Manual here, so a Manual value set earlier by
            // SetColumnAndRowTypes or ParseLabelCodes stays when this check returns false.
            if (IsManualUpdated())
                UpdateType = TableUpdateType.Manual;
        }

        /// <summary>
        /// Returns the label's space-separated words after the first, each prefixed by a space, so
        /// "A B C" gives " B C" with a leading space; a label ending in "!" or holding a single
        /// word maps to the summary group constant.
        /// </summary>
        public string GetPartNameForColumnGrouping()
        {
            // for sapce group
            string[] separator = null;  
            string returnString = null;
            if (LabelName.EndsWith("!"))
            {
                returnString = ShareAppData.StringConstants.LABEL_PARTS_OF_NAME_SUMMARY;
            }
            else
            {
                separator = new string[] { " " };
                string[] nameParts = LabelName.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);

                if (nameParts.Length >= 2)
                {
                    returnString = string.Empty;
                    for (int i = 1; i < nameParts.Length; i++)
                    {
                        returnString = returnString + " " + nameParts[i];
                    }
                }
                else
                    returnString = ShareAppData.StringConstants.LABEL_PARTS_OF_NAME_SUMMARY;
            }


            return returnString;
        }
        public string GetContentAsString()
        {
            return _content;
        }
        public int GetContentAsInt32()
        {
            return ValueConverter.StringToInt32(_content);
        }
        public double GetContentAsDouble()
        {
            return ValueConverter.StringToDouble(_content);
        }
        public void SetContentAsString(string str)
        {
            _content = str;
        }
        /// <summary>
        /// Zero and NaN both become an empty string, so "0" clears the cell; other values are
        /// stored with double.ToString, which follows the current culture.
        /// </summary>
        public void SetContentAsDouble(string str)
        {
            double val = ValueConverter.StringToDouble(str);

            if (val == 0 || double.IsNaN(val))
                _content = string.Empty;
            else
                _content = val.ToString();
        }
        /// <summary>
        /// Row type comes from the first matching label prefix, checked in order, and defaults to
        /// Floor. Column type is Name when any listed substring appears anywhere in the label,
        /// Other for the remaining prefix only when no Name substring matched, and Code otherwise.
        /// </summary>
        private void SetColumnAndRowTypes(string str)
        {
            if (str.StartsWith("مجموع احکام منطقه ")) 
            { 
                this.RowType = RowType.SummaryAll; 
            }
            else if (str.StartsWith("مجموع مساحت طبقات روی زمین "))
            {
                this.RowType = RowType.SummaryAboveGround;
            }
            else if (str.StartsWith("مجموع مساحت طبقات زیرزمین "))
            {
                this.RowType = RowType.SummaryUnderGround;
            }
            else if (str.StartsWith("نام طبقه"))
            {
                this.RowType = RowType.Title;
            }
            else if (str.StartsWith("نام منطقه"))
            {
                this.RowType = RowType.Title;
            }
            else if (str.StartsWith("نوع احکام"))
            {
                this.RowType = RowType.Other;
                // Also marks the cell as manual, and the constructor's later check never resets
                // it.
                this.UpdateType = TableUpdateType.Manual;
            }
            else
            {
                this.RowType = RowType.Floor;
            }

            if (str.Contains("غیر مستقل"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.Contains("تراس مسقف"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.Contains("پارکینگ روباز"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.Contains("پارکینگ مسقف"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.Contains("فضای باز"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.Contains("مسقف و مشابه") || str.Contains("سقف"))
            {
                this.ColumnType = ColumnType.Name;                
            }
            else if (str.Contains("عناصر دسترسی عمودی"))
            {
                this.ColumnType = ColumnType.Name;
            }
            else if (str.StartsWith("نوع احکام"))
            {
                this.ColumnType = ColumnType.Other;
            }
            else
            {
                this.ColumnType = ColumnType.Code;
            }
        }
        /// <summary>
        /// Checks run in order and the first decisive one wins. The lot-area label and "PageTitle"
        /// labels are manual; the two title prefixes and labels with fewer than two parts are not;
        /// otherwise any code listed in ShareData.ManualUpdateCodes makes the cell manual.
        /// </summary>
        private bool IsManualUpdated()
        {
            if (LabelName == StringConstants.LOT_AREA)
                return true;

            if (LabelName.StartsWith(_lableNotAppName))
                return true;

            if (LabelName.StartsWith("نام منطقه"))
                return false;

            if (LabelName.StartsWith("نام طبقه"))
                return false;

            if (LabelPartsOfName.Count < 2)
                return false;

            foreach (int code in Codes)
            {
                foreach (int manualUpdateCode in ShareData.ManualUpdateCodes)
                {
                    if (code == manualUpdateCode)
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Appends every part after the first to Codes, then reloads content from the parameter;
        /// for example, parts ["5","101","102"] give codes 101 and 102 when those strings convert.
        /// </summary>
        private void SetCell()
        {
            for (int i = 1; i < LabelPartsOfName.Count; i++)
            {
                Codes.Add(ValueConverter.StringToInt32(LabelPartsOfName.ElementAt(i)));
            }

            SetContentAsString(_p.AsString());
        }
        /// <summary>
        /// Part 0 of the label becomes the row number, so "5_Sqr_101" gives row 5.
        /// </summary>
        private void SetCellRow()
        {
            this.RowNumber = ValueConverter.StringToInt32(LabelPartsOfName.ElementAt(0));
        }
        private void ParseLabelCodes()
        {
            // A label without the separator yields one part and leaves RowNumber and Codes
            // untouched.
            if (LabelPartsOfName.Count < 2)
                return;

            if (_p.Definition.Name == "نوع احکام")
            {
                SetContentAsString(_p.AsString());
                UpdateType = TableUpdateType.Manual;
                RowNumber = -1;
            }
            else if (RowType == RowType.Floor && ColumnType == default(ColumnType))
            {
                SetCellRow();
                SetCell();
            }
            else if (RowType == default(RowType) && ColumnType == default(ColumnType))
            {
                // Cells whose row type is the zero value get row 0 and keep the codes from parts
                // after the first.
                RowNumber = 0;
                SetCell();
            }
            else if (RowType == RowType.Floor && ColumnType == ColumnType.Name)
            {
                SetCellRow();
                for (int i = 1; i < LabelPartsOfName.Count; i++)
                {
                    Name += LabelPartsOfName[i];
                }
            }
            else if ((RowType == RowType.SummaryAll || RowType == RowType.SummaryAboveGround || RowType == RowType.SummaryUnderGround) && ColumnType == ColumnType.Name)
            {
                // Summary name cells get row -1; parts whose conversion gives int.MinValue are
                // treated as text and appended to Name, and the others are kept as codes.
                RowNumber = -1;
                for (int i = 1; i < LabelPartsOfName.Count; i++)
                {
                    int code = ValueConverter.StringToInt32(LabelPartsOfName.ElementAt(i));
                    if (code != int.MinValue)
                        Codes.Add(code);
                    else
                        Name = Name + LabelPartsOfName.ElementAt(i);
                }
            }
        }
        private void ParseLabelName(string labelDefinitionName)
        {
            string[] separator = new string[] { _lableNameSeparator };

            LabelPartsOfName = new List<string>();

            // Because empty pieces are dropped, a label that starts with or doubles the separator
            // does not shift the part indexes.
            string[] nameParts = labelDefinitionName.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in nameParts)
            {
                this.LabelPartsOfName.Add(part);
            }
        }
        static VirtualTableCellModel()
        {
            // LicenseManager.Validate throws when no valid license is granted for this type; since
            // it runs in the static constructor, the failure surfaces as a type initialization
            // error on first use of the class.
            System.ComponentModel.LicenseManager.Validate(typeof(VirtualTableCellModel));
        }
    }
}
