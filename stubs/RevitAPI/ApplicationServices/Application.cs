// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices.Application): the host's database side, opening models
// from the stand-in's model files (DB/ModelFile.cs).
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Document OpenDocumentFile(string fileName) => ModelFile.Read(fileName);

        public Creation.Application Create { get; } = new Creation.Application();

        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>
        /// The shared parameter file named by SharedParametersFilename; null when none is set or it doesn't exist.
        /// </summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : new DefinitionFile(SharedParametersFilename);
    }
}
