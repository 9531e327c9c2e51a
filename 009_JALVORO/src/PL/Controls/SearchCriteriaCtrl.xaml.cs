/*
 * A search box control whose SearchCriteria string can be bound from XAML. When its key handler
 * sees Enter, it runs the search command of the CatalogBrowserTreeVM that is the control's
 * DataContext.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JALVORO.DL;
using JALVORO.PL.ViewModels;

namespace JALVORO.PL.Controls
{
    /// <summary>
    /// Interaction logic for SearchCriteriaCtrl.xaml
    /// </summary>
    public partial class SearchCriteriaCtrl : UserControl
    {
        #region -----=== Dependentcy Property ===-----

        public string SearchCriteria
        {
            get { return (string)GetValue(SearchCriteriaProperty); }
            set { SetValue(SearchCriteriaProperty, value); }
        }

        /// <summary>
        /// The default is string.Empty, so the getter returns an empty string, not null, until a
        /// binding or caller sets a value.
        /// </summary>
        public static readonly DependencyProperty SearchCriteriaProperty
            = DependencyProperty.Register("SearchCriteria", typeof(string), typeof(SearchCriteriaCtrl),
                new PropertyMetadata(string.Empty));
        #endregion

        public SearchCriteriaCtrl()
        {
            InitializeComponent();
        }

        private bool IsNull(object obj)
        {
            if (obj == null)
            {
                return true;
            }
            return false;
        }

        private void TextBox_KeyEnterUpdate(object sender, KeyEventArgs e)
        {
            var dataProvider = HostApp.IHstApp.GetService<IDataProvider>();

            if (e.Key == Key.Enter)
            {
                //Refesh tree
                TextBox objTb = (TextBox)sender;
                if (IsNull(objTb))
                {
                    return;
                }

                // The direct cast throws if the DataContext is some other type; a null DataContext
                // passes the cast and is stopped by the check below.
                CatalogBrowserTreeVM vM = (CatalogBrowserTreeVM)this.DataContext;
                if (IsNull(vM))
                {
                    return;
                }

                vM.SearchCatalogCmd.Execute(null);
            }
        }
    }
}
