// Stand-in for the Revit API (Autodesk.Revit.DB.InstanceBinding): the parameter goes on each element of the categories.
namespace Autodesk.Revit.DB
{
    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }
}
