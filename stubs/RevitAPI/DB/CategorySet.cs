// Stand-in for the Revit API (Autodesk.Revit.DB.CategorySet): the categories selected when a command's availability is asked.
namespace Autodesk.Revit.DB
{
    public class CategorySet : System.Collections.Generic.IEnumerable<Category>
    {
        private readonly System.Collections.Generic.List<Category> _categories = new System.Collections.Generic.List<Category>();

        public int Size => _categories.Count;

        public bool Contains(Category item) => _categories.Exists(c => c.Id == item.Id);

        public bool Insert(Category item)
        {
            if (Contains(item)) return false;
            _categories.Add(item);
            return true;
        }

        public System.Collections.Generic.IEnumerator<Category> GetEnumerator() => _categories.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
