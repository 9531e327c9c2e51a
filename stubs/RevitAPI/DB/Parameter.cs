// Stand-in for the Revit API (Autodesk.Revit.DB.Parameter): a parameter value, doubles kept in internal units (feet).
using System.Globalization;
using System.Threading;

namespace Autodesk.Revit.DB
{
    public class Parameter
    {
        private static long _lastId;
        private readonly ForgeTypeId _unitTypeId;
        private double _double;
        private string _string;

        public Parameter(string name, StorageType storageType, ForgeTypeId unitTypeId = null)
            : this(new ElementId(Interlocked.Increment(ref _lastId)), name, storageType, unitTypeId) { }

        public Parameter(BuiltInParameter builtInParameter, string name, StorageType storageType, ForgeTypeId unitTypeId = null)
            : this(new ElementId(builtInParameter), name, storageType, unitTypeId) { }

        private Parameter(ElementId id, string name, StorageType storageType, ForgeTypeId unitTypeId)
        {
            Id = id;
            Definition = new Definition(name);
            StorageType = storageType;
            _unitTypeId = unitTypeId;
        }

        public ElementId Id { get; }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        public ForgeTypeId GetUnitTypeId() => _unitTypeId;

        public double AsDouble() => _double;

        public string AsString() => _string;

        public string AsValueString()
        {
            if (StorageType != StorageType.Double) return _string;
            double value = _unitTypeId == null ? _double : UnitUtils.ConvertFromInternalUnits(_double, _unitTypeId);
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        public bool Set(double value)
        {
            _double = value;
            return StorageType == StorageType.Double;
        }

        public bool Set(string value)
        {
            _string = value;
            return StorageType == StorageType.String;
        }

        private int _int;

        /// <summary>
        /// A parameter of a bound (shared or project) definition.
        /// </summary>
        internal Parameter(Definition definition, StorageType storageType)
        {
            Id = new ElementId(Interlocked.Increment(ref _lastId));
            Definition = definition;
            StorageType = storageType;
        }

        public bool IsReadOnly { get; set; }

        public int AsInteger() => _int;

        public bool Set(int value)
        {
            _int = value;
            return StorageType == StorageType.Integer;
        }

        internal Parameter Copy() => (Parameter)MemberwiseClone();
    }
}
