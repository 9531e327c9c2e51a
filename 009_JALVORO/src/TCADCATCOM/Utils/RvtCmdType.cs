namespace TCADCATCOM.Utils
{
    /// <summary>
    /// What a command acts on. The UI's names for instances and types (INSTANCE, FamInstance,
    /// RVTTOCATALOG; TYPE, FamSymbol, CATALOGTORVT) are the same values as Instance and Type.
    /// </summary>
    public enum RvtCmdType
    {
        Instance,
        InstanceElementType,
        Type,
        Elmnt,
        SELECT,
        UPDATE,
        CATEGORY,
        INSTANCE = Instance,
        TYPE = Type,
        FamInstance = Instance,
        FamSymbol = Type,
        RVTTOCATALOG = Instance,
        CATALOGTORVT = Type
    }

    /// <summary>
    /// Which model elements a request reads: the selection, all elements of the project, those with
    /// or without links to the active catalog.
    /// </summary>
    public enum RvtFilterType
    {
        selection,
        selectionall,
        projectall,
        withcat,
        withoutcat
    }
}
