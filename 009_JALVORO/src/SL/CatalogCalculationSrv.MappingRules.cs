/*
 * Reads catalog-element data stored through RvtExtDataStore on Revit elements and their types,
 * keyed by a catalog uid. GetCatElmntFromRvtElmnt returns one entry by id, reading from either the
 * instance or its type. FillMappingRules walks a list of elements and collects the type-level and
 * instance-level entries into a MappingRules object. Both methods build the store with the same
 * schema, field and vendor strings, so these values must stay in step for the two methods to read
 * the same field.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using TCADCATCOM.DL;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;
using System;
using System.Collections.Generic;
using JALVORO.RVT;
using TCADCATCOM.DL.Models.CalcSettings;
using Autodesk.Revit.UI;
using JALVORO.HstApp;
using System.Data;

namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        /// <summary>
        /// Elmnt reads the data stored on the instance and Type reads the data stored on the
        /// instance's ElementType, so the same instance id can give different entries. Any other
        /// command type throws NotImplementedException.
        /// </summary>
        public CatalogElement GetCatElmntFromRvtElmnt(Document doc, RvtCmdType rvtCmdType, string rvtElmntInstId, string catElmntId, string catalogUid)
        {
            string schemaName = "TCADExtDataStore";
            string fieldName = "CatalogElements";
            string vendorId = "WELVIDEX";
            var extDataStore = new RvtExtDataStore(catalogUid, schemaName, fieldName, vendorId, AccessLevel.Public, AccessLevel.Public);
            if (rvtCmdType == RvtCmdType.Elmnt)
            {
                var elmnt1 = doc.GetElement(rvtElmntInstId);
                string data1 = extDataStore.GetData(doc,elmnt1, true);
                return CatalogElement.GetCatElmntById(data1, catalogUid, catElmntId);
            }
            else if (RvtCmdType.Type == rvtCmdType)
            {
                var elmnt1Instance = doc.GetElement(rvtElmntInstId);
                var elmnt1Type = doc.GetElement(elmnt1Instance.GetTypeId());
                string data1 = extDataStore.GetData(doc, elmnt1Type, true);
                return CatalogElement.GetCatElmntById(data1, catalogUid, catElmntId);
            }
            throw new NotImplementedException($"{rvtCmdType}");

        }

        /// <summary>
        /// The rules object and its RuleElements list are created before the try block. An
        /// exception therefore still returns a non-null list that keeps any entries gathered before
        /// the failure.
        /// </summary>
        public MappingRules FillMappingRules(UIDocument uiDoc, List<Element> elements, string dekelCatUid)
        {
            var rules = new MappingRules();
            rules.RuleElements = new List<RuleElement>();
            try
            {
                Document doc = uiDoc.Document;
                string schemaName = "TCADExtDataStore";
                string fieldName = "CatalogElements";
                string vendorId = "WELVIDEX";
                var extDataStore = new RvtExtDataStore(dekelCatUid, schemaName, fieldName, vendorId, AccessLevel.Public, AccessLevel.Public);

                foreach (Element element in elements)
                {
                    ElementId typeId = element.GetTypeId();
                    // An element whose type id does not resolve to an ElementType is skipped
                    // entirely, so its instance data is not read either.
                    if (doc.GetElement(typeId) is ElementType elementType)
                    {
                        var data0 = extDataStore.GetData(doc, elementType, true);
                        var data1 = extDataStore.GetData(doc, element, true);
                        List<CatalogElement> dikelCatalogElementsType = CatalogElement.GetCatElmntColl(data0);
                        List<CatalogElement> dikelCatalogElements = CatalogElement.GetCatElmntColl(data1);

                        // Type-level entries go through TryAddRuleElementType, which decides
                        // whether they are kept. Instance entries below are appended directly, one
                        // per element.
                        if (dikelCatalogElementsType.Count != 0)
                        {
                            var relem = new RuleElement(element.Category.Name, elementType.FamilyName, elementType.Name, elementType.UniqueId);
                            relem.IsElementType = true;
                            relem.CatalogElements = dikelCatalogElementsType;
                            rules.TryAddRuleElementType(relem);
                        }


                        if (dikelCatalogElements.Count != 0)
                        {
                            // Instance entries still carry the type's family name, type name and
                            // UniqueId, so only IsElementType=false sets them apart from type
                            // entries.
                            var relem = new RuleElement(element.Category.Name, elementType.FamilyName, elementType.Name, elementType.UniqueId);
                            relem.IsElementType = false;
                            relem.CatalogElements = dikelCatalogElements;
                            rules.RuleElements.Add(relem);
                        }


                    }

                }


            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers receive a partial result
                // instead of an error.
                HostApp.IHstApp.GetService<ILogSrv>().ERR($"Не удалось получить значения для сопоставления\n{ex.Message}", false);
            }




            return rules;
        }


    }
}
