using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TCADCATCOM.DL.Models.CalcSettings
{
    /// <summary>
    /// A link from a model element to a catalog element, with the element parameters its quantity is
    /// calculated from. A model element keeps its links as the JSON text of a list of them.
    /// </summary>
    public class CatalogElement
    {
        public CatalogElement() { }

        public CatalogElement(string catalogUid, string catalogElementId, string name)
        {
            CatalogUid = catalogUid;
            CatalogElementId = catalogElementId;
            Name = name;
        }

        public string CatalogUid { get; set; } = string.Empty;
        public string CatalogElementId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();

        public bool IsBlank() => string.IsNullOrEmpty(CatalogElementId);

        public List<Parameter> GetCalculationElementColl() => Parameters;

        public static List<CatalogElement> GetCatElmntColl(string data) =>
            string.IsNullOrWhiteSpace(data) ? new List<CatalogElement>() : JsonConvert.DeserializeObject<List<CatalogElement>>(data) ?? new List<CatalogElement>();

        /// <summary>
        /// Returns the stored text of the links with this one added, or replacing the link to the same
        /// catalog element.
        /// </summary>
        public static string UpdateRvtColl(CatalogElement catalogElement, List<CatalogElement> catalogElements) =>
            UpdateRvtColl(new List<CatalogElement> { catalogElement }, catalogElements);

        public static string UpdateRvtColl(List<CatalogElement> newElements, List<CatalogElement> catalogElements)
        {
            foreach (CatalogElement element in newElements)
            {
                catalogElements.RemoveAll(x => x.CatalogUid == element.CatalogUid && x.CatalogElementId == element.CatalogElementId);
                catalogElements.Add(element);
            }
            return JsonConvert.SerializeObject(catalogElements);
        }

        public static string RemoveCatElement(string catalogElementId, string data)
        {
            List<CatalogElement> catalogElements = GetCatElmntColl(data);
            catalogElements.RemoveAll(x => x.CatalogElementId == catalogElementId);
            return JsonConvert.SerializeObject(catalogElements);
        }

        /// <summary>
        /// The stored link to this catalog element, or a blank one.
        /// </summary>
        public static CatalogElement GetCatElmntById(string data, string catalogUid, string catalogElementId) =>
            GetCatElmntColl(data).FirstOrDefault(x => x.CatalogUid == catalogUid && x.CatalogElementId == catalogElementId) ?? new CatalogElement();
    }

    /// <summary>
    /// An element parameter a quantity is calculated from, named as ParameterM.GetBuiltInParameterName gives it.
    /// </summary>
    public class Parameter
    {
        public Parameter() { }

        public Parameter(string name, bool isBuiltIn, string value)
        {
            Name = name;
            IsBuiltIn = isBuiltIn;
            Value = value;
        }

        public string Name { get; set; } = string.Empty;
        public bool IsBuiltIn { get; set; }
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// Catalog links by element type (or by instance), to be carried to another model.
    /// </summary>
    public class MappingRules
    {
        public string LanguageType { get; set; } = string.Empty;

        public List<RuleElement> RuleElements { get; set; } = new List<RuleElement>();

        /// <summary>
        /// Adds a type rule once per type; the links of a type already present join its rule.
        /// </summary>
        public void TryAddRuleElementType(RuleElement ruleElement)
        {
            RuleElement existing = RuleElements.Find(x => x.IsElementType && x.RvtTypeUID == ruleElement.RvtTypeUID);
            if (existing == null)
            {
                RuleElements.Add(ruleElement);
                return;
            }
            foreach (CatalogElement element in ruleElement.CatalogElements)
            {
                if (!existing.CatalogElements.Exists(x => x.CatalogUid == element.CatalogUid && x.CatalogElementId == element.CatalogElementId))
                    existing.CatalogElements.Add(element);
            }
        }
    }

    public class RuleElement
    {
        public RuleElement() { }

        public RuleElement(string categoryName, string familyName, string typeName, string rvtTypeUid)
        {
            CategoryName = categoryName;
            FamilyName = familyName;
            TypeName = typeName;
            RvtTypeUID = rvtTypeUid;
        }

        public string CategoryName { get; set; } = string.Empty;
        public string FamilyName { get; set; } = string.Empty;
        public string TypeName { get; set; } = string.Empty;
        public string RvtTypeUID { get; set; } = string.Empty;
        public bool IsElementType { get; set; }
        public List<CatalogElement> CatalogElements { get; set; } = new List<CatalogElement>();
    }
}
