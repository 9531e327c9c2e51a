namespace TCADCATCOM.Utils
{
    /// <summary>
    /// What a command acts on: an element (instance) or its type. The other names the code gives
    /// them (Elmnt, INSTANCE, FamInstance, RVTTOCATALOG; InstanceElementType, TYPE, FamSymbol,
    /// CATALOGTORVT) are the same two values.
    /// </summary>
    public enum RvtCmdType
    {
        Instance,
        Type,
        SELECT,
        UPDATE,
        CATEGORY,
        Elmnt = Instance,
        INSTANCE = Instance,
        FamInstance = Instance,
        RVTTOCATALOG = Instance,
        InstanceElementType = Type,
        TYPE = Type,
        FamSymbol = Type,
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
