using System;
using System.Collections.Generic;
using System.Linq;
using TCADCOMMON.CM;

namespace JALVORO.SL
{
    public class CatalogCalculationSrv : ICatalogCalculationSrv
    {
        public List<object> CalculateData(List<object> list)
        {
            // Grouping runs outside the try, so a record without F_CF_TYPE throws to the caller
            // instead of being logged. Groups keep first-seen order.
            var groupedResult = list.ToList().GroupBy(x => ((dynamic)x).F_CF_TYPE).ToList();
            var resultList = new List<object>();
            try
            {
                foreach (var group in groupedResult) //按记录ID循环计算
                {
                    dynamic calculatedData = new System.Dynamic.ExpandoObject();
                    ((dynamic)calculatedData).F_CF_TYPE = group.Key;
                    // Groups are never empty, so First cannot throw.
                    var record = group.First(); //该记录ID下的第一条族信息，即代表该实体构件信息
                    ((dynamic)calculatedData).F_SF_NAME = ((dynamic)record).F_SF_NAME;
                    ((dynamic)calculatedData).F_SF_TOTAL_LENGTH = ((dynamic)record).F_SF_TOTAL_LENGTH;
                    ((dynamic)calculatedData).F_SF_TOTAL_VOL = ((dynamic)record).F_SF_TOTAL_VOL;
                    ((dynamic)calculatedData).F_SF_SPEC = ((dynamic)record).F_SF_SPEC;
                    ((dynamic)calculatedData).F_SF_UNIT = ((dynamic)record).F_SF_UNIT;
                    int F_SF_COUNT = 0;
                    double count = 0;
                    double wgt = 0;
                    List<long> F_SF_IDS = new List<long>();
                    foreach (dynamic itemFamilyReq in group)//记录ID下的族信息
                    {
                        F_SF_COUNT ++;
                        // Three records with F_SF_NUM 2, 3 and 5 give F_SF_NUM 10 and F_SF_COUNT
                        // 3.
                        count += itemFamilyReq.F_SF_NUM;
                        wgt += itemFamilyReq.F_SF_COUNT;
                        F_SF_IDS.Add(itemFamilyReq.F_SF_ID);
                    }
                    ((dynamic)calculatedData).F_SF_TOTAL_WEIGHT = wgt;
                    ((dynamic)calculatedData).F_SF_IDS= F_SF_IDS;
                    ((dynamic)calculatedData).F_SF_COUNT = F_SF_COUNT;
                    ((dynamic)calculatedData).F_SF_NUM = count;

                    // Added only after every field is set, so a group that fails midway is never
                    // returned.
                    resultList.Add(calculatedData);
                }
            }
            catch (Exception ex)
            {
                // Groups finished before the error are still returned.
                HostApp.IHstApp.GetService<TCADCATCOM.SL.ILogSrv>().ERR($"CatalogCalculation_Err：{ex.Message}",false);
            }
            return resultList;
        }
    }
}
