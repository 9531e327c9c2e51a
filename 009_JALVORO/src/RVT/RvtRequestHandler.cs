using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace JALVORO.RVT
{
    public enum RvtRequestActionId
    {
        None = 0,
        TestCmd,
        Test2Cmd,
        ExportProjElements,
        ExportSelectedElements,
        UpdateRvtMapDataStore,
        UpdateCatalogDataById,
        UnlinkCatData,
        ImportCatData,
        RemoveCatData,
        GetRvtSelectedItemsProps
    }

    /// <summary>
    /// Runs the request made by the panel, with its arguments, when Revit raises the external event.
    /// </summary>
    public class RvtRequestHandler : IExternalEventHandler
    {
        public RvtRequestAction Request { get; } = new RvtRequestAction();

        public List<object> ActiveDataObjectArgs { get; set; } = new List<object>();

        public string GetName() => "JALVORO request";

        public void Execute(UIApplication app)
        {
            RvtReqestCmds cmds = RvtReqestCmds.Instance;
            switch (Request.Take())
            {
                case RvtRequestActionId.TestCmd: cmds.TestCmd(app, this); break;
                case RvtRequestActionId.Test2Cmd: cmds.Test2Cmd(app, this); break;
                case RvtRequestActionId.ExportProjElements: cmds.ExportProjElementsCmd(app, this); break;
                case RvtRequestActionId.ExportSelectedElements: cmds.ExportSelectedElements(app, this); break;
                case RvtRequestActionId.UpdateRvtMapDataStore: cmds.UpdateRvtMapDataStore(app, this); break;
                case RvtRequestActionId.UpdateCatalogDataById: cmds.UpdateCatalogDataById(app, this); break;
                case RvtRequestActionId.UnlinkCatData: cmds.UnlinkCatData(app, this); break;
                case RvtRequestActionId.ImportCatData: cmds.ImportCatData(app, this); break;
                case RvtRequestActionId.RemoveCatData: cmds.RemoveCatData(app, this); break;
                case RvtRequestActionId.GetRvtSelectedItemsProps: cmds.GetRvtSelectedItemsProps(app, this); break;
            }
        }
    }
}
