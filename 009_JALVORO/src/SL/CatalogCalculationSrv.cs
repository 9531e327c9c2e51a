/*
 * Prices the catalog items attached to Revit elements and groups elements by the room that
 * contains them. The type calculation fetches one catalog item by catId and picks a branch from
 * its Revit unit. For the "Вес" unit, it reads a parameter from each child element and adds size
 * times price for each of the child's catalog ids. For one specific unit UID, it counts the
 * children's catalog ids instead. Room grouping finds the first room that contains each element
 * and appends the element's item ids to that room, changing the rooms passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Autodesk.Revit.DB;
using TCADCATCOM.DL.Enums;
using System.Windows;
using JALVORO;
using JALVORO.DL.DB;
using JALVORO.PL.Presenters;
using JALVORO.PL.Models;
using TCADCATCOM.DL.Models;
using TCADCATCOM.SL;

namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        #region RVT Element Selected

        #region Calculation

        /// <summary>
        /// Catalog items are fetched from ICatalogSrv and failures are logged through ILogSrv with
        /// the method name as prefix. Any exception, such as a null catalog item or a missing
        /// element, stops the whole loop and is only logged.
        /// </summary>
        public void CalculateRvtTypeItem(IList<SelectedTreeViewItemM> childs, Autodesk.Revit.DB.Document doc, string decCatUID, long rvtObjId, string catId)
        {
            double workingPrice = 0;
            int numberOfCatId = 0;
            try
            {
                List<ElementId> ids = new List<ElementId>();
                var Item = HostApp.IHstApp.GetService<ICatalogSrv>()
                    .GetCatalogItemById(decCatUID, catId);
                if (Item.UnitsCatalogM.UnitsRvt.Type.Equals("Вес"))
                {
                    foreach (var child in childs)
                    {
                        ElementId id = new ElementId(child.RvtObjId);
                        Element elmnt = doc.GetElement(id);
                        // The parameter name comes from the type-level item's CalcType, while the
                        // mapping and price come from each child's own catalog entry. For example,
                        // two children with three catalog ids in total give three additions of
                        // size times price.
                        foreach (var item in child.CatalogIds)
                        {
                            ElementId id1;
                            TreeItemM rvt_Item = HostApp.IHstApp.GetService<ICatalogSrv>()
                                .GetCatalogItemById(decCatUID, item.Id);
                            string rvt_map = rvt_Item.UnitsCatalogM.CalculationUnit.Rvt_mapping_per_version;
                            Parameter param = elmnt.LookupParameter(Item.UnitsCatalogM.CalcType.ToString());
                            id1 = elmnt.GetTypeId();
                            Element elmnt1 = doc.GetElement(id1);
                            double dValue = 0;
                            dValue = getElementSize(rvt_map, param);
                            workingPrice += dValue * rvt_Item.Price;
                        }
                    }
                }
                else
                {
                    // Only this UID is counted; any other unit that is not "Вес" leaves both
                    // totals at zero.
                    if (Item.UnitsCatalogM.UnitsRvt.Uid.Equals("38d71202-5e1b-4626-b39b-16f7a7dfa502"))
                    {
                        foreach (var child in childs)
                        {
                            numberOfCatId += child.CatalogIds.Count;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                HostApp.IHstApp.GetService<ILogSrv>().ERR("CalculateRvtTypeItem>" + ex.Message);
            }
        }
        private double getElementSize(string unitVal, Parameter parameter)
        {
            double dVal = 0;
            return dVal;
        }

        /// <summary>
        /// Unlike the type calculation, the parameter name here is fixed to "Вес" rather than taken
        /// from the catalog item. One element is priced against every id in _catalogIds.
        /// </summary>
        public void CalculateRvtInstanceItem(long rvtObjId, IList<CatalogIdM> _catalogIds, Autodesk.Revit.DB.Document doc, string decCatUID)
        {
            double workingPrice = 0;
            try
            {
                ElementId id = new ElementId(rvtObjId);
                Element elmnt = doc.GetElement(id);
                string calcType = "Вес";

                foreach (var item in _catalogIds)
                {
                    var rvt_Item = HostApp.IHstApp.GetService<ICatalogSrv>()
                        .GetCatalogItemById(decCatUID, item.Id);
                    string rvt_map = rvt_Item.UnitsCatalogM.CalculationUnit.Rvt_mapping_per_version;
                    Parameter param = elmnt.LookupParameter(calcType);
                    double dValue = 1;
                    dValue = getElementSize(rvt_map, param);
                    workingPrice += dValue * rvt_Item.Price;
                }
            }
            catch (System.Exception ex)
            {
                HostApp.IHstApp.GetService<ILogSrv>().ERR("CalculateRvtInstanceItem>" + ex.Message);
            }
        }
        #endregion

        #region calculations
        /// <summary>
        /// Elements are dynamic, so RvtObject, RvtObjId and each item's Id are resolved at runtime.
        /// Elements that match no room are skipped.
        /// </summary>
        public List<RoomRvt> FindRoomElements(List<RoomRvt> roomColl, List<dynamic> elements2calculate)
        {
            foreach (var el in elements2calculate.ToList())
            {
                var el_rvt = el.RvtObject;
                int rvt_id = el.RvtObjId;
                //По ElementId (то что в ROOM) ищем в RoomRvt.CatElmntIdColl  Element_Id 
                RoomRvt roomRvt = isRoomContainElmntId(roomColl, rvt_id);
                if (roomRvt != null)
                    foreach (var item in el_rvt)
                    {
                        // The room's collection is changed in place with no duplicate check, so
                        // the returned list is the same object as roomColl.
                        roomRvt.CatElmntIdColl.Add(item.Id);
                    }
            }
            return roomColl;
        }


         
        /// <summary>
        /// Returns the first match in list order, so an element inside overlapping rooms goes to
        /// the earlier room. Returns null when nothing matches or the list is empty.
        /// </summary>
        private RoomRvt isRoomContainElmntId(List<RoomRvt> roomColl, int inst_Id)
        {
            foreach (RoomRvt room in roomColl)
            {
                if (room.IsRoomContainElmnt(inst_Id))
                    return room;
            }
            return null;
        }
        
        #endregion
        #endregion

    }
}
