// Stand-in for the Revit API (Autodesk.Revit.DB.TextElement): a text in a view (a note, or a label of a family).
namespace Autodesk.Revit.DB
{
    public class TextElement : Element
    {
        public TextElement(Document document) : base(document) { }

        public string Text { get; set; } = string.Empty;

        /// <summary>The text's type.</summary>
        public ElementType Symbol => Document.GetElement(GetTypeId()) as ElementType;
    }
}
