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

        public SchemaBuilder SetReadAccessLevel(AccessLevel accessLevel)
        {
            _readAccess = accessLevel;
            return this;
        }

        public SchemaBuilder SetWriteAccessLevel(AccessLevel accessLevel)
        {
            _writeAccess = accessLevel;
            return this;
        }

        public SchemaBuilder SetVendorId(string vendorId)
        {
            _vendorId = vendorId;
            return this;
        }

        private AccessLevel _readAccess;
        private AccessLevel _writeAccess;
        private string _vendorId;

        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => AddSimpleField(fieldName, typeof(IDictionary<,>).MakeGenericType(keyType, valueType));

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            _fields.Add(fieldName);
            return new FieldBuilder(fieldName);
        }

        /// <summary>
        /// Registers the schema; building one identical to a registered schema gives the registered one.
        /// </summary>
        public Schema Finish()
        {
            Schema registered = Schema.Lookup(_guid);
            if (registered == null) return new Schema(_guid, _name, _fields)
            {
                Documentation = _documentation, ApplicationGUID = _applicationGuid, VendorId = _vendorId, ReadAccessLevel = _readAccess, WriteAccessLevel = _writeAccess
            };
            if (registered.SchemaName != _name || !registered.FieldNames.SetEquals(_fields))
                throw new InvalidOperationException("A different schema with the same GUID is already registered.");
            return registered;
        }

        private string _documentation;
        private Guid _applicationGuid;

        public SchemaBuilder SetDocumentation(string documentation)
        {
            _documentation = documentation;
            return this;
        }

        public SchemaBuilder SetApplicationGUID(Guid applicationGUID)
        {
            _applicationGuid = applicationGUID;
            return this;
        }
    }
}
