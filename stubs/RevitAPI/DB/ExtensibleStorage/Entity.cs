// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage.Entity): the field values of one schema on one element.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Entity() { }

        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        internal IReadOnlyDictionary<string, object> Values => _values;

        public T Get<T>(string fieldName)
        {
            CheckField(fieldName);
            return _values.TryGetValue(fieldName, out object value) ? (T)value : default(T);
        }

        public void Set<T>(string fieldName, T value)
        {
            CheckField(fieldName);
            _values[fieldName] = value;
        }

        private void CheckField(string fieldName)
        {
            if (Schema == null || !Schema.FieldNames.Contains(fieldName))
                throw new ArgumentException("No such field in the schema: " + fieldName);
        }
    }
}
