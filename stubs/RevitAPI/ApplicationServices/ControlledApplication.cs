// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices.ControlledApplication): the host application seen at start-up.
namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        public LanguageType Language { get; set; } = LanguageType.English_USA;
    }
}
