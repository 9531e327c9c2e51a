// Stand-in for the Revit API (Autodesk.Revit.DB.Definition): the name of a parameter.
namespace Autodesk.Revit.DB
{
    public class Definition
    {
        public Definition(string name) { Name = name; }

        public string Name { get; }

        private ForgeTypeId _dataType;

        internal Definition(string name, ForgeTypeId dataType) : this(name) { _dataType = dataType; }

        /// <summary>
        /// The spec of the parameter's values (SpecTypeId); an empty id when the stand-in wasn't told.
        /// </summary>
        public ForgeTypeId GetDataType() => _dataType ?? new ForgeTypeId(string.Empty);
    }
}
