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

        public T Get<T>(Field field) => Get<T>(field?.FieldName);

        /// <summary>
        /// A length, area, ... kept in internal units, given in the unit asked for.
        /// </summary>
        public T Get<T>(Field field, ForgeTypeId unitTypeId) => (T)Scale(Get<T>(field?.FieldName), v => UnitUtils.ConvertFromInternalUnits(v, unitTypeId));

        public void Set<T>(Field field, T value) => Set(field?.FieldName, value);

        public void Set<T>(Field field, T value, ForgeTypeId unitTypeId) => Set(field?.FieldName, (T)Scale(value, v => UnitUtils.ConvertToInternalUnits(v, unitTypeId)));

        private static object Scale(object value, Func<double, double> convert)
        {
            if (value is double d) return convert(d);
            if (value is XYZ p) return new XYZ(convert(p.X), convert(p.Y), convert(p.Z));
            return value;
        }

        internal Entity Copy()
        {
            var copy = new Entity(Schema);
            foreach (KeyValuePair<string, object> value in _values) copy._values[value.Key] = value.Value;
            return copy;
        }

        private void CheckField(string fieldName)
        {
            if (Schema == null || !Schema.FieldNames.Contains(fieldName))
                throw new ArgumentException("No such field in the schema: " + fieldName);
        }
    }
}
