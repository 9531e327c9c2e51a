/*
 * Holds the cells of a Revit annotation symbol's table, one per parameter that has a definition,
 * and fills them from area labels placed on the chosen floors. The constructor reads the
 * parameters into data and loads area types from the settings. CalculateTableSubtract and
 * CalcFloorData first clear the application-updated cells and write the title descriptions, then
 * sum label areas per code into per-floor cells and derive totals and lot-area percentages, adding
 * each into underground or above-ground summary cells. WriteCellsToSymbol copies the
 * application-updated cells back into the symbol's parameters. Every label name the code builds
 * must exist on the symbol, because GetCellDataByName throws on a missing name.
 */
using AutoAreaUI.Common;
using AutoAreaUI.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace AutoAreaUI.Model
{
    /// <summary>
    /// This class is responsible for hold FirstPageTableData data
    /// * Table title
    /// * All table cells
    /// </summary>
    public class FirstPageTableData
    {
        private string tableName;

        internal string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        /// <summary>
        /// Element id of the symbol, copied in the constructor.
        /// </summary>
        internal Autodesk.Revit.DB.ElementId RevitId { get; set; }

        // First Page
        internal List<CellData> data { get; set; }

        /// <summary>
        /// Area types loaded from the settings; GetAreaTypeByCode looks codes up here to get the
        /// descriptions written into the title cells.
        /// </summary>
        internal ObservableCollection<AutoAreaType> CodesCollection;
        internal Autodesk.Revit.DB.AnnotationSymbol tableRevitSymb { get; set; }

        private Autodesk.Revit.UI.ExternalCommandData _commandData;

        /// <summary>
        /// Label-code groups used to pick cells by their Codes: a cell is selected once for each of
        /// its codes found in the group, so a cell holding two codes of one group is counted twice
        /// in the sums.
        /// </summary>
        List<int> MainExistCodesOther = new List<int> { 2, 208, 308, 408 };
        List<int> MainExistCodes = new List<int> { 1, 207, 307, 407 };

        List<int> MainOtherTypesCodes = new List<int> { 3, 9, 14, 15, 17, 18 };

        List<int> ServiceCodes = new List<int> { 7, 8, 19, 202, 203, 302, 303, 402, 403 };
        List<int> ServiceSpetialCodes = new List<int> { 7, 19, 202, 302, 402 };

        /// <summary>
        /// Taken from the shared settings and handed to every CellData built from a parameter.
        /// </summary>
        public List<int> ManualUpdatedCodes;
        /// <summary>
        /// The table of the symbol: a cell per parameter, the area types of the settings.
        /// </summary>
        public FirstPageTableData(Autodesk.Revit.DB.AnnotationSymbol symb, Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            // The symbol and the manual codes must be set before ReadFromSymbolToCells runs, since
            // it reads both; the area types are loaded last.
            tableRevitSymb = symb;
            _commandData = commandData;
            TableName = symb.Name;
            RevitId = symb.Id;
            ManualUpdatedCodes = ShareAppData.ShareData.ManualUpdateCodes;
            ReadFromSymbolToCells();
            CodesCollection = GetAutoAreaTypes();
        }

        #region Validate Floors

        /// <summary>
        /// Groups floors by FloorName and appends one line to message for each name used more than
        /// once; an empty list, or one with all names distinct, returns true and leaves message
        /// unchanged.
        /// </summary>
        public bool ValidateFloors(List<FptFloor> floors, ref string message)
        {
            var validated = true;
            var floorsGroupby = floors.GroupBy(x => x.FloorName);
            foreach (var group in floorsGroupby)
            {
                if (group.Count() > 1)
                {
                    message += "Два или более этажа имеют имя " + group.First().FloorName + ":" + Environment.NewLine;
                    validated = false;
                }
            }
            return validated;
        }
        #endregion

        #region Functions
        /// <summary>
        /// The order matters: validation, then clearing, then the title, then floors numbered from
        /// 1 in list order so that floor N writes to labels prefixed "N:", then the column totals.
        /// The lot-area check runs after clearing and the title fill, so when it fails those cells
        /// are already reset.
        /// </summary>
        public void CalculateTableSubtract(List<FptFloor> floors)
        {
            if (Process.Flow.m_flow)
            {
                string message = string.Empty;
                if (floors.Count == 0)
                {
                    CommonRevit.RevitAccess.Message.ShowError("Сначала выберите этажи, проверьте все данные и попробуйте еще раз");
                    return;
                }

                if (!ValidateFloors(floors, ref message))
                {
                    CommonRevit.RevitAccess.Message.ShowError(message);
                    return;
                }
                ClearAutomaticUpdatesCells();
                FillTableTitle(GetFloorsAllAreasAsModel(floors));
                // The label must match the parameter name exactly, including the trailing space,
                // or GetCellDataByName throws.
                var lotArea = GetCellDataByName("Условленная отметка, Площадь учетного участка ").GetContentAsDouble();
                // A zero or negative lot area stops the run here, because every percentage below
                // divides by it.
                if (lotArea <= 0)
                {
                    CommonRevit.RevitAccess.Message.ShowError("В учетном участке не указан номер Условленной отметки");
                    return;
                }
                var index = 1;
                foreach (var floor in floors)
                {
                    CalculateFloor(floor, index, lotArea);
                    index++;
                }
                CalculateColumnsSummaries(floors);
            }
        }

        /// <summary>
        /// Groups the floor-row cells by their column-group key, skips the group keyed "Всего:",
        /// and splits each group's sum by whether the floor for the cell's row is underground. The
        /// three target cells are overwritten rather than added to, so a second call gives the same
        /// result. A cell's RowNumber must lie between 1 and floors.Count, or ElementAt throws.
        /// </summary>
        public void CalculateColumnsSummaries(List<FptFloor> floors)
        {
            if (Process.Flow.m_flow)
            {
                var tableFloorCells = data.Where(tableCD => tableCD.RowType == RowType.Floor);
                var codeGroups = tableFloorCells.GroupBy(tableCD => tableCD.GetPartNameForColumnGrouping());

                foreach (var item in codeGroups)
                {
                    if (item.Key == "Всего:")
                    {
                        continue;
                    }
                    var underShare = 0.0;
                    var aboveShare = 0.0;
                    foreach (var cell in item)
                    {
                        // Empty cells are skipped before parsing.
                        if (cell.Content.Length == 0) continue;
                        var parsedC = cell.GetContentAsDouble();
                        if (floors.ElementAt(cell.RowNumber - 1).UnderGround)
                        {
                            underShare += parsedC;
                        }
                        else
                        {
                            aboveShare += parsedC;
                        }
                    }
                    var underCell = GetCellDataByName("Подземная часть " + item.Key);
                    var aboveCell = GetCellDataByName("Надземная часть " + item.Key);
                    var totalCell = GetCellDataByName("Всего в габаритах наружных стен " + item.Key);
                    underCell.Content = underShare.ToString();
                    aboveCell.Content = aboveShare.ToString();
                    totalCell.Content = (underShare + aboveShare).ToString();
                }
            }
        }

        /// <summary>
        /// Calculate single floor data
        /// </summary>
        public void CalculateFloor(FptFloor floor, int floorNumber, double LotArea)
        {
            // FillTableByPolygons runs first so the per-code floor cells hold this floor's sums
            // before the code groups below read them. Net main area is the code "1" area minus
            // deducted, section, service and others. Example: main 100, deducted 5, section 10,
            // service 8, others 7 gives 70; with existing main 20 that becomes 90, the box area is
            // 90 + 10 = 100, and with a lot area of 400 the box share is 25.
            if (Process.Flow.m_flow)
            {
                double mainArea = 0;
                double goodArea = 0;

                var currentFloorAreas = GetFloorAreasAsModel(floor);

                FillTableByPolygons(floorNumber, currentFloorAreas);

                // Main
                var mainPolygons = currentFloorAreas.Where(x => x.Code == "1");
                var goodPolygons = currentFloorAreas.Where(x => x.Code == "101");
                foreach (var polygon in mainPolygons)
                {
                    mainArea += GetAreaFromRevitSymb(polygon.Area);
                }
                foreach (var polygon in goodPolygons)
                {
                    goodArea += GetAreaFromRevitSymb(polygon.Area);
                }
                // The row label cell receives the floor name instead of a number.
                var labelCell = GetCellDataByName(floorNumber + ". Cуммарная площадь всех помещений в габаритах наружных стен");
                labelCell.Content = floor.FloorName;

                var floorCells = GetFloorCells(floorNumber);

                // Section is the sum of the floor cells carrying any ServiceCodes code, stored in
                // "N:2023" and used below both for the percentage and for the deduction.
                double section = SumListOfCellData(GetServiceCellData(floorCells));
                var cell = GetCellDataByName(floorNumber + ":2023");
                cell.Content = section.ToString();

                var mainExist = SumListOfCellData(GetMainExistCellData(floorCells));
                var otherMainExist = SumListOfCellData(GetMainExistOtherCellData(floorCells));
                var mainExitsSum = mainExist + otherMainExist;

                var mainAndMainExistingSumCell = GetCellDataByName(floorNumber + ":3833");
                mainAndMainExistingSumCell.Content = mainExitsSum.ToString();

                var cell2019 = GetCellDataByName(floorNumber + ":2019");
                var cell2019Content = CalcPercent(section, LotArea);
                cell2019.Content = cell2019Content.ToString();

                double others = SumListOfCellData(GetMainOtherCellData(floorCells));

                // Services
                double service = SumListOfCellData(GetSpecialServiceCellData(floorCells));
                // The code "101" label areas are counted as service area and deducted from the
                // main area.
                service = service + goodArea;

                // The deducted value is read from the table as it stands, so whatever the cell
                // holds at this point enters the net area.
                var deducted = GetCellDataByName(floorNumber + ":DEDUCTED").GetContentAsDouble();
                var netMainArea = mainArea - (deducted + section + service + others);
                GetCellDataByName(floorNumber + ":101").Content = netMainArea.ToString();

                var mainAndMainExistSum = netMainArea + mainExist;
                GetCellDataByName(floorNumber + ":4621").Content = mainAndMainExistSum.ToString();

                var mainPercentCell = GetCellDataByName(floorNumber + ":3833к");
                var mainPercentContent = CalcPercent(mainAndMainExistSum, LotArea);
                mainPercentCell.Content = mainPercentContent.ToString();

                var boxAreaCell = GetCellDataByName(floorNumber + ":4521");
                var boxArea = mainAndMainExistSum + section;
                boxAreaCell.Content = boxArea.ToString();

                var boxPercentCell = GetCellDataByName(floorNumber + ":1010");
                var boxPercentContent = CalcPercent(boxArea, LotArea);
                boxPercentCell.Content = boxPercentContent.ToString();
            }
        }
        public void SumOtherMainAndOtherMainExist(int floorNumber, List<CellData> floorCells)
        {
            // The number 50 is appended as text to the code, so for code 3 on floor 1 the cell
            // "1:w350" is subtracted from "1:w3" and the result is stored back in "1:w3".
            var mainExit = 50;
            foreach (var mainOtherCode in MainOtherTypesCodes)
            {
                var OtherCell = GetCellDataByName(floorNumber + ":w" + mainOtherCode);
                var mainExistingSecond = GetCellDataByName(floorNumber + ":w" + mainOtherCode + mainExit);
                OtherCell.Content = (OtherCell.GetContentAsDouble() - mainExistingSecond.GetContentAsDouble()).ToString();
            }
        }
        // Get cells by revit label codes
        #region Get CellData By Label Codes
        public List<CellData> GetMainOtherCellData(List<CellData> floorCells)
        {
            // Collects the floor cells carrying any MainOtherTypesCodes code; the result is summed
            // as the "others" deduction in CalculateFloor.
            var list = new List<CellData>();
            foreach (var cell in floorCells)
            {
                foreach (var itemCodiCode in cell.Codes)
                {
                    if (MainOtherTypesCodes.Contains(itemCodiCode))
                    {
                        list.Add(cell);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// полезная площадь вспомогательных помещений
        /// </summary>
        public List<CellData> GetSpecialServiceCellData(List<CellData> floorCells)
        {
            // Collects the floor cells carrying any ServiceSpetialCodes code; CalculateFloor adds
            // the code "101" area to their sum.
            var list = new List<CellData>();
            foreach (var cell in floorCells)
            {
                foreach (var itemCodiCode in cell.Codes)
                {
                    if (ServiceSpetialCodes.Contains(itemCodiCode))
                    {
                        list.Add(cell);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Get Main Existing Table cells
        /// </summary>
        public List<CellData> GetMainExistCellData(List<CellData> floorCells)
        {
            // Collects the floor cells carrying any MainExistCodes code; CalculateFloor adds their
            // sum to the net main area.
            var list = new List<CellData>();
            foreach (var cell in floorCells)
            {
                foreach (var itemCodiCode in cell.Codes)
                {
                    if (MainExistCodes.Contains(itemCodiCode))
                    {
                        list.Add(cell);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Get Main Existing other Table cells
        /// </summary>
        public List<CellData> GetMainExistOtherCellData(List<CellData> floorCells)
        {
            // Collects the floor cells carrying any MainExistCodesOther code; CalculateFloor adds
            // their sum to the existing main area for the "N:3833" cell.
            var list = new List<CellData>();
            foreach (var cell in floorCells)
            {
                foreach (var itemCodiCode in cell.Codes)
                {
                    if (MainExistCodesOther.Contains(itemCodiCode))
                    {
                        list.Add(cell);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Collects the floor cells carrying any ServiceCodes code; their sum is the floor's
        /// section area.
        /// </summary>
        public List<CellData> GetServiceCellData(List<CellData> floorCells)
        {
            var list = new List<CellData>();
            foreach (var cell in floorCells)
            {
                foreach (var itemCodiCode in cell.Codes)
                {
                    if (ServiceCodes.Contains(itemCodiCode))
                    {
                        list.Add(cell);
                    }
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Calculate one single floor data by polygons
        /// </summary>
        public void FillTableByPolygons(int floorNumber, List<AutoAreaLabel> floorPolygons)
        {
            // Groups the floor's labels by their code text, adds up the parsed areas of each
            // group, and adds the total to the matching "N:w" cell. Codes with no matching cell
            // are silently dropped.
            if (Process.Flow.m_flow)
            {
                var codeSumGoup = floorPolygons.GroupBy(polygon => polygon.Code);
                foreach (var item in codeSumGoup)
                {
                    var cellSum = 0.0;

                    foreach (var polygon in item)
                    {
                        cellSum += GetAreaFromRevitSymb(polygon.Area);
                    }

                    // Takes the first cell in data order whose name starts with "N:w" and holds
                    // the label code as a whole part ":w" + code. The sum is added to what the
                    // cell already holds, so the cells must be cleared beforehand.
                    var cell = GetCellDataByCodeInNameAndFloorNum(floorNumber + ":" + "w", ":" + "w" + item.Key);

                    if (cell != null)
                    {
                        var cellData = cell.GetContentAsDouble();
                        cell.Content = (cellData + cellSum).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The colon after the number keeps floor 1 from picking up floor 11's cells, since
        /// "11:w..." does not start with "1:w".
        /// </summary>
        public List<CellData> GetFloorCells(int floorNumber)
        {
            return data.Where(cell => cell.LabelName.StartsWith(floorNumber + ":" + "w")).ToList();
        }

        private ObservableCollection<AutoAreaType> GetAutoAreaTypes()
        {
            // The properties are loaded through the command data first, and the area-type list is
            // built from them.
            AutoAreaProperties.GetProperties(_commandData);
            return new ObservableCollection<AutoAreaType>(AutoAreaProperties.GetAutoAreaTypes(true));
        }

        // for write data
        #region Convert Tableschema into CellData

        internal void ReadFromSymbolToCells()
        {
            // Parameters without a definition are skipped; the new list replaces data entirely, so
            // any earlier cell contents are discarded.
            var cells = new List<CellData>();
            foreach (Autodesk.Revit.DB.Parameter param in tableRevitSymb.Parameters)
            {
                CellData cd;
                if (param.Definition != null)
                    cd = new CellData(param, ManualUpdatedCodes);
                else
                    continue;

                cells.Add(cd);
            }
            data = cells;
        }

        #endregion

        internal void WriteCellsToSymbol()
        {
            foreach (var item in data)
            {
                // Only cells the application computes are written; manually updated cells keep
                // their parameter values.
                if (item.CellUpdateType != CellUpdateType.Application)
                    continue;
                // A zero value is written as an empty string, so such cells show blank, except for
                // labeled rows and ":w" cells, whose content is written as it is.
                if (item.GetContentAsDouble() == 0 && item.RowType != RowType.CellLabeled && !item.LabelName.Contains(":w"))
                {
                    SetSymbolParameterContent(string.Empty, item.LabelName);
                }
                else
                {
                    SetSymbolParameterContent(item.Content, item.LabelName);
                }
            }
        }

        internal void SetSymbolParameterContent(string content, string parameterName)
        {
            // Sets only the first parameter whose definition name equals the label; when none
            // matches, nothing is written.
            foreach (Autodesk.Revit.DB.Parameter param in tableRevitSymb.Parameters)
            {
                if (param.Definition != null && parameterName == param.Definition.Name)
                {
                    param.Set(content);
                    return;
                }
            }
        }

        public double GetAreaFromRevitSymb(string str)
        {
            // Takes the text before the first "м2", so "12.5 м2" gives "12.5 " and then 12.5. Text
            // that is only the unit splits into nothing and gives 0.
            var separator = new string[] { "м2" };
            var cellContent = str.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (cellContent.Length == 0)
                return 0;
            return StringToDouble(cellContent[0]);
        }


        public double StringToDouble(string str)
        {
            var cell = 0.0;
            // TryParse leaves 0 when the text does not parse, so bad input counts as zero area. It
            // parses with the current culture's decimal separator.
            Double.TryParse(str, out cell);
            return cell;
        }

        public int StringToInt32(string str)
        {
            var cell = 0;
            // Returns 0 when the text does not parse.
            int.TryParse(str, out cell);
            return cell;
        }
        // firt page calculations
        #region First Page Calculations 

        /// <summary>
        /// Calculate table data by code numbers
        /// </summary>
        public void CalcFloorData(List<FptFloor> floors)
        {
            // Part one fills each floor's row from its own labels: the code 101 sum goes to
            // "N:101", every code column gets the sum of its codes, and the row's ":w" cells get
            // the floor name. Part two then derives the section, box and percentage cells for each
            // row, and finally fills each SUMMARY cell from its underground and above-ground pair.
            if (Process.Flow.m_flow)
            {
                string message = string.Empty;
                if (!ValidateFloors(floors, ref message))
                {
                    CommonRevit.RevitAccess.Message.ShowError(message);
                    return;
                }
                ClearAutomaticUpdatesCells();

                FillTableTitle(GetFloorsAllAreasAsModel(floors));

                var lotArea = GetCellDataByName("Условленная отметка, Площадь учетного участка ").GetContentAsDouble();
                var haveLotArea = true;
                // With no lot area, the "2019" and "3833к" percentages are skipped; "1010" is
                // still written, but CalcPercent returns 0 for it.
                if (lotArea == 0)
                {
                    haveLotArea = false;
                }
                var levelIndex = 1;
                foreach (var currentFloor in floors)
                {
                    var currentFloorAreas = GetFloorAreasAsModel(currentFloor);


                    // Function part 1
                    #region Fill Part 1
                    message = string.Empty;
                    // message is reset and used only to collect the comma-separated area list that
                    // SumAreasByCode builds; nothing reads it afterwards.
                    var mainAreasSum = SumAreasByCode(currentFloorAreas, new List<int> { 101 }, ref message);

                    var mainAreasCell = GetCellDataByName(levelIndex + ":101");
                    mainAreasCell.Content = mainAreasSum.ToString();
                    AddSummaryUnderAbove(currentFloor, ":101", mainAreasSum);

                    // Rows are matched by RowNumber against the floor's 1-based position, so the
                    // order of the floor list decides which row each floor fills.
                    var rowCells = data.Where(cell => cell.RowNumber == levelIndex && cell.ColumnType == ColumnType.Code);
                    foreach (var cell in rowCells)
                    {
                        message = string.Empty;
                        var cellContent = SumAreasByCode(currentFloorAreas, cell.Codes, ref message);
                        // A zero sum leaves the cell empty after clearing, but it is still added
                        // to the summary cells.
                        if (cellContent > 0)
                        {
                            cell.Content = cellContent.ToString();
                        }

                        // The summary label is built from the cell's codes text, so a cell named
                        // "Подземная часть " or "Надземная часть " followed by that text must
                        // exist.
                        AddSummaryUnderAbove(currentFloor, cell.GetCodesAsString(), cellContent);
                    }
                    var lblCells = data.Where(cell => cell.RowNumber == levelIndex && cell.LabelName.Contains(":w"));
                    foreach (var cell in lblCells)
                    {
                        cell.Content = currentFloor.FloorName;
                    }
                    levelIndex++;

                    #endregion

                }

                // Function part 2
                #region Fill Part 2

                for (var i = 1; i < levelIndex; i++)
                {
                    // After part one, levelIndex is floors.Count + 1, so this loop visits every
                    // row just filled. Example: cottages 20 and residential 30 give 50; selected 5
                    // plus others 15 give a section of 20; the box is 70, and with a lot area of
                    // 350 its share is 20.
                    var floor = floors.ElementAt(i - 1);
                    var subkey = ":3833";
                    var cottages = SumListOfCellData(GetCellDataContaintsCode(MainExistCodes, i));
                    GetCellDataByName(i + subkey).Content = cottages.ToString();
                    AddSummaryUnderAbove(floor, subkey, cottages);

                    subkey = ":4621";
                    var residental = SumListOfCellData(GetCellDataContaintsCode(MainOtherTypesCodes, i));

                    var mainResidental = residental + cottages;
                    GetCellDataByName(i + subkey).Content = mainResidental.ToString();
                    AddSummaryUnderAbove(floor, subkey, mainResidental);

                    subkey = ":2023";

                    // The "N:2018" cell is read as the table holds it and is added to the
                    // ServiceCodes sum.
                    var selected = GetCellDataByName(i + ":2018").GetContentAsDouble();
                    var others = SumListOfCellData(GetCellDataContaintsCode(ServiceCodes, i));
                    var sectionSum = selected + others;

                    GetCellDataByName(i + subkey).Content = sectionSum.ToString();
                    if (floor.UnderGround)
                    {
                        AddCellDataByName("Подземная часть " + subkey, sectionSum);
                    }
                    else
                    {
                        AddCellDataByName("Надземная часть " + subkey, sectionSum);
                    }

                    subkey = ":4521";
                    var boxArea = mainResidental + sectionSum;
                    GetCellDataByName(i + ":4521").Content = boxArea.ToString();
                    AddSummaryUnderAbove(floor, subkey, boxArea);

                    subkey = ":1010";
                    var underBoxAreaPercent = CalcPercent(boxArea, lotArea);
                    GetCellDataByName(i + subkey).Content = underBoxAreaPercent.ToString();
                    AddSummaryUnderAbove(floor, subkey, underBoxAreaPercent);

                    if (haveLotArea)
                    {
                        subkey = ":2019";
                        var box = CalcPercent(selected + others, lotArea);
                        GetCellDataByName(i + subkey).Content = box.ToString();
                        AddSummaryUnderAbove(floor, subkey, box);
                        subkey = ":3833к";
                        var cottagesPercent = CalcPercent(cottages + residental, lotArea);
                        GetCellDataByName(i + subkey).Content = cottagesPercent.ToString();
                        AddSummaryUnderAbove(floor, subkey, cottagesPercent);

                    }
                }

                // For a cell named "SUMMARY:4621", the suffix ":4621" picks the two part cells
                // whose sum it gets; both must exist.
                foreach (var cell in data.Where(cell => cell.LabelName.StartsWith("SUMMARY")))
                {
                    var numUnder = GetCellDataByName("Подземная часть " + cell.LabelName.Substring("SUMMARY".Length)).GetContentAsDouble();
                    var numAbove = GetCellDataByName("Надземная часть " + cell.LabelName.Substring("SUMMARY".Length)).GetContentAsDouble();
                    cell.Content = (numUnder + numAbove).ToString();
                }
                #endregion

            }
        }

        /// <summary>
        /// Cells which needed to count summaries
        /// </summary>
        public void AddSummaryUnderAbove(FptFloor floor, string labelPartName, double num)
        {
            // Adds the value to the underground or above-ground cell named after the label part,
            // according to the floor's flag.
            if (floor.UnderGround)
            {
                AddCellDataByName("Подземная часть " + labelPartName, num);
            }
            else
            {
                AddCellDataByName("Надземная часть " + labelPartName, num);
            }
            return;
        }

        public double CalcPercent(double area, double lotArea)
        {
            // Returns 0 unless both values are positive; otherwise the share is rounded to the
            // digits set in the shared settings, so 70 of 350 gives 20.
            if (area > 0 && lotArea > 0)
            {
                return Math.Round((100 * area / lotArea), ShareAppData.ShareData.FIRST_PAGE_TABLE_PERCENT_ROUND);
            }
            return 0;
        }

        public void AddCellDataByName(string labelName, double num)
        {
            // Adds to the current value instead of replacing it, so repeated calls accumulate;
            // this relies on ClearAutomaticUpdatesCells having emptied the cell first.
            var cell = GetCellDataByName(labelName);
            var cellData = cell.GetContentAsDouble();
            cell.Content = (cellData + num).ToString();
        }

        /// <summary>
        /// Gets cell by Name
        /// </summary>
        public CellData GetCellDataByName(string str)
        {
            // Needs an exact, case-sensitive match and returns the first match in data order.
            var cell = data.Find(x => x.LabelName == str);
            if (cell == null)
            {
                throw new Exception("Нет такого названия ячейки");
            }
            return cell;
        }

        /// <summary>
        /// Gets cell by name part and Code
        /// </summary>
        /// <param name="str1"> Part Name </param>
        /// <param name="str2"> Code </param>
        public CellData GetCellDataByCodeInNameAndFloorNum(string str1, string str2)
        {
            // Appending the separator to both sides stops ":w1" from matching a name holding
            // ":w10"; the result is null when no cell matches.
            return data.Find(x => x.LabelName.StartsWith(str1) && (x.LabelName + Common.Strings.CodeSeparator).Contains(str2 + Common.Strings.CodeSeparator));
        }
        /// <summary>
        /// Summ list of cells content
        /// </summary>
        public double SumListOfCellData(List<CellData> list)
        {
            double sum = 0;
            foreach (var item in list)
            {
                sum += item.GetContentAsDouble();
            }
            return sum;
        }

        /// <summary>
        /// Gets all cell in row if not contains code
        /// </summary>
        public List<CellData> GetCellDataNotContaintsCode(List<int> codes, int rowNum)
        {
            // A code cell in the row is added once for each of its codes that is not in the list.
            var symbols = new List<CellData>();
            var e = data.Where(cell => cell.RowNumber == rowNum && cell.ColumnType == ColumnType.Code);
            foreach (var element in e)
            {
                foreach (var code in element.Codes)
                {
                    if (!codes.Contains(code))
                    {
                        symbols.Add(element);
                    }
                }
            }
            return symbols;
        }

        /// <summary>
        /// Gets all cell in row if contains code
        /// </summary>
        /// <param name="codes"> Codes </param>
        /// <param name="rowNum"> Cell row number in table </param>
        public List<CellData> GetCellDataContaintsCode(List<int> codes, int rowNum)
        {
            // A code cell in the row is added once for each of its codes that is in the list.
            var symbols = new List<CellData>();
            var e = data.Where(cell => cell.RowNumber == rowNum && cell.ColumnType == ColumnType.Code);
            foreach (var element in e)
            {
                foreach (var code in element.Codes)
                {
                    if (codes.Contains(code))
                    {
                        symbols.Add(element);
                    }
                }
            }
            return symbols;
        }

        /// <summary>
        /// FirstPageTableData title will fill by all founded areatype labels with the description
        /// </summary>
        public void FillTableTitle(List<AutoAreaLabel> allSymbols)
        {
            if (Process.Flow.m_flow)
            {
                // Only application-updated cells whose names start with TITLE_1 or TITLE_2 are
                // rewritten.
                var cells = data.Where(cell => cell.CellUpdateType == CellUpdateType.Application && (cell.LabelName.StartsWith("TITLE_1") || cell.LabelName.StartsWith("TITLE_2")));
                foreach (var cell in cells)
                {
                    var cellContent = string.Empty;
                    foreach (var cellCode in cell.Codes)
                    {
                        // Code -1 and the MainExistCodes are left out of the title; every other
                        // code must exist in CodesCollection, since a null area type throws on
                        // CodeDescription.
                        if (cellCode == -1 || MainExistCodes.Contains(cellCode)) continue;
                        else
                        {
                            var selType = GetAreaTypeByCode(cellCode);
                            var selTypeDescription = selType.CodeDescription;
                            var found = GetLabelByCodeInSymbols(allSymbols, cellCode);
                            if (found.Count > 0)
                            {
                                cellContent += selTypeDescription + Environment.NewLine;
                            }
                            else
                            {
                                cellContent += selTypeDescription + Environment.NewLine;
                            }
                        }
                    }
                    // When every code was skipped, the description of the first code is used; a
                    // cell with no codes looks up code 0.
                    if (cellContent.Length == 0)
                    {
                        cellContent += GetAreaTypeByCode(cell.Codes.FirstOrDefault()).CodeDescription + Environment.NewLine;
                    }
                    cell.Content = cellContent;
                }
            }
        }

        /// <summary>
        /// Get count of seeking code in codes
        /// </summary>
        /// <param name="code"> Int code </param>
        public int ValidateCodeInSymbols(List<AutoAreaLabel> allSymbols, int code)
        {
            // Counts the labels whose code text equals the number.
            return allSymbols.Where(x => x.Code == code.ToString()).Count();
        }

        public List<AutoAreaLabel> GetLabelByCodeInSymbols(List<AutoAreaLabel> allSymbols, int code)
        {
            var resSymbols = allSymbols.Where(x => x.Code == code.ToString()).ToList();
            return resSymbols;
        }

        /// <summary>
        /// Gets AreaType by code as int
        /// </summary>
        /// <param name="code"> int - code </param>
        public AutoAreaType GetAreaTypeByCode(int code)
        {
            // Returns null when no type has the code and throws when more than one does.
            var areaType = CodesCollection.SingleOrDefault(x => x.Code == code);
            return areaType;
        }

        /// <summary>
        /// Clears all cell if application calculate it
        /// </summary>
        public void ClearAutomaticUpdatesCells()
        {
            // Empties the content, formula and symbol collection of every application-updated
            // cell, so that the additive writes afterwards start from empty cells.
            foreach (var item in data.Where(cell => cell.CellUpdateType == CellUpdateType.Application))
            {
                item.Content = string.Empty;
                item.CalculationFormula = string.Empty;
                item.collectionOfSymbToCalculateThisCell.Clear();
            }
        }

        /// <summary>
        /// Sums the parsed area of every label whose code text equals one of the codes and appends
        /// each area to formula. Example: code 101 with labels "10 м2" and "5 м2" returns 15, and
        /// an empty formula becomes "10,5".
        /// </summary>
        public double SumAreasByCode(List<AutoAreaLabel> currentFloorAreas, List<int> codes, ref string formula)
        {
            double sum = 0;
            foreach (var item in codes)
            {
                var floorAreas = currentFloorAreas.Where(x => x.Code == item.ToString());
                foreach (var area in floorAreas)
                {
                    sum += GetAreaFromRevitSymb(area.Area);
                    if (formula.Length == 0)
                    {
                        formula += GetAreaFromRevitSymb(area.Area).ToString();
                    }
                    else
                    {
                        formula += "," + GetAreaFromRevitSymb(area.Area).ToString();
                    }
                }
            }
            return sum;
        }

        public List<AutoAreaLabel> GetFloorAreasAsModel(FptFloor floor)
        {
            var list = new List<AutoAreaLabel>();
            foreach (var item in floor.LanrerexAAreaLabels)
            {
                // Each element id is looked up in the active document and cast to an annotation
                // symbol before conversion.
                var element = _commandData.Application.ActiveUIDocument.Document.GetElement(item) as Autodesk.Revit.DB.AnnotationSymbol;
                var data = AutoAreaLabel.ConvertLanrerexLableToAppModel(element);
                list.Add(data);
            }
            return list;
        }

        public List<AutoAreaLabel> GetFloorsAllAreasAsModel(List<FptFloor> floors)
        {
            // Collects the labels of every floor in list order; FillTableTitle uses this list to
            // find which codes appear anywhere.
            var list = new List<AutoAreaLabel>();
            foreach (var floor in floors)
            {
                foreach (var item in floor.LanrerexAAreaLabels)
                {
                    var element = _commandData.Application.ActiveUIDocument.Document.GetElement(item) as Autodesk.Revit.DB.AnnotationSymbol;
                    var data = AutoAreaLabel.ConvertLanrerexLableToAppModel(element);
                    list.Add(data);
                }
            }

            return list;
        }
        #endregion
        #endregion
    }
}
