using System.Collections.Generic;

namespace TCADCATCOM.PL.Models
{
    /// <summary>
    /// One catalog element of a calculation: its price, the number of elements linked to it, their
    /// total quantity in its unit and the cost.
    /// </summary>
    public class CalculateItemM
    {
        public string Id { get; set; } = string.Empty;
        public string Units { get; set; } = string.Empty;
        public double Price { get; set; }
        public double Sum { get; set; }
        public double TotalValue { get; set; }
        public string ItemCategoryName { get; set; } = string.Empty;
        public int Quantity { get; set; }
        public string Description { get; set; } = string.Empty;
        public List<long> InstanceList { get; set; } = new List<long>();
    }

    public class SelectedCatalogItemM
    {
        public long Type_Id { get; set; }
        public string Catalog_id { get; set; } = string.Empty;
        public string UnitCatValue { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public double Unit_price { get; set; }
        public string Definition { get; set; } = string.Empty;
        public List<long> Instance_Ids { get; set; } = new List<long>();
    }

    public static class DebugM
    {
        /// <summary>
        /// One row of a calculation: a catalog element linked to one model element.
        /// </summary>
        public class Result1M
        {
            public string Uid { get; set; }
            public string CatalogId { get; set; }
            public string Units { get; set; }
            public double UnitPrice { get; set; }
            public double Qty { get; set; }
            public double TotalPrice { get; set; }
            public string Description { get; set; }
            public long InstId { get; set; }
            public string UnitDekelValue { get; set; }
            public string ItemCategoryName { get; set; }
            public string Room_name { get; set; }
            public string Room_number { get; set; }
            public string Inst_Category_Name { get; set; }
            public string Type_FamilyName { get; set; }
            public string Type_Name { get; set; }
        }
    }
}

namespace TCADCATCOM.PL.Models.Localization
{
    public static class Message
    {
        public const string UpdateFolder = "Update";
        public const string Print = "Print";
    }
}
