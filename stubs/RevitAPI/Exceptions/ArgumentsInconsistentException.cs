// Stand-in for the Revit API (Autodesk.Revit.Exceptions.ArgumentsInconsistentException): arguments that contradict each other or Revit's tolerances.
namespace Autodesk.Revit.Exceptions
{
    public class ArgumentsInconsistentException : System.ApplicationException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
}
