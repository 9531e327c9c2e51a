// Stand-in for the Revit API (Autodesk.Revit.UI.ContextualHelpType): the kind of help a ribbon item opens.
namespace Autodesk.Revit.UI
{
    public enum ContextualHelpType
    {
        None,
        Url,
        ChmFile,
        ContextId
    }
}
