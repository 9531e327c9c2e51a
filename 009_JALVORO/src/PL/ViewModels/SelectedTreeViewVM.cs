/*
 * Backs a dialog that shows a tree of Revit elements, held as SelectedTreeViewItemM roots in
 * SelectedTreeViewItemMs. Setting ExpandTree or SearchCriteriaSelected pushes the change to every
 * root, and each root expands or filters its own subtree. ForShow is the item to show: setting it
 * refreshes the button tooltip, and ShowSelectedRvtItemsCmd turns it into a list of element ids
 * for IDataProvider. The other commands hand work to MainVM, the catalog service or the dialog
 * base: recalculating for the selection, opening parameter mapping for a catalog file, and closing
 * with a true result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using JALVORO.DL;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Input;
using JALVORO.PL.Controls;
using JALVORO.PL.Models;
using JALVORO.PL.Views;
using JALVORO.SL;
using TCADCATCOM.Utils;
using Element = Autodesk.Revit.DB.Element;
using Window = System.Windows.Window;

namespace JALVORO.PL.ViewModels
{
    public class SelectedTreeViewVM : BaseDialogVM
    {
        #region fields 
        private bool expandTree;
        private string toolTipShowSelectedBtn;
        private SelectedTreeViewItemM forShow;
        private ObservableCollection<SelectedTreeViewItemM> _selectedTreeViewItemMs = new ObservableCollection<SelectedTreeViewItemM>();
        public List<object[]> ListElementsForDelete { get; set; } = new List<object[]>();

        private string _searchCriteria;
        private SelectedTreeViewItemM _selectedTreeViewItemM = new SelectedTreeViewItemM();

        #endregion

        #region Ctors 
        public SelectedTreeViewVM(UIApplication uiapp)
        {
            _initCommands();
        }



        #endregion
            #region properties 
        public ObservableCollection<SelectedTreeViewItemM> SelectedTreeViewItemMs
        {
            get => _selectedTreeViewItemMs;
            set { SetProperty(ref _selectedTreeViewItemMs,value);OnPropertyChanged(); }
        }


        public bool ExpandTree
        {
            get => expandTree;
            set
            {
                SetProperty(ref expandTree, value);
                OnPropertyChanged();
                // Runs after the value is stored, so doExpandTree reads the new ExpandTree and
                // passes it down to every root.
                doExpandTree();
            }
        }

        private void doExpandTree()
        {
            foreach (SelectedTreeViewItemM e in _selectedTreeViewItemMs)
            {
                e.DoExpandAll(ExpandTree);
            }
        }

        public string ToolTipShowSelectedBtn
        {
            get => toolTipShowSelectedBtn;
            set { SetProperty(ref toolTipShowSelectedBtn, value);OnPropertyChanged(); }
        }
        public SelectedTreeViewItemM ForShow
        {
            get => forShow;
            set
            {
                SetProperty(ref forShow, value);
                OnPropertyChanged();
                // A null ForShow leaves the previous tooltip text in place.
                updateToolTip();
            }
        }
        public string CatalogUid { get; set; }

        public string SearchCriteriaSelected
        {
            get => _searchCriteria;
            set
            {
                SetProperty(ref _searchCriteria,value);
                // Each root applies the filter to its own subtree. The value is passed on as
                // given, including null or empty.
                UseSearchCriteria(_searchCriteria);
                
            }
        }

        private void UseSearchCriteria(string searchCriteria)
        {
            foreach (SelectedTreeViewItemM e in _selectedTreeViewItemMs)
            {
                e.FilterTreeViewItem(searchCriteria);
            }
        }

        public double BrowserFontSize
        {
            // There is no setter or backing field, so each read goes to MainVM's AppSettings and
            // the size follows that setting whenever a binding re-reads it.
            get => HostApp.IHstApp.GetService<MainVM>().AppSettings.BrowserFontSize;
              
        }

        public SelectedTreeViewItemM SelectedTreeViewItemM
        {
            get => _selectedTreeViewItemM;
            set { SetProperty(ref _selectedTreeViewItemM, value);OnPropertyChanged(); }
        }
        #endregion

        #region Commands 

        public RelayCommand CalculateItemsCmd { get; private set; }
        public RelayCommand<object> OpenParameterMapingCmd { get; private set; }
        public RelayCommand ExpandTreeCmd { get; private set; }
        public RelayCommand ShowSelectedRvtItemsCmd { get; private set; }
        public RelayCommand CloseCurrentViewCmd { get; private set; }


        /// <summary>
        /// Every CanExecute here returns true, so all five commands are always enabled.
        /// </summary>
        void _initCommands()
        {
            CalculateItemsCmd = new RelayCommand(() => OnCalculateItems(), CanCalculateItems);
            OpenParameterMapingCmd = new RelayCommand<object>(param => OnOpenParameterMaping(param), param => CanOpenParameterMaping());
            ExpandTreeCmd = new RelayCommand(() => OnExpandTree(), CanExpandTree);
            ShowSelectedRvtItemsCmd = new RelayCommand(() => OnShowSelectedRvtItems(), CanShowSelectedRvtItems);
            CloseCurrentViewCmd = new RelayCommand(() => OnCloseCurrentView(), CanCloseCurrentView);
        }

        private void OnCloseCurrentView()
        {
            // DlgResult is set first, so it is already in place when CloseWithoutResultCmd closes
            // the dialog.
            DlgResult = true;
            CloseWithoutResultCmd.Execute(null);
            
        }

        private bool CanCloseCurrentView()
        {
            return true;
        }

        private void OnCalculateItems()
        {
            MainVM _mainVM = HostApp.IHstApp.GetService<MainVM>();
            // Delegates to MainVM's calculate command with the string form of
            // RvtFilterType.selection, that is "selection".
            _mainVM.CalculateCmd.Execute(RvtFilterType.selection.ToString());
            
            
        }

        private bool CanCalculateItems()
        {
            return true;
        }

        private void OnOpenParameterMaping(object? param)
        {
            // The parameter must be a ListViewCatItem, and any other type makes the cast throw.
            // Its Value is the item id looked up in MainVM's active catalog.
            ListViewCatItem _lvCatItem = (ListViewCatItem)param;
            MainVM _mainVM = HostApp.IHstApp.GetService<MainVM>();
            TreeItemM selectedTreeViewItemM = HostApp.IHstApp.GetService<ICatalogSrv>().GetCatalogItemById(_mainVM.ActiveCatalogInfo.Uid, _lvCatItem.Value);

            // The check passes when Data's runtime type is FileM, not a type derived from it. A
            // FamInstance item then opens instance data and a FamSymbol item opens type data; any
            // other RvtCmdType does nothing.
            if (selectedTreeViewItemM.Data.GetType().IsAssignableFrom(typeof(FileM)))
            {
                if (_lvCatItem.RvtCmdType == RvtCmdType.FamInstance)
                    (selectedTreeViewItemM.Data as FileM).AddCatalogInstanceDataCmd.Execute(_lvCatItem);

                else if (_lvCatItem.RvtCmdType == RvtCmdType.FamSymbol)
                    (selectedTreeViewItemM.Data as FileM).AddCatalogTypeDataCmd.Execute(_lvCatItem);
            } 

        }

        private bool CanOpenParameterMaping()
        {
            return true;
        }

        private void OnExpandTree()
        {
            // Toggles through the property so the new expand state is pushed to the whole tree.
            if (ExpandTree)
            {
                ExpandTree = false; }
            else 
                ExpandTree = true;
        }

        private bool CanExpandTree()
        {
            return true;
        }

        private void OnShowSelectedRvtItems()
        {
            IDataProvider _dataProvider = HostApp.IHstApp.GetService<IDataProvider>();
            if (ForShow == null) return;

            // An instance or a type maps to its own single id. Instances go to the instance call
            // and types to the type call.
            if (ForShow.IsInstance)
            {
                List<long> elIntIds = new List<long> {ForShow.RvtObjId };

                _dataProvider.OnShowSelectedOnRevit(elIntIds);
                
            }
            else if (ForShow.IsType)
            {
                List<long> elIntIds = new List<long> { ForShow.RvtObjId };
                _dataProvider.OnShowSelectectedTypeOnRevit(elIntIds);
            }
            else
            {
                // A group item collects the type ids found beneath it and shows them all through
                // the type call.
                List<long> elIntIds = new List<long>();
                showSelectedTreeItem(ForShow, ref elIntIds);
                _dataProvider.OnShowSelectectedTypeOnRevit(elIntIds);

            }
            
        }

        /// <summary>
        /// Walks down through group items (neither type nor instance) and adds the id of each type
        /// it reaches. Instances are skipped, and a type's children are not visited. For a group
        /// holding type 10 and a subgroup with type 20 and instance 30, the list becomes [10, 20].
        /// </summary>
        private void showSelectedTreeItem(SelectedTreeViewItemM forShow, ref List<long> elIntIds)
        {
            if (!forShow.IsType && !forShow.IsInstance)
            {
                foreach (SelectedTreeViewItemM childs in forShow.Childs)
                {
                    showSelectedTreeItem(childs, ref elIntIds);
                }
            }
            else if (forShow.IsType)
            {
                elIntIds.Add(forShow.RvtObjId);
            }
        }

        void updateToolTip()
        {
            if (ForShow != null)
            {
                // The tooltip names the item by Title; a Title of Wall gives "Show on Revit Wall
                // on View".
                ToolTipShowSelectedBtn = "Show on Revit " + ForShow.Title + " on View";
            }

        }
        private bool CanShowSelectedRvtItems()
        {
            return true;
        }



        #endregion
    }
}
