// Stand-in for the Revit API (Autodesk.Revit.UI.RibbonPanel): a panel of a ribbon tab and its buttons.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();

        internal RibbonPanel(string name) { Name = name; }

        public string Name { get; set; }

        internal string TabName { get; set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = itemData is PushButtonData data ? new PushButton(data) : new RibbonItem(itemData.Name);
            _items.Add(item);
            return item;
        }

        public IList<RibbonItem> GetItems() => _items;
    }
}
