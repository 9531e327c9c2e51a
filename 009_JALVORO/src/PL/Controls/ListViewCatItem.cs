using System.Collections.Generic;
using System.Dynamic;
using TCADCATCOM.Utils;

namespace JALVORO.PL.Controls
{
    public class ListViewCatItem
    {
        /// <summary>
        /// These string fields start empty rather than null, so the export never carries a null
        /// unless one is assigned.
        /// </summary>
        public string CatObjDescription { get; set; } = string.Empty;
        public string CalcUnitName { get; set; } = string.Empty;
        public string CalcType { get; set; } = string.Empty;
        public string Type_Uid { get; set; } = string.Empty;
        public string Inst_UId { get; set; } = string.Empty;
        public string Inst_Category_Name { get; set; } = string.Empty;
        public string Type_FamilyName { get; set; } = string.Empty;
        public string Type_Name { get; set; } = string.Empty;

        /// <summary>
        /// ID, Value, RvtObjId and RvtCmdType have no defaults and are always set here.
        /// IsCatalogObj is false unless the caller says otherwise.
        /// </summary>
        public ListViewCatItem(string iD,string value,long rvtObjId, RvtCmdType rvtCmdType, bool isCatalogObj = false)
        {
            ID = iD;
            Value = value;
            RvtObjId = rvtObjId;
            IsCatalogObj = isCatalogObj;
            RvtCmdType = rvtCmdType;
        }
        public bool IsCatalogObj { get; set; }
        public string ID { get; set; }
        public string Value { get; set; }
        public long RvtObjId { get; set; }

        public RvtCmdType RvtCmdType { get; set; }

        public double CatObjPrice {  get; set; }

        /// <summary>
        /// Always returns a one-element list holding the five identifier fields, keyed uid,
        /// instUid, instanceCategoryName, familyName and typeName, and the element (Element) in the
        /// active document (Document), as a selected element is. The keys are the contract for
        /// whoever reads the list, so keep them unchanged.
        /// </summary>
        public List<object> ToRvtElmntColl()
        {
            List<object> elmtsDataList = new List<object>();
            // The ExpandoObject is built with these member names at runtime, so renaming a
            // property here leaves the keys untouched.
            dynamic elmtObj = new ExpandoObject();
            elmtObj.uid = Type_Uid;
            elmtObj.instUid = Inst_UId;
            elmtObj.instanceCategoryName = Inst_Category_Name;
            elmtObj.familyName = Type_FamilyName;
            elmtObj.typeName = Type_Name;
            elmtObj.Document = HostApp.IHstApp.GetService<PL.ViewModels.HostVM>().RvtDataProvider.RvtUIApp.ActiveUIDocument.Document;
            elmtObj.Element = elmtObj.Document.GetElement(Inst_UId);
            elmtsDataList.Add(elmtObj);
            return elmtsDataList;
        }
    }
}
