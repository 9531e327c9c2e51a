// Stand-in for the Revit API (Autodesk.Revit.UI.PushButton): a ribbon button that runs a command class.
namespace Autodesk.Revit.UI
{
    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data.Name)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; }

        public string ClassName { get; }

        public string AvailabilityClassName { get; set; }
    }
}
