using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using TCADCATCOM.DL.Models;

namespace JALVORO.Utils
{
    public static class CatalogHelper
    {
        public static List<long> ConvertElementToIds(Element element) => new List<long> { element.Id.Value };

        public static List<long> ConvertElementsToIds(List<Element> elements) => elements.Where(e => e != null).Select(e => e.Id.Value).ToList();

        /// <summary>
        /// The catalog element ids in an element's stored links.
        /// </summary>
        public static RvtAttachedData DeserializeRvtAttachedData(string data) => new RvtAttachedData
        {
            RvtDatas = string.IsNullOrWhiteSpace(data) ? new List<RvtData>() : JsonConvert.DeserializeObject<List<RvtData>>(data) ?? new List<RvtData>()
        };

        public static bool IsContainId(RvtAttachedData data, string catalogElementId) => data.RvtDatas.Exists(x => x.CatalogElementId == catalogElementId);
    }
}
