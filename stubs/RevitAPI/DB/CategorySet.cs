// Stand-in for the Revit API (Autodesk.Revit.DB.CategorySet): the categories selected when a command's availability is asked.
namespace Autodesk.Revit.DB
{
    public class CategorySet
    {
    }
}
