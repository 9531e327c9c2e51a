// Stand-in for the Revit API (Autodesk.Revit.Exceptions.ArgumentNullException): a required argument that is null.
namespace Autodesk.Revit.Exceptions
{
    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string paramName) : base("The input argument \"" + paramName + "\" of function is null.") { }
    }
}
