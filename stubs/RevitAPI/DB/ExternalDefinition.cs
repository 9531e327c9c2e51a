// Stand-in for the Revit API (Autodesk.Revit.DB.ExternalDefinition): a shared parameter's definition, from a shared parameter file.
using System;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ForgeTypeId dataType, DefinitionGroup ownerGroup, Guid guid, bool visible, string description)
            : base(name, dataType)
        {
            OwnerGroup = ownerGroup;
            GUID = guid;
            Visible = visible;
            Description = description ?? string.Empty;
        }

        public DefinitionGroup OwnerGroup { get; }

        public Guid GUID { get; }

        public bool Visible { get; }

        public string Description { get; }
    }
}
