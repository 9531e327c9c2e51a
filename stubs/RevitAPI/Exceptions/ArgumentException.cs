// Stand-in for the Revit API (Autodesk.Revit.Exceptions.ArgumentException): an argument the API refuses.
namespace Autodesk.Revit.Exceptions
{
    public class ArgumentException : System.ArgumentException
    {
        public ArgumentException(string message) : base(message) { }
    }
}
