// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices.TypedValue): one value with its type code.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }

        public object Value { get; }
    }
}
