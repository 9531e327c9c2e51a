// Stand-in for the Revit API (Autodesk.Revit.UI.PushButtonData): a button's text, images and the command class it runs.
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Text { get; set; }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public ImageSource LargeImage { get; set; }

        public ImageSource Image { get; set; }
    }
}
