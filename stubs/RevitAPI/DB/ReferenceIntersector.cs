// Stand-in for the Revit API (Autodesk.Revit.DB.ReferenceIntersector): casts a ray against the bounding boxes of the filtered elements of a 3D view.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ReferenceIntersector
    {
        private readonly ElementFilter _filter;
        private readonly View3D _view;

        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view3d)
        {
            _filter = filter;
            _view = view3d;
        }

        public bool FindReferencesInRevitLinks { get; set; }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction)
        {
            ReferenceWithContext nearest = null;
            foreach (Element e in new FilteredElementCollector(_view.Document, _view.Id).WherePasses(_filter))
            {
                BoundingBoxXYZ box = e.get_BoundingBox(_view);
                if (box == null) continue;
                double? t = Hit(origin, direction.Normalize(), box);
                if (t.HasValue && (nearest == null || t.Value < nearest.Proximity))
                    nearest = new ReferenceWithContext(new Reference(e), t.Value);
            }
            return nearest;
        }

        private static double? Hit(XYZ o, XYZ d, BoundingBoxXYZ box)
        {
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            double[] os = { o.X, o.Y, o.Z }, ds = { d.X, d.Y, d.Z };
            double[] mins = { box.Min.X, box.Min.Y, box.Min.Z }, maxs = { box.Max.X, box.Max.Y, box.Max.Z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-12)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return null;
                    continue;
                }
                double t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return null;
            return near >= 0 ? near : 0;
        }
    }
}
