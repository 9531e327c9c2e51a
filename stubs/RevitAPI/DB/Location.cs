// Stand-in for the Revit API (Autodesk.Revit.DB.Location): where an element stands; moved and rotated in plan.
namespace Autodesk.Revit.DB
{
    public abstract class Location
    {
        public abstract bool Move(XYZ translation);

        /// <summary>Rotates about the axis (a vertical line), counter-clockwise seen from above for a positive angle (radians).</summary>
        public abstract bool Rotate(Line axis, double angle);
    }
}
