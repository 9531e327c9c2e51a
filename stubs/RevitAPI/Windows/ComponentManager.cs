// Stand-in for AdWindows (Autodesk.Windows.ComponentManager): the host's ribbon.
namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }
}
