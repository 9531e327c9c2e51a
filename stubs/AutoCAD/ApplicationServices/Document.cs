// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.ApplicationServices.Document): a drawing, with its command line editor.
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public Editor Editor { get; } = new Editor();
    }
}
