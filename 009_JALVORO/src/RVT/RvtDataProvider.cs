using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALVORO.SL;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.Utils;

namespace JALVORO.RVT
{
    /// <summary>
    /// The panel's access to the Revit session: it reads the model directly and hands changes to the
    /// request handler, which Revit runs through the external event.
    /// </summary>
    public class RvtDataProvider
    {
        private readonly ExternalEvent _exEvent;
        private readonly RvtRequestHandler _handler;

        public RvtDataProvider(ExternalEvent exEvent, RvtRequestHandler handler)
        {
            _exEvent = exEvent;
            _handler = handler;
        }

        public UIApplication RvtUIApp { get; set; }

        private UIDocument UiDoc => RvtUIApp.ActiveUIDocument;

        /// <summary>
        /// The model elements of an RvtFilterType: Elements, except for selectionall, whose items carry
        /// the selected Element and its Document.
        /// </summary>
        public List<object> GetRvtElements(string filter, string catalogUid)
        {
            UIDocument uiDoc = UiDoc;
            switch ((RvtFilterType)Enum.Parse(typeof(RvtFilterType), filter))
            {
                case RvtFilterType.selection:
                    return uiDoc.GetActiveRvtDocSelection().Cast<object>().ToList();
                case RvtFilterType.selectionall:
                    return uiDoc.Selection.GetElementIds().Select(id => uiDoc.Document.GetElement(id)).Where(e => e != null).Select(e =>
                    {
                        dynamic item = new ExpandoObject();
                        item.Element = e;
                        item.Document = uiDoc.Document;
                        return (object)item;
                    }).ToList();
                case RvtFilterType.projectall:
                    return uiDoc.GetAllProjElementsWithTypes().Cast<object>().ToList();
                case RvtFilterType.withcat:
                    return uiDoc.FilterElementsWithData(uiDoc.GetAllProjElementsWithTypes(), catalogUid).Cast<object>().ToList();
                default:
                    return uiDoc.FilterElementsWithoutData(uiDoc.GetAllProjElementsWithTypes(), catalogUid).Cast<object>().ToList();
            }
        }

        public void ExportProjElements(object rvtUiDoc, string catalogUid) => Request(RvtRequestActionId.ExportProjElements, catalogUid);

        public void ExportSelectedElements(object rvtUiDoc) => Request(RvtRequestActionId.ExportSelectedElements);

        /// <summary>
        /// Links the selected elements to the catalog element.
        /// </summary>
        public void UpdateCatalogData(string catalogUid, string itemId, RvtCmdType rvtCmdType) =>
            UpdateCatalogDataById(catalogUid, itemId, UiDoc.Selection.GetElementIds().Select(id => id.Value).ToList(), rvtCmdType);

        public void UpdateCatalogDataById(string catalogUid, string itemId, List<long> elementIds, RvtCmdType rvtCmdType) =>
            Request(RvtRequestActionId.UpdateCatalogDataById, catalogUid, itemId, elementIds, rvtCmdType);

        public void GetRvtSelectedItemsProps(string catalogUid, List<object> elements) =>
            Request(RvtRequestActionId.GetRvtSelectedItemsProps, catalogUid, elements);

        public void ShowSelectedElmnts(List<long> elementIds, RvtCmdType rvtCmdType, string catalogUid) =>
            UiDoc.ShowSelectedElmnts(elementIds, rvtCmdType, catalogUid);

        public void UnlinkCatData(long rvtObjId, string catElmntId, string catalogUid) =>
            Request(RvtRequestActionId.UnlinkCatData, rvtObjId, catElmntId, catalogUid);

        public MappingRules GetRvtMaping(List<object> elements, string catalogUid) =>
            HostApp.IHstApp.GetService<ICatalogCalculationSrv>().FillMappingRules(UiDoc, elements.Cast<Element>().ToList(), catalogUid);

        public void RemoveAllRvtMapSettings(List<Element> elements, string catalogUid) =>
            Request(RvtRequestActionId.RemoveCatData, elements, catalogUid);

        public void ImportCatData(MappingRules mappingRules, List<object> elements, string catalogUid) =>
            Request(RvtRequestActionId.ImportCatData, mappingRules, elements, catalogUid);

        public void UpdateCatData(RvtCmdType rvtCmdType, CatalogElement catalogElement, string rvtElmntInstId, string catalogUid) =>
            Request(RvtRequestActionId.UpdateRvtMapDataStore, rvtCmdType, catalogElement, rvtElmntInstId, catalogUid);

        public bool IsRvtElmntContainJoin(string rvtElmntInstId)
        {
            Document doc = UiDoc.Document;
            return JoinGeometryUtils.GetJoinedElements(doc, doc.GetElement(rvtElmntInstId)).Count > 0;
        }

        public void TestHostApp() => Request(RvtRequestActionId.TestCmd);

        /// <summary>
        /// Clicks the middle of the active view's window, which gives the view the focus.
        /// </summary>
        public void MoveMouseToActiveViewAndLeftClick()
        {
            UIView view = UiDoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == UiDoc.ActiveView.Id);
            if (view == null) return;
            Rectangle rect = view.GetWindowRectangle();
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
            mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
        }

        private const uint MOUSEEVENTF_LEFTDOWN = 0x02;
        private const uint MOUSEEVENTF_LEFTUP = 0x04;

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

        private void Request(RvtRequestActionId id, params object[] args)
        {
            _handler.ActiveDataObjectArgs = args.ToList();
            _handler.Request.Make(id);
            _exEvent.Raise();
        }
    }
}
