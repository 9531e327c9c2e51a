// Stand-in for the Revit API (Autodesk.Revit.DB.LabelUtils): user-visible labels; the stand-in's label is the name in the id.
namespace Autodesk.Revit.DB
{
    public static class LabelUtils
    {
        public static string GetLabelForBuiltInParameter(ForgeTypeId parameterTypeId)
        {
            const string prefix = "autodesk.revit.parameter:";
            string id = parameterTypeId?.TypeId ?? string.Empty;
            if (!id.StartsWith(prefix)) throw new Exceptions.ArgumentException("The given id is not a built-in parameter: " + id);
            return id.Substring(prefix.Length).Split('-')[0];
        }
    }
}
