/*
 * Window code-behind, derived from BaseView, whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALVORO.PL.Views
{
    /// <summary>
    /// BIM目录浏览窗口  
    /// </summary>
    public partial class CatalogBrowserTreeView : BaseView
    {
        public CatalogBrowserTreeView()
        {
            // Builds the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
