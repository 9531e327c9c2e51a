// Stand-in for WPF's Window (PresentationFramework) where Mono has none: with no display and no user, a dialog shown
// closes at once with the result set before.
namespace System.Windows
{
    public class Window : Controls.ContentControl
    {
        public bool? DialogResult { get; set; }

        public bool? ShowDialog() => DialogResult;
    }
}
