// Stand-in for the Revit API (Autodesk.Revit.DB.ElementType): the type of elements, named with its family.
namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }

        public string FamilyName { get; set; } = string.Empty;
    }
}
