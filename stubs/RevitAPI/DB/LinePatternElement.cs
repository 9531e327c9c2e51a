// Stand-in for the Revit API (Autodesk.Revit.DB.LinePatternElement): a line pattern (dash, dot), named.
namespace Autodesk.Revit.DB
{
    public class LinePatternElement : Element
    {
        public LinePatternElement(Document document) : base(document) { }
    }
}
