// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices.ResultBuffer): the argument list of a LISP call.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ResultBuffer
    {
        private readonly TypedValue[] values;

        public ResultBuffer(params TypedValue[] values) { this.values = (TypedValue[])values.Clone(); }

        public TypedValue[] AsArray() { return (TypedValue[])values.Clone(); }
    }
}
