/*
 * Dialog code-behind that loads its XAML layout and then sets the caption of the ViewAllElements
 * control.
 */
using System.Windows;
using System.Windows.Controls;
using JALVORO.Services;
using JALVORO.ViewModels;

namespace JALVORO.PL.Views
{
    /// <summary>
    /// 统计模型视图（零件计算）
    /// </summary>
    public partial class CalculateReportSelectionView : BaseDialogView
    {
        public CalculateReportSelectionView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates ViewAllElements; this text
            // replaces any content set in the XAML.
            ViewAllElements.Content = "All elements of the project";
        }
    }
}
