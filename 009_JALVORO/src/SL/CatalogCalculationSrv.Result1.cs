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
            // Works on a shallow copy, so the caller's list is never modified while rows are
            // built; an empty input yields an empty result.
            var ch22 = list.ToList();
            //最终结果
            var list2 = new List<object>();

            try
            {
                foreach (dynamic item in ch22)
                {
                    dynamic parameterList = item.TypeCalcElements;
                    foreach (var item2 in parameterList)
                    {
                        // One row per catalog element linked to the element, its quantity being the
                        // value mapped from the element's parameters and its sum that quantity at
                        // the item's price: price 12 with quantity 2.5 gives Sum 30.
                        dynamic dynamica = new System.Dynamic.ExpandoObject();
                        dynamica.Uid = item.ModelUid;
                        dynamica.InstId = item.ElementId;
                        dynamica.Type_Id = item.TypeId;
                        dynamica.Inst_Category_Name = item.Category;
                        dynamica.Type_FamilyName = item.FamilyType;
                        dynamica.Type_Name = item.TypeName;

                        dynamica.Catalog_id = item2.ItemCode;
                        dynamica.Description = item2.Description;
                        dynamica.ItemCategoryName = item2.Category;
                        dynamica.Definition = item2.MapName;
                        dynamica.Units = item2.Type;
                        dynamica.UnitDekelValue = item2.Unit;
                        dynamica.Room_name = item2.RoomName;
                        dynamica.Room_number = item2.RoomNumber;
                        dynamica.Price = item2.Price;
                        dynamica.Quantity = item2.MapValue;
                        dynamica.Sum = item2.Price * item2.MapValue;
                        list2.Add(dynamica);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the rows built so far are still returned, so the
                // result may be partial.
                IHstApp.GetService<ILogSrv>().ERR("CatalogCalculationSrv.Result2" + e.Message, false);
            }
            return list2;
        }
    }
}
