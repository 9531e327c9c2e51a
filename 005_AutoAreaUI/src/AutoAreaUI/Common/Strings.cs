namespace AutoAreaUI.Common
{
    /// <summary>
    /// The parts of the first page table's label names (engine A: FirstPageTableData and CellData),
    /// as FirstPageTableData composes them: floor cells "N:w101:w102" (floor N, codes 101 and 102),
    /// summary rows "Подземная часть :w101", title cells "TITLE_1 ...".
    /// </summary>
    public static class Strings
    {
        public const string CodeSeparator = ":w";

        /// <summary>A label ending so sums every column, as "!" in the table of VirtualTableCellModel.</summary>
        public const string SummaryAllRow = "!";

        /// <summary>The column group of cells without codes, which has no summary cells of its own.</summary>
        public const string SummaryAllColumn = "Всего:";

        public const string TypeCellLotArea = "Условленная отметка, Площадь учетного участка ";
        public const string TypeCellColumnSummaryRow = "Всего в габаритах наружных стен ";
        public const string TypeCellColumnSummaryWithGround = "Надземная часть ";
        public const string TypeCellColumnSummaryWithUnderGround = "Подземная часть ";
        public const string TypeCellTitle = "TITLE_1";
        public const string TypeCellSevice = "TITLE_2";
        public const string TypeCellLevelName = ". Cуммарная площадь всех помещений в габаритах наружных стен";
        public const string TypeCellRowSummaryWithMain = ":3833";
        public const string TypeCellManual = "MANUAL";
        public const string TypeCellNameColumn1 = "NAME_1";
        public const string TypeCellNameColumn2 = "NAME_2";
        public const string TypeCellNameColumn3 = "NAME_3";
        public const string TypeCellNameColumn4 = "NAME_4";
        public const string TypeCellNameColumn5 = "NAME_5";
    }
}
