// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.EditorInput.Editor): the command line; what is written is kept in Messages.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        public List<string> Messages { get; } = new List<string>();

        public void WriteMessage(string message) { Messages.Add(message); }
    }
}
