// Stand-in for the Revit API (Autodesk.Revit.DB.Document): a model holding its elements in memory; changes need an open Transaction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly List<Element> _elements = new List<Element>();
        private long _lastId = 100000;

        internal Dictionary<BuiltInCategory, Category> Categories { get; } = new Dictionary<BuiltInCategory, Category>();

        internal IEnumerable<Element> Elements => _elements;

        public string PathName { get; set; } = string.Empty;

        public View ActiveView { get; set; }

        public bool IsModifiable { get; internal set; }

        /// <summary>
        /// What is selected in the model's window, kept with the model in the stand-in's model file.
        /// </summary>
        internal UI.Selection.Selection Selection { get; } = new UI.Selection.Selection();

        /// <summary>
        /// Writes the model in the stand-in's model file format (ModelFile).
        /// </summary>
        public void SaveAs(string filepath)
        {
            ModelFile.Write(this, filepath);
            PathName = filepath;
        }

        /// <summary>
        /// Gives an element the id and unique id it has in a model file.
        /// </summary>
        internal void Renumber(Element element, long id, string uniqueId)
        {
            element.Id = new ElementId(id);
            element.UniqueId = uniqueId;
            _lastId = Math.Max(_lastId, id);
        }

        public Element GetElement(ElementId id) => id == null ? null : _elements.FirstOrDefault(e => e.Id == id);

        public Element GetElement(string uniqueId) => _elements.FirstOrDefault(e => e.UniqueId == uniqueId);

        public Element GetElement(Reference reference) => GetElement(reference.ElementId);

        internal void Add(Element element)
        {
            element.Id = new ElementId(++_lastId);
            element.UniqueId = Guid.NewGuid().ToString() + "-" + element.Id.Value.ToString("x8");
            _elements.Add(element);
        }
    }
}
