// Stand-in for the Revit API (Autodesk.Revit.DB.Reference): a reference to an element.
namespace Autodesk.Revit.DB
{
    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }

        public ElementId ElementId { get; }
    }
}
