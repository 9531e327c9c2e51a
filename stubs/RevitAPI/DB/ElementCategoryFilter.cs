// Stand-in for the Revit API (Autodesk.Revit.DB.ElementCategoryFilter): passes the elements of one category.
namespace Autodesk.Revit.DB
{
    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId _categoryId;

        public ElementCategoryFilter(BuiltInCategory category) { _categoryId = new ElementId(category); }

        public override bool PassesFilter(Element element) => element.Category != null && element.Category.Id == _categoryId;
    }
}
