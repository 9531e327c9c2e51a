// Stand-in for the Revit API (Autodesk.Revit.DB.Definitions): the parameter definitions of a group; creating one writes the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionGroup _group;
        private readonly DefinitionFile _file;
        private readonly List<Definition> _definitions = new List<Definition>();

        internal Definitions(DefinitionGroup group, DefinitionFile file)
        {
            _group = group;
            _file = file;
        }

        public Definition this[string name] => _definitions.FirstOrDefault(d => d.Name == name);

        public int Size => _definitions.Count;

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (string.IsNullOrEmpty(options.Name) || this[options.Name] != null) throw new Exceptions.ArgumentException("The parameter name is empty or already used in the group: " + options.Name);
            var definition = new ExternalDefinition(options.Name, options.GetDataType(), _group, options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, options.Visible, options.Description);
            Add(definition);
            _file.Save();
            return definition;
        }

        internal void Add(Definition definition) => _definitions.Add(definition);

        public IEnumerator<Definition> GetEnumerator() => _definitions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
