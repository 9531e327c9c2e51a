#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using TCADCATCOM.SL;

namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        /// <summary>
        /// بدست آوردن آیدی های کاتالوگ که در صورت تخمین هزینه کاتالوگ ملزومات باید اعلام شوند
        /// </summary>
        public List<string> GetNotDeclaredCatIds(List<dynamic> list)
        {
            List<dynamic> _list = list.ToList();
            List<string> catalog_IDs = new List<string>();
            foreach (var item in _list)
            {
                foreach (var elm in item.TypeCalcElements)
                {
                    // Only linked catalog elements whose mapped value is 0, having no parameter to
                    // be calculated from, are collected. Each ID appears once, in order of first
                    // appearance.
                    if (elm.MapValue == 0 && !catalog_IDs.Contains(elm.ItemCode))
                    {
                        catalog_IDs.Add(elm.ItemCode);
                    }
                }
            }

            return catalog_IDs;
        }

        /// <summary>
        /// بدست آوردن آیدی های انتخاب شده روی نما
        /// </summary>
        public List<string> GetCatElmsFromSelectedRvtObject(List<dynamic> list)
        {
            List<dynamic> _list = list.ToList();
            List<string> catElms = new List<string>();
            foreach (var item in _list)
            {
                foreach (var elm in item.TypeCalcElements)
                {
                    // Every ItemCode is added as is, so duplicates across items are kept.
                    catElms.Add(elm.ItemCode);
                }
            }
            return catElms;
        }

        /// <summary>
        /// بدست آوردن پارامترهای شیء عنصر انتخاب شده
        /// </summary>
        public List<Autodesk.Revit.DB.Parameter> GetPossibleParams(Autodesk.Revit.DB.Document doc, string rvtInstElmntUId, string rvtTypeElmntUId, bool onlyPossibles = false, TCADCATCOM.PL.Models.UnitsCatalogM _unitsCatalog = null)
        {
            List<Autodesk.Revit.DB.Parameter> params_names = new List<Autodesk.Revit.DB.Parameter>();

            try
            {
                Autodesk.Revit.DB.Element instance = doc.GetElement(rvtInstElmntUId);
                Autodesk.Revit.DB.Element type = doc.GetElement(rvtTypeElmntUId);
                // When onlyPossibles is true, _unitsCatalog must be set; otherwise the exception
                // is caught below and an empty list is returned.
                if (onlyPossibles)
                {
                    params_names = TCADCATCOM.Utils.CatalogHelper.GetPossibleParams(_unitsCatalog.Calculation_units.ToList(), type, instance);
                }
                else
                {
                    params_names = TCADCATCOM.Utils.CatalogHelper.GetPossibleParams(type, instance);
                }

            }
            catch (Exception e)
            {
                // Any failure is only logged as a warning, and callers get an empty list rather
                // than an exception.
                HostApp.IHstApp.GetService<ILogSrv>().WRN($"در بازیابی پارامترها از شیء انتخاب شده خطایی ایجاد شد، جزئیات خطا: \r\n{e.Message}");
            }
            return params_names;
        }

        /// <summary>
        /// گرفتن بررسیی وجود یک عنصر از کاتالوگ روی عنصر ریویت
        /// </summary>
        public bool IsRvtElmntContainCatElmnt(Autodesk.Revit.DB.Document doc, TCADCATCOM.Utils.RvtCmdType rvtCmdType, string rvtElmntUId, string catElmntId, string catUid)
        {
            // The scope, field name and vendor select where the catalog links are read from, so
            // they must match the values the links were stored with.
            RVT.RvtExtDataStore rvt_catalog_dataStore = new RVT.RvtExtDataStore(catUid, ScopeName: TCADCATCOM.DL.Models.CommonConstData.Common.RvtElmntDatEntryShemaName, ParamName: TCADCATCOM.DL.Models.CommonConstData.Common.RvtElmntDatSchemaGuidStr, TCADCATCOM.DL.Models.CommonConstData.Common.RvtElmntDatFieldName,
            Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public, Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);

            // SELECT reads the data on the instance itself, while UPDATE reads it from the
            // instance's type element; any other command type returns false.
            if (rvtCmdType == TCADCATCOM.Utils.RvtCmdType.SELECT)
            {
                Autodesk.Revit.DB.Element el = doc.GetElement(rvtElmntUId);
                List<string> catElm = TCADCATCOM.DL.Models.CalcSettings.CatalogElement.GetCatElmntColl(rvt_catalog_dataStore.GetData(doc, el, true)).Select(x => x.CatalogElementId).ToList();

                if (catElm.Contains(catElmntId))
                {
                    return true;
                }
            }
            else if (TCADCATCOM.Utils.RvtCmdType.UPDATE == rvtCmdType)
            {
                Autodesk.Revit.DB.Element el = doc.GetElement(rvtElmntUId);
                Autodesk.Revit.DB.Element type = doc.GetElement(el.GetTypeId());
                List<string> catElm = TCADCATCOM.DL.Models.CalcSettings.CatalogElement.GetCatElmntColl(rvt_catalog_dataStore.GetData(doc, type, true)).Select(x => x.CatalogElementId).ToList();

                if (catElm.Contains(catElmntId))
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// به دست آوردن مقدار پارامتر مجازی
        /// </summary>
        public double ConvertParamValue(string rvt_mapping, Autodesk.Revit.DB.Parameter parameter)
        {
            // The Length mapping converts to the parameter's own unit, e.g. an internal 3.28084
            // feet shown in meters gives 1.0.
            if (rvt_mapping.Equals(TCADCATCOM.Config.CatalogConfig.VirtualRevitMapping.Length, StringComparison.OrdinalIgnoreCase))
            {
                if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
                {
                    return Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(parameter.AsDouble(), parameter.GetUnitTypeId());
                }
                return 0;
            }
            // Other mappings must match a unit type ID, ignoring case; no match gives 0, as does a
            // non-double parameter.
            var forge_type_id = Autodesk.Revit.DB.UnitUtils.GetAllUnits().ToList().Find(f => f.TypeId.Equals(rvt_mapping, StringComparison.OrdinalIgnoreCase));
            if (forge_type_id == null) return 0;

            if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
            {
                return Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(parameter.AsDouble(), forge_type_id);
            }

            return 0;
        }
    }
}

#nullable enable
