using ShareAppData;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using AutoAreaUI.Model;
using AutoAreaUI.View;
using Autodesk.Revit.DB.Architecture;

namespace AutoAreaUI.ViewModel
{
    class WCurve
    {
        internal Curve curve;
        public curve_type curveType;



        /// <summary>
        /// Revit accepts only 0 or 1 here, and curve must be set.
        /// </summary>
        public XYZ get_EndPoint(int num)
        {
            return this.curve.GetEndPoint(num);
        }
    }


}
