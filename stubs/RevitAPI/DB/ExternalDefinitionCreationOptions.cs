// Stand-in for the Revit API (Autodesk.Revit.DB.ExternalDefinitionCreationOptions): what a new shared parameter definition is made of.
using System;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        private readonly ForgeTypeId _dataType;

        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
        {
            Name = name;
            _dataType = dataType;
        }

        public string Name { get; set; }

        public ForgeTypeId GetDataType() => _dataType;

        public bool Visible { get; set; } = true;

        public Guid GUID { get; set; }

        public string Description { get; set; } = string.Empty;
    }
}
