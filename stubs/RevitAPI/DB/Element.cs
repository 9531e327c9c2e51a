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

        /// <summary>
        /// The view that owns this element (a detail or annotation element), else InvalidElementId.
        /// </summary>
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;

        /// <summary>
        /// Where the element stands (a point for rooms, areas and symbols); null for elements without a place.
        /// </summary>
        public Location Location { get; set; }

        public bool DeleteEntity(Schema schema)
        {
            if (!Document.IsModifiable)
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            return _entities.Remove(schema.GUID);
        }

        /// <summary>
        /// A copy in another (or the same) document, owned by the given view: its kind, public
        /// properties, parameters and stored data.
        /// </summary>
        internal Element CopyTo(Document document, ElementId ownerViewId)
        {
            if (!document.IsModifiable)
                throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            Element copy = (Element)Activator.CreateInstance(GetType(), document);
            foreach (System.Reflection.PropertyInfo p in GetType().GetProperties().Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0))
                p.SetValue(copy, p.GetValue(this));
            copy.OwnerViewId = ownerViewId;
            foreach (Parameter parameter in Parameters)
                copy.Parameters.Insert(parameter.Copy());
            foreach (KeyValuePair<Guid, Entity> entity in _entities)
                copy._entities[entity.Key] = entity.Value.Copy();
            return copy;
        }
    }
}
