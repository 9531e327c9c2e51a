// Stand-in for the Revit API (Autodesk.Revit.DB.CategoryType): the kind of a category.
namespace Autodesk.Revit.DB
{
    public enum CategoryType
    {
        Invalid,
        Model,
        Annotation,
        Internal,
        AnalyticalModel
    }
}
