using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using JALVORO.PL.Models;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.PL.Models;
using TCADCATCOM.Utils;

namespace JALVORO.DL
{
    public interface IDataProvider
    {
        AppSettingsM AppSettingsRead();

        UnitsRvtCatalogM LoadUnitsRvtCatalog(string fileFullPass);

        void LoadAllCatalogs(string libFullPath);

        List<CatalogInfoM> GetCatalogInfoColl();

        CatalogM GetCatalogMById(string catalogId);

        void CalculateRvtTypeItem(IList<SelectedTreeViewItemM> childs, string decCatUID, long rvtObjId, string catId);

        void CalculateRvtInstanceItem(long _rvtObjId, IList<CatalogIdM> _catalogIds, string _decCatUID);

        void OnShowSelectedOnRevit(List<long> elementIds);

        void OnShowSelectectedTypeOnRevit(List<long> elementIds);

        void OnShowRvtItemsByCatId(string catElmntId);

        ObservableCollection<ParameterM> GetPossibleParams(string rvtInstElmntUId, string rvtTypeElmntUId, UnitsCatalogM _unitsCatalog, bool onlyPossibles = false);

        List<object> GetAllRvtSelectedElmnts();

        void GetActiveRvtDocSelection(string itemId, RvtCmdType rvtCmdType);

        CatalogElement GetCatalogElement(RvtCmdType rvtCmdType, Element element, string itemId);

        ObservableCollection<ParameterM> GetDictinctValueInCatalogElements(Element element, Document document, UnitsCatalogM unitsCatalog, bool onlyPossibles = false);

        void AddValueInCatalogElement(RvtCmdType rvtCmdType, CatalogElement catalogElement, Element element);

        void UpdateRvtElmntColl(RvtCmdType rvtCmdType, CatalogElement catElmnt, string rvtElmntInstId);

        void GetRvtSelectedItemsProps();

        void OnShowRevitItemsWithData();

        void OnShowRevitItemsWithoutData();

        void ExportRvtMap();

        void ImportRvtMap();

        void RemoveAllRvtMapSettings();

        void CatConvertFromXlsxToJson(bool isNewCatalog = false);

        bool UpdataCatalogByWeb();

        bool DeleteCatalog(string catUID);

        bool AppSettingsWrite(AppSettingsM model);

        void UpdateCatalogInfo(string name, string description, string version);

        void UpdateCatalogUnitDefinitions(CatalogInfoM catalogInfoM);

        List<object> Calculte(string calculate_type);

        bool ExportCalculateItemToExcel(string fileFullPath, ObservableCollection<CalculateItemM> calculateItemMs, string calctTime, string progectName);

        ObservableCollection<SelectedCatalogItemM> GetCatElmsFromSelectedRvtObject();
    }
}
