// Stand-in for WPF's element classes (PresentationFramework) where Mono has none: the bases the add-ins' views derive
// from, so that their types load; with no display, nothing here is drawn.
namespace System.Windows
{
    public class FrameworkElement
    {
        public object DataContext { get; set; }

        /// <summary>
        /// Raised once the element is part of a displayed tree, which the stand-in never has.
        /// </summary>
        public event EventHandler Initialized;
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
    }

    public class ProgressBar : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
    }
}

namespace System.Windows
{
    public class Window : Controls.ContentControl
    {
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Hooks up the event setters of a view's styles (generated from its XAML).
    /// </summary>
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
