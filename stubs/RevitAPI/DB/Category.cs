// Stand-in for the Revit API (Autodesk.Revit.DB.Category): a built-in category of a document, named after its BuiltInCategory.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Category
    {
        private Category(BuiltInCategory builtInCategory)
        {
            Id = new ElementId(builtInCategory);
            Name = builtInCategory.ToString().Replace("OST_", string.Empty);
            CategoryType = builtInCategory == BuiltInCategory.OST_Views ? CategoryType.Internal : CategoryType.Model;
        }

        public ElementId Id { get; }

        public string Name { get; }

        public CategoryType CategoryType { get; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            if (!document.Categories.TryGetValue(categoryId, out Category category))
            {
                category = new Category(categoryId);
                document.Categories[categoryId] = category;
            }
            return category;
        }
    }
}
