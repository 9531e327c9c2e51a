// Stand-in for the Revit API (Autodesk.Revit.UI.ExternalCommandData): what the host hands a running command.
namespace Autodesk.Revit.UI
{
    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }
}
