// Stand-in for AdWindows (Autodesk.Windows.RibbonTab): a tab of the ribbon.
namespace Autodesk.Windows
{
    public class RibbonTab
    {
        public string Id { get; set; }

        public string Title { get; set; }
    }
}
