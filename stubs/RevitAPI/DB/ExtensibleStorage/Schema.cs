// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage.Schema): a registered layout of fields for data kept on elements.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> _registered = new Dictionary<Guid, Schema>();

        internal Schema(Guid guid, string schemaName, IEnumerable<string> fieldNames)
        {
            GUID = guid;
            SchemaName = schemaName;
            FieldNames = new HashSet<string>(fieldNames);
            lock (_registered) _registered[guid] = this;
        }

        public Guid GUID { get; }

        public string SchemaName { get; }

        internal HashSet<string> FieldNames { get; }

        public string Documentation { get; internal set; }

        public string VendorId { get; internal set; }

        public AccessLevel ReadAccessLevel { get; internal set; }

        public AccessLevel WriteAccessLevel { get; internal set; }

        public Guid ApplicationGUID { get; internal set; }

        public Field GetField(string fieldName) => FieldNames.Contains(fieldName) ? new Field(this, fieldName) : null;

        public static IList<Schema> ListSchemas()
        {
            lock (_registered) return new List<Schema>(_registered.Values);
        }

        public static Schema Lookup(Guid guid)
        {
            lock (_registered) return _registered.TryGetValue(guid, out Schema schema) ? schema : null;
        }
    }
}
