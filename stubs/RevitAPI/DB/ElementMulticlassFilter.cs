// Stand-in for the Revit API (Autodesk.Revit.DB.ElementMulticlassFilter): passes elements of any of the given classes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementMulticlassFilter : ElementFilter
    {
        private readonly List<Type> _types;

        public ElementMulticlassFilter(IList<Type> typeList) { _types = typeList.ToList(); }

        public override bool PassesFilter(Element element) => _types.Any(t => t.IsInstanceOfType(element));
    }
}
