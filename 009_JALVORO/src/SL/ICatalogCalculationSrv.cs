using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALVORO.PL.Models;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.PL.Models;
using TCADCATCOM.Utils;
using Parameter = Autodesk.Revit.DB.Parameter;

namespace JALVORO.SL
{
    public interface ICatalogCalculationSrv
    {
        List<object> FillCalcReport(UIDocument uiDoc, List<Element> elements, string dekelKatUid);

        List<string> GetNotDeclaredCatIds(List<dynamic> list);

        List<object> Result1(List<object> list);

        List<object> CalculateData(List<object> list);

        void CalculateRvtTypeItem(IList<SelectedTreeViewItemM> childs, Document doc, string decCatUID, long rvtObjId, string catId);

        void CalculateRvtInstanceItem(long rvtObjId, IList<CatalogIdM> _catalogIds, Document doc, string decCatUID);

        List<Parameter> GetPossibleParams(Document doc, string rvtInstElmntUId, string rvtTypeElmntUId, bool onlyPossibles = false, UnitsCatalogM _unitsCatalog = null);

        bool IsRvtElmntContainCatElmnt(Document doc, RvtCmdType rvtCmdType, string rvtElmntUId, string catElmntId, string catUid);

        double ConvertParamValue(string rvt_mapping, Parameter parameter);

        CatalogElement GetCatElmntFromRvtElmnt(Document doc, RvtCmdType rvtCmdType, string rvtElmntInstId, string catElmntId, string catalogUid);

        MappingRules FillMappingRules(UIDocument uiDoc, List<Element> elements, string dekelCatUid);
    }

    public interface ICalcMapinRulesSrv
    {
    }
}
