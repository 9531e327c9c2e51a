// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage.FieldBuilder): sets up a field of a schema being built.
namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class FieldBuilder
    {
        internal FieldBuilder(string fieldName) { FieldName = fieldName; }

        internal string FieldName { get; }

        internal string Documentation { get; private set; }

        internal ForgeTypeId Spec { get; private set; }

        public FieldBuilder SetDocumentation(string documentation)
        {
            Documentation = documentation;
            return this;
        }

        public FieldBuilder SetSpec(ForgeTypeId specTypeId)
        {
            Spec = specTypeId;
            return this;
        }
    }
}
