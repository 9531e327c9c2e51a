using ShareAppData;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using AutoAreaUI.Model;
using AutoAreaUI.View;
using Autodesk.Revit.DB.Architecture;

namespace AutoAreaUI.ViewModel
{
    /// <summary>
    /// The kind of a boundary curve: a line, or an arc whose segment is added to (include) or taken from (not include)
    /// the polygon of its chords.
    /// </summary>
    enum curve_type
    {
        line,
        arc_include,
        arc_not_include
    }

    class WCurve
    {
        internal Curve curve;
        public curve_type curveType;

        public WCurve(Curve crv, curve_type cr_tp)
        {
            curve = crv;
            curveType = cr_tp;
        }

        internal Curve crv
        {
            get => curve;
            set => curve = value;
        }

        internal curve_type cr_tp
        {
            get => curveType;
            set => curveType = value;
        }

        public XYZ GetEndPoint(int num) => get_EndPoint(num);


        /// <summary>
        /// Revit accepts only 0 or 1 here, and curve must be set.
        /// </summary>
        public XYZ get_EndPoint(int num)
        {
            return this.curve.GetEndPoint(num);
        }
    }


}
