/*
 * Builds one summary object per Catalog_id from dynamic rows, copying descriptive fields and Price
 * from each group's first row, counting rows, summing Quantity, collecting InstId and pricing the
 * total. Failures during building are logged, and the summaries built so far are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TCADCOMMON.CM;

namespace JALVORO.SL
{
    public partial class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        /// <summary>
        /// Empty input returns an empty list.
        /// </summary>
        public List<object> CalculateData(List<object> list)
        {
            // Grouping runs outside the try, so a row without Catalog_id throws to the caller instead
            // of being logged. Groups keep first-seen order.
            var groupedResult = list.ToList().GroupBy(x => ((dynamic)x).Catalog_id).ToList();
            var resultList = new List<object>();
            // An exception in any group ends the loop, and earlier groups stay in the result.
            try
            {
                foreach (var group in groupedResult) //按记录ID循环计算
                {
                    dynamic calculatedData = new System.Dynamic.ExpandoObject();
                    calculatedData.Id = group.Key;
                    // Later rows' Description, ItemCategoryName, UnitDekelValue and Price are
                    // ignored.
                    var record = group.First(); //该记录ID下的第一条族信息，即代表该实体构件信息
                    calculatedData.Description = ((dynamic)record).Description;
                    calculatedData.ItemCategoryName = ((dynamic)record).ItemCategoryName;
                    calculatedData.UnitDekelValue = ((dynamic)record).UnitDekelValue;
                    calculatedData.Price = ((dynamic)record).Price;
                    int F_SF_COUNT = 0;
                    double count = 0;
                    List<long> F_SF_IDS = new List<long>();
                    foreach (dynamic itemFamilyReq in group)//记录ID下的族信息
                    {
                        F_SF_COUNT ++;
                        // Three rows with quantities 2, 3 and 5 give TotalValue 10 and Quantity 3.
                        count += itemFamilyReq.Quantity;
                        // InstId must convert to long, or the dynamic Add throws and the error is
                        // logged.
                        F_SF_IDS.Add(itemFamilyReq.InstId);
                    }
                    calculatedData.InstanceList = F_SF_IDS;
                    // Quantity is the row count, while the summed quantities go to TotalValue.
                    calculatedData.Quantity = F_SF_COUNT;
                    calculatedData.TotalValue = count;
                    // With a first-row Price of 4 and a TotalValue of 10, Sum is 40.
                    calculatedData.Sum = ((dynamic)record).Price * count;

                    resultList.Add(calculatedData);
                }
            }
            catch (Exception ex)
            {
                HostApp.IHstApp.GetService<TCADCATCOM.SL.ILogSrv>().ERR($"CatalogCalculation_Err：{ex.Message}",false);
            }
            return resultList;
        }
    }
}
