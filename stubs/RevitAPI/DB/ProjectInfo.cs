// Stand-in for the Revit API (Autodesk.Revit.DB.ProjectInfo): the project information element, one per document.
namespace Autodesk.Revit.DB
{
    public class ProjectInfo : Element
    {
        public ProjectInfo(Document document) : base(document) { }
    }
}
