/*
 * A user control that shows a tree of selected items and, when a node is chosen, fills the hosting
 * view's catalog list with rows for that node. Selection handling gets the catalog service and the
 * main view model's active catalog uid from the host, writes the node into the parent view model's
 * ForShow, and finds the list by name in the parent. ParentObj must therefore hold a
 * SelectedTreeView before any event fires. Focus changes in the tree enable or disable the
 * parent's clear button.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using JALVORO.PL.Models;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Views;
using JALVORO.SL;
using TCADCATCOM.Utils;

namespace JALVORO.PL.Controls
{
    /// <summary>
    /// Логика взаимодействия для SelectedTreeViewCtrl.xaml
    /// </summary>
    public partial class SelectedTreeViewCtrl : UserControl
    {
        /// <summary>
        /// Holds the tree's items. The default collection is created once, when the property is
        /// registered.
        /// </summary>
        public static readonly DependencyProperty SelectedTreeViewProperty = 
            DependencyProperty.Register(
                nameof(SelectedTreeViewItemMs), 
                typeof(ObservableCollection<SelectedTreeViewItemM>), 
                typeof(SelectedTreeViewCtrl), 
                new PropertyMetadata(new ObservableCollection<SelectedTreeViewItemM>()));
        public ObservableCollection<SelectedTreeViewItemM> SelectedTreeViewItemMs
        {
            get { return (ObservableCollection<SelectedTreeViewItemM>)GetValue(SelectedTreeViewProperty); }
            set { SetValue(SelectedTreeViewProperty, value); }
        }

        /// <summary>
        /// Search text for the selected tree. It starts as an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty SearchCriteriaProperty =
            DependencyProperty.Register(nameof(SearchCriteriaSelected), typeof(string), typeof(SelectedTreeViewCtrl), new PropertyMetadata(string.Empty));
        public string SearchCriteriaSelected
        {
            get { return (string)GetValue(SearchCriteriaProperty); }
            set { SetValue(SearchCriteriaProperty, value); }
        }

        /// <summary>
        /// Every handler casts this value to SelectedTreeView and looks up named elements inside
        /// it.
        /// </summary>
        public static readonly DependencyProperty ParentProps =
            DependencyProperty.Register(nameof(ParentObj), typeof(object), typeof(SelectedTreeViewCtrl));
        public object ParentObj
        {
            get { return GetValue(ParentProps); }
            set { SetValue(ParentProps, value); }
        }

        public SelectedTreeViewCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// e.NewValue is null when the selection is cleared. ForShow is still assigned, so it
        /// becomes null, and the list is cleared in both branches.
        /// </summary>
        private void selectedTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedTreeViewItemM selectedTrwM = (SelectedTreeViewItemM)e.NewValue;

            ICatalogSrv catalogSrv = HostApp.IHstApp.GetService<ICatalogSrv>();
            // Both lookups run on every selection change, so they use the catalog that is active
            // at that moment.
            string activeCatalogUId = HostApp.IHstApp.GetService<MainVM>().ActiveCatalogInfo.Uid;

            FrameworkElement? parent = (SelectedTreeView)ParentObj;
            ((SelectedTreeViewVM)parent.DataContext).ForShow = selectedTrwM;
            // nameof yields the text "lvCatalogItemElement", which must match the element's name
            // in the parent's markup.
            ListView lvCatalogItemElement = (ListView)parent.FindName(nameof(lvCatalogItemElement));

            if (selectedTrwM != null && selectedTrwM.IsRvtObj)
            {
                lvCatalogItemElement.Items.Clear();

                // Computed once per selection because it depends only on the node, not on each
                // catalog id.
                RvtCmdType cmdType = getRvtCmdType(selectedTrwM);

                // Each id is resolved against the active catalog, and only items flagged
                // IsCatalogElement become rows. For example, three ids with two elements give two
                // rows.
                foreach (CatalogIdM catalogId in selectedTrwM.CatalogIds)
                {
                    TreeItemM catalogItem = catalogSrv.GetCatalogItemById(activeCatalogUId, catalogId.Id);

                    if (catalogItem.IsCatalogElement)
                    {
                        lvCatalogItemElement.Items.Add(new ListViewCatItem("CATALOGITEMELEMENTSMT", catalogId.Id, selectedTrwM.RvtObjId, cmdType, true)
                        {
                            Type_Uid = selectedTrwM.Type_Uid,
                            Inst_UId = selectedTrwM.Inst_UId,
                            Inst_Category_Name = selectedTrwM.Inst_Category_Name, 
                            Type_FamilyName = selectedTrwM.Type_FamilyName,
                            Type_Name = selectedTrwM.Type_Name,
                            CatObjDescription = catalogItem.Description,
                            CalcUnitName = catalogItem.UnitsCatalogM.UnitValue,
                            CalcType = catalogItem.UnitsCatalogM.UnitsRvt.Type,
                            CatObjPrice = catalogItem.Price
                        });
                    }
                }
            }
            else
            {
                lvCatalogItemElement.Items.Clear();
            }
        }

        /// <summary>
        /// The checks run in a fixed order. A node flagged as both instance and type gives
        /// INSTANCE, and a node with neither flag gives CATEGORY.
        /// </summary>
        private RvtCmdType getRvtCmdType(SelectedTreeViewItemM model)
        {
            if (model.IsInstance) return RvtCmdType.INSTANCE;
            if (model.IsType) return RvtCmdType.TYPE;
            return RvtCmdType.CATEGORY;
        }

        /// <summary>
        /// Focus makes the parent's clear button usable and fully opaque. Losing focus disables it
        /// and dims it to 0.2.
        /// </summary>
        private void selectedTreeView_GotFocus(object sender, RoutedEventArgs e)
        {
            var btnClearSelectedTrw = (Button)((SelectedTreeView)ParentObj).FindName("btnClearSelectedTrw");
            btnClearSelectedTrw.IsEnabled = true;
            btnClearSelectedTrw.Opacity = 1;
        }

        private void selectedTreeView_LostFocus(object sender, RoutedEventArgs e)
        {
            var btnClearSelectedTrw = (Button)((SelectedTreeView)ParentObj).FindName("btnClearSelectedTrw");
            btnClearSelectedTrw.IsEnabled = false;
            btnClearSelectedTrw.Opacity = 0.2;
        }
    }
}
