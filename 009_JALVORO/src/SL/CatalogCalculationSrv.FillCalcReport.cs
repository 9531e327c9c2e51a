/*
 * Builds a report of catalog calculations for a list of Revit elements. For each element whose
 * type is an ElementType, one extensible-storage store keyed by dekelKatUid is read twice: once
 * for the element's type and once for the element itself. Each stored catalog entry becomes a
 * dynamic record holding the catalog price, unit, description, room and a computed map value.
 * These records are grouped under one dynamic object per element. Services come from HostApp at
 * call time, and errors are logged rather than thrown, so the caller always gets back whatever was
 * collected.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Dynamic;
using JALVORO.DL;
using JALVORO.PL.Models;
using JALVORO.RVT;
using TCADCATCOM.DL.Models;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.PL.Models;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;
using Mapper = TCADCATCOM.DL.Models.Mapper;

namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        public List<object> FillCalcReport(UIDocument uiDoc, List<Element> elements, string dekelKatUid)
        {
            // Returned in every case: it stays empty if setup fails before the loop, and it holds
            // only the completed elements if some of them fail.
            List<object> ls = new();
            // An exception for one element is logged and that element is left out; the remaining
            // elements are still processed.
            try
            {
                // The services and the store are created once per call and shared by all elements.
                // If any of them fails, the outer catch logs it and the empty list is returned.
                IDataProvider _dataProvider = HostApp.IHstApp.GetService<IDataProvider>();
                ICatalogSrv _catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
                RvtExtDataStore _mainStore = new(dekelKatUid, CommonConstData.Common.RvtElmntDatEntryShemaName, CommonConstData.Common.RvtElmntDatSchemaGuidStr, CommonConstData.Common.RvtElmntDatFieldName, AccessLevel.Public, AccessLevel.Public);
                var doc = uiDoc.Document;
                foreach (var e in elements)
                {
                    try
                    {
                        var typeId = e.GetTypeId();
                        // An element with no type, or whose type is not an ElementType, is skipped
                        // without a log entry.
                        if (doc.GetElement(typeId) is not ElementType type) continue;

                        // The room is looked up once per element and copied into every record of
                        // that element.
                        Room room = CatalogHelper.TryGetRoomByBoundingBox(uiDoc, e);

                        // Type-level and instance-level data come from the same store, so entries
                        // attached to the type and entries attached to the instance each yield
                        // their own records.
                        var typeData = _mainStore.GetData(doc, type, true);
                        var elementData = _mainStore.GetData(doc, e, true);
                        List<CatalogElement> typeElements = CatalogElement.GetCatElmntColl(typeData);
                        List<CatalogElement> elementElements = CatalogElement.GetCatElmntColl(elementData);

                        // ExpandoObject shapes each report row without a declared class, so
                        // consumers read these properties by name. If e.Category is null, the next
                        // line throws and the inner catch drops this element.
                        dynamic mainDoc = new ExpandoObject();
                        mainDoc.Category = e.Category.Name;
                        mainDoc.CatId = e.Category.Id.Value;
                        mainDoc.ElementId = e.Id.Value;
                        var typeDocs = new List<object>();
                        foreach(CatalogElement ce in typeElements)
                        {
                            dynamic doc0 = new ExpandoObject();
                            // The result is dereferenced without a check. If the lookup fails or
                            // the item lacks unit data, the throw discards the whole element, not
                            // only this entry.
                            TreeItemM catalogItem = _catalogSrv.GetCatalogItemById(ce.CatalogUid, ce.CatalogElementId);
                            // The candidate parameters depend on both the instance and type unique
                            // ids and on the catalog item's unit model.
                            var params0 = _dataProvider.GetPossibleParams(e.UniqueId, type.UniqueId, catalogItem.UnitsCatalogM, false);
                            // The stored calculation elements are matched against the available
                            // parameters. CalcValue below reduces the matched set to the single
                            // MapValue.
                            var mappedParams = Mapper.MapToRuleCalcItems(ce.GetCalculationElementColl(), params0, false);

                            if (room is not null)
                            {
                                doc0.RoomName = room.Name;
                                doc0.RoomNumber = room.Number;
                            }
                            else
                            {
                                doc0.RoomName = string.Empty;
                                doc0.RoomNumber = string.Empty;
                            }
                            doc0.Price = catalogItem.Price;
                            doc0.Unit = catalogItem.UnitsCatalogM.UnitValue;
                            doc0.Type = catalogItem.UnitsCatalogM.UnitsRvt.Type;
                            doc0.ItemCode = ce.CatalogElementId;
                            doc0.Category = string.IsNullOrEmpty(catalogItem.ItemCategoryName) ? string.Empty : catalogItem.ItemCategoryName;
                            doc0.Description = catalogItem.Description;
                            doc0.MapVersion = catalogItem.UnitsCatalogM.CalculationUnit.Rvt_mapping_per_version;
                            // Every record gets this fixed label regardless of the catalog item.
                            doc0.MapName = "Default name";
                            doc0.MapValue = RvtMapHelper.CalcValue(mappedParams);
                            typeDocs.Add(doc0);
                        }
                        // Instance-level entries are built the same way and also appended to
                        // typeDocs. TypeCalcElements therefore lists the type entries first and
                        // then the instance entries, with no field telling them apart.
                        foreach (var ce in elementElements)
                        {
                            dynamic doc0 = new ExpandoObject();
                            TreeItemM catalogItem = _catalogSrv.GetCatalogItemById(ce.CatalogUid, ce.CatalogElementId);
                            var params0 = _dataProvider.GetPossibleParams(e.UniqueId, type.UniqueId, catalogItem.UnitsCatalogM, false);
                            var mappedParams = Mapper.MapToRuleCalcItems(ce.GetCalculationElementColl(), params0, false);

                            if (room is not null)
                            {
                                doc0.RoomName = room.Name;
                                doc0.RoomNumber = room.Number;
                            }
                            else
                            {
                                doc0.RoomName = string.Empty;
                                doc0.RoomNumber = string.Empty;
                            }
                            doc0.Price = catalogItem.Price;
                            doc0.Unit = catalogItem.UnitsCatalogM.UnitValue;
                            doc0.Type = catalogItem.UnitsCatalogM.UnitsRvt.Type;
                            doc0.ItemCode = ce.CatalogElementId;
                            doc0.Category = string.IsNullOrEmpty(catalogItem.ItemCategoryName) ? string.Empty : catalogItem.ItemCategoryName;
                            doc0.Description = catalogItem.Description;
                            doc0.MapVersion = catalogItem.UnitsCatalogM.CalculationUnit.Rvt_mapping_per_version;
                            doc0.MapName = "Default name";
                            doc0.MapValue = RvtMapHelper.CalcValue(mappedParams);
                            typeDocs.Add(doc0);
                        }

                        // The identity fields are set only after all entries are built, so an
                        // element appears in the list only if every one of its entries succeeded.
                        mainDoc.FamilyType = type.FamilyName;
                        mainDoc.TypeName = type.Name;
                        mainDoc.TypeId = type.Id.Value;
                        mainDoc.TypeUid = type.UniqueId;
                        mainDoc.ModelUid = e.UniqueId;
                        mainDoc.TypeCalcElements = typeDocs;
                        ls.Add(mainDoc);
                    }
                    catch (Exception ex)
                    {
                        // The element id in the message identifies which element was dropped.
                        HostApp.IHstApp.GetService<ILogSrv>().ERR($"_dekQatLoader Error - element {e.Id.Value}: {ex.Message}", false);
                    }
                }
            }
            catch (Exception ex)
            {
                HostApp.IHstApp.GetService<ILogSrv>().ERR($"_dekQatLoader Error - {ex.Message}", false);
            }
            return ls;
        }
    }
}
