// Stand-in for the Revit API (Autodesk.Revit.DB.ElementId): the id of an element in a document (a 64-bit value, as from Revit 2024).
namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);

        public ElementId(long id) { Value = id; }

        public ElementId(BuiltInParameter parameterId) { Value = (long)parameterId; }

        public ElementId(BuiltInCategory categoryId) { Value = (long)categoryId; }

        public long Value { get; }

        /// <summary>
        /// The id as the 32-bit value of the API before Revit 2024.
        /// </summary>
        public int IntegerValue => (int)Value;

        public override bool Equals(object obj) => obj is ElementId other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString();

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }
}
