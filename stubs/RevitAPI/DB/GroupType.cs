// Stand-in for the Revit API (Autodesk.Revit.DB.GroupType): the type of groups, whose name the groups bear.
namespace Autodesk.Revit.DB
{
    public class GroupType : ElementType
    {
        public GroupType(Document document) : base(document) { }
    }
}
