namespace AutoAreaCommands.Helpers
{
    /// <summary>
    /// Names the commands look for in the model.
    /// </summary>
    public static class AreaExportStrings
    {
        /// <summary>The parameter of a family's label that shows a family parameter's value.</summary>
        public const string ParameterLabel = "Label";
    }
}
