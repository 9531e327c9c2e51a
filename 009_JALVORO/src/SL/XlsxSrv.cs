/*
 * Reads and writes .xlsx workbooks through NPOI. It turns sheets into DataTables or lists of
 * formatted strings, and turns DataTables and calculation items back into styled sheets. An
 * imported DataTable can be cleaned by removing columns or empty rows and renaming header cells.
 * It can then be converted into a Catalog, whose flat items are nested into a tree by the
 * dot-separated segments of ItemId. Leaf items with no price are then moved under a
 * "WithoutGroups" node. Every public method except ExportReutToExcel catches exceptions, logs them
 * through the log service and returns whatever result it has built so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using TCADCATCOM.DL.Models;
using TCADCATCOM.SL;
using TCADCATCOM.PL.Models;

namespace JALVORO.SL
{
    public class XlsxSrv : IXlsxSrv
    {
        /// <summary>
        /// Log sink used by every catch block in this class.
        /// </summary>
        private readonly ILogSrv _logSrv;
        /// <summary>
        /// Resolves the log service from HostApp.IHstApp, so the host must already be set up when
        /// this constructor runs.
        /// </summary>
        public XlsxSrv()
        {
            _logSrv = HostApp.IHstApp.GetService<ILogSrv>();
        }

        /// <summary>
        /// Takes the log service directly, without going through HostApp.
        /// </summary>
        public XlsxSrv(ILogSrv logSrv)
        {
            _logSrv = logSrv;
        }

        /// <summary>
        /// Removes the column in place and returns the same table instance; an invalid index is
        /// logged and the table comes back unchanged.
        /// </summary>
        public DataTable DeletecolumnInExcel(DataTable dtExcel, int cellIndex)
        {
            try
            {
                dtExcel.Columns.RemoveAt(cellIndex);
            }
            catch (Exception e)
            {
                _logSrv.ERR("DeletecolumnInExcel: " + e.Message, false);
            }

            return dtExcel;
        }

        /// <summary>
        /// Loads one sheet into a DataTable of default-named string columns, starting at the
        /// zero-based firstRow, which is itself copied as the first data row. The column count
        /// comes from firstRow's cells when maxAmountColumns is 0, otherwise it is exactly
        /// maxAmountColumns. Cells past that count are ignored. If firstRow does not exist and
        /// maxAmountColumns is 0, the exception is logged and an empty table is returned.
        /// </summary>
        public DataTable ExcelReadAndSaveDT(string fileName, int indexSheet, int firstRow, int maxAmountColumns)
        {
            var dt = new DataTable();
            try
            {
                using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var workbook = new XSSFWorkbook(file);
                    var sheet = workbook.GetSheetAt(indexSheet);
                    if (sheet != null)
                    {
                        var headerRow = sheet.GetRow(firstRow);

                        if (maxAmountColumns == 0)
                        {
                            // LastCellNum is one past the last used cell index, so a header using
                            // A..F gives LastCellNum 6 and six columns.
                            for (int j = 0; j < headerRow.LastCellNum; j++)
                            {
                                dt.Columns.Add();
                            }
                        }
                        else
                        {
                            for (int j = 0; j < maxAmountColumns; j++)
                            {
                                dt.Columns.Add();
                            }
                        }

                        for (int i = firstRow; i <= sheet.LastRowNum; i++)
                        {
                            var sheetRow = sheet.GetRow(i);

                            var dr = dt.NewRow();
                            // A missing sheet row still adds a row of DBNull values, so table row
                            // k always corresponds to sheet row firstRow + k; RemoveEmptyLines can
                            // drop these rows later.
                            if (sheetRow == null)
                            {
                                dt.Rows.Add(dr);
                                continue;
                            }

                            // Each column reads the cell at the same ordinal, with absent cells
                            // created as blank so they become "". This uses the cell's ToString
                            // rather than the DataFormatter used by GetExcelRow and
                            // GetExcelSheetData.
                            dr.ItemArray = dt.Columns.Cast<DataColumn>()
                                .Select(c => sheetRow.GetCell(c.Ordinal, MissingCellPolicy.CREATE_NULL_AS_BLANK)
                                    .ToString()).ToArray();
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logSrv.ERR("ExcelReadAndSaveDT: " + e.Message, false);
            }

            return dt;
        }

        /// <summary>
        /// Builds a Catalog from table rows. Configuration and unit definitions are attached before
        /// any conversion, so they are present on the result even if conversion fails. Each row
        /// with a non-blank ItemId becomes a TreeItem, and its unit is registered through
        /// TryToAddUnits, whose returned id is stored as CatUnitId. A row that throws is logged
        /// with its line number and skipped; the remaining rows are still converted before the tree
        /// is built.
        /// </summary>
        public Catalog ExcelToCatalog(DataTable dataTable, ExcelConfiguration xlsxConf, List<CatalogUnitDefinition> catalogUnitDefinitions)
        {

            var catalog = new Catalog();
            catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions = catalogUnitDefinitions;
            catalog.CatalogInfo.CatalogConfiguration.ExcelConfiguration = xlsxConf;
            try
            {
                int exelableLineIndex = xlsxConf.StartRow;
                foreach (DataRow item in dataTable.Rows)
                {
                    exelableLineIndex++;
                    if (!string.IsNullOrEmpty(item[xlsxConf.ItemId].ToString().Trim()))
                    {
                        try
                        {
                            var ti = new TreeItem(item, xlsxConf);
                            ti.CatUnitId = catalog.CatalogInfo.TryToAddUnits(ti.Unit);
                            catalog.Data.Add(ti);
                        }
                        catch (Exception e)
                        {
                            _logSrv.ERR($"Error on line {exelableLineIndex} eroor reason: " + e.Message, false);
                        }
                    }
                }

                // Nesting starts at segment 0 of the dot-separated ItemId.
                catalog.Data = _buildTree(catalog.Data, 0);
                findIsExpanded(catalog);
            }
            catch (Exception e)
            {
                _logSrv.ERR("ExcelToCatalog: " + e.Message, false);
            }

            return catalog;
        }

        /// <summary>
        /// Groups items by their ItemId segment at this level, collapses each group into one node
        /// via _unionItems, and then recurses into each node's children at the next level. Example:
        /// ids 1, 1.1, 1.2 and 2 at level 0 form groups "1" and "2". Node 1 gets children 1.1 and
        /// 1.2, which split into separate groups at level 1. Each level removes one item per group
        /// from the lists passed down, so the recursion ends when the lists are empty.
        /// </summary>
        private List<TreeItem> _buildTree(List<TreeItem> inputList, int lavel)
        {
            var outputList = new List<TreeItem>();
            foreach (var item in inputList.GroupBy(x => getKeyByLavel(x.ItemId, lavel, '.')))
            {
                outputList.Add(_unionItems(item, lavel));
            }

            // Incremented only after grouping, because children are split on the following
            // segment.
            lavel++;

            foreach (var item in outputList)
            {
                item.Children = _buildTree(item.Children, lavel);
            }

            return outputList;
        }

        /// <summary>
        /// Returns the segment at index lavel, or "" when the id has fewer segments. Example:
        /// "3.2.7" at lavel 1 gives "2", and at lavel 3 gives "". All shorter ids therefore share
        /// the "" group.
        /// </summary>
        private string getKeyByLavel(string key, int lavel, char delimiter = '.')
        {
            var id = key.Split(delimiter);
            if (id.Length < lavel + 1)
            {
                return "";
            }

            return id[lavel];
        }


        /// <summary>
        /// Picks the lowest ItemId of a group as its node and appends the other items to that
        /// node's existing Children, modifying the chosen TreeItem in place.
        /// </summary>
        private TreeItem _unionItems(IGrouping<string, TreeItem> treeItems, int lavel)
        {
            var treeItemsLi = new List<TreeItem>();
            var outTreeItem = new TreeItem();

            treeItemsLi = treeItems.ToList();

            var keyInPositon = treeItems.Key;

            // CompareTo is a culture-sensitive string comparison, not a numeric one. A shorter
            // prefix sorts first ("1" before "1.1"), and "1.10" sorts before "1.2". A group
            // without its exact parent id therefore gets its lowest sibling as the node.
            treeItemsLi.Sort((item1, item2) => item1.ItemId.CompareTo(item2.ItemId));

            outTreeItem = treeItemsLi.First();

            treeItemsLi.Remove(outTreeItem);
            outTreeItem.Children.AddRange(treeItemsLi);

            return outTreeItem;
        }
        /// <summary>
        /// Entry point that walks the whole tree from the top-level items.
        /// </summary>
        private void findIsExpanded(Catalog catalog)
        {
            findIsExpanded(catalog, catalog.Data);
        }
        /// <summary>
        /// For every node with children except the "WithoutGroups" ones, sets IsExpanded and moves
        /// matching leaf children into a new "WithoutGroups" node placed first. It then recurses
        /// into the node's children.
        /// </summary>
        private void findIsExpanded(Catalog catalog, List<TreeItem> hierarchy)
        {
            if (hierarchy != null)
                foreach (var root in hierarchy)
                {
                    if (!root.Description.Equals("WithoutGroups"))
                    {
                        if (root.Children.Count > 0)
                        {
                            root.IsExpanded = true;

                            var notCommonGroup = new TreeItem { IsExpanded = true, Description = "WithoutGroups" };

                            foreach (var item in root.Children)
                            {

                                // Only children with an exact Price of 0 and a Unit equal to the
                                // literal shown or empty qualify.
                                if (item.Price == 0 && (item.Unit.Equals("СБОРК.ЕД") || item.Unit.Equals(string.Empty)))
                                {
                                    // Children that have their own children stay in place even
                                    // when they match.
                                    if (item.Children.Count == 0)
                                    {
                                        notCommonGroup.Children.Add(item);
                                    }
                                }
                            }

                            // Removal runs after the scan because removing from root.Children
                            // inside the foreach over it would break the enumeration. Find matches
                            // by ItemId and removes the first match.
                            foreach (var treeItem1 in notCommonGroup.Children)
                            {
                                var toRemove = root.Children.Find(x => x.ItemId == treeItem1.ItemId);
                                root.Children.Remove(toRemove);
                            }

                            // The group node is added only when something moved, so nodes without
                            // such leaves get no empty group.
                            if (notCommonGroup.Children.Count > 0)
                            {
                                root.Children.Insert(0, notCommonGroup);
                            }


                        }

                        // The recursion also reaches the inserted "WithoutGroups" node, which the
                        // Description check skips, so its moved leaves are not processed again.
                        findIsExpanded(catalog, root.Children);
                    }
                }
        }
        /// <summary>
        /// Writes every DataTable row, including row 0 (the header text when the table came from
        /// ExcelReadAndSaveDT), to a new sheet starting at sheet row 0. Column names are not
        /// written. All values are stored as text, and DBNull becomes an empty cell. Returns "file
        /// write ok" on success and an empty string after a logged failure.
        /// </summary>
        public string ExcelWrite(DataTable dtExcel, string outputFileName, string sheetName)
        {
            string res = string.Empty;
            try
            {
                IWorkbook workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet(sheetName);
                var row1 = sheet.CreateRow(0);
                for (var i = 0; i < dtExcel.Rows.Count; i++)
                {
                    var row = sheet.CreateRow(i);
                    for (var j = 0; j < dtExcel.Columns.Count; j++)
                    {
                        row.CreateCell(j).SetCellValue(dtExcel.Rows[i][j].ToString());
                    }
                }

                using (var stream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                    workbook = null;
                }
                res = "file write ok";
            }
            catch (System.Exception e)
            {
                _logSrv.ERR("ExcelWriteByNPOI: " + e.Message, false);
            }

            return res;
        }
        /// <summary>
        /// A row counts as empty when every column is DBNull or converts to an empty string; a
        /// value made only of whitespace keeps the row.
        /// </summary>
        public DataTable RemoveEmptyLines(DataTable dtExcel)
        {
            try
            {

                //Перебор строк для удаления
                int columnCount = dtExcel.Columns.Count;
                int rowIndex = 0;
                // The index advances only when a row is kept, because RemoveAt shifts the later
                // rows down. Advancing after a removal would skip the row that moved into that
                // position.
                while (rowIndex < dtExcel.Rows.Count)
                {
                    bool isEmptyLine = true;
                    for (int i = 0; i < columnCount; i++)
                    {
                        var tempRow = dtExcel.Rows[rowIndex];
                        var lineValue = dtExcel.Rows[rowIndex][i];
                        if (lineValue != DBNull.Value && !string.IsNullOrEmpty(lineValue.ToString()))
                        {
                            isEmptyLine = false;
                        }
                    }

                    if (isEmptyLine)
                    {
                        dtExcel.Rows.RemoveAt(rowIndex);
                    }
                    else
                    {
                        rowIndex++;
                    }
                }

                // Commits the remaining rows so their RowState becomes Unchanged.
                dtExcel.AcceptChanges();
            }
            catch (System.Exception e)
            {
                _logSrv.ERR("RemoveEmptyLines: " + e.Message, false);
            }

            return dtExcel;
        }
        /// <summary>
        /// Writes the new name into row 0, not into DataColumn.ColumnName, because tables from
        /// ExcelReadAndSaveDT hold the header text in row 0. An empty table or a bad index is
        /// logged and the table is returned unchanged.
        /// </summary>
        public DataTable UpdateHeaderName(DataTable dtExcel, int cellIndex, string newCellName)
        {
            try
            {
                dtExcel.Rows[0][cellIndex] = newCellName;
            }
            catch (System.Exception e)
            {
                _logSrv.ERR("UpdateHeaderName: " + e.Message, false);
            }

            return dtExcel;
        }
        /// <summary>
        /// Copies the items into a typed seven-column table and writes it with
        /// _saveCalculateItemToExcel. An item whose values cannot be stored is logged and left out
        /// while the rest continue. Returns false only when saving throws.
        /// </summary>
        public bool ExportCalculateItemToExcel(string fileFullPath, List<CalculateItemM> calculateItemMs, string calcTime, string progectName)
        {

            DataTable dtExcel = new DataTable();

            // The column types matter because the writer picks the cell kind from each value's
            // runtime type. The column order must match the indices 0–6 assigned below.
            dtExcel.Columns.Add("Код", typeof(string));
            dtExcel.Columns.Add("Ед.измер",typeof(string));
            dtExcel.Columns.Add("Цена ед, руб",typeof(double));
            dtExcel.Columns.Add("Чтолчество",typeof(int));
            dtExcel.Columns.Add("Объем",typeof(double));
            dtExcel.Columns.Add("Стоимость,руб.",typeof(double));
            dtExcel.Columns.Add("Наименовение",typeof(string));

            foreach (var item in calculateItemMs)
            {
                try
                {
                    var workRow = dtExcel.NewRow();
                    workRow[0]=item.Id;
                    workRow[1] = item.Units;
                    workRow[2] = item.Price;
                    workRow[3] = item.Quantity;
                    workRow[4] = item.TotalValue;
                    workRow[5] = item.Sum;
                    workRow[6] = item.Description;

                    dtExcel.Rows.Add(workRow);

                }
                catch (Exception ex)
                {
                    _logSrv.ERR("Error in ExportCalculateItemToExcel: " + ex.Message, false);
                }

            }
            try
            {
                _saveCalculateItemToExcel(dtExcel, fileFullPath, calcTime, progectName);
            }
            catch (Exception e)
            {
                _logSrv.ERR("Error while saving file: " + e.Message, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creating the stream with FileMode.Create truncates the target before the workbook is
        /// built, so an exception later leaves an empty file. Layout: the title rows 0 and 1 are
        /// each merged across A..E, row 2 is left blank, the header goes in row 3 and data starts
        /// at row 4.
        /// </summary>
        private void _saveCalculateItemToExcel(DataTable dataTable, string fileFullPath, string calcTime, string progectName)
        {
            using (var stream = new FileStream(fileFullPath, FileMode.Create, FileAccess.Write))
            {
                var workbook = new XSSFWorkbook();
                var sheet = (XSSFSheet)workbook.CreateSheet("TCAD_Calculation_List");

                CellRangeAddress mergedRegion = new CellRangeAddress(0, 0, 0, 4); // Объединение с A1 по E1
                sheet.AddMergedRegion(mergedRegion);

                sheet.CreateRow(0).CreateCell(0).SetCellValue($"Расчет от: {calcTime}");

                mergedRegion = new CellRangeAddress(1, 1, 0, 4); // Объединение с A2 по E2
                sheet.AddMergedRegion(mergedRegion);
                sheet.CreateRow(1).CreateCell(0).SetCellValue($"Проект: {progectName}");

                List<string> columnNameList = new List<string>();
                // Row index 3 is the header; the table range below starts from the same index.
                var rowCount = 3;
                IRow xlsRow = sheet.CreateRow(rowCount);
                var colCount = 0;
                foreach (DataColumn column in dataTable.Columns)
                {
                    columnNameList.Add(column.ColumnName);
                    xlsRow.CreateCell(colCount).SetCellValue(column.ColumnName);
                    colCount++;
                }

                rowCount++;
                foreach (DataRow item in dataTable.Rows)
                {
                    xlsRow = sheet.CreateRow(rowCount);
                    var cellCount = 0;
                    foreach (var value in columnNameList)
                    {
                        // A DBNull value matches none of the branches, so no cell is created.
                        // cellCount still advances, so later columns stay aligned.
                        if (item[value].GetType() == typeof(string))
                        {
                            xlsRow.CreateCell(cellCount).SetCellValue(item[value].ToString());
                        }
                        else if (item[value].GetType() == typeof(double))
                        {
                            xlsRow.CreateCell(cellCount).SetCellValue((double)item[value]);
                        }
                        else if (item[value].GetType() == typeof(int))
                        {
                            xlsRow.CreateCell(cellCount).SetCellValue((int)item[value]);
                        }
                        cellCount++;
                    }
                    rowCount++;
                }
                // The table spans from the header row to the last data row. Example: 5 items fill
                // rows 4–8, rowCount ends at 9 and the range is A4:G9. The table columns come from
                // the same Columns loop as the header cells, so their names and order match.
                var temtTable = sheet.CreateTable().GetCTTable();
                AreaReference source = new AreaReference(new CellReference(3, 0),
                                                          new CellReference(rowCount - 1,
                                                                dataTable.Columns.Count - 1));
                temtTable.@ref = source.FormatAsString();
                temtTable.id = 1;
                temtTable.name = "TCAD_Calculation_List";
                temtTable.displayName = "TCAD_Calculation_List";
                temtTable.tableStyleInfo = new CT_TableStyleInfo();
                temtTable.tableStyleInfo.name = "TableStyleMedium4";
                temtTable.tableStyleInfo.showRowStripes = true;
                temtTable.tableColumns = new CT_TableColumns();
                temtTable.tableColumns.tableColumn = new System.Collections.Generic.List<CT_TableColumn>();
                uint uiIndex = 1;
                foreach (DataColumn column in dataTable.Columns)
                {
                    temtTable.tableColumns.tableColumn.Add(new CT_TableColumn() { id = uiIndex, name = $"{column.ColumnName}" });
                    uiIndex++;

                }
                temtTable.autoFilter = new CT_AutoFilter();
                temtTable.autoFilter.@ref = source.FormatAsString();
                // Runs after all rows are written because AutoSizeColumn measures the cells
                // already present.
                for(int i=0; i<dataTable.Columns.Count;i++) {
                    sheet.AutoSizeColumn(i);

                }

                workbook.Write(stream);
            }
        }
        /// <summary>
        /// Exports a table with its columns reversed, omits any column named "Id", and blanks a
        /// "Code" cell when it repeats the previous row's value. The rows following each run's
        /// first row are then grouped so the run can be collapsed. There is no catch here, so IO
        /// and NPOI exceptions reach the caller. An empty table is not reversed (see
        /// reverseDataTableColumns).
        /// </summary>
        public void ExportReutToExcel(string fileFullPath, DataTable dataTblReut, string calcTime, string progectName)
        {

            var dataTableRevCol = reverseDataTableColumns(dataTblReut);

            using (var stream = new FileStream(fileFullPath, FileMode.Create, FileAccess.Write))
                {
                    var workbook = new XSSFWorkbook();
                    var sheet = (XSSFSheet)workbook.CreateSheet("MICRO_Performance_List");

                CellRangeAddress mergedRegion = new CellRangeAddress(0, 0, 0, 4); // Объединение с A1 по E1
                sheet.AddMergedRegion(mergedRegion);

                sheet.CreateRow(0).CreateCell(0).SetCellValue($"Расчет от: {calcTime}");

                mergedRegion = new CellRangeAddress(1, 1, 0, 4); // Объединение с A2 по E2
                sheet.AddMergedRegion(mergedRegion);
                sheet.CreateRow(1).CreateCell(0).SetCellValue($"Проект: {progectName}");

                List<string> columnNameList = new List<string>();
                    var rowCount = 3;
                    IRow xlsRow = sheet.CreateRow(rowCount);
                    var colCount = 0;
                    foreach (DataColumn column in dataTableRevCol.Columns)
                {
                    if (!column.ColumnName.Equals("Id"))
                    {
                        columnNameList.Add(column.ColumnName);
                        xlsRow.CreateCell(colCount).SetCellValue(column.ColumnName);
                        colCount++;
                    }
                }

                    rowCount++;

                    List<int> groupRows = new List<int>();
                    string groupString=string.Empty;
                    foreach (DataRow item in dataTableRevCol.Rows)
                    {
                        xlsRow = sheet.CreateRow(rowCount);
                        var cellCount = 0;
                        foreach (var value in columnNameList)
                        {
                            if (item[value].GetType() == typeof(string))
                            {
                            // Code blanking applies only when the Code value is a string; other
                            // types fall through to the typed branches.
                            if (value.Equals("Code"))
                            {
                                if (!groupString.Equals(item[value].ToString()))
                                {
                                    // Records the sheet row where each new Code run starts; these
                                    // rows are the boundaries for groupingSheet.
                                    groupRows.Add(xlsRow.RowNum);
                                groupString =item[value].ToString();
                                    xlsRow.CreateCell(cellCount).SetCellValue(item[value].ToString());
                                }
                                else
                                {
                                    xlsRow.CreateCell(cellCount).SetCellValue(string.Empty);
                                }
                                    
                            }
                            else
                            {
                                xlsRow.CreateCell(cellCount).SetCellValue(item[value].ToString());
                            }

                        }
                            else if (item[value].GetType() == typeof(double))
                        {
                            xlsRow.CreateCell(cellCount).SetCellValue((double)item[value]);
                        }
                        else if (item[value].GetType() == typeof(int))
                        {
                            xlsRow.CreateCell(cellCount).SetCellValue((int)item[value]);
                        }
                        cellCount++;
                    }
                        rowCount++;
                    }
                    // Appends one past the last data row as a closing boundary, so the final run
                    // is grouped too.
                    groupRows.Add(rowCount);
                    groupingSheet(sheet, groupRows);
                var temtTable = sheet.CreateTable().GetCTTable();
                // Count - 2 subtracts the skipped "Id" column as well as converting the count to a
                // last index. The range matches the header width only when exactly one "Id" column
                // exists.
                AreaReference source = new AreaReference(new CellReference(3, 0),
                                                          new CellReference(rowCount-1,
                                                                dataTableRevCol.Columns.Count - 2));
                temtTable.@ref = source.FormatAsString();
                temtTable.id = 1;
                temtTable.name = "TCAD_Calculation_List";
                temtTable.displayName = "TCAD_Calculation_List";
                temtTable.tableStyleInfo = new CT_TableStyleInfo();
                temtTable.tableStyleInfo.name = "TableStyleMedium4";
                temtTable.tableStyleInfo.showRowStripes = true;
                temtTable.tableColumns = new CT_TableColumns();
                temtTable.tableColumns.tableColumn = new System.Collections.Generic.List<CT_TableColumn>();
                uint uiIndex = 1;
                foreach (DataColumn column in dataTableRevCol.Columns)
                {
                    if (!column.ColumnName.Equals("Id"))
                    {
                        temtTable.tableColumns.tableColumn.Add(new CT_TableColumn() { id = uiIndex, name = $"{column.ColumnName}" });
                        uiIndex++;
                    }
                }
                for (int i = 0; i < dataTableRevCol.Columns.Count; i++)
                {
                    sheet.AutoSizeColumn(i);

                }

                    workbook.Write(stream);
                }

        }

        /// <summary>
        /// Groups the rows strictly between consecutive boundaries, leaving each run's first row
        /// visible. Example: [4, 7, 9] gives GroupRow(5, 6) and GroupRow(8, 8). The last entry only
        /// serves as an end boundary.
        /// </summary>
        private void groupingSheet(XSSFSheet excelSheet, List<int> groupColl)
        {
            for(int i = 0; i < groupColl.Count; i++)
            {
                if(i<groupColl.Count-1)
                {
                    excelSheet.GroupRow(groupColl[i]+1,groupColl[i+1]-1);
                }
                
            }
            
        }
        /// <summary>
        /// Clone copies only the schema; the rows are then imported from last to first, keeping
        /// their values and row states.
        /// </summary>
        private DataTable ReverseRowsInDataTable(DataTable inputTable)
        {
            var outputTable = inputTable.Clone();

            for (var i= inputTable.Rows.Count -1 ; i >= 0; i--)
            {
                outputTable.ImportRow(inputTable.Rows[i]);
            }

            return outputTable;
        }
        /// <summary>
        /// Builds a table whose columns are the source columns in reverse order, carrying over only
        /// names and data types, and reverses each row's values to match. Example: columns A, B, C
        /// with row (1, 2, 3) become C, B, A with (3, 2, 1). A table with no rows is returned as
        /// is, in the original column order.
        /// </summary>
        private DataTable reverseDataTableColumns(DataTable sourceDataTable)
        {
            if (sourceDataTable.Rows.Count > 0)
            {
                DataTable outputTabe = new DataTable();
                DataColumn[] sourceTableColumns = sourceDataTable.Columns.Cast<DataColumn>().Reverse().ToArray();
                outputTabe.Columns.AddRange(sourceTableColumns.Select(x => new DataColumn(x.ColumnName, x.DataType)).ToArray());
                for (int i = 0; i < sourceDataTable.Rows.Count; i++)
                {
                    // Adds a row of default values first, then fills its cells by position.
                    outputTabe.Rows.Add(new object[] { });
                    var rowData = sourceDataTable.Rows.Cast<DataRow>().Select(x => x.ItemArray.Reverse()).ElementAt(i);
                    for (int j = 0; j < rowData.Count(); j++)
                    {
                        outputTabe.Rows[i][j] = rowData.ElementAt(j);
                    }
                }
                return outputTabe;
            }
            return sourceDataTable;
        }
        /// <summary>
        /// Lists sheet names in workbook order, skipping null or empty names. A failure is logged
        /// and the names collected so far are returned, which is an empty list if the file could
        /// not be opened.
        /// </summary>
        public List<string> GetSheetsList(string fileFullPath)
        {
            var sheetsList =new List<string>();
            
            try
            {
                using (var file = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
                {
                    var workbook = new XSSFWorkbook(file);
                    for (int i = 0; i < workbook.NumberOfSheets; i++)
                    {
                        var sheetName = workbook.GetSheetName(i);

                        if (!string.IsNullOrEmpty(sheetName))
                        {
                            sheetsList.Add(sheetName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logSrv.ERR("Error in GetSheetsList"+ e.Message, false);
            }

            return sheetsList;
        }
        /// <summary>
        /// Returns one zero-based row as display text formatted by DataFormatter. A missing row
        /// gives an empty list, and an unknown sheet name ends in the catch block with an empty
        /// list.
        /// </summary>
        public List<string> GetExcelRow(string fileFullPath,string sheetName, int rowNumber)
        {
            List<string> ret = new List<string>();
            try
            {
                using (var file = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
                {
                    IRow row=new XSSFWorkbook(file).GetSheet(sheetName).GetRow(rowNumber);
                    if (row == null) return ret;
                    // Blank cells fill the gaps, so list index i is always column i, up to the
                    // row's own LastCellNum.
                    for (int i = 0; i < row.LastCellNum; i++)
                    {
                        ICell c = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);
                        ret.Add(new NPOI.SS.UserModel.DataFormatter().FormatCellValue(c));
                    }
                    
                }
            }
            catch (Exception ex)
            {
                _logSrv.ERR("GetExcelRow Error:"+ex.Message, false);
            }

            return ret;
        }
        /// <summary>
        /// Returns every row from 0 to LastRowNum as formatted text. Missing rows become empty
        /// lists, so the outer index equals the sheet row number. Inner lists vary in length,
        /// because each row stops at its own LastCellNum.
        /// </summary>
        public List<List<string>> GetExcelSheetData(string fileFullPath,string sheetName)
        {
            List<List<string>> ret = new List<List<string>>();
            try
            {
                using (var file = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
                {
                    ISheet sheet = new XSSFWorkbook(file).GetSheet(sheetName);
                    sheet.GetRowEnumerator();
                    for (var rowNumber = 0; rowNumber <= sheet.LastRowNum; rowNumber++)
                    {
                        IRow row = sheet.GetRow(rowNumber);
                        if (row == null)
                        {
                            ret.Add(new List<string>());
                            continue;
                        }
                        List<string> rowStrings = new List<string>();
                        for (int i = 0; i < row.LastCellNum; i++)
                        {
                            ICell c = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);
                            rowStrings.Add(new NPOI.SS.UserModel.DataFormatter().FormatCellValue(c));
                        }

                        ret.Add(rowStrings);


                    }

                }
            }
            catch (Exception ex)
            {
                _logSrv.ERR("GetExcelSheetData Error:" + ex.Message, false);
            }

            return ret;
        }

    }
}
