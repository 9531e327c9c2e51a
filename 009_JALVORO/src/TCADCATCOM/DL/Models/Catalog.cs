using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using TCADCATCOM.Utils;

namespace TCADCATCOM.DL.Models
{
    /// <summary>
    /// A catalog: its description and units, and its items as a tree.
    /// </summary>
    public class Catalog
    {
        public CatalogInfo CatalogInfo { get; set; } = new CatalogInfo();

        public List<TreeItem> Data { get; set; } = new List<TreeItem>();
    }

    public class CatalogInfo
    {
        public string Uid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string CreatedDate { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Img_base_64 { get; set; } = string.Empty;

        /// <summary>
        /// Where the catalog was loaded from; set on loading, not stored in the file.
        /// </summary>
        [JsonIgnore]
        public string CatalogFullPath { get; set; } = string.Empty;

        public Units Units { get; set; } = new Units();

        public CatalogConfiguration CatalogConfiguration { get; set; } = new CatalogConfiguration();

        /// <summary>
        /// Returns the id of the catalog unit with this value, adding the unit first when the catalog
        /// has none (ids count from 1).
        /// </summary>
        public int TryToAddUnits(string unitValue)
        {
            UnitsCatalog unit = Units.CatalogUnits.Find(x => x.UnitValue == unitValue);
            if (unit == null)
            {
                int id = Units.CatalogUnits.Count == 0 ? 1 : Units.CatalogUnits.Max(x => x.id) + 1;
                unit = new UnitsCatalog(id, unitValue, CatalogHelper.CalcType.UnKnown);
                Units.CatalogUnits.Add(unit);
            }
            return unit.id;
        }

        public UnitsCatalog FindeUnitCatalogById(int id) => Units.CatalogUnits.Find(x => x.id == id);

        /// <summary>
        /// True when the other info describes this same catalog in a higher version, or in the same
        /// version created later.
        /// </summary>
        public bool IsNewerCatalog(CatalogInfo other)
        {
            if (other == null || other.Uid != Uid) return false;
            int byVersion = ParseVersion(other.Version).CompareTo(ParseVersion(Version));
            return byVersion > 0 || (byVersion == 0 && ParseDate(other.CreatedDate) > ParseDate(CreatedDate));
        }

        private static Version ParseVersion(string version) => System.Version.TryParse(version, out Version v) ? v : new Version(0, 0);

        private static DateTime ParseDate(string date) =>
            DateTime.TryParseExact(date, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.MinValue;
    }

    public class CatalogConfiguration
    {
        public List<CatalogUnitDefinition> CatalogUnitDefinitions { get; set; } = new List<CatalogUnitDefinition>();

        public ExcelConfiguration ExcelConfiguration { get; set; } = new ExcelConfiguration();
    }

    /// <summary>
    /// Where the catalog columns are in its spreadsheet: the sheet, the first row to read, how many
    /// columns to read (0: as many as the first row has) and the column index of each field (-1: none).
    /// </summary>
    public class ExcelConfiguration
    {
        public int IndexShit { get; set; }
        public int StartRow { get; set; } = 1;
        public int MaxAmountColumns { get; set; }
        public int ItemId { get; set; }
        public int Description { get; set; } = 1;
        public int Unit { get; set; } = 2;
        public int Quantity { get; set; } = 3;
        public int Price { get; set; } = 4;
        public int ItemCategoryName { get; set; } = 5;
    }

    /// <summary>
    /// How a catalog unit is calculated in the model: the Revit unit type and calculation unit it maps to.
    /// </summary>
    public class CatalogUnitDefinition
    {
        public string UnitValue { get; set; } = string.Empty;
        public string CalcTypeUid { get; set; } = string.Empty;
        public string CalcTypeUnitsUid { get; set; } = string.Empty;
        public CatalogHelper.CalcType CalcType { get; set; }
    }

    public class Units
    {
        public string Units_system { get; set; } = "Metric";

        public List<UnitsCatalog> CatalogUnits { get; set; } = new List<UnitsCatalog>();
    }

    public class UnitsCatalog
    {
        public UnitsCatalog() { }

        public UnitsCatalog(int id, string unitValue, CatalogHelper.CalcType calcType)
        {
            this.id = id;
            UnitValue = unitValue;
            CalcType = calcType;
        }

        public int id { get; set; }
        public string UnitValue { get; set; } = string.Empty;
        public CatalogHelper.CalcType CalcType { get; set; }
        public string DisplayName { get; set; } = string.Empty;
    }

    /// <summary>
    /// One catalog row. An item id's dot-separated parts give its place in the tree (1, 1.1, 1.1.2).
    /// </summary>
    public class TreeItem
    {
        public TreeItem() { }

        public TreeItem(System.Data.DataRow row, ExcelConfiguration configuration)
        {
            ItemId = Cell(row, configuration.ItemId);
            Description = Cell(row, configuration.Description);
            Unit = Cell(row, configuration.Unit);
            ItemCategoryName = Cell(row, configuration.ItemCategoryName);
            Quantity = int.TryParse(Cell(row, configuration.Quantity), NumberStyles.Any, CultureInfo.InvariantCulture, out int quantity) ? quantity : 0;
            string price = Cell(row, configuration.Price).Replace(',', '.');
            IsPrice = price.Length > 0;
            Price = double.TryParse(price, NumberStyles.Any, CultureInfo.InvariantCulture, out double value) ? value : 0;
        }

        public string ItemId { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public int CatUnitId { get; set; }
        public string ItemCategoryName { get; set; } = string.Empty;
        public int Quantity { get; set; }
        public double Price { get; set; }
        public bool IsPrice { get; set; }
        public bool IsExpanded { get; set; }
        public List<TreeItem> Children { get; set; } = new List<TreeItem>();

        private static string Cell(System.Data.DataRow row, int index) =>
            index >= 0 && index < row.Table.Columns.Count ? row[index].ToString().Trim() : string.Empty;
    }
}
