// Stand-in for the Revit API (Autodesk.Revit.DB.ElementSet): a set of elements a command may report back.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementSet : IEnumerable
    {
        private readonly List<Element> _items = new List<Element>();

        public int Size => _items.Count;

        public bool Insert(Element element)
        {
            if (_items.Contains(element)) return false;
            _items.Add(element);
            return true;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
