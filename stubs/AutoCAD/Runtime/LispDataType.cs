// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Runtime.LispDataType): type codes of LISP values; the host passes text.
namespace Autodesk.AutoCAD.Runtime
{
    public enum LispDataType
    {
        Text = 5005
    }
}
