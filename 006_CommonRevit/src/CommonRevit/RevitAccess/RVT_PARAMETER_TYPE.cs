namespace CommonRevit.RevitAccess
{
    /// <summary>
    /// The parameter types a shared parameter is created with (MapRvtParamType gives each its spec).
    /// </summary>
    public enum RVT_PARAMETER_TYPE
    {
        TEXT,
        INTEGER,
        NUMBER,
        LENGHT,
        AREA,
        VOLUME,
        ANGLE,
        URL,
        MATERIAL,
        YES_NO,
        IMAGE,
        MULTILINE_TEXT,
        WEIGHT,
        INVALID
    }
}
