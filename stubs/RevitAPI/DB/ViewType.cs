// Stand-in for the Revit API (Autodesk.Revit.DB.ViewType): the kinds of view.
namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined,
        FloorPlan,
        CeilingPlan,
        AreaPlan,
        DraftingView,
        Legend,
        Schedule,
        Section,
        ThreeD,
        DrawingSheet
    }
}
