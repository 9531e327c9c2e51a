/*
 * Flattens calculated model elements into one dynamically typed row per linked catalog item,
 * copying the element's identity fields and the item's catalog, room and pricing fields into each
 * row. Failures are logged and the rows built so far are returned.
 */
using HostApp;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using TCADCATCOM.Calculation;
using TCADCATCOM.SL;


namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        ///        获得结果0606
        public List<object> Result1(List<object> list)
        {
            // ToList runs outside the try block, so a null list throws to the caller instead of
            // being logged.
            var elements = list.ToList();
            //最终结果
            var rows = new List<object>();

            try
            {
                // Members are bound at run time, so an element lacking any property read below
                // throws here and ends the whole loop.
                foreach (dynamic item in elements)
                {
                    dynamic parameterList = item.TypeCalcElements;
                    // An element whose collection is empty adds no rows.
                    foreach (var item2 in parameterList)
                    {
                        // One row per catalog element linked to the element, its quantity being the
                        // value mapped from the element's parameters and its sum that quantity at
                        // the item's price: price 12 with quantity 2.5 gives Sum 30.
                        dynamic row = new System.Dynamic.ExpandoObject();
                        row.Uid = item.ModelUid;
                        row.InstId = item.ElementId;
                        row.Type_Id = item.TypeId;
                        row.Inst_Category_Name = item.Category;
                        row.Type_FamilyName = item.FamilyType;
                        row.Type_Name = item.TypeName;

                        row.Catalog_id = item2.ItemCode;
                        row.Description = item2.Description;
                        row.ItemCategoryName = item2.Category;
                        row.Definition = item2.MapName;
                        row.Units = item2.Type;
                        row.UnitDekelValue = item2.Unit;
                        row.Room_name = item2.RoomName;
                        row.Room_number = item2.RoomNumber;
                        row.Price = item2.Price;
                        row.Quantity = item2.MapValue;
                        // The multiply is bound at run time and fails if the two values' types
                        // have no multiply operator.
                        row.Sum = item2.Price * item2.MapValue;
                        rows.Add(row);
                    }
                }
            }
            catch (Exception e)
            {
                IHstApp.GetService<ILogSrv>().ERR("CatalogCalculationSrv.Result2" + e.Message, false);
            }
            // After an exception this holds only the rows added before the failure.
            return rows;
        }
    }
}
