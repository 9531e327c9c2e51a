// Stand-in for the Revit API (Autodesk.Revit.DB.TextNote): a text note placed in a view.
using System;

namespace Autodesk.Revit.DB
{
    public class TextNote : TextElement
    {
        public TextNote(Document document) : base(document) { }

        public XYZ Coord { get; set; }

        /// <summary>Radians, counter-clockwise seen from above.</summary>
        public double Rotation { get; set; }

        public TextNoteType TextNoteType
        {
            get => Document.GetElement(GetTypeId()) as TextNoteType;
            set => ChangeTypeId(value.Id);
        }

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
        {
            if (!document.IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            var note = new TextNote(document) { Text = text, Coord = position, Rotation = options.Rotation, OwnerViewId = viewId };
            note.ChangeTypeId(options.TypeId);
            return note;
        }
    }
}
