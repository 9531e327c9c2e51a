// Stand-in for the Revit API (Autodesk.Revit.DB.ForgeTypeId): the identifier of a unit, spec or symbol.
namespace Autodesk.Revit.DB
{
    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }

        public string TypeId { get; }

        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;

        public override int GetHashCode() => TypeId?.GetHashCode() ?? 0;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }
}
