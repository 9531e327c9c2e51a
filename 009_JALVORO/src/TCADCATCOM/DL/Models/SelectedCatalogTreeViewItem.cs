using System.Collections.Generic;

namespace TCADCATCOM.DL.Models
{
    public class CatalogItem
    {
        public CatalogItem(string id) { Id = id; }

        public string Id { get; set; }
    }

    /// <summary>
    /// A node of the tree of selected model elements: category, family, type, instance.
    /// </summary>
    public class SelectedTreeViewItem
    {
        public string Title { get; set; } = string.Empty;
        public long RvtObjId { get; set; }
        public bool IsRvtObj { get; set; }
        public string Type_Uid { get; set; } = string.Empty;
        public string Inst_UId { get; set; } = string.Empty;
        public string Inst_Category_Name { get; set; } = string.Empty;
        public string Type_FamilyName { get; set; } = string.Empty;
        public string Type_Name { get; set; } = string.Empty;
        public List<SelectedTreeViewItem> Childs { get; set; } = new List<SelectedTreeViewItem>();
        public List<CatalogItem> CatalogIds { get; set; } = new List<CatalogItem>();
    }

    public class SelectedCatalogTreeViewItem
    {
        public List<SelectedTreeViewItem> SelectedTreeViewItems { get; } = new List<SelectedTreeViewItem>();

        /// <summary>
        /// Adds a category branch (category, family, type, instance); its category, family and type join the
        /// nodes of the same name already in the tree, its instance is added under them.
        /// </summary>
        public void AddToCatalogSelected(SelectedTreeViewItem item) => Merge(SelectedTreeViewItems, item, 3);

        private static void Merge(List<SelectedTreeViewItem> nodes, SelectedTreeViewItem item, int mergedLevels)
        {
            SelectedTreeViewItem existing = mergedLevels > 0 ? nodes.Find(x => x.Title == item.Title) : null;
            if (existing == null)
                nodes.Add(item);
            else
                item.Childs.ForEach(child => Merge(existing.Childs, child, mergedLevels - 1));
        }
    }
}
