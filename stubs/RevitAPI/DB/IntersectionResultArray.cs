// Stand-in for the Revit API (Autodesk.Revit.DB.IntersectionResultArray): the points where two curves meet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class IntersectionResultArray : IEnumerable
    {
        private readonly List<IntersectionResult> _results;

        internal IntersectionResultArray(List<IntersectionResult> results)
        {
            _results = results;
        }

        public IEnumerator GetEnumerator() => _results.GetEnumerator();
    }
}
