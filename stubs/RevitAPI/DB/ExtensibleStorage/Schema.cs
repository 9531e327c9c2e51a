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

        public static Schema Lookup(Guid guid)
        {
            lock (_registered) return _registered.TryGetValue(guid, out Schema schema) ? schema : null;
        }
    }
}
