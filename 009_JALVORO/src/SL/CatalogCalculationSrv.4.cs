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
                    dynamic parameterList = item.Parameters;
                    foreach (var item2 in parameterList)
                    {
                        // A parameter is dropped only when both its quantity is zero and its value
                        // text is empty; either one alone keeps the row.
                        if (!(item2.Quantity == 0 && item2.ValueExpression == ""))
                        {
                            dynamic dynamica = new System.Dynamic.ExpandoObject();
                            dynamica.ProductName = item.ProductName;
                            dynamica.Code = item.Code;
                            dynamica.Material = item.Material;
                            dynamica.CategoryName = item.Category;
                            dynamica.Spec = item.Spec;
                            dynamica.Model = item.Model;
                            dynamica.Brand = item.Brand;

                            dynamica.ParameterName = item2.Name;
                            dynamica.Description = item2.Description;
                            dynamica.ParameterType = item2.ParameterType;
                            dynamica.Value = item2.Quantity;
                            dynamica.Sort = item2.Sort;
                            dynamica.ParameterType = item2.ParameterType;
                            dynamica.ShowMode = item2.ShowMode;
                            dynamica.IsValue = item2.IsValue;
                            // For the "个" base unit the quantity is taken as is with ratio 1; any
                            // other unit is converted, e.g. rate 0.5 with quantity 4 gives Total
                            // 2.
                            if (((string)item2.BaseUnit).Equals("个"))
                            {
                                dynamica.Unit = item2.BaseUnit;
                                dynamica.Ratio = 1;
                                dynamica.Total = item2.Quantity;
                            }
                            else
                            {
                                dynamica.Unit = item2.ConvertUnit;
                                dynamica.Ratio = item2.ConvertRate;
                                dynamica.Total = item2.ConvertRate * item2.Quantity;
                            }
                            dynamica.ParameterValue = item2.ValueExpression;
                            list2.Add(dynamica);
                        }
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
