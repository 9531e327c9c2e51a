/*
 * Runs catalog-link commands against the active Revit document and keeps each link list in
 * extensible storage on elements and on their types, one store per catalog uid. Internal handlers
 * take the UIApplication and the request handler, cast the positional ActiveDataObjectArgs, and
 * pass them to workers that read, merge, clear or write the stored text through RvtExtDataStore.
 * Export writes the catalog's mapped elements to an xlsx sheet, and import reads that sheet back
 * into storage. A tree of the selected elements, their types and their link ids is shown in a
 * dialog that can remove single links. The shared instance is created lazily under a lock.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

using JALVORO.Model;


using TCADCATCOM.DL.Models;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.SL;
using TCADCATCOM.Utils;

namespace JALVORO.RVT
{
    /// <summary>
    /// Singleton holder of command handlers; each handler finds its document through
    /// uiapp.ActiveUIDocument.
    /// </summary>
    public class RvtReqestCmds
    {

       /// <summary>
       /// Volatile, so a thread that skips the lock on the fast path sees either null or a fully
       /// built instance.
       /// </summary>
       private static volatile RvtReqestCmds _instance;
        


        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private RvtReqestCmds() { }

        public static RvtReqestCmds Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check inside
                // the lock stops two threads that both saw null from each building one.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new RvtReqestCmds();
                        }
                    }
                }

                return _instance;
            }
        }



        /// <summary>
        /// Diagnostic command: shows the active document's path, or a no-documents message when
        /// Document is null.
        /// </summary>
        internal void TestCmd(UIApplication uiapp, RvtRequestHandler rvtRequestHandler) 
        {
            List<object> args=rvtRequestHandler.ActiveDataObjectArgs;

            Document doc= uiapp.ActiveUIDocument.Document;
            string res=string.Empty;
            if (doc != null)
            {
                res= "Activ Document: " + doc.PathName;
            }else 
            {
                res = "No open documents";
            }

            HostApp.IHstApp.GetService<IRvtDlgSrv>().Info("This is test commanda!",res);
           
        }
        /// <summary>
        /// Shows the text of the first argument; First() throws InvalidOperationException when the
        /// argument list is empty.
        /// </summary>
        internal void Test2Cmd(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            HostApp.IHstApp.GetService<IRvtDlgSrv>().Info("This is test commanda!", args.First().ToString());
        }

        /// <summary>
        /// The first argument is the catalog uid, passed on as projId. The bool result of the
        /// export is dropped here.
        /// </summary>
        internal void ExportProjElementsCmd(UIApplication uiapp, RvtRequestHandler rvtRequestHandler) 
        {
           List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            string projId = args.ElementAt(0).ToString();
            UIDocument uiDoc = uiapp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            ExportProjElementsCmd(uiDoc, projId);
        }

        /// <summary>
        /// Writes the project's elements linked to the catalog, with the links on each and on its type
        /// (whole, as the element keeps them), into the workbook the user picks; false when none is
        /// picked or it cannot be written.
        /// </summary>
        public bool ExportProjElementsCmd(UIDocument uiDoc, string catalogUid)
        {
            
            // Collects the project's elements mapped for this catalog, each with its type and its
            // attached instance and type links.
            RvtProjCatalogData data = RvtDataAccess.GetProjectData(uiDoc, catalogUid);
            // The save dialog starts in the document's folder, with the document name (no
            // extension) as the file name.
            string path = HostApp.IHstApp.GetService<IRvtDlgSrv>().SaveFileDialogShow(DL.Models.RvtDlgConsts.XLSX_FILTER,
                Path.GetDirectoryName(uiDoc.Document.PathName), uiDoc.Document.GetDocNameWithoutExtension());
            // A cancelled dialog leaves an empty path, so nothing is written.
            if (string.IsNullOrEmpty(path)) return false;

            var table = new DataTable();
            foreach (string column in ProjElementsColumns) table.Columns.Add(column);
            // The headers are also written as the first data row. Import recognises an export only
            // by this row, so it must match ProjElementsColumns cell for cell and in order.
            table.Rows.Add(ProjElementsColumns);
            // The row follows the column order. Type fields are null-safe, so an element with no
            // type gets empty Family, Type and Type UniqueId cells. The last two cells are the
            // attached links serialised to JSON.
            foreach (MappingElements m in data.Elements)
                table.Rows.Add(m.Element.Category.Name, m.Type?.FamilyName, m.Type?.Name, m.Type?.UniqueId, m.Element.Id.Value, m.Element.UniqueId,
                    JsonConvert.SerializeObject(m.RvtAttachedType), JsonConvert.SerializeObject(m.RvtAttachedInst));
            // Success means ExcelWrite returned a non-empty result.
            return HostApp.IHstApp.GetService<IXlsxSrv>().ExcelWrite(table, path, ProjElementsSheet).Length > 0;
        }

        /// <summary>
        /// The inverse of the export: from the workbook the user picks, each listed element and its
        /// type get the links the sheet holds; false, changing nothing, when no workbook is picked, it
        /// is not such an export or a cell of it holds no links.
        /// </summary>
        public bool ImportProjElementsCmd(UIDocument uiDoc, string catalogUid)
        {
            IRvtDlgSrv dlgSrv = HostApp.IHstApp.GetService<IRvtDlgSrv>();
            IXlsxSrv xlsxSrv = HostApp.IHstApp.GetService<IXlsxSrv>();
            // Returns false without a warning when the user cancels file selection.
            if (!dlgSrv.SelectFileDialog(out string path, DL.Models.RvtDlgConsts.XLSX_FILTER, DL.Models.RvtDlgConsts.TITLE_SELECTCATALOGS)) return false;
            List<string> sheets = xlsxSrv.GetSheetsList(path);
            // A workbook without the Project Elements sheet is treated as having no rows, so it
            // falls into the warning below.
            List<List<string>> rows = sheets.Contains(ProjElementsSheet) ? xlsxSrv.GetExcelSheetData(path, ProjElementsSheet) : new List<List<string>>();
            // Only the first eight header cells are compared, so extra trailing columns are
            // accepted, but a renamed or reordered column rejects the file.
            if (rows.Count == 0 || !rows[0].Take(ProjElementsColumns.Length).SequenceEqual(ProjElementsColumns))
            {
                dlgSrv.Warning(NotProjElementsFile + path);
                return false;
            }

            Document doc = uiDoc.Document;
            // The store is bound to this catalog uid, so only this catalog's links are rewritten.
            RvtExtDataStore catalogData = new RvtExtDataStore(catalogUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public);
            // Collects element/text pairs first, so nothing is saved until every row has been
            // parsed.
            var links = new Dictionary<Element, string>();
            try
            {
                // Skips the header row and any row with fewer than eight cells, because cells 5 to
                // 7 are read by index.
                foreach (List<string> row in rows.Skip(1).Where(r => r.Count > 7))
                {
                    // Cell 5 is the Element UniqueId. Elements not found in this document, for
                    // example deleted ones, are skipped.
                    Element element = doc.GetElement(row[5]);
                    if (element == null) continue;
                    Element type = doc.GetElement(element.GetTypeId());
                    // Each cell is parsed into catalog elements and serialised again. A cell that
                    // raises JsonException aborts the whole import before the save below, so
                    // storage stays unchanged.
                    links[element] = JsonConvert.SerializeObject(CatalogElement.GetCatElmntColl(row[7]));
                    // Cell 6 holds the type's links; an element with no type contributes only its
                    // own links.
                    if (type != null) links[type] = JsonConvert.SerializeObject(CatalogElement.GetCatElmntColl(row[6]));
                }
            }
            catch (JsonException)
            {
                dlgSrv.Warning(NotProjElementsFile + path);
                return false;
            }
            // One batched save writes every collected element and type with its new text.
            catalogData.SaveDataColl(doc, links.Select(l => new object[] { l.Key, l.Value }).ToList());
            return true;
        }

        /// <summary>
        /// Sheet name shared by export and import; changing it breaks reading earlier exports.
        /// </summary>
        internal const string ProjElementsSheet = "Project Elements";

        /// <summary>
        /// Warning prefix; the workbook path is appended to it.
        /// </summary>
        internal const string NotProjElementsFile = "The workbook holds no project elements export: ";

        /// <summary>
        /// The project elements table: each element, its type, and the links on the type and on the
        /// element, each as the JSON text the element keeps them in.
        /// </summary>
        internal static readonly string[] ProjElementsColumns =
            { "Category", "Family", "Type", "Type UniqueId", "Element Id", "Element UniqueId", "Type catalog elements", "Element catalog elements" };


        /// <summary>
        /// Request wrapper; the selected elements are only listed in a dialog, nothing is written.
        /// </summary>
        internal void ExportSelectedElements(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            UIDocument uiDoc = uiapp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            ExportSelectedElements(uiDoc);

        }

        public void ExportSelectedElements(UIDocument uiDoc)
        {
            // Reads the current selection of the active document.
            List<Element> selectedElmntIds = RvtDataAccess.GetActiveRvtDocSelection(uiDoc);

            string res = "";

            foreach (Element element in selectedElmntIds)
            {
                // One "Id: Name" line per element, separated by CRLF; an empty selection gives an
                // empty message.
                res = res + $"{element.Id}: {element.Name}" + "\r\n";
            }
            HostApp.IHstApp.GetService<IRvtDlgSrv>().Info("Selected elements",res); 
        }


        /// <summary>
        /// Arguments: 0 command type, 1 catalog element, 2 instance UniqueId, 3 catalog uid. The
        /// element is highlighted before its link list is updated.
        /// </summary>
        internal void UpdateRvtMapDataStore(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            RvtCmdType rvtCmdType = (RvtCmdType)args.ElementAt(0);
            CatalogElement catalogElement = (CatalogElement)args.ElementAt(1);
            string rvtElmntInstId = (string)args.ElementAt(2);
            string catalogUid = (string)args.ElementAt(3);

            Document doc = uiapp.ActiveUIDocument.Document;

            // Highlighting always uses RvtCmdType.Instance, whatever command type was passed.
            RvtDataAccess.ShowSelectedElmnts(uiapp.ActiveUIDocument, Utils.CatalogHelper.ConvertElementToIds(doc.GetElement(rvtElmntInstId)), RvtCmdType.Instance, catalogUid, true);

            UpdateRvtElmnt(doc, rvtCmdType, rvtElmntInstId, catalogElement, catalogUid);
        }


        /// <summary>
        /// Merges one catalog element into the stored list of either the instance or its type,
        /// chosen by rvtCmdType. A blank catalog element stores nothing. Any other command type
        /// throws NotImplementedException.
        /// </summary>
        private void UpdateRvtElmnt(Document doc, RvtCmdType rvtCmdType, string rvtElmntInstId, CatalogElement catElmnt , string catalogUid)
        {
            RvtExtDataStore catalogData = new RvtExtDataStore(catalogUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public);
            if (catElmnt.IsBlank())
            {
                return;
            }

            if (rvtCmdType == RvtCmdType.Instance)
            {
                Element element = doc.GetElement(rvtElmntInstId);
                // Reads the instance's stored text, parses it, and UpdateRvtColl returns the
                // merged list as the text to save over it.
                List<CatalogElement> catalogElements = CatalogElement.GetCatElmntColl(catalogData.GetData(doc, element,true));
                string catalogDataStr = CatalogElement.UpdateRvtColl(catElmnt, catalogElements);
                catalogData.SaveData(doc, element, catalogDataStr);
                return;
            }
            if (RvtCmdType.InstanceElementType == rvtCmdType)
            {
                Element elementInstance = doc.GetElement(rvtElmntInstId);
                // The type is reached through the instance, so the caller still passes the
                // instance UniqueId.
                Element elementType = doc.GetElement(elementInstance.GetTypeId());
                List<CatalogElement> catalogElements = CatalogElement.GetCatElmntColl(catalogData.GetData(doc, elementType, true));
                string catalogDataStr = CatalogElement.UpdateRvtColl(catElmnt, catalogElements);
                catalogData.SaveData(doc, elementType, catalogDataStr);
                return;
            }
            throw new NotImplementedException($"{rvtCmdType}");
        }



        /// <summary>
        /// Argument order differs from UpdateRvtMapDataStore: 0 catalog uid, 1 catalog element id,
        /// 2 list of element ids, 3 command type. Any exception, including a bad cast, is shown as
        /// a warning, and elements already saved stay saved.
        /// </summary>
        internal void UpdateCatalogDataById(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            try
            {
                List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

                Document doc = uiapp.ActiveUIDocument.Document;
                string elmntCatId = args.ElementAt(1).ToString();
                string catalogUid = args.ElementAt(0).ToString();
                List<long> elmntRvtIds = (List<long>)args.ElementAt(2);
                RvtCmdType rvtCmdType = (RvtCmdType)args.ElementAt(3);

                RvtExtDataStore catalogData = new RvtExtDataStore(catalogUid,
                            CommonConstData.Common.RvtElmntDatEntryShemaName,
                            CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                            CommonConstData.Common.RvtElmntDatFieldName,
                            AccessLevel.Public,
                            AccessLevel.Public);

                foreach (long elmntRvtid in elmntRvtIds)
                {
                    // Ids arrive as long values, so each is wrapped in an ElementId.
                    ElementId currentElmntId = new ElementId(elmntRvtid);
                    Element currentElmnt = doc.GetElement(currentElmntId);
                    // The as-cast gives null for an element with no ElementType; that value is
                    // only used in the type branch.
                    Element currenttypeElmnt = doc.GetElement(currentElmnt.GetTypeId()) as ElementType;

                    if (rvtCmdType == RvtCmdType.Instance)
                    {
                        RvtAttachedData rvtAttachedData = Utils.CatalogHelper.DeserializeRvtAttachedData(catalogData.GetData(doc, currentElmnt,false));

                        // Adds the id only when it is missing and saves only then. Repeating the
                        // command for the same id and element changes nothing.
                        if (!Utils.CatalogHelper.IsContainId(rvtAttachedData, elmntCatId))
                        {
                            rvtAttachedData.RvtDatas.Add(new RvtData(elmntCatId));
                            catalogData.SaveData(doc, currentElmnt, rvtAttachedData.ToString());
                        }
                    }
                    else if (RvtCmdType.InstanceElementType == rvtCmdType)
                    {
                        // Same add-if-missing rule, applied to the element's type; several
                        // selected instances of one type reach it again and are no-ops after the
                        // first.
                        RvtAttachedData rvtAttachedData = Utils.CatalogHelper.DeserializeRvtAttachedData(catalogData.GetData(doc,  currenttypeElmnt,false));
                        if (!Utils.CatalogHelper.IsContainId(rvtAttachedData, elmntCatId))
                        {
                            rvtAttachedData.RvtDatas.Add(new RvtData(elmntCatId));
                            catalogData.SaveData(doc, currenttypeElmnt, rvtAttachedData.ToString());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HostApp.IHstApp.GetService<IRvtDlgSrv>().Warning(ex.Message);
            }
        }

        /// <summary>
        /// Arguments: 0 element id as long, 1 catalog element id to remove, 2 catalog uid.
        /// </summary>
        internal void UnlinkCatData(UIApplication uiapp, RvtRequestHandler rvtRequestHandler) 
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            long rvtObjId = (long)args.ElementAt(0);

            string elvadexCatIdForRemove = (string)args.ElementAt(1);
            string dekCatUid = (string)args.ElementAt(2);

            Document doc = uiapp.ActiveUIDocument.Document;
            unlinkCatalogData(rvtObjId, elvadexCatIdForRemove, dekCatUid, doc);
        }

        /// <summary>
        /// Removes one catalog element id from the given element's stored text and writes the rest
        /// back over it. It acts only on the id given, so a type id unlinks from the type.
        /// </summary>
        private void unlinkCatalogData(long rvtObjId, string elvadexCatIdForRemove, string dekCatUid, Document doc)
        {
            Element rvtElmnt = doc.GetElement(new ElementId(rvtObjId));

            RvtExtDataStore catalogData = new RvtExtDataStore(dekCatUid,
               CommonConstData.Common.RvtElmntDatEntryShemaName,
               CommonConstData.Common.RvtElmntDatSchemaGuidStr,
               CommonConstData.Common.RvtElmntDatFieldName,
               AccessLevel.Public,
               AccessLevel.Public);
            string storedData = catalogData.GetData(doc,rvtElmnt,false);

            string remainingData= CatalogElement.RemoveCatElement(elvadexCatIdForRemove, storedData);
            catalogData.SaveData(doc, rvtElmnt, remainingData);



        }


        /// <summary>
        /// Arguments: 0 mapping rules, 1 element collection as objects, 2 catalog uid.
        /// </summary>
        internal void ImportCatData(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            MappingRules mappingRules = (MappingRules)args.ElementAt(0);
            List<object> rvtElmtColl=(List<object>)args.ElementAt(1);
            string catalogUid=(string)args.ElementAt(2);

            Document doc = uiapp.ActiveUIDocument.Document;
            importCatData(doc, mappingRules, rvtElmtColl, catalogUid);
        }


        /// <summary>
        /// Only type-level rules are used. For each one, an instance whose type matches the rule
        /// (by type uid or by category, family and type names) is searched for in rvtElmtColl.
        /// Rules with no matching instance are skipped. All matches are merged in one batch.
        /// </summary>
        private void importCatData(Document doc, MappingRules mappingRules, List<object> rvtElmtColl, string catalogUid)
        {
            List<object[]> selectedRvtElementsDataColl=new List<object[]>();

            foreach (var rul in mappingRules.RuleElements)
            {
                if (rul.IsElementType)
                {
                    string rvtElmtInstId = TCADCATCOM.Utils.CatalogHelper.FindElementInstIdByTypeId(rvtElmtColl, rul.RvtTypeUID, rul.CategoryName, rul.FamilyName, rul.TypeName);

                    if (!string.IsNullOrEmpty(rvtElmtInstId))
                    {
                        List<CatalogElement> catalogElements = new List<CatalogElement>();
                        foreach (CatalogElement catElmnt in rul.CatalogElements)
                        {
                            // Keeps only the rule's catalog elements from this catalog, compared
                            // without case, so "ABC" and "abc" match.
                            if (catalogUid.ToLower().Equals(catElmnt.CatalogUid.ToLower()))
                            {
                                catalogElements.Add(catElmnt);
                            }
                        }

                        // Record layout read back by index in updateRvtElmntColl: [0] command
                        // type, [1] instance UniqueId, [2] catalog element list.
                        object[] data = new object[]
                          {
                            RvtCmdType.InstanceElementType,
                            rvtElmtInstId,
                            catalogElements
                          };
                         selectedRvtElementsDataColl.Add(data);
                    }



                }
            }
            updateRvtElmntColl(doc, selectedRvtElementsDataColl, catalogUid);
        }

        /// <summary>
        /// For each record, loads the type's stored list, merges the record's elements into it, and
        /// queues a (type, text) pair. The save runs after the loop, so a record with any other
        /// command type throws before anything is written.
        /// </summary>
        private void updateRvtElmntColl(Document doc, List<object[]> dataColl, string catalogUid)
        {
            RvtExtDataStore catalogData = new RvtExtDataStore(catalogUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public);

            List<object[]> rvtElemDataColl = new List<object[]>();

            foreach (object[] data in dataColl)
            {
                RvtCmdType rvtCmdType = (RvtCmdType)data[0];
                string rvtElmntInstId = (string)data[1];
                Element elementInstance = doc.GetElement(rvtElmntInstId);
                // The type is read before the command type is checked, because the merge below
                // always targets the type.
                Element elementType = doc.GetElement(elementInstance.GetTypeId());

                List<CatalogElement> catalogElements = CatalogElement.GetCatElmntColl(catalogData.GetData(doc, elementType, true));

                // UpdateRvtColl here takes the whole list to merge, not a single element.
                string catalogDataStr = CatalogElement.UpdateRvtColl((List<CatalogElement>)data[2], catalogElements);

                if (RvtCmdType.InstanceElementType == rvtCmdType)
                {
                    object[] dataElement = new object[]
                      {
                          elementType,
                          catalogDataStr
                      };

                    rvtElemDataColl.Add(dataElement);
                }
                else { throw new NotImplementedException($"{rvtCmdType}"); }
            }
            // One batched save for all the types collected.
            catalogData.SaveDataColl(doc, rvtElemDataColl);
        }

        /// <summary>
        /// Arguments: 0 list of elements, 1 catalog uid.
        /// </summary>
        internal void RemoveCatData(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;

            List<Element> elementColl = (List<Element>)args.ElementAt(0);
            string catalogUid = (string)args.ElementAt(1);

            Document doc = uiapp.ActiveUIDocument.Document;
            removeCatData(doc, elementColl, catalogUid);
        }

        private void removeCatData(Document doc, List<Element> elementColl, string catalogUid)
        {
            // Пользователь может выбрать экземпляр элемента (экземпляры фигур в AutoCAD) и , типа (типы фигур в AutoCAD)
            List<object[]> rvtElemDataColl = new List<object[]>();

            // Добавляем удаление каталога  как для экземпляра так и для типа элемента Ревита (единый подход)
            RvtExtDataStore catalogData = new RvtExtDataStore(catalogUid,
                CommonConstData.Common.RvtElmntDatEntryShemaName,
                CommonConstData.Common.RvtElmntDatSchemaGuidStr,
                CommonConstData.Common.RvtElmntDatFieldName,
                AccessLevel.Public,
                AccessLevel.Public);


            // Each element and its type are queued with empty text, which overwrites their stored
            // links for this catalog only.
            foreach (Element actualRvtElmnt in elementColl)
            {
                object[] dataElmntInstance = new object[]
                    {
                          actualRvtElmnt,
                          string.Empty
                      };
                rvtElemDataColl.Add(dataElmntInstance);


                ElementId typeElmntId = actualRvtElmnt.GetTypeId();
                Element typeElmnt = doc.GetElement(typeElmntId);

                object[] dataElmntType = new object[]
                    {
                         typeElmnt,
                          string.Empty
                      };
                rvtElemDataColl.Add(dataElmntType);
            }
            // Both instance and type entries are written in one batch.
            catalogData.SaveDataColl(doc, rvtElemDataColl);

        }



        /// <summary>
        /// Arguments: 0 catalog uid, 1 list of objects cast to Element. Builds the link tree,
        /// highlights the elements, then either warns that no links were found or opens the tree
        /// dialog.
        /// </summary>
        internal void GetRvtSelectedItemsProps(UIApplication uiapp, RvtRequestHandler rvtRequestHandler)
        {
            List<object> args = rvtRequestHandler.ActiveDataObjectArgs;
            string uidCatalog= args.ElementAt(0).ToString();

            List<object> elms= args.ElementAt(1) as List<object>;
            List<Element> elmtsSelected = new List<Element>();

            // Items that are not Elements become null entries in the list.
            elms.ForEach(e => elmtsSelected.Add(e as  Element));

            UIDocument uiDoc = uiapp.ActiveUIDocument;
            SelectedCatalogTreeViewItem selectedCatalogTreeViewItem = GetRvtSelectedItemsProps(uiDoc, uidCatalog,   elmtsSelected);


            RvtDataAccess.ShowSelectedElmnts(uiapp.ActiveUIDocument, Utils.CatalogHelper.ConvertElementsToIds( elmtsSelected), RvtCmdType.Instance, uidCatalog, true);


            // Stops with a warning when the builder produced no entries, for example when none of
            // the elements has an ElementType.
            if (selectedCatalogTreeViewItem.SelectedTreeViewItems.Count==0)
            {
                HostApp.IHstApp.GetService<IRvtDlgSrv>().Warning(CommonConstData.Messages.NO_Catalog_Elements);

                return;
            }



            var w = new PL.Views.SelectedTreeView();
            var vm = new PL.ViewModels.SelectedTreeViewVM(uiapp);
            // The data-layer tree is mapped into the view model's presentation models before the
            // dialog opens.
            vm.SelectedTreeViewItemMs = PL.Models.Mapper.Map(selectedCatalogTreeViewItem);

            try
            {
                // Links are removed only when the dialog returns true, and only for the entries
                // the view model marked. An exception from the dialog or from an unlink is caught
                // and shown as a warning; links removed before the failure stay removed.
                if (vm.ShowDialog(
                       w,
                       CommonConstData.Common.DLG_SELECTED_TREEVIEW_CATTITLE,
                       700, 450, true,
                       700, 450, true)
                       )
                {
                    // Each entry is read as [0] element id (long) and [1] catalog element id
                    // (string), and is unlinked from that element in this catalog.
                    foreach (var el in vm.ListElementsForDelete)
                    {
                        unlinkCatalogData((long)el[0], (string)el[1], uidCatalog, uiDoc.Document);
                    }
                }
            }
            catch (Exception ex)
            {
                HostApp.IHstApp.GetService<IRvtDlgSrv>().Warning(ex.Message);
            }
        }



        /// <summary>
        /// Builds one four-level branch per element: category, then family, then type (holding the
        /// type's catalog ids), then the instance (holding its own catalog ids). Elements whose
        /// type is not an ElementType are skipped.
        /// </summary>
        private TCADCATCOM.DL.Models.SelectedCatalogTreeViewItem GetRvtSelectedItemsProps(UIDocument uiDoc, string catalogUid, List<Element> elmtsSelected)
        {
            TCADCATCOM.DL.Models.SelectedCatalogTreeViewItem selectedCatalogTreeViewItem = new TCADCATCOM.DL.Models.SelectedCatalogTreeViewItem();

            RvtExtDataStore rvtDataStore = new RvtExtDataStore(catalogUid,
              CommonConstData.Common.RvtElmntDatEntryShemaName,
              CommonConstData.Common.RvtElmntDatSchemaGuidStr,
              CommonConstData.Common.RvtElmntDatFieldName,
              Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public,
              Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);


            foreach (Element actualElmntInst in elmtsSelected)
            {
                ElementId typeId = actualElmntInst.GetTypeId();

                ElementType elementType = uiDoc.Document.GetElement(typeId) as ElementType;

                if (elementType == null) { continue; }


                SelectedTreeViewItem viewItemRoot = new SelectedTreeViewItem();

                viewItemRoot.Title = actualElmntInst.Category.Name;
                // The root node carries the category's id, not an element id.
                viewItemRoot.RvtObjId = actualElmntInst.Category.Id.Value;
                viewItemRoot.IsRvtObj = true;

                SelectedTreeViewItem viewItemFamily = new SelectedTreeViewItem();
                viewItemFamily.Title = elementType.FamilyName;
                // The family node has no element id, so it has nothing to unlink.
                viewItemFamily.IsRvtObj = true;
                viewItemRoot.Childs.Add(viewItemFamily);

                // The type's links are read from its own storage, separate from the instance's.
                var typeData = rvtDataStore.GetData(uiDoc.Document, elementType, false);

                // получаем список объектов каталога
                var selectedCatalogEntries = CatalogElement.GetCatElmntColl(typeData);


                SelectedTreeViewItem viewcatelmentSelected = new SelectedTreeViewItem();

                viewcatelmentSelected.Title = elementType.Name;
                // The type node carries the type's id, so removing a link from this node edits the
                // type's storage.
                viewcatelmentSelected.RvtObjId = elementType.Id.Value;
                viewcatelmentSelected.Type_Uid = elementType.UniqueId;
                viewcatelmentSelected.Inst_UId = actualElmntInst.UniqueId;
                viewcatelmentSelected.Inst_Category_Name = actualElmntInst.Category.Name;
                viewcatelmentSelected.Type_FamilyName = elementType.FamilyName;
                viewcatelmentSelected.Type_Name = elementType.Name;

                foreach (var catelmnt in selectedCatalogEntries)
                {
                    viewcatelmentSelected.CatalogIds.Add(new CatalogItem(catelmnt.CatalogElementId));
                }

                viewItemFamily.Childs.Add(viewcatelmentSelected);


                // The instance's own links are read next, from the same catalog's store.
                var data = rvtDataStore.GetData(uiDoc.Document, actualElmntInst, false);

                var selectedCatalogEntries2 = CatalogElement.GetCatElmntColl(data);

                // The instance node carries the element's id, so removals here edit only the
                // instance.
                var viewItemElement_Select = new SelectedTreeViewItem()
                {
                    Title = actualElmntInst.Name,
                    RvtObjId = actualElmntInst.Id.Value,
                    Type_Uid = elementType.UniqueId,
                    Inst_UId = actualElmntInst.UniqueId,
                    Inst_Category_Name = actualElmntInst.Category.Name,
                    Type_FamilyName = elementType.FamilyName,
                    Type_Name = elementType.Name
                };

                foreach (var cat in selectedCatalogEntries2)
                {
                    viewItemElement_Select.CatalogIds.Add(new CatalogItem(cat.CatalogElementId));
                }
                viewcatelmentSelected.Childs.Add(viewItemElement_Select);


                // The root is passed to AddToCatalogSelected together with all its children.
                selectedCatalogTreeViewItem.AddToCatalogSelected(viewItemRoot);
            }


            return selectedCatalogTreeViewItem;
        }

        /// <summary>
        /// Lock object for Instance. As a static field initializer it is set before Instance first
        /// reads it, so the lock never receives null.
        /// </summary>
        private static object syncRoot = new Object();
    }
}
