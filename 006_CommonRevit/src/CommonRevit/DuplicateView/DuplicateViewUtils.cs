using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace CommonRevit.DuplicateView;

/// <summary>
/// Copies views of a prototype document into a project, each in one transaction of the project.
/// </summary>
public static class DuplicateViewUtils
{
    /// <summary>
    /// Copies the schedules (their definitions) into toDocument.
    /// </summary>
    public static void DuplicateSchedules(Document fromDocument, IEnumerable<ViewSchedule> views, Document toDocument)
    {
        List<ElementId> ids = views.Select(v => v.Id).ToList();
        if (ids.Count == 0)
            return;
        using (Transaction t = new Transaction(toDocument, "Duplicate schedules"))
        {
            t.Start();
            ElementTransformUtils.CopyElements(fromDocument, ids, toDocument, Transform.Identity, new CopyPasteOptions());
            t.Commit();
        }
    }

    /// <summary>
    /// Copies each drafting view, then the detail elements it owns into the copy.
    /// </summary>
    public static void DuplicateDraftingViews(Document fromDocument, List<ViewDrafting> views, Document toDocument)
    {
        if (views.Count == 0)
            return;
        using (Transaction t = new Transaction(toDocument, "Duplicate drafting views"))
        {
            t.Start();
            foreach (ViewDrafting view in views)
            {
                ElementId copyId = ElementTransformUtils.CopyElements(fromDocument, new List<ElementId> { view.Id }, toDocument, Transform.Identity, new CopyPasteOptions()).First();
                List<ElementId> detailIds = new FilteredElementCollector(fromDocument, view.Id).Where(e => e.OwnerViewId == view.Id).Select(e => e.Id).ToList();
                if (detailIds.Count > 0)
                    ElementTransformUtils.CopyElements(view, detailIds, (View)toDocument.GetElement(copyId), Transform.Identity, new CopyPasteOptions());
            }
            t.Commit();
        }
    }
}
