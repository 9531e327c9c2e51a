// Stand-in for the Revit API (Autodesk.Revit.DB.ElementTypeGroup): the groups of types a document has a default of.
namespace Autodesk.Revit.DB
{
    public enum ElementTypeGroup
    {
        TextNoteType
    }
}
