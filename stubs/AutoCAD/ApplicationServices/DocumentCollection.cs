// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.ApplicationServices.DocumentCollection): the open drawings; one is open.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; } = new Document();
    }
}
