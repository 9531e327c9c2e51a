// Stand-in for the Revit API (Autodesk.Revit.DB.TypeBinding): the parameter goes on the element types of the categories.
namespace Autodesk.Revit.DB
{
    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }
}
