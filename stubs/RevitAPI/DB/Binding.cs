// Stand-in for the Revit API (Autodesk.Revit.DB.Binding): how a parameter definition is bound to elements.
namespace Autodesk.Revit.DB
{
    public abstract class Binding
    {
    }
}
