using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVORO.PL.Models;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.SL;
using Mapper = JALVORO.PL.Models.Mapper;

namespace JALVORO.SL
{
    public interface ICatalogSrv
    {
        UnitsRvtCatalogM LoadUnitsRvtCatalog(string fileFullPass);

        UnitsRvtCatalogM GetUnitsRvtCatalog();

        void LoadAllCatalogs(string libFullPath);

        void UpdateCatalogUnitDefinitions(CatalogInfoM catalogInfoM);

        CatalogM GetCatalogMById(string catalogId);

        Catalog GetCatalogById(string catalogId);

        List<CatalogInfoM> GetCatalogInfoColl();

        IEnumerable<TreeItemM> GetCatItemCollById(string catalogId, string itemId);

        TreeItemM GetCatalogItemById(string catalogId, string itemId);
    }

    /// <summary>
    /// The catalog library: the catalog files (*.xcat) of one folder, and the Revit unit types.
    /// </summary>
    public class CatalogSrv : ICatalogSrv
    {
        public const string CatalogFilePattern = "*.xcat";

        private readonly IJsonSrv _jsonSrv;
        private readonly IEncryptionSrv _encryptionSrv;
        private readonly ILogSrv _logSrv;
        private readonly List<Catalog> _catalogs = new List<Catalog>();
        private UnitsRvtCatalogM _unitsRvtCatalog = new UnitsRvtCatalogM();

        public CatalogSrv(IJsonSrv jsonSrv, IEncryptionSrv encryptionSrv, ILogSrv logSrv)
        {
            _jsonSrv = jsonSrv;
            _encryptionSrv = encryptionSrv;
            _logSrv = logSrv;
        }

        public UnitsRvtCatalogM LoadUnitsRvtCatalog(string fileFullPass)
        {
            _unitsRvtCatalog = _jsonSrv.Read<UnitsRvtCatalog>(fileFullPass).Map();
            return _unitsRvtCatalog;
        }

        public UnitsRvtCatalogM GetUnitsRvtCatalog() => _unitsRvtCatalog;

        /// <summary>
        /// Replaces the library with the catalogs of the folder; a file that cannot be read is logged and left out.
        /// </summary>
        public void LoadAllCatalogs(string libFullPath)
        {
            _catalogs.Clear();
            if (!Directory.Exists(libFullPath))
            {
                _logSrv.WRN("No catalog folder: " + libFullPath);
                return;
            }
            foreach (string file in Directory.GetFiles(libFullPath, CatalogFilePattern))
            {
                try
                {
                    Catalog catalog = _jsonSrv.Read<Catalog>(file);
                    catalog.CatalogInfo.CatalogFullPath = file;
                    _catalogs.Add(catalog);
                }
                catch (Exception ex)
                {
                    _logSrv.ERR($"Catalog {file} not loaded: {ex.Message}");
                }
            }
        }

        public void UpdateCatalogUnitDefinitions(CatalogInfoM catalogInfoM)
        {
            Catalog catalog = GetCatalogById(catalogInfoM.Uid);
            catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions = catalogInfoM.CatalogConfiguration.CatalogUnitDefinitions;
            _jsonSrv.WriteEncryptedCat(_encryptionSrv, catalog, catalog.CatalogInfo.CatalogFullPath);
        }

        public CatalogM GetCatalogMById(string catalogId)
        {
            Catalog catalog = GetCatalogById(catalogId);
            return catalog?.Map(catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions);
        }

        /// <summary>
        /// The loaded catalog with this Uid, or null.
        /// </summary>
        public Catalog GetCatalogById(string catalogId) => _catalogs.Find(c => c.CatalogInfo.Uid == catalogId);

        public List<CatalogInfoM> GetCatalogInfoColl() => _catalogs.Select(c => c.CatalogInfo.Map()).ToList();

        public IEnumerable<TreeItemM> GetCatItemCollById(string catalogId, string itemId)
        {
            Catalog catalog = GetCatalogById(catalogId);
            if (catalog == null) return Enumerable.Empty<TreeItemM>();
            return Flatten(catalog.Data).Where(x => x.ItemId == itemId).Select(x => ToTreeItemM(catalog, x)).ToList();
        }

        /// <summary>
        /// The catalog item with its unit and how that unit is calculated, or null.
        /// </summary>
        public TreeItemM GetCatalogItemById(string catalogId, string itemId) => GetCatItemCollById(catalogId, itemId).FirstOrDefault();

        private static TreeItemM ToTreeItemM(Catalog catalog, TreeItem item)
        {
            TreeItemM itemM = item.Map(catalog, catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions);
            itemM.UnitsCatalogM = catalog.CatalogInfo.Map().Units.UnitsCatalogs.FirstOrDefault(u => u.id == item.CatUnitId);
            return itemM;
        }

        private static IEnumerable<TreeItem> Flatten(IEnumerable<TreeItem> items) =>
            items.SelectMany(x => new[] { x }.Concat(Flatten(x.Children)));
    }
}
