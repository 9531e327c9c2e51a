/*
 * Defines a tree control whose data source, search keyword and ID-display flag are dependency
 * properties, so that a hosting view can bind its item collection, search text and a show-ID
 * switch into it. Each CLR property forwards to GetValue or SetValue, and the constructor loads
 * the markup.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using JALVORO.PL.Converters.BindingConverters;
using JALVORO.PL.Models;
using TCADCATCOM.Utils;

namespace JALVORO.PL.Controls
{
    /// <summary>
    /// TreeViewCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeViewCtrl : UserControl
    {
        #region "依赖属性"
        /// <summary>
        /// 树型控件的数据源
        /// </summary>
        public static readonly DependencyProperty TreeItemsProperty = DependencyProperty.Register(
          "TreeItems", typeof(ObservableCollection<TreeItemM>), typeof(TreeViewCtrl), new PropertyMetadata(new ObservableCollection<TreeItemM>()));

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public static readonly DependencyProperty SearchCriteriaProperty = DependencyProperty.Register(
          "SearchCriteria", typeof(string), typeof(TreeViewCtrl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// This property has no summary. It defaults to false, so reading IsShowId gives false
        /// until a caller sets or binds it.
        /// </summary>
        public static readonly DependencyProperty IsShowIdProperty = DependencyProperty.Register(
        "IsShowId", typeof(bool), typeof(TreeViewCtrl), new PropertyMetadata(false));

        #endregion

        #region "包装属性依赖属性"

        public ObservableCollection<TreeItemM> TreeItems {
            get
            {
                return (ObservableCollection<TreeItemM>)GetValue(TreeItemsProperty);
            }
            set
            {
                // Replacing the collection goes through SetValue, so bindings on TreeItems see the
                // new instance. Changes inside the collection are reported by ObservableCollection
                // itself.
                SetValue(TreeItemsProperty, value);
            }
        }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchCriteria
        {
            get
            {
                // Unless a value was set, this returns the registered default string.Empty rather
                // than null.
                return (string)GetValue(SearchCriteriaProperty);
            }
            set
            {
                SetValue(SearchCriteriaProperty, value);
            }
        }

        /// <summary>
        /// ID显示
        /// </summary>
        public bool IsShowId
        {
            get
            {
                return (bool)GetValue(IsShowIdProperty);
            }
            set
            {
                SetValue(IsShowIdProperty, value);
            }
        }
        #endregion

        public TreeViewCtrl()
        {
            InitializeComponent();
        }
    }
}
