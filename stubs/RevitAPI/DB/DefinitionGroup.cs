// Stand-in for the Revit API (Autodesk.Revit.DB.DefinitionGroup): a named group of parameter definitions in a shared parameter file.
namespace Autodesk.Revit.DB
{
    public class DefinitionGroup
    {
        internal DefinitionGroup(string name, DefinitionFile file)
        {
            Name = name;
            Definitions = new Definitions(this, file);
        }

        public string Name { get; }

        public Definitions Definitions { get; }
    }
}
