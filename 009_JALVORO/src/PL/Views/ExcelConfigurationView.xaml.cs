/*
 * Dialog code-behind, derived from BaseDialogView, whose constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALVORO.PL.Views
{
    /// <summary>
    /// ExcelConfigurationView.xaml 的交互逻辑
    /// </summary>
    public partial class ExcelConfigurationView : BaseDialogView
    {
        public ExcelConfigurationView()
        {
            // Builds the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
