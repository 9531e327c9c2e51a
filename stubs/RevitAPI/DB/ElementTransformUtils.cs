// Stand-in for the Revit API (Autodesk.Revit.DB.ElementTransformUtils): copies elements into a document, or view-owned elements
// into another view (an open transaction of the destination is needed).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options) =>
            elementsToCopy.Select(id => sourceDocument.GetElement(id).CopyTo(destinationDocument, ElementId.InvalidElementId).Id).ToList();

        public static ICollection<ElementId> CopyElements(View sourceView, ICollection<ElementId> elementsToCopy, View destinationView, Transform additionalTransform, CopyPasteOptions options) =>
            elementsToCopy.Select(id => sourceView.Document.GetElement(id).CopyTo(destinationView.Document, destinationView.Id).Id).ToList();
    }
}
