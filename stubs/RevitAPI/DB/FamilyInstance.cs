// Stand-in for the Revit API (Autodesk.Revit.DB.FamilyInstance): an instance of a family type.
namespace Autodesk.Revit.DB
{
    public class FamilyInstance : Element
    {
        public FamilyInstance(Document document) : base(document) { }

        public FamilySymbol Symbol { get; set; }
    }
}
