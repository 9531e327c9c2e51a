/*
 * Turns one Revit parameter of an area table into a classified cell. The constructor stores the
 * parameter's definition name as LabelName, then SetColumnAndRowTypes sorts the cell into a row
 * kind and a column kind by prefixes and markers in that name. ParseLabel then splits the name on
 * Common.Strings.CodeSeparator to fill the row number, numeric codes, name text and the
 * parameter's string content. The order is fixed: the manual check inside classification reads
 * both LabelName and the manual-code list, and ParseLabel branches on the types classification
 * chose. After parsing, GetPartNameForColumnGrouping and GetCodesAsString build separator-joined
 * keys from the label and from Codes, and GetContentAsDouble reads the content as a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using AutoAreaUI.Common;

namespace AutoAreaUI.Model
{
    public partial class CellData
    {
        /// <summary>
        /// Row kind taken from the label's prefix; together with columnType it picks which
        /// ParseLabel branch runs.
        /// </summary>
        private RowType rowType;
        private ColumnType columnType;
        private CellTypeFirstPage cellTypeFirstPage;
        /// <summary>
        /// Becomes User in two cases: the lot-area cell, and manually updated code cells outside
        /// summary rows; every other cell keeps the enum default.
        /// </summary>
        private CellUpdateType cellUpdateType;
        private string content;
        private string labelName;
        /// <summary>
        /// -1 for the lot-area cell and summary name rows, 0 for title rows, and the first label
        /// segment read as a whole number for floor rows; stays 0 when no ParseLabel branch sets
        /// it.
        /// </summary>
        private int rowNumber;
        /// <summary>
        /// Whole numbers read from label segments after the first; floor and title code cells add
        /// -1 for a segment that is no number, while summary name cells skip such segments.
        /// </summary>
        private List<int> codes;
        private string name;
        private List<AnnotationSymbol> symbols;
        private string calculationFormula;
        /// <summary>
        /// A match between any of these and a label code turns the cell into a Code column during
        /// classification.
        /// </summary>
        private List<int> manualCodes;

        public RowType RowType { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return rowType; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { rowType = value; }
        }
        public ColumnType ColumnType { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return columnType; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { columnType = value; }
        }

        public CellTypeFirstPage CellTypeFirstPage { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return cellTypeFirstPage; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { cellTypeFirstPage = value; }
        }
        public CellUpdateType CellUpdateType { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return cellUpdateType; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { cellUpdateType = value; }
        }

        /// <summary>
        /// Filled from the parameter's string only for the lot-area cell and for floor or title
        /// code cells; other cells leave it null, which GetContentAsDouble reads as 0.
        /// </summary>
        public string Content { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return content; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { content = value; }
        }

        public string LabelName { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return labelName; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { labelName = value; }
        }

        public int RowNumber { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return rowNumber; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { rowNumber = value; }
        }
        public List<int> Codes { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return codes; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { codes = value; }
        }
        /// <summary>
        /// Starts null; ParseLabel appends label segments directly after each other with no
        /// separator, so segments B and C give BC.
        /// </summary>
        public string Name { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return name; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { name = value; }
        }

        // 해당 Cell의 숫자 계산의 기초가 된 심볼의 집합
        public List<AnnotationSymbol> collectionOfSymbToCalculateThisCell { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return symbols; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { symbols = value; }
        }

        // 위의 collection간 사칙연산 수식을 표현
        public string CalculationFormula { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return calculationFormula; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { calculationFormula = value; }
        }

        // CellData가 생성된 후에 계산에 넣을 수 있다.
        // manual로 설정한 cell의 code를 사용자가 수정했을 수 있기 때문이다.
        private List<int> _manualUpdatedCodes { [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return manualCodes; }
            [global::System.Runtime.CompilerServices.MethodImpl
            (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { manualCodes = value; }
        }

        /// <summary>
        /// Each public construction runs this first, so Codes and the symbol list exist before
        /// ParseLabel adds to them.
        /// </summary>
        private CellData()
        {
            Codes = new List<int>();
            collectionOfSymbToCalculateThisCell = new List<AnnotationSymbol>();
        }

        /// <summary>
        /// LabelName and the manual codes are stored before SetColumnAndRowTypes because its manual
        /// check splits LabelName and walks the code list, and ParseLabel runs last because it
        /// branches on the types just set. A null manual-code list throws there once any label
        /// segment after the first reads as a whole number.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CellData(Parameter p, List<int> manualUpdatedCodes) : this()
        {
            LabelName = p.Definition.Name;
            _manualUpdatedCodes = manualUpdatedCodes;

            SetColumnAndRowTypes(LabelName);
            ParseLabel(p);
        }

        // 해당 Cell's 해당 Column의 총합 계산에 사용할 Part column이 무엇인지 결정함
        // Parse가 완료된 Data을 대상으로 사용 가능
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetPartNameForColumnGrouping()
        {
            // Returns every segment after the first, each preceded by the separator, so a label
            // that splits into A, B and C gives separator+B+separator+C. Empty entries are
            // dropped, so doubled separators collapse into one.
            var blockNames = new string[] { Common.Strings.CodeSeparator };
            var names = LabelName.Split(blockNames, StringSplitOptions.RemoveEmptyEntries);

            // 전체 합계 행은 모든 column을 대상으로 총합을 계산함
            if (LabelName.EndsWith(Common.Strings.SummaryAllRow))
            {
                return Common.Strings.SummaryAllColumn;
            }

            // 구분자가 없는 이름이 들어가 있다면 모든 column을 대상으로 함
            if (names.Length < 2)
            {
                return Common.Strings.SummaryAllColumn;
            }

            var _partNames = string.Empty;

            // Starts at 1 to drop the first segment, the one ParseLabel reads as the row number
            // for floor rows.
            for (int i = 1; i < names.Length; ++i)
            {
                _partNames += blockNames[0] + names[i];
            }

            return _partNames;
        }

        /// <summary>
        /// Null or non-numeric text gives 0, since TryParse sets the out value to 0 on failure;
        /// parsing follows the current culture's number format.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double StringToDouble(string str)
        {
            double ret = 0;
            double.TryParse(str, out ret);

            return ret;
        }

        /// <summary>
        /// The text "-1" also returns -1, so it cannot be told apart from a non-number; the summary
        /// branch and the manual check skip it like text.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int StringToInt32(string str)
        {
            int ret;
            // -1 for text that is no whole number: the value the callers test for.
            return int.TryParse(str, out ret) ? ret : -1;
        }

        /// <summary>
        /// Only the first segment can become a row number; the rest become codes or name text
        /// depending on the branch. Example: a floor code cell whose label splits into 3, 101 and
        /// 102 gets RowNumber 3, Codes [101, 102] and the parameter's string as Content.
        /// Combinations not matched below, such as summary code cells or Other cells, keep their
        /// defaults.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ParseLabel(Parameter p)
        {
            // LotArea는 값만 읽고 사용자 입력 cell로 표시한다.
            if (p.Definition.Name == Common.Strings.TypeCellLotArea)
            {
                Content = p.AsString();
                CellUpdateType = CellUpdateType.User;
                RowNumber = -1;
                return;
            }

            // The lot-area test above needs the exact name, while SetColumnAndRowTypes matches it
            // as a prefix, so a longer lot-area label falls through to this split.
            var blockNames = new string[] { Common.Strings.CodeSeparator };
            var names = p.Definition.Name.Split(blockNames, StringSplitOptions.RemoveEmptyEntries);

            // 구분자가 없는 이름이 들어가 있다면 Parsing하지 않음
            if (names.Length < 2)
            {
                // A label with no separator keeps RowNumber 0, empty Codes, and null Content and
                // Name.
                return;
            }

            if (RowType == RowType.Floor && ColumnType == ColumnType.Code)
            {
                // A non-numeric first segment gives RowNumber -1; non-numeric later segments are
                // still added to Codes as -1.
                RowNumber = StringToInt32(names[0]);

                for (int i = 1; i < names.Length; ++i)
                {
                    Codes.Add(StringToInt32(names[i]));
                }

                Content = p.AsString();
            }
            else if (RowType == RowType.Title && ColumnType == ColumnType.Code)
            {
                // Title일 때는 행 번호(RowNumber) = 0이다.
                RowNumber = 0;

                // The first segment is skipped without being read.
                for (int i = 1; i < names.Length; ++i)
                {
                    Codes.Add(StringToInt32(names[i]));
                }

                Content = p.AsString();
            }
            else if (RowType == RowType.Floor && ColumnType == ColumnType.Name)
            {
                // Name cells never get Content, so their value as a number is 0.
                RowNumber = StringToInt32(names[0]);

                for (int i = 1; i < names.Length; ++i)
                {
                    Name += names[i];
                }
            }
            else if ((RowType == RowType.SummaryAll ||
                      RowType == RowType.SummaryAboveGround ||
                      RowType == RowType.SummaryUnderGround) &&
                     ColumnType == ColumnType.Name)
            {
                // The first segment is ignored for summary rows.
                RowNumber = -1;

                // 숫자로 읽히는 부분은 code, 나머지는 이름이 된다.
                for (int i = 1; i < names.Length; ++i)
                {
                    int code = StringToInt32(names[i]);
                    if (code != -1)
                    {
                        Codes.Add(code);
                    }
                    else
                    {
                        Name += names[i];
                    }
                }
            }
        }
        
        /// <summary>
        /// Each code gets the separator in front, so Codes [101, 102] give
        /// separator+101+separator+102, and an empty list gives an empty string. This has the same
        /// shape GetPartNameForColumnGrouping builds from label segments written as plain integers.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCodesAsString()
        {
            string ret = string.Empty;

            foreach (var c in Codes)
            {
                ret += Common.Strings.CodeSeparator + c;
            }

            return ret;
        }

        /// <summary>
        /// Goes through StringToDouble, so a cell with no Content or with non-numeric text counts
        /// as 0 instead of throwing.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetContentAsDouble()
        {
            return StringToDouble(Content);
        }

        /// <summary>
        /// The first test that matches sets the first-page kind, so the order decides between
        /// overlapping markers, and when nothing matches the previous value stays. Most tests are
        /// prefixes, but the level-name marker must end the text and the row-summary marker may sit
        /// anywhere in it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetCellTypes(string str)
        {
            if (str.StartsWith(Common.Strings.TypeCellColumnSummaryRow))
            {
                CellTypeFirstPage = CellTypeFirstPage.ColumnSummary;
                return;
            }
            else if (str.StartsWith(Common.Strings.TypeCellColumnSummaryWithGround))
            {
                CellTypeFirstPage = CellTypeFirstPage.ColumnSummaryAboveGround;
                return;
            }
            else if (str.StartsWith(Common.Strings.TypeCellColumnSummaryWithUnderGround))
            {
                CellTypeFirstPage = CellTypeFirstPage.ColumnSummaryUnderGround;
                return;
            }
            else if (str.StartsWith(Common.Strings.TypeCellSevice))
            {
                CellTypeFirstPage = CellTypeFirstPage.TitleService;
                return;
            }
            else if (str.StartsWith(Common.Strings.TypeCellTitle))
            {
                CellTypeFirstPage = CellTypeFirstPage.TitleMain;
                return;
            }
            else if (str.StartsWith(Common.Strings.TypeCellLotArea))
            {
                CellTypeFirstPage = CellTypeFirstPage.LotArea;
                return;
            }
            else if (str.EndsWith(Common.Strings.TypeCellLevelName))
            {
                CellTypeFirstPage = CellTypeFirstPage.LevelName;
                return;
            }
            else if (str.Contains(Common.Strings.TypeCellRowSummaryWithMain))
            {
                CellTypeFirstPage = CellTypeFirstPage.RowSummaryExistMain;
                return;
            }
        }

        /// <summary>
        /// Row kind comes from the first matching prefix; the service and title prefixes both give
        /// Title, and any unmatched label gives a Floor row. Column kind is chosen in a fixed
        /// order: the row-summary marker wins over a manual match, and a manual match wins over the
        /// manual marker, the level-name marker and every name-column marker. So a label carrying a
        /// manual code becomes a Code column even if it also contains a name marker.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetColumnAndRowTypes(string str)
        {
            // row setting
            // 모든 parameter의 생김새로 구별
            if (str.StartsWith(Common.Strings.TypeCellColumnSummaryRow))
            {
                RowType = RowType.SummaryAll;
            }
            else if (str.StartsWith(Common.Strings.TypeCellColumnSummaryWithGround))
            {
                RowType = RowType.SummaryAboveGround;
            }
            else if (str.StartsWith(Common.Strings.TypeCellColumnSummaryWithUnderGround))
            {
                RowType = RowType.SummaryUnderGround;
            }
            else if (str.StartsWith(Common.Strings.TypeCellSevice))
            {
                RowType = RowType.Title;
            }
            else if (str.StartsWith(Common.Strings.TypeCellTitle))
            {
                RowType = RowType.Title;
            }
            else if (str.StartsWith(Common.Strings.TypeCellLotArea))
            {
                RowType = RowType.Other;
            }
            else
            {
                RowType = RowType.Floor;
            }

            // column setting
            if (str.Contains(Common.Strings.TypeCellRowSummaryWithMain))
            {
                ColumnType = ColumnType.Name;
            }
            else if (IsManualUpdated(str))
            {
                // 사용자가 수정한 code라면 해당 data는 수식 계산에 사용되어선 안된다.
                ColumnType = ColumnType.Code;

                // Summary rows that match a manual code still become Code columns but keep their
                // default update type; only non-summary cells are marked User here.
                if (!str.StartsWith(Common.Strings.TypeCellColumnSummaryRow) &&
                    !str.StartsWith(Common.Strings.TypeCellColumnSummaryWithGround) &&
                    !str.StartsWith(Common.Strings.TypeCellColumnSummaryWithUnderGround))
                {
                    CellUpdateType = CellUpdateType.User;
                }
            }
            else if (str.Contains(Common.Strings.TypeCellManual))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellNameColumn1))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellLevelName))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellNameColumn2))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellNameColumn3))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellNameColumn4))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.Contains(Common.Strings.TypeCellNameColumn5))
            {
                ColumnType = ColumnType.Name;
            }
            else if (str.StartsWith(Common.Strings.TypeCellLotArea))
            {
                // Reached only when no name marker matched, so a lot-area label that contains one
                // of them becomes a Name column instead.
                ColumnType = ColumnType.Other;
            }
            else
            {
                // All remaining labels, plain floor labels included, become Code columns.
                ColumnType = ColumnType.Code;
            }
        }

        /// <summary>
        /// Returns true when any segment after the first reads as a whole number found in the
        /// manual-code list. Example: segments 5, 201 and x with manual codes [201] give true,
        /// because 201 matches and x is skipped. This reads LabelName, so LabelName must be set
        /// before the call, as the constructor does.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl
        (global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsManualUpdated(string parameterName)
        {
            var blockNames = new string[] { Common.Strings.CodeSeparator };
            var names = LabelName.Split(blockNames, StringSplitOptions.RemoveEmptyEntries);

            if (names.Length < 2)
            {
                return false;
            }

            // 이 함수가 호출될 시점에는 CellData의 Code가 parse되지 않았으므로
            // 필히 start-from-1을 쓰도록 한다.
            for (int i = 1; i < names.Length; ++i)
            {
                int parsedCode = StringToInt32(names[i]);
                if (parsedCode == -1)
                {
                    continue;
                }

                foreach (int code in _manualUpdatedCodes)
                {
                    if (parsedCode == code)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
