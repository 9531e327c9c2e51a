// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices.Application): the host's database side, opening models
// from the stand-in's model files (DB/ModelFile.cs).
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Document OpenDocumentFile(string fileName) => ModelFile.Read(fileName);
    }
}
