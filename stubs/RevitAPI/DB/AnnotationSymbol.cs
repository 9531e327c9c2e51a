// Stand-in for the Revit API (Autodesk.Revit.DB.AnnotationSymbol): an instance of an annotation (generic annotation, label) family.
namespace Autodesk.Revit.DB
{
    public class AnnotationSymbol : FamilyInstance
    {
        public AnnotationSymbol(Document document) : base(document) { }
    }
}
