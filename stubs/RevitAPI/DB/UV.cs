// Stand-in for the Revit API (Autodesk.Revit.DB.UV): a point in two coordinates of a plane (a plan position, in feet).
namespace Autodesk.Revit.DB
{
    public class UV
    {
        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }

        public double V { get; }
    }
}
