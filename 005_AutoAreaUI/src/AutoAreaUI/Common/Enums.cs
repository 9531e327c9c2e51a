namespace AutoAreaUI.Common
{
    /// <summary>
    /// The row a first page table cell stands in, read from its label name.
    /// </summary>
    public enum RowType
    {
        Title = 0,
        Floor,
        SummaryAll,
        SummaryAboveGround,
        SummaryUnderGround,
        Other,
        CellLabeled
    }

    /// <summary>
    /// The column a first page table cell stands in: area codes, names, or other.
    /// </summary>
    public enum ColumnType
    {
        Code = 0,
        Name,
        Other
    }

    public enum CellTypeFirstPage
    {
        ColumnSummary,
        ColumnSummaryAboveGround,
        ColumnSummaryUnderGround,
        TitleService,
        TitleMain,
        LotArea,
        LevelName,
        RowSummaryExistMain
    }

    /// <summary>
    /// Who fills a cell of the first page table: the application's calculation or the user.
    /// </summary>
    public enum CellUpdateType
    {
        Application,
        User
    }

    public enum TableUpdateType
    {
        Automatic,
        Manual
    }

    public enum AreaTypeGroup
    {
        Frame,
        MainRegular,
        MainExtended,
        ServiceRegular,
        ServiceExtended
    }

    /// <summary>
    /// The kind of first page table, from the table family's name.
    /// </summary>
    public enum FirstPageTableType
    {
        None,
        Table_图纸目录,
        Table_指标规划表,
        Table_用地平衡表,
        Table_经济指标表,
        Table_经济技术指标表,
        Table_经济指标为主,
        Table_法定图则指标表,
        Table_建筑面积汇总表,
        Table_总平表
    }
}
