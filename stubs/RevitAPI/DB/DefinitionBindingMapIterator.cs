// Stand-in for the Revit API (Autodesk.Revit.DB.DefinitionBindingMapIterator): walks a BindingMap.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> _items;
        private int _index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { _items = items; }

        public bool MoveNext() => ++_index < _items.Count;

        public void Reset() => _index = -1;

        public Definition Key => _items[_index].Key;

        public object Current => _items[_index].Value;
    }
}
