// Stand-in for the Revit API (Autodesk.Revit.DB.JoinGeometryUtils): the geometry joins between elements, kept in memory.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class JoinGeometryUtils
    {
        private static readonly List<Element[]> _joins = new List<Element[]>();

        public static void JoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            _joins.Add(new[] { firstElement, secondElement });
        }

        public static ICollection<ElementId> GetJoinedElements(Document document, Element element)
        {
            return _joins.Where(j => j.Contains(element)).Select(j => j[0] == element ? j[1].Id : j[0].Id).ToList();
        }
    }
}
