// Stand-in for the Revit API (Autodesk.Revit.DB.FamilyParameter): a parameter of a family document.
namespace Autodesk.Revit.DB
{
    public class FamilyParameter
    {
        internal FamilyParameter(Definition definition, bool isInstance)
        {
            Definition = definition;
            IsInstance = isInstance;
        }

        public Definition Definition { get; }

        public bool IsInstance { get; }
    }
}
