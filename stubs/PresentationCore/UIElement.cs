// Stand-in for WPF's UIElement (PresentationCore) where Mono has none: the base of the elements a form hosts.
namespace System.Windows
{
    public class UIElement
    {
    }
}
