// Stand-in for the Revit API (Autodesk.Revit.DB.TextNoteOptions): the type and rotation of a text note to create.
namespace Autodesk.Revit.DB
{
    public class TextNoteOptions
    {
        public ElementId TypeId { get; set; }

        public double Rotation { get; set; }
    }
}
