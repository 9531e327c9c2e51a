/*
 * Dialog code-behind, derived from BaseDialogView, whose only work is loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using JALVORO.Services;
using JALVORO.ViewModels;
namespace JALVORO.PL.Views
{
    /// <summary>
    /// BIM目录生成器视图
    /// </summary>
    public partial class CatalogEditorView : BaseDialogView
    {
        public CatalogEditorView()
        {
            // Creates the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
