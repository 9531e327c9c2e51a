// Stand-in for the Revit API (Autodesk.Revit.DB.ParameterSet): the parameters of an element.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> _items = new List<Parameter>();

        public int Size => _items.Count;

        public bool Insert(Parameter item)
        {
            if (_items.Contains(item)) return false;
            _items.Add(item);
            return true;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
