// Stand-in for the Revit API (Autodesk.Revit.DB.ElementClassFilter): passes elements of the given class.
using System;

namespace Autodesk.Revit.DB
{
    public class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;

        public ElementClassFilter(Type type) { _type = type; }

        public override bool PassesFilter(Element element) => _type.IsInstanceOfType(element);
    }
}
