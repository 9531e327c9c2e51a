// Stand-in for the Revit API (Autodesk.Revit.DB.XYZ): a point or vector in model space, in feet.
namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() { }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);

        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public double GetLength() => System.Math.Sqrt(X * X + Y * Y + Z * Z);

        public XYZ Negate() => new XYZ(-X, -Y, -Z);

        public XYZ Normalize()
        {
            double length = GetLength();
            return new XYZ(X / length, Y / length, Z / length);
        }

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static XYZ operator *(double value, XYZ point) => new XYZ(value * point.X, value * point.Y, value * point.Z);

        public double DistanceTo(XYZ source) => (this - source).GetLength();

        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;

        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
    }
}
