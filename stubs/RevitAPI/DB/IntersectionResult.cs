// Stand-in for the Revit API (Autodesk.Revit.DB.IntersectionResult): a point found on a curve by projection or intersection.
namespace Autodesk.Revit.DB
{
    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double parameter, double distance)
        {
            XYZPoint = point;
            Parameter = parameter;
            Distance = distance;
        }

        public XYZ XYZPoint { get; }

        /// <summary>Raw parameter on the curve: for a line the distance from end point 0, for an arc the angle (radians) from end point 0.</summary>
        public double Parameter { get; }

        /// <summary>Distance from the projected point to the point found.</summary>
        public double Distance { get; }
    }
}
