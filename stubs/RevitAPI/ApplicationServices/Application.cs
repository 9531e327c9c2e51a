// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices.Application): the host's database side: the shared parameter
// file in use, and opening models from the stand-in's model files.
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Creation.Application Create { get; } = new Creation.Application();

        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>
        /// The shared parameter file named by SharedParametersFilename; null when none is set or it doesn't exist.
        /// </summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : new DefinitionFile(SharedParametersFilename);

        public Document OpenDocumentFile(string fileName)
        {
            if (!File.Exists(fileName)) throw new Exceptions.ArgumentException("The file does not exist: " + fileName);
            return new Document { PathName = fileName };
        }
    }
}
