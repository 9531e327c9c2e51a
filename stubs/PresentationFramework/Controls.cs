// Stand-in for WPF's controls (PresentationFramework) where Mono has none: the classes of the controls AutoArea's views
// name, so that the views' types load; nothing here is drawn.
namespace System.Windows.Controls
{
    public class Button : ContentControl { }
    public class CheckBox : ContentControl { }
    public class RadioButton : ContentControl { }
    public class GroupBox : ContentControl { }
    public class TabItem : ContentControl { }
    public class ComboBox : Control { }
    public class ListBox : Control { }
    public class DataGrid : Control { }
    public class TabControl : Control { }
    public class ProgressBar : Control { }
    public class TextBox : Control { }
    public class TextBlock : FrameworkElement { }
    public class StackPanel : FrameworkElement { }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement { }
}
