/*
 * Reads catalog link data that is stored on Revit elements and their types, and drives selection
 * and display of elements in the active document. GetProjectData collects the model elements
 * visible in the active view once, then passes that same list to two steps: one pairs each element
 * with the link data found on the instance and on its type, and the other groups the elements by
 * category name. The filter and lookup methods build an RvtExtDataStore from the catalog uid and
 * the shared schema constants, then parse each payload into catalog elements. ShowSelectedElmnts
 * turns stored ids into element ids, reports the count on the main view model's status bar, and
 * then zooms to and selects those elements. The ray helpers find a wall lying just to the right of
 * a curve.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using HostApp;
using System;
using System.Collections.Generic;
using System.Linq;
using JALVORO.PL.ViewModels;
using TCADCATCOM.DL.Models;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;
using static HostApp.IHstApp;
using CalcSettings = TCADCATCOM.DL.Models.CalcSettings;
namespace JALVORO.RVT
{
    public static class RvtDataAccess
    {
        /// <summary>
        /// Result holds the elements that carry link data, together with every category seen among
        /// the visible elements.
        /// </summary>
        public static RvtProjCatalogData GetProjectData(this Autodesk.Revit.UI.UIDocument uiDoc, string catalogUid)
        {
            RvtProjCatalogData result = new RvtProjCatalogData();

            // Collected once so that both steps below work on the same visible set.
            List<Element> elements = uiDoc.GetAllProjElementsWithTypes();
            result.Elements = uiDoc.getRvtElementsWithIsntAndTypes(elements, catalogUid);
            result.Categories = uiDoc.GetAllProjElementsWithTypesByCategory(elements);

            return result;
        }
        /// <summary>
        /// Returns one MappingElements for each element whose instance or type holds at least one
        /// RvtData entry, and leaves out elements with no links at all.
        /// </summary>
        static List<MappingElements> getRvtElementsWithIsntAndTypes(this Autodesk.Revit.UI.UIDocument uiDoc, List<Element> elements, string catalogUid)
        {
            // One store serves the whole loop because the catalog uid and schema do not change per
            // element.
            RvtExtDataStore rvtDataStore = new RvtExtDataStore(
                    catalogUid,
                    CommonConstData.Common.RvtElmntDatEntryShemaName,
                    CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                    CommonConstData.Common.RvtElmntDatFieldName,
                    AccessLevel.Public,
                    AccessLevel.Public
                );
            Document doc = uiDoc.Document;
            List<MappingElements> result = new List<MappingElements>();
            foreach (var element in elements)
            {
                // The try sits inside the loop, so a failure on one element is logged, that
                // element is skipped, and the rest are still read.
                try
                {

                    // An element or type with no links has an empty payload, read as no links.
                    List<RvtData> attachedOnInst = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RvtData>>(rvtDataStore.GetData(doc, element, false)) ?? new List<RvtData>();
                    List<RvtData> attachedOnType = new List<RvtData>();
                    // Only elements that can take a type have a type payload, so for others the
                    // type list stays empty.
                    if (element.CanHaveTypeAssigned())
                    {
                         ElementId typeId= element.GetTypeId();
                         Element type = doc.GetElement(typeId);
                        attachedOnType= Newtonsoft.Json.JsonConvert.DeserializeObject<List<RvtData>>(rvtDataStore.GetData(doc, type, false)) ?? new List<RvtData>();
                    }
                    if (attachedOnInst.Count != 0 || attachedOnType.Count != 0)
                    {
                        MappingElements mapping = new MappingElements();
                        mapping.RvtAttachedInst = attachedOnInst;
                        mapping.RvtAttachedType = attachedOnType; 
                        mapping.Element = element;
                        // The type is looked up again here, and the cast gives null when the id
                        // does not resolve to an ElementType.
                        mapping.Type = doc.GetElement(element.GetTypeId()) as ElementType;
                        result.Add(mapping);
                    }
                }
                catch (Exception ERR)
                {
                    IHstApp.GetService<ILogSrv>().ERR("Error while getting RvtExtensive Data, ERR; " + ERR.Message);

                }
            }
            return result;
        }
        /// <summary>
        /// Replaces the current selection with exactly these ids, so an empty list clears the
        /// selection.
        /// </summary>
        public static void SelectElements(this Autodesk.Revit.UI.UIDocument uiDoc, List<ElementId> elements)
        {
           uiDoc.Selection.SetElementIds(elements);
        }
     
        /// <summary>
        /// Produces one RvtCategory per distinct category name, in the order each name first
        /// appears, and fills in only the name. Every element must have a non-null Category, which
        /// GetAllProjElementsWithTypes ensures.
        /// </summary>
        public static List<RvtCategory> GetAllProjElementsWithTypesByCategory(this Autodesk.Revit.UI.UIDocument uiDoc, List<Element> rvtElements)
        {
            List<RvtCategory> result = new List<RvtCategory>();
            var elementsGroupedByCategory = rvtElements.GroupBy(
                e => e.Category.Name, // Key selector
                (catKey, catGroup) => new
                {
                    GroupName = catKey,
                    Elements = catGroup.ToList()
                });


            foreach (var category in elementsGroupedByCategory)
            {
                RvtCategory catResult = new RvtCategory { Name = category.GroupName };
                List<RvtFamily> families = new List<RvtFamily>();

                result.Add(catResult);

            }
            return result;

        }
        /// <summary>
        /// Scans the whole document rather than the view, then keeps only model-category instances
        /// that have a valid type and that RvtVersionHelper reports as visible in the active view.
        /// </summary>
        public static List<Element> GetAllProjElementsWithTypes(this Autodesk.Revit.UI.UIDocument uiDoc)
        {
            var result = new List<Element>();
            Document doc = uiDoc.Document;
            var view = uiDoc.ActiveView;
            // The category, model type and type-assignable checks run here, before the per-element
            // visibility test below.
            var visibleElements = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToList().Where(x => x.Category != null && x.Category.CategoryType == CategoryType.Model && x.CanHaveTypeAssigned());
            foreach (var el in visibleElements.ToList())
            {
                if (el.Category is null)
                {
                    continue;
                }
                // An element can allow a type yet still have no type assigned, and such elements
                // are left out.
                if (el.GetTypeId() == ElementId.InvalidElementId)
                {
                    continue;
                }

                if (RvtVersionHelper.IsElementVisibleInView(view, el))
                {
                    result.Add(el);
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps elements that have at least one catalog element stored on either the type or the
        /// instance. Elements whose type id does not resolve to an ElementType are dropped. The try
        /// wraps the whole loop, so an exception ends the scan and returns the matches found up to
        /// that point.
        /// </summary>
        public static List<Element> FilterElementsWithData(this Autodesk.Revit.UI.UIDocument uiDoc, List<Element> elements, string dekelKatUid)
        {
            var result = new List<Element>();
            Document doc = uiDoc.Document;
            try
            {
                foreach (var el in elements)
                {
                    ElementType elementType = doc.GetElement(el.GetTypeId()) as ElementType;
                    if (elementType != null)
                    {
                        RvtExtDataStore rvtDataStore = new RvtExtDataStore(
                dekelKatUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public
            );
                        string elmntTypeData = rvtDataStore.GetData(doc, elementType, true);
                        string elmntInstanceData = rvtDataStore.GetData(doc, el, true);

                        var catElementsByType = CalcSettings.CatalogElement.GetCatElmntColl(elmntTypeData);
                        var catElementsByInst = CalcSettings.CatalogElement.GetCatElmntColl(elmntInstanceData);

                        // Example: type data with two catalog entries and empty instance data
                        // gives counts 2 and 0, so the element is kept.
                        if ((catElementsByType.Count > 0) || (catElementsByInst.Count > 0))
                        {
                            result.Add(el);
                        }
                    }
                }

            }
            catch (Exception err)
            {
                IHstApp.GetService<ILogSrv>().ERR("Error while getting RvtExtensive Data, ERR; " + err.Message);
            }
            return result;
        }

        /// <summary>
        /// Complement of FilterElementsWithData over elements that have an ElementType: an element
        /// is kept only when both its type and instance payloads parse to empty collections.
        /// Elements without an ElementType are in neither result.
        /// </summary>
        public static List<Element> FilterElementsWithoutData(this Autodesk.Revit.UI.UIDocument uiDoc, List<Element> elements, string dekelKatUid)
        {
            var result = new List<Element>();
            Document doc = uiDoc.Document;
            try
            {

                foreach (var el in elements)
                {
                    ElementType elementType = doc.GetElement(el.GetTypeId()) as ElementType;

                    if (elementType != null)
                    {
                        RvtExtDataStore rvtDataStore = new RvtExtDataStore(
                dekelKatUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public
            );
                        string elmntTypeData = rvtDataStore.GetData(doc, elementType, true);
                        string elmntInstanceData = rvtDataStore.GetData(doc, el, true);
                        var catElementsByType = CalcSettings.CatalogElement.GetCatElmntColl(elmntTypeData);
                        var catElementsByInst = CalcSettings.CatalogElement.GetCatElmntColl(elmntInstanceData);
                        if ((catElementsByType.Count == 0) && (catElementsByInst.Count == 0))
                        {
                            result.Add(el);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                IHstApp.GetService<ILogSrv>().ERR("Error while getting RvtExtensive Data, ERR; " + err.Message);
            }
            return result;
        }
        private static double getElementConvertedSize(string unitVal, Parameter parameter)
        {
            return 0;
        }
        /// <summary>
        /// Applies the same category, type and visibility rules as GetAllProjElementsWithTypes, but
        /// to the user's current selection. Each selected id is assumed to resolve to an element.
        /// </summary>
        public static List<Element> GetActiveRvtDocSelection(this Autodesk.Revit.UI.UIDocument uiDoc)
        {
            List<Element> result = new List<Element>();
            var view = uiDoc.ActiveView;
            Document doc = uiDoc.Document;
            foreach (ElementId elId in uiDoc.Selection.GetElementIds())
            {
                Element element = doc.GetElement(elId);


                if (element.Category is null)
                {
                    continue;
                }
                if (element.GetTypeId() == ElementId.InvalidElementId)
                {
                    continue;
                }

                if (RvtVersionHelper.IsElementVisibleInView(view, element))
                {
                    result.Add(element);
                }

            }
            return result;
        }
        /// <summary>
        /// The collector is limited to the document's active view, while visibility is checked
        /// against the UIDocument's active view.
        /// </summary>
        public static List<Element> GetViewElements(this Autodesk.Revit.UI.UIDocument uiDoc)
        {
            var view = uiDoc.ActiveView;
            Document doc = uiDoc.Document;

            var viewStuff = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToList().Where(x => x.Category != null && x.Category.CategoryType == CategoryType.Model && x.CanHaveTypeAssigned() && RvtVersionHelper.IsElementVisibleInView(view, x));
            return viewStuff.ToList();
        }

        /// <summary>
        /// Builds one ExpandoObject per element that has an ElementType, holding category, element
        /// and type identifiers and names. Elements without an ElementType are skipped. An
        /// exception is logged as a warning and returns the objects built before it.
        /// </summary>
        public static List<object> GetRvtElements(this Autodesk.Revit.UI.UIDocument uiDoc, List<Element> model, string dekelKatUid)
        {
            List<object> result = new List<dynamic>();
            try
            {
                Document doc = uiDoc.Document;
                foreach (var el in model)
                {
                    var typeId = el.GetTypeId();
                    ElementType et = doc.GetElement(typeId) as ElementType;
                    if (et != null)
                    {
                        dynamic revitEl = new System.Dynamic.ExpandoObject();

                        revitEl.CategoryName = el.Category.Name;
                        revitEl.CategoryId = el.Category.Id.Value;
                        revitEl.ElementId = el.Id.Value;
                        revitEl.ElementUniqueId = el.UniqueId;
                        revitEl.FamilyName = et.FamilyName;
                        revitEl.TypeName = et.Name;
                        revitEl.TypeId = et.Id.Value;
                        revitEl.TypeUniqueId = et.UniqueId;
                        result.Add(revitEl);

                    }
                }
            }
            catch (Exception ERR)
            {
                IHstApp.GetService<ILogSrv>().WRN("Error while getting dynamic object of model element, ERR; " + ERR.Message);
            }
            return result;
        }
       
        /// <summary>
        /// Rotates a vector 90 degrees counterclockwise about Z, mapping (x, y, z) to (-y, x, z).
        /// Example: (1, 0, 0) becomes (0, 1, 0), so left of +X is +Y.
        /// </summary>
        static XYZ GetLeftDirection(XYZ direction)
        {
            // X Y swap
            var y_left = -direction.Y;
            var x_left = direction.X;
            var z_left = direction.Z;
            return new XYZ(y_left, x_left, z_left);
        }
        /// <summary>
        /// Negating first and then turning left maps (x, y, z) to (y, -x, -z), which is a clockwise
        /// turn for horizontal vectors. Example: (1, 0, 0) becomes (0, -1, 0). The Z component
        /// comes out negated, which has no effect when Z is zero.
        /// </summary>
        public static XYZ GetRightDirection(XYZ direction)
        {
            return RvtDataAccess.GetLeftDirection(direction.Negate());
        }
        /// <summary>
        /// Casts a ray from just left of the curve's midpoint toward its right and returns the
        /// nearest wall hit within about 0.11 units, or null if there is none.
        /// </summary>
        public static Element GetElementByRay(Autodesk.Revit.UI.UIApplication app, Document doc, View3D view3d, Curve c)
        {
            Element revitElement = null;
            // Direction of travel from the start point to the end point. A zero-length curve has
            // no usable direction.
            var pos = (c.GetEndPoint(1) - c.GetEndPoint(0)).Normalize();
            var upVector = 1 * XYZ.BasisZ;
            var offsetDir = 0.1 * (RvtDataAccess.GetLeftDirection(pos));
            // Evaluate with normalized set to true takes the parameter midpoint. Example: for a
            // line from (0,0,0) to (10,0,0) the origin is (5, 0.1, 1) and the ray points along (0,
            // -1, 0).
            var lineOrigin = c.Evaluate(0.5, true) + offsetDir + upVector;

            // Only walls are considered, hits are reported as whole elements, and geometry in
            // linked files is ignored.
            ReferenceIntersector refIntersector = new ReferenceIntersector(new ElementCategoryFilter(BuiltInCategory.OST_Walls), FindReferenceTarget.Element, view3d);
            refIntersector.FindReferencesInRevitLinks = false;
            var rightPos = RvtDataAccess.GetRightDirection(pos);
            ReferenceWithContext refWithC = refIntersector.FindNearest(lineOrigin, rightPos);
            Reference refer = null;
            if (refWithC != null)
            {
                // Proximity is the distance from the origin. A wall face at y = 0 in the example
                // gives 0.1 and is accepted, while anything beyond 0.11 is rejected, as are hits
                // at the origin itself.
                if (refWithC.Proximity > 0.00000001 && refWithC.Proximity < 0.11)
                {
                    refer = refWithC.GetReference();
                    if (refer != null)
                    {
                        revitElement = doc.GetElement(refer);
                    }

                }
            }
            return revitElement;
        }

        /// <summary>
        /// For each element, looks for the catalog entry whose CatalogElementId equals
        /// notDeclaredCatId, first in the type data and then in the instance data. An element can
        /// therefore add up to two items, one tagged Type and one tagged Instance. Entries in model
        /// must be Element instances, because the loop casts each one.
        /// </summary>
        public static List<NotDeclaredCatItem> GetCatFromRvtElmnts(this Autodesk.Revit.UI.UIDocument uiDoc, List<object> model, string dekelKatUid, string notDeclaredCatId)
        {
            List<NotDeclaredCatItem> result = new List<NotDeclaredCatItem>();
            try
            {
                RvtExtDataStore rvtDataStore = new RvtExtDataStore(
                 dekelKatUid,
                 CommonConstData.Common.RvtElmntDatEntryShemaName,
                 CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                 CommonConstData.Common.RvtElmntDatFieldName,
                 AccessLevel.Public,
                 AccessLevel.Public
             );
                Document doc = uiDoc.Document;
                foreach (Element el in model)
                {
                    ElementId typeId = el.GetTypeId();
                    ElementType et = doc.GetElement(typeId) as ElementType;
                    if (et != null)
                    {
                        var familyData = rvtDataStore.GetData(doc, et, true);
                        var instanceData = rvtDataStore.GetData(doc, el, true);

                        var familyCatElements = CalcSettings.CatalogElement.GetCatElmntColl(familyData);
                        var instanceCatElements = CalcSettings.CatalogElement.GetCatElmntColl(instanceData);

                        if (familyCatElements.Count != 0)
                        {
                            // Find returns only the first matching entry, so repeated matches in
                            // one payload produce a single item.
                            var resultCat = familyCatElements.Find(x => x.CatalogElementId.Equals(notDeclaredCatId));
                            if (resultCat != null)
                            {
                                result.Add(new NotDeclaredCatItem(el.Category.Name, et.FamilyName, et.Name, el.Id.Value, el.UniqueId, et.UniqueId, RvtCmdType.Type, resultCat));

                            }
                        }
                        if (instanceCatElements.Count != 0)
                        {
                            var resultInstCat = instanceCatElements.Find(x => x.CatalogElementId.Equals(notDeclaredCatId));

                            if (resultInstCat != null)
                            {
                                result.Add(new NotDeclaredCatItem(el.Category.Name, et.FamilyName, et.Name, el.Id.Value, el.UniqueId, et.UniqueId, RvtCmdType.Instance, resultInstCat));

                            }
                        }
                    }
                }
            }
            catch (Exception ERR)
            {
                IHstApp.GetService<ILogSrv>().WRN("RvtDataAccess.GetCatFromRvtElmnts() :: ERR; " + ERR.Message);
            }
            return result;
        }
        /// <summary>
        /// Show Selected Elements On Screen.
        /// </summary>
        public static void ShowSelectedElmnts(this Autodesk.Revit.UI.UIDocument uiDoc, List<long> elementsIDs, RvtCmdType rvtCmdType,string dekelUid,  bool selectOnly = false)
        {
            MainVM mainVM = IHstApp.GetService<MainVM>();
            Document doc = uiDoc.Document;


            List<Autodesk.Revit.DB.ElementId> validElmntIds = new List<ElementId>();
            if (rvtCmdType == RvtCmdType.Type)
                validElmntIds = getElmntIDsOfType(elementsIDs, doc);
            else if (rvtCmdType == RvtCmdType.Instance)
                validElmntIds = getElmntIDs(elementsIDs, doc);


            // The count is reported before the early return, so a search with no matches still
            // updates the status bar.
            mainVM.StatusBar.Message = $"{validElmntIds.Count} Items Found";
            if (validElmntIds.Count == 0)
                return;


            // ShowElements zooms the view to the elements, while selectOnly keeps the view as it
            // is and only changes the selection.
            if (selectOnly == false)
                uiDoc.ShowElements(validElmntIds);

            uiDoc.SelectElements(validElmntIds);
        }


        /// <summary>
        /// Ids that do not resolve to an ElementType are skipped, and a type id listed twice adds
        /// its instances twice.
        /// </summary>
        static List<ElementId> getElmntIDsOfType(List<long> elementIds, Document doc)
        {
            List<ElementId> result = new List<ElementId>();
            foreach (long id in elementIds)
            {
                var elmntType = doc.GetElement(new ElementId(id)) as ElementType;
                if (elmntType != null)
                {
                    GetAllElementsUsingType(doc, elmntType).ToList().ForEach(x => result.Add(x.Id));
                }
            }
            return result;
        }
        static List<ElementId> getElmntIDs(List<long> elementIds, Document doc)
        {
            List<ElementId> result = new List<ElementId>();
            foreach (long id in elementIds)
            {
                result.Add(new ElementId(id));
            }
            return result;
        }
        /// <summary>
        /// Matches non-type elements whose type parameter equals the given type's id, which gives
        /// every placed instance of that type in the document.
        /// </summary>
        static FilteredElementCollector GetAllElementsUsingType(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementType et)
        {

            ParameterValueProvider fpvp = new ParameterValueProvider(new Autodesk.Revit.DB.ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            FilterNumericRuleEvaluator fnrv = new FilterNumericEquals();
            ElementParameterFilter filter = new ElementParameterFilter(new Autodesk.Revit.DB.FilterElementIdRule(fpvp, fnrv, et.Id));
            return new FilteredElementCollector(doc).WhereElementIsNotElementType().WherePasses(filter);
        }
    }
}
