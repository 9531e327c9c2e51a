// Stand-in for the Revit API (Autodesk.Revit.DB.CopyPasteOptions): options of copying elements between documents.
namespace Autodesk.Revit.DB
{
    public class CopyPasteOptions
    {
    }
}
