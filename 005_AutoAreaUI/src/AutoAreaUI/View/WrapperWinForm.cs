namespace AutoAreaUI.View
{
    /// <summary>
    /// A form that hosts a WPF view (HostMain.Child).
    /// </summary>
    public partial class WrapperWinForm
    {
        public WrapperWinForm()
        {
            InitializeComponent();
            HostMain = elementHost_Main;
        }
    }
}
