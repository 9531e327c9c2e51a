/*
 * Keeps an in-memory copy of a Revit annotation symbol's parameters as a table of cells, and fills
 * the automatic cells with per-floor area sums taken from area label symbols. The constructor
 * reads every parameter that has a definition into the shared cell list. CalculateTableSubtract
 * then clears the automatic cells, fills the title cells, computes each floor's row in list order,
 * and totals each column into underground, above-ground and overall cells. Cells are found by
 * parameter-name patterns such as "<floor>_Sqr_<code>", and the codes a cell holds decide which
 * group sums it joins. Cell contents reach the symbol only through WriteDataToRevitSymbol or
 * FillTableRow.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CommonRevit.Converters;
using CommonRevit.RevitAccess;
using ShareAppData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AutoAreaUI.Common;

namespace AutoAreaUI.Model
{
    public class VirtualTableModel
    {
        /// <summary>
        /// Supplies the active document through which GetFloorAreasAsModel and
        /// GetFloorsAllAreasAsModel resolve label element ids.
        /// </summary>
        private ExternalCommandData _commandData;
        /// <summary>
        /// Filled only by SetManualUpdatesCodes. IsManualUpdated reads ShareData.ManualUpdateCodes
        /// rather than this list.
        /// </summary>
        public List<int> _manualUpdatesCode { get; set; }
        /// <summary>
        /// Static, so every instance shares one cell list, and constructing another instance
        /// replaces it for all of them.
        /// </summary>
        private static List<VirtualTableCellModel> _data;
        /// <summary>
        /// Static like the cell list: the last constructed instance decides which symbol
        /// SetSymbolParameterContent writes to.
        /// </summary>
        private static AnnotationSymbol _firstPageTableSymbol;
        private ObservableCollection<AutoAreaType> _codesCollection;
        /// <summary>
        /// Group lists set in the constructor. FillTableTitle and the Get...CellData helpers match
        /// cell codes against them.
        /// </summary>
        List<int> MainExistCodes;
        List<int> MainOtherTypesCodes;
        List<int> Main82XCodes;
        List<int> ServiceCodes;
        List<int> ServiceSpetialCodes;


        /// <summary>
        /// Must be assigned before FillTableTitle runs, because GetAreaTypeByCode queries it
        /// directly.
        /// </summary>
        internal ObservableCollection<AutoAreaType> CodesCollection { get => _codesCollection; set => _codesCollection = value; }

        /// <summary>
        /// The table of the symbol: a cell per parameter. The code lists are the area type groups that CalculateFloor
        /// sums: main existing, main additional (the main types other than existing), 80X, special service, 82X.
        /// </summary>
        public VirtualTableModel(AnnotationSymbol firstPageTableSymbol, ExternalCommandData commandData)
        {
            _commandData = commandData;
            _firstPageTableSymbol = firstPageTableSymbol;
            MainExistCodes = new List<int> { 210, 230, 211, 212, 213, 214, 215, 216, 217, 218, 850 };
            MainOtherTypesCodes = new List<int> { 851, 852, 853, 854, 855, 856, 857, 858, 859 };
            Main82XCodes = new List<int> { 802, 803, 804, 805, 806, 807, 808, 809 };
            ServiceCodes = new List<int> { 103, 104, 105, 26 };
            ServiceSpetialCodes = new List<int> { 821, 822, 823, 824, 825 };
            ReadDataFromRevitSymbol(firstPageTableSymbol);
        }

        /// <summary>
        /// Order matters here: automatic cells are cleared before FillTableByPolygons adds to their
        /// current values, and floor rows are written before CalculateColumnsSummaries reads them.
        /// A floor's row number is its 1-based position in the list, so the list order must match
        /// the table rows.
        /// </summary>
        public void CalculateTableSubtract(List<FptFloor> floors)
        {
            string messageError = string.Empty;

            if (floors.Count == 0)
            {
                Message.ShowError("Ошибка данных при подсчете площадей!");
                return;
            }

            if (!ValidateFloors(floors, ref messageError))
            {
                Message.ShowError(messageError);
                return;
            }

            ClearAutomaticUpdatesCells();

            // Labels from all floors are gathered so that a title cell lists a code if any floor
            // has it.
            List<AutoAreaLabel> allSymbols = GetFloorsAllAreasAsModel(floors);

            FillTableTitle(allSymbols);

            // Without a lot area the areas are still calculated; CalcPercent gives 0 for the percents.
            double lotArea = GetCellDataByName(ShareAppData.StringConstants.PAGE1_Lot_Area)?.GetContentAsDouble() ?? 0;
            if (lotArea <= 0)
            {
                Message.ShowError("Внимание! Площадь участка не задана или равна нулю! Расчет процентов не доступен.");
            }

            int floorNumber = 1;
            foreach (FptFloor floor in floors)
            {
                CalculateFloor(floor, floorNumber, lotArea);
                floorNumber++;
            }

            CalculateColumnsSummaries(floors);
        }

        /// <summary>
        /// Each repeated floor name adds one line to the message, however many times it repeats.
        /// For names "1", "2", "1", one line names "1" and the method returns false. The message is
        /// appended to, never reset.
        /// </summary>
        public bool ValidateFloors(List<FptFloor> floors, ref string message)
        {
            bool result = true;
            foreach (var group in floors.GroupBy(x => x.FloorName))
            {
                if (group.Count() > 1)
                {
                    message += "Не уникальный ключ этажа: " + group.First().FloorName + "!" + Environment.NewLine;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Sums each column of floor rows, split by the UnderGround flag of floors[RowNumber - 1].
        /// A row number beyond the list makes ElementAt throw. Example: row 1 (underground) holds
        /// 10 and row 2 holds 15, giving 10, 15 and a total of 25.
        /// </summary>
        public void CalculateColumnsSummaries(List<FptFloor> floors)
        {
            var groupsByColumn = _data.Where(tableCD => tableCD.RowType == RowType.Floor).GroupBy(tableCD => tableCD.GetPartNameForColumnGrouping());

            foreach (var group in groupsByColumn)
            {
                // This one column group gets no summary cells.
                if (group.Key == "Земляная площадка")
                    continue;
                double areaUGPlan = 0;
                double areaAGPlan = 0;

                foreach (var tableCD in group)
                {
                    // Empty cells are skipped rather than parsed, so a blank cell is not read as a
                    // number.
                    if (tableCD.GetContentAsString().Length == 0)
                        continue;
                    double area = tableCD.GetContentAsDouble();
                    if (floors.ElementAt(tableCD.RowNumber - 1).UnderGround)
                    {
                        areaUGPlan += area;
                    }
                    else
                    {
                        areaAGPlan += area;
                    }
                }

                var groupUGCellModel = GetCellDataByName("Column_ug_floor" + group.Key);
                var groupAGCellModel = GetCellDataByName("Column_ag_floor" + group.Key);
                var groupSummCellModel = GetCellDataByName("Column_gsumm_floor" + group.Key);

                // The group is written only when all three summary cells exist as parameters.
                // Otherwise it is silently skipped.
                if (groupUGCellModel != null && groupAGCellModel != null && groupSummCellModel != null)
                {
                    groupUGCellModel.SetContentAsDouble(areaUGPlan.ToString());
                    groupAGCellModel.SetContentAsDouble(areaAGPlan.ToString());
                    groupSummCellModel.SetContentAsDouble((areaUGPlan + areaAGPlan).ToString());
                }
            }
        }

        /// <summary>
        /// Fills one floor's row. Each label code's area goes into its cell, cells are summed by
        /// code group, and the derived cells follow. Example: labels coded "Main_other" total 500,
        /// existing-main cells 300, additional cells 50, everything else 0, lot 1000. Then common
        /// service = 500 - 350 = 150, subtracted = 200, total = 500, and the percents are 30, 20
        /// and 50.
        /// </summary>
        public void CalculateFloor(FptFloor floor, int floorNumber, double LotArea)
        {
            string floorNumberString = floorNumber.ToString();
            SetContentToFptCell(floorNumberString + "_Square_number_of_floor", floor.FloorName, "string");

            // Labels are converted again per floor; the list built in CalculateTableSubtract is
            // not reused.
            var floorPolygons = GetFloorAreasAsModel(floor);

            var mainOtherPolygons = floorPolygons.Where(x => x.Code == "Main_other");
            var mainExistPolygons = floorPolygons.Where(x => x.Code == "Main_exist");
            var mainAddPolygons = floorPolygons.Where(x => x.Code == "Main_add");
            var service82XPolygons = floorPolygons.Where(x => x.Code == "Service_82X");

            // Runs before the cell sums below, so they include this floor's label areas.
            FillTableByPolygons(floorNumber, floorPolygons);

            double mainOtherArea = CalculatePSum(mainOtherPolygons.ToList());
            double mainExistArea = CalculatePSum(mainExistPolygons.ToList());
            double mainAddArea = CalculatePSum(mainAddPolygons.ToList());
            double service82AddArea = CalculatePSum(service82XPolygons.ToList());

            var floorCells = GetFloorCells(floorNumber);

            // These literal lists hold the same codes as the constructor's group fields. A change
            // to one set does not reach the other.
            double mainExist = SumListOfCellData(GetCellDataListByCodes(new List<int> { 210, 230, 211, 212, 213, 214, 215, 216, 217, 218, 850 }, floorCells));
            SetContentToFptCell(floorNumberString + "_Sqr_1-6", mainExist.ToString(), "double");

            double mainAdditional = SumListOfCellData(GetCellDataListByCodes(new List<int> { 851, 852, 853, 854, 855, 856, 857, 858, 859 }, floorCells));
            SetContentToFptCell(floorNumberString + "_Sqr_adtnl_zone", mainAdditional.ToString(), "double");

            double service82Add = SumListOfCellData(GetCellDataListByCodes(new List<int> { 802, 803, 804, 805, 806, 807, 808, 809 }, floorCells));

            double specialService = SumListOfCellData(GetCellDataListByCodes(new List<int> { 103, 104, 105, 26 }, floorCells));

            double serviceSpecial = SumListOfCellData(GetCellDataListByCodes(new List<int> { 821, 822, 823, 824, 825 }, floorCells));

            double percentExist = CalcPercent(mainExist, LotArea);
            SetContentToFptCell(floorNumberString + "_Percentage_1-6", percentExist.ToString(), "double");

            // The special-service sum is taken off the common-service area here, but it is not
            // added into the subtracted total below.
            double serviceCommon = mainOtherArea - (mainExist + mainExistArea + mainAddArea + service82AddArea + specialService + mainAdditional + serviceSpecial + service82Add);
            // Leftovers up to 0.1, including negative results, are written as zero.
            if (serviceCommon <= 0.1)
            {
                serviceCommon = 0;
            }

            SetContentToFptCell(floorNumberString + "_Sqr_ADpur", serviceCommon.ToString(), "double");

            double subtract = serviceCommon + mainAdditional + service82Add + serviceSpecial;

            SetContentToFptCell(floorNumberString + "_Sqr_sbtr", subtract.ToString(), "double");

            double percentSubtract = CalcPercent(subtract, LotArea);
            SetContentToFptCell(floorNumberString + "_Percentage_sbtr", percentSubtract.ToString(), "double");

            double total = subtract + mainExist;
            SetContentToFptCell(floorNumberString + "_Sqr_total", total.ToString(), "double");

            double percentTotal = CalcPercent(total, LotArea);
            SetContentToFptCell(floorNumberString + "_Percentage_total", percentTotal.ToString(), "double");
        }

        /// <summary>
        /// Throws when no cell has this exact name. A type other than "string" or "double" matches
        /// neither branch, and the cell is left unchanged.
        /// </summary>
        public void SetContentToFptCell(string cellTargetName, string contentToSet, string type = "string")
        {
            var cellModel = _data.Find(x => x.LabelName == cellTargetName);
            if (cellModel == null)
                throw new Exception("Ячейка не найдена в реестре: " + cellTargetName);

            if (type == "string")
            {
                cellModel.SetContentAsString(contentToSet);
            }

            if (type == "double")
            {
                cellModel.SetContentAsDouble(contentToSet);
            }
        }

        /// <summary>
        /// The Contains check adds a cell once even when several of its codes are in the list, so
        /// its value is not summed twice.
        /// </summary>
        public List<VirtualTableCellModel> GetCellDataListByCodes(List<int> codes, List<VirtualTableCellModel> floorCells)
        {
            var result = new List<VirtualTableCellModel>();
            foreach (var cell in floorCells)
            {
                foreach (var code in cell.Codes)
                {
                    if (codes.Contains(code) && !result.Contains(cell))
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the leading number of each label's area text. Labels with blank area text count as
        /// 0.
        /// </summary>
        public double CalculatePSum(List<AutoAreaLabel> query)
        {
            double sum = 0;
            foreach (var item in query)
            {
                sum += GetAreaFromRevitSymb(item.Area);
            }

            return sum;
        }

        /// <summary>
        /// Unlike GetCellDataListByCodes, this adds a cell once per matching code, so a cell
        /// holding two special codes appears twice. GetMainOtherCellData and GetMainExistCellData
        /// behave the same way.
        /// </summary>
        public List<VirtualTableCellModel> GetSpecialServiceCellData(List<VirtualTableCellModel> floorCells)
        {
            var result = new List<VirtualTableCellModel>();
            foreach (var cell in floorCells)
            {
                foreach (var code in cell.Codes)
                {
                    if (ServiceSpetialCodes.Contains(code))
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        public List<VirtualTableCellModel> GetMainOtherCellData(List<VirtualTableCellModel> floorCells)
        {
            var result = new List<VirtualTableCellModel>();
            foreach (var cell in floorCells)
            {
                foreach (var code in cell.Codes)
                {
                    if (MainOtherTypesCodes.Contains(code))
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gives 0 unless both values are positive, so a missing lot area never divides by zero.
        /// Example: 250 on a lot of 1000 gives 25, rounded to
        /// ShareData.FIRST_PAGE_TABLE_PERCENT_ROUND digits.
        /// </summary>
        public double CalcPercent(double area, double lotArea)
        {
            if (area > 0 && lotArea > 0)
                return Math.Round(100 * area / lotArea, ShareData.FIRST_PAGE_TABLE_PERCENT_ROUND);

            return 0;
        }

        public List<VirtualTableCellModel> GetMainExistCellData(List<VirtualTableCellModel> floorCells)
        {
            var result = new List<VirtualTableCellModel>();
            foreach (var cell in floorCells)
            {
                foreach (var code in cell.Codes)
                {
                    if (MainExistCodes.Contains(code))
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        public List<VirtualTableCellModel> GetFloorCells(int floorNumber)
        {
            // The prefix is anchored at the start of the name, so floor 1's "1_Sqr_" does not
            // match "11_Sqr_...".
            return _data.Where(cell => cell.LabelName.StartsWith(floorNumber.ToString() + "_Sqr_")).ToList();
        }

        public List<VirtualTableCellModel> GetServiceCellData(List<VirtualTableCellModel> floorCells)
        {
            var result = new List<VirtualTableCellModel>();
            foreach (var cell in floorCells)
            {
                foreach (var code in cell.Codes)
                {
                    if (ServiceCodes.Contains(code) && !result.Contains(cell))
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the summed area of each label code to that floor's cell, on top of the cell's
        /// current content. Running it twice without clearing first doubles the values.
        /// </summary>
        public void FillTableByPolygons(int floorNumber, List<AutoAreaLabel> floorPolygons)
        {
            var groupsByKind = floorPolygons.GroupBy(polygon => polygon.Code);

            foreach (var group in groupsByKind)
            {
                if (IsManualUpdated(group.Key))
                    continue;

                double area = 0;
                foreach (var polysymbol in group)
                {
                    area += GetAreaFromRevitSymb(polysymbol.Area);
                }

                // The first cell in _data order that starts with "<n>_Sqr_" and holds the code
                // as a whole part "_Sqr_<code>" is used. If no cell matches, that group's area is
                // dropped.
                var cellData = GetCellDataByCodeInNameAndFloorNum(floorNumber.ToString() + "_Sqr_", "_Sqr_" + group.Key);
                if (cellData != null)
                {
                    double sum = cellData.GetContentAsDouble() + area;
                    cellData.SetContentAsDouble(sum.ToString());
                }
            }
        }

        /// <summary>
        /// The checks run in order, so a "PolyKind_Main..." or "PolyKind_Service..." code is
        /// automatic even if it also appears among the manual codes.
        /// </summary>
        private bool IsManualUpdated(string code)
        {
            if (code == StringConstants.LOT_AREA)
                return true;
            if (code.StartsWith("PageTitle"))
                return true;
            if (code.StartsWith("PolyKind_Main"))
                return false;
            if (code.StartsWith("PolyKind_Service"))
                return false;
            // Codes are compared as decimal text, so "210" matches 210 and "0210" does not.
            foreach (int codes in ShareData.ManualUpdateCodes)
            {
                if (code == codes.ToString())
                    return true;
            }
            return false;
        }

        public VirtualTableCellModel GetCellDataByCodeInNameAndFloorNum(string str1, string str2)
        {
            // Appending "_Sqr_" lets a code at the end of a name match too. Example:
            // "3_Sqr_210_Sqr_211" with "_Sqr_211" becomes "...211_Sqr_", which contains
            // "_Sqr_211_Sqr_", while "_Sqr_21" finds no match in it.
            return _data.Find(x => x.LabelName.StartsWith(str1) && (x.LabelName + "_Sqr_").Contains(str2 + "_Sqr_"));
        }

        public double SumListOfCellData(List<VirtualTableCellModel> list)
        {
            double result = 0;
            foreach (var cell in list)
            {
                result += cell.GetContentAsDouble();
            }
            return result;
        }

        /// <summary>
        /// Reads only the first space-separated token. "12.5 xyz" gives 12.5, and empty or
        /// all-space text gives 0.
        /// </summary>
        public double GetAreaFromRevitSymb(string str)
        {
            var tempArray = str.Split(new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);
            if (tempArray.Length == 0)
                return 0;

            return ValueConverter.StringToDouble(tempArray[0]);
        }

        /// <summary>
        /// Returns null when no parameter cell has this exact name. Callers check for that.
        /// </summary>
        public VirtualTableCellModel GetCellDataByName(string str)
        {
            var result = _data.Find(x => x.LabelName == str);
            if (result == null)
                return null;

            return result;
        }

        public List<AutoAreaLabel> GetFloorAreasAsModel(FptFloor floor)
        {
            var result = new List<AutoAreaLabel>();
            foreach (var id in floor.LanrerexAAreaLabels)
            {
                // The element id is resolved in the currently active document, not in the document
                // that owns the table symbol.
                var area = AutoAreaLabel.ConvertLanrerexLableToAppModel(_commandData.Application.ActiveUIDocument.Document.GetElement(id) as AnnotationSymbol);
                result.Add(area);
            }

            return result;
        }

        public List<AutoAreaLabel> GetFloorsAllAreasAsModel(List<FptFloor> floors)
        {
            var result = new List<AutoAreaLabel>();
            foreach (var floor in floors)
            {
                foreach (var id in floor.LanrerexAAreaLabels)
                {
                    var area = AutoAreaLabel.ConvertLanrerexLableToAppModel(_commandData.Application.ActiveUIDocument.Document.GetElement(id) as AnnotationSymbol);
                    result.Add(area);
                }
            }
            return result;
        }

        /// <summary>
        /// The cell filter is deferred and runs inside the loop. All matching cells are written to
        /// the symbol within the one transaction this method opens and commits.
        /// </summary>
        public void FillTableRow(Document doc, string searchPattern, string content)
        {
            using (Transaction trans = new Transaction(doc, "SetTableRow"))
            {
                var queary = _data.Where(cell => cell.LabelName.StartsWith(searchPattern));
                trans.Start();
                foreach (VirtualTableCellModel cell in queary)
                {
                    cell.SetContentAsString(content);

                    // Writes the cell's content after SetContentAsString, so the parameter gets
                    // whatever the cell keeps.
                    SetSymbolParameterContent(cell.GetContentAsString(), cell.LabelName);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Builds the text of each automatic "PolyKind_Main"/"PolyKind_Service" title cell from the
        /// descriptions of its codes.
        /// </summary>
        public void FillTableTitle(List<AutoAreaLabel> allSymbols)
        {
            var queary = _data.Where(cell => cell.UpdateType == TableUpdateType.Automatic && (cell.LabelName.StartsWith("PolyKind_Main") || cell.LabelName.StartsWith("PolyKind_Service")));

            foreach (VirtualTableCellModel cell in queary)
            {
                string str = string.Empty;

                bool isAllExcluded = true;

                // A part that is no code and existing-main codes never appear in the title. A code that has
                // labels on any floor adds its description.
                foreach (int code in cell.Codes)
                {
                    if (code == int.MinValue)
                        continue;
                    if (MainExistCodes.Contains(code))
                        continue;

                    string kind = GetAreaTypeByCode(code)?.CodeDescription;
                    List<AutoAreaLabel> tempArray = GetLabelByCodeInSymbols(allSymbols, code);
                    // A code with labels always adds its description. A code without labels is
                    // also listed, unless it is a main-other code.
                    if (tempArray.Count > 0)
                    {
                        str += kind + Environment.NewLine;
                        continue;
                    }
                    else
                    {
                        // A main-other code without labels wipes all text gathered so far.
                        // Example: codes 851 and 852, where only 851 has labels, end with empty
                        // text and no fallback.
                        isAllExcluded = !MainOtherTypesCodes.Contains(code);
                        if (!isAllExcluded)
                        {
                            str = string.Empty;
                            continue;
                        }
                    }
                    str += kind + Environment.NewLine;
                }

                // Falls back to the first code's description only when no kept text remains. The
                // flag reflects the last code that had no labels.
                if (str.Length == 0 && isAllExcluded)
                    str += GetAreaTypeByCode(cell.Codes.FirstOrDefault())?.CodeDescription + Environment.NewLine;

                cell.SetContentAsString(str);
            }
        }

        public List<AutoAreaLabel> GetLabelByCodeInSymbols(List<AutoAreaLabel> allSymbols, int code)
        {
            return allSymbols.Where(x => x.Code == code.ToString()).ToList();
        }

        public AutoAreaType GetAreaTypeByCode(int code)
        {
            // SingleOrDefault throws if the collection holds two entries with the same code, and
            // returns null for an unknown code. Null then adds only a line break to the title.
            return CodesCollection.SingleOrDefault(x => x.Code == code);
        }

        /// <summary>
        /// Must run before the floor calculation, because FillTableByPolygons adds to whatever is
        /// already in the cells.
        /// </summary>
        public void ClearAutomaticUpdatesCells()
        {
            var queary = _data.Where(cell => cell.UpdateType == TableUpdateType.Automatic);

            foreach (VirtualTableCellModel cell in queary)
            {
                cell.SetContentAsString(string.Empty);
            }
        }

        /// <summary>
        /// One cell per parameter that has a definition, in the symbol's parameter order. That
        /// order decides which cell the Find calls return first. Each cell gets this model passed
        /// in.
        /// </summary>
        public void ReadDataFromRevitSymbol(AnnotationSymbol table)
        {
            List<VirtualTableCellModel> list = new List<VirtualTableCellModel>();
            foreach (Parameter param in table.Parameters)
            {
                if (param.Definition != null)
                {
                    VirtualTableCellModel cell = new VirtualTableCellModel(param, this);
                    list.Add(cell);
                }
            }

            _data = list;
        }

        /// <summary>
        /// Only automatic cells are written back, so manual cells on the symbol keep their values.
        /// Revit requires the caller to have a transaction open for parameter changes.
        /// </summary>
        public void WriteDataToRevitSymbol()
        {
            foreach (VirtualTableCellModel cell in _data)
            {
                if (cell.UpdateType != TableUpdateType.Automatic)
                    continue;

                SetSymbolParameterContent(cell.GetContentAsString(), cell.LabelName);
            }
        }

        public void SetManualUpdatesCodes(List<int> codes)
        {
            _manualUpdatesCode = codes;
        }

        /// <summary>
        /// Does nothing and reports nothing when the parameter is missing, has no definition, is
        /// read-only or has a different name.
        /// </summary>
        private void SetSymbolParameterContent(string content, string parameterName)
        {
            var par = _firstPageTableSymbol.LookupParameter(parameterName);

            if (par == null)
                return;

            if (par.Definition == null)
                return;

            if (par.IsReadOnly)
                return;

            if (par.Definition.Name != parameterName)
                return;

            par.Set(content);
        }

    }
}
