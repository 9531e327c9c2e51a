// Stand-in for the Revit API (Autodesk.Revit.DB.Element): an element of a document, with its category, type, parameters and extensible storage.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        private ElementId _typeId = ElementId.InvalidElementId;
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();

        public Element(Document document)
        {
            Document = document;
            document.Add(this);
        }

        public Document Document { get; }

        public ElementId Id { get; internal set; }

        public string UniqueId { get; internal set; }

        public virtual string Name { get; set; } = string.Empty;

        public Category Category { get; set; }

        public ParameterSet Parameters { get; } = new ParameterSet();

        public BoundingBoxXYZ BoundingBox { get; set; }

        public ElementId GetTypeId() => _typeId;

        public ElementId ChangeTypeId(ElementId typeId)
        {
            _typeId = typeId;
            return typeId;
        }

        public bool CanHaveTypeAssigned() => !(this is ElementType);

        public Parameter LookupParameter(string name) => Parameters.Cast<Parameter>().FirstOrDefault(p => p.Definition.Name == name);

        public bool IsHidden(View view) => view != null && view.HiddenElementIds.Contains(Id);

        public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;

        internal IEnumerable<Entity> Entities => _entities.Values;

        public Entity GetEntity(Schema schema) => _entities.TryGetValue(schema.GUID, out Entity entity) ? entity : new Entity();

        public void SetEntity(Entity entity)
        {
            if (!Document.IsModifiable)
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            _entities[entity.Schema.GUID] = entity;
        }
    }
}
