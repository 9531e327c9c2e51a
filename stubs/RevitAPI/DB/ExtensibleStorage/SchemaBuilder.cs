// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder): builds and registers a schema.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly List<string> _fields = new List<string>();
        private string _name = string.Empty;

        public SchemaBuilder(Guid guid) { _guid = guid; }

        public SchemaBuilder SetSchemaName(string schemaName)
        {
            _name = schemaName;
            return this;
        }

        public SchemaBuilder SetReadAccessLevel(AccessLevel accessLevel) => this;

        public SchemaBuilder SetWriteAccessLevel(AccessLevel accessLevel) => this;

        public SchemaBuilder SetVendorId(string vendorId) => this;

        public void AddSimpleField(string fieldName, Type fieldType) => _fields.Add(fieldName);

        public Schema Finish()
        {
            if (Schema.Lookup(_guid) != null) throw new InvalidOperationException("A schema with this GUID is already registered.");
            return new Schema(_guid, _name, _fields);
        }
    }
}
