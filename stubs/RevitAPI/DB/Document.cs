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

        private Units _units = new Units();

        public Units GetUnits() => _units;

        private BindingMap _parameterBindings;
        private ProjectInfo _projectInformation;

        public Creation.Document Create => new Creation.Document(this);

        public BindingMap ParameterBindings => _parameterBindings ??= new BindingMap(this);

        public ProjectInfo ProjectInformation => _projectInformation ??= _elements.OfType<ProjectInfo>().FirstOrDefault() ?? new ProjectInfo(this);

        /// <summary>
        /// Deletes the element with what depends on it: a family's types and their instances, a view's own elements.
        /// </summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            if (!IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            Element element = GetElement(elementId);
            List<Element> deleted = _elements.Where(e => e == element || e.OwnerViewId == elementId || (e as FamilySymbol)?.Family == element
                || (element as Group)?.MemberIds.Contains(e.Id) == true
                || ((e as FamilyInstance)?.Symbol is FamilySymbol s && (s == element || s.Family == element))).ToList();
            _elements.RemoveAll(deleted.Contains);
            return deleted.Select(e => e.Id).ToList();
        }

        public bool Close() => true;

        public bool Close(bool saveModified) => true;

        /// <summary>
        /// Loads the family file (a model file of the stand-in) as a family named after the file, its element types
        /// becoming the family's types; a family already loaded is overwritten when the options allow it.
        /// </summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            if (!IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            Document source = new ApplicationServices.Application().OpenDocumentFile(filename);
            string name = System.IO.Path.GetFileNameWithoutExtension(filename);
            Family found = _elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            family = found;
            if (found != null && !familyLoadOptions.OnFamilyFound(_elements.OfType<FamilyInstance>().Any(i => i.Symbol?.Family == found), out bool _))
                return false;
            Family loaded = found ?? new Family(this) { Name = name };
            foreach (ElementType type in source.Elements.OfType<ElementType>().Where(t => !_elements.OfType<FamilySymbol>().Any(s => s.Family == loaded && s.Name == t.Name)))
                new FamilySymbol(this) { Name = type.Name, Family = loaded, Category = type.Category };
            family = loaded;
            return true;
        }

        /// <summary>
        /// Values that depend on others are worked out when read in the stand-in: nothing is left to regenerate.
        /// </summary>
        public void Regenerate() { }

        /// <summary>The document's default type of the group: its first text note type.</summary>
        public ElementId GetDefaultElementTypeId(ElementTypeGroup defaultTypeId) =>
            _elements.OfType<TextNoteType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;

        /// <summary>A family's document (a family file), as opposed to a project.</summary>
        public bool IsFamilyDocument { get; set; }

        private FamilyManager _familyManager;

        /// <summary>The family parameters of a family document; null for a project.</summary>
        public FamilyManager FamilyManager => IsFamilyDocument ? _familyManager ??= new FamilyManager(this) : null;

        internal void Add(Element element)
        {
            element.Id = new ElementId(++_lastId);
            element.UniqueId = Guid.NewGuid().ToString() + "-" + element.Id.Value.ToString("x8");
            _elements.Add(element);
        }
    }
}
