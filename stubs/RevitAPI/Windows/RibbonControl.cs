// Stand-in for AdWindows (Autodesk.Windows.RibbonControl): the ribbon and its tabs.
using System.Collections.Generic;

namespace Autodesk.Windows
{
    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }
}
