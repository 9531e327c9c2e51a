// Stand-in for the Revit API (Autodesk.Revit.DB.LabelUtils): user-visible labels; the stand-in's label is the name in the id.
namespace Autodesk.Revit.DB
{
    public static class LabelUtils
    {
        public static string GetLabelForUnit(ForgeTypeId unitTypeId)
        {
            const string prefix = "autodesk.unit.unit:";
            string id = unitTypeId?.TypeId ?? string.Empty;
            if (!id.StartsWith(prefix)) throw new Exceptions.ArgumentException("The given id is not a unit: " + id);
            return id.Substring(prefix.Length).Split('-')[0];
        }
    }
}
