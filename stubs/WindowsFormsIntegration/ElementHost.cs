// Stand-in for WPF's ElementHost (WindowsFormsIntegration) where Mono has none: a Windows Forms control holding a WPF
// element, so that the forms hosting AutoArea's views load; with no WPF, the element is kept and never drawn.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
