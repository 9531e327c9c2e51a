using System.Collections.Generic;
using Newtonsoft.Json;
using TCADCATCOM.DL.Models.CalcSettings;

namespace TCADCATCOM.DL.Models
{
    /// <summary>
    /// A catalog element link attached to a model element, made from its catalog element id; it is
    /// stored, and read back, as the links are.
    /// </summary>
    public class RvtData : CatalogElement
    {
        public RvtData() { }

        public RvtData(string id) { CatalogElementId = id; }
    }

    /// <summary>
    /// The catalog element ids attached to one model element; ToString gives the stored text.
    /// </summary>
    public class RvtAttachedData
    {
        public List<RvtData> RvtDatas { get; set; } = new List<RvtData>();

        public override string ToString() => JsonConvert.SerializeObject(RvtDatas);
    }

    /// <summary>
    /// A model element with the catalog element links on it and on its type.
    /// </summary>
    public class MappingElements
    {
        public Autodesk.Revit.DB.Element Element { get; set; }
        public Autodesk.Revit.DB.ElementType Type { get; set; }
        public List<RvtData> RvtAttachedInst { get; set; }
        public List<RvtData> RvtAttachedType { get; set; }
    }

    public class RvtCategory
    {
        public string Name { get; set; }
    }

    public class RvtFamily
    {
        public string Name { get; set; }
    }

    public class RvtProjCatalogData
    {
        public List<RvtCategory> Categories { get; set; } = new List<RvtCategory>();
        public List<MappingElements> Elements { get; set; } = new List<MappingElements>();
    }

    /// <summary>
    /// A model element linked to a catalog element that the calculation could not give a quantity.
    /// </summary>
    public class NotDeclaredCatItem
    {
        public NotDeclaredCatItem(string categoryName, string familyName, string typeName, long rvtId, string instUid, string typeUid, Utils.RvtCmdType rvtCmdType, CatalogElement catalogElement)
        {
            CategoryName = categoryName;
            FamilyName = familyName;
            TypeName = typeName;
            RvtId = rvtId;
            InstUid = instUid;
            TypeUid = typeUid;
            RvtCmdType = rvtCmdType;
            CatalogElement = catalogElement;
        }

        public string CategoryName { get; }
        public string FamilyName { get; }
        public string TypeName { get; }
        public long RvtId { get; }
        public string InstUid { get; }
        public string TypeUid { get; }
        public Utils.RvtCmdType RvtCmdType { get; }
        public CatalogElement CatalogElement { get; }
    }

    public static class CommonConstData
    {
        public static class Common
        {
            /// <summary>
            /// Where model elements keep their catalog element links: schema, field and vendor.
            /// </summary>
            public const string RvtElmntDatEntryShemaName = "TCADExtDataStore";
            public const string RvtElmntDatSchemaGuidStr = "CatalogElements";
            public const string RvtElmntDatFieldName = "WELVIDEX";

            public const string DLG_SELECTED_TREEVIEW_CATTITLE = "Catalog elements of the selection";
        }

        public static class Messages
        {
            public const string NO_Catalog_Elements = "The selected elements are linked to no catalog element.";
        }
    }
}
