// Stand-in for the Revit API (Autodesk.Revit.DB.Transform): a transform of copied elements; the stand-in copies without moving.
namespace Autodesk.Revit.DB
{
    public class Transform
    {
        private Transform() { }

        public static Transform Identity { get; } = new Transform();
    }
}
