namespace TCADCATCOM.Config
{
    public static class CatalogConfig
    {
        /// <summary>
        /// Unit names a calculation unit maps to that are no Revit unit.
        /// </summary>
        public static class VirtualRevitMapping
        {
            /// <summary>
            /// A length in the parameter's own display unit.
            /// </summary>
            public const string Length = "Length";
        }
    }
}
