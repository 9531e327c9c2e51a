// Stand-in for the Revit API (Autodesk.Revit.DB.TextNoteType): a type of text notes, named.
namespace Autodesk.Revit.DB
{
    public class TextNoteType : ElementType
    {
        public TextNoteType(Document document) : base(document) { }
    }
}
