// Stand-in for the Revit API (Autodesk.Revit.DB.BindingMap): a document's parameter bindings; binding a definition gives the
// elements (or element types) of the bound categories its parameter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class BindingMap
    {
        private readonly Document _document;
        private readonly List<KeyValuePair<Definition, Binding>> _map = new List<KeyValuePair<Definition, Binding>>();

        internal BindingMap(Document document) { _document = document; }

        public int Size => _map.Count;

        public bool Contains(Definition key) => _map.Any(p => p.Key == key);

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(_map.ToList());

        public bool Insert(Definition key, Binding item)
        {
            if (Contains(key)) return false;
            Bind(key, item);
            _map.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }

        public bool ReInsert(Definition key, Binding item)
        {
            Bind(key, item);
            _map.RemoveAll(p => p.Key == key);
            _map.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }

        private void Bind(Definition key, Binding item)
        {
            if (!_document.IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            var binding = (ElementBinding)item;
            ForgeTypeId spec = key.GetDataType();
            StorageType storage = spec == SpecTypeId.String.Text || spec == SpecTypeId.String.Url || spec == SpecTypeId.String.MultilineText ? StorageType.String
                : spec == SpecTypeId.Int.Integer || spec == SpecTypeId.Boolean.YesNo ? StorageType.Integer
                : spec == SpecTypeId.Reference.Material || spec == SpecTypeId.Reference.Image ? StorageType.ElementId : StorageType.Double;
            foreach (Element e in _document.Elements.Where(e => e.Category != null && binding.Categories.Contains(e.Category) && (e is ElementType) == (item is TypeBinding)).ToList())
            {
                if (e.LookupParameter(key.Name) == null) e.Parameters.Insert(new Parameter(key, storage));
            }
        }
    }
}
