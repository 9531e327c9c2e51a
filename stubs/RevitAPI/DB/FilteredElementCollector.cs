// Stand-in for the Revit API (Autodesk.Revit.DB.FilteredElementCollector): the elements of a document (or of one view), narrowed by filters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, System.IDisposable
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            if (document == null) throw new Exceptions.ArgumentNullException(nameof(document));
            _elements = document.Elements;
        }

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            View view = (View)document.GetElement(viewId);
            _elements = document.Elements.Where(e => !(e is ElementType) && !(e is View) && !e.IsHidden(view)
                && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId));
        }

        /// <summary>
        /// The given elements of the document.
        /// </summary>
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            _elements = document.Elements.Where(e => elementIds.Contains(e.Id));
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            _elements = _elements.Where(e => !(e is ElementType));
            return this;
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _elements = _elements.Where(filter.PassesFilter);
            return this;
        }

        public FilteredElementCollector OfClass(System.Type type)
        {
            _elements = _elements.Where(type.IsInstanceOfType);
            return this;
        }

        public FilteredElementCollector WhereElementIsViewIndependent()
        {
            _elements = _elements.Where(e => e.OwnerViewId == ElementId.InvalidElementId);
            return this;
        }

        public IList<Element> ToElements() => _elements.ToList();

        public void Dispose() { }

        public IEnumerator<Element> GetEnumerator() => _elements.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
