/*
 * Models a tree node for a host element, identified by RvtObjId, together with the catalog ids
 * linked to it. Expand, reset and filter calls start at a node and recurse through Childs, so
 * calling them on the root updates the whole tree. Filtering is post-order: children are evaluated
 * first, and a node stays visible when it or any descendant matches. The commands resolve MainVM
 * and IDataProvider from HostApp.IHstApp on each run and pass this node's ids to the provider.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using JALVORO.DL;
using JALVORO.PL.ViewModels;
using TCADCATCOM.PL.Models;

namespace JALVORO.PL.Models
{
    public class SelectedTreeViewItemM : BaseM, ISelectedTreeViewItemM
    {
        public string Type_Uid { get; set; } = string.Empty;
        public string Inst_UId { get; set; } = string.Empty;
        public string Inst_Category_Name { get; set; } = string.Empty;
        public string Type_FamilyName { get; set; } = string.Empty;
        public string Type_Name { get; set; } = string.Empty;


        private string _title = string.Empty;
        private long _rvtObjId;
        /// <summary>
        /// A node can hold several catalog ids; the type calculation uses only the first, while the
        /// instance calculation passes them all.
        /// </summary>
        private ObservableCollection<CatalogIdM> _catalogIds = new ObservableCollection<CatalogIdM>();
        private bool _isExpanded = false;
        private bool _isRvtObj = false;
        private bool _isMatchSearchCriteria = false;
        private ObservableCollection<SelectedTreeViewItemM> _childs = new ObservableCollection<SelectedTreeViewItemM>();
        private bool _isInstance = false;
        private bool _isType = false;
        /// <summary>
        /// Unlike the other flags this one starts false, so a new node reports itself hidden until
        /// DoExpandAll, ClearFilterTreeViewItem or FilterTreeViewItem sets it.
        /// </summary>
        private bool _isVisible;

        public SelectedTreeViewItemM()
        {
            _initCommands();
        }

        public string Title
        {
            get { return _title; }
            // OnPropertyChanged runs after SetProperty whether or not the value changed, so every
            // assignment raises a notification; the other properties follow the same pattern.
            set { SetProperty(ref _title, value, nameof(Title)); OnPropertyChanged(nameof(Title)); }
        }
        public long RvtObjId
        {
            get { return _rvtObjId; }
            set { SetProperty(ref _rvtObjId, value, nameof(RvtObjId)); OnPropertyChanged(nameof(RvtObjId)); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                SetProperty(ref _isExpanded, value, nameof(IsExpanded)); OnPropertyChanged(nameof(IsExpanded));
            }
        }
        public bool IsRvtObj
        {
            get { return _isRvtObj; }
            set { SetProperty(ref _isRvtObj, value, nameof(IsRvtObj)); OnPropertyChanged(nameof(IsRvtObj)); }
        }

        public ObservableCollection<CatalogIdM> CatalogIds
        {
            get { return _catalogIds; }
            set { SetProperty(ref _catalogIds, value, nameof(CatalogIds)); OnPropertyChanged(nameof(CatalogIds)); }
        }
        public bool IsMatchSearchCriteria
        {
            get { return _isMatchSearchCriteria; }
            set { SetProperty(ref _isMatchSearchCriteria, value, nameof(IsMatchSearchCriteria)); OnPropertyChanged(nameof(IsMatchSearchCriteria)); }
        }

        /// <summary>
        /// With isExpand true, non-type nodes expand and type nodes are collapsed by SetDefault;
        /// with false, every node collapses. In both cases the match flag is cleared and the node
        /// is made visible, and the recursion continues below type nodes. Example:
        /// DoExpandAll(true) on an instance node with a type child expands the instance node,
        /// collapses the type child, and still expands that child's own non-type children.
        /// </summary>
        public void DoExpandAll(bool isExpand)
        {
            if (isExpand && IsType == false)
            {
                ExpandAll();
            }
            else
            {
                SetDefault();
            }

            // The Childs setter accepts null, so the recursion guards against it.
            if (_childs != null)
            {
                foreach (var item in _childs)
                {
                    item.DoExpandAll(isExpand);
                }
            }
        }

        private void ExpandAll()
        {
            IsExpanded = true;
            IsMatchSearchCriteria = false;
            IsVisible = true;
        }

        private void SetDefault()
        {
            IsExpanded = false;
            IsMatchSearchCriteria = false;
            IsVisible = true;
        }

        public void ClearFilterTreeViewItem()
        {
            SetDefault();

            if (_childs != null)
            {
                foreach (var item in _childs)
                {
                    item.ClearFilterTreeViewItem();
                }
            }
        }
        /// <summary>
        /// Example with search "wall": a parent titled "Walls" with one child titled "Door". The
        /// child fails and is hidden; the parent matches, so it is visible, but it stays collapsed
        /// because no child matched.
        /// </summary>
        public bool FilterTreeViewItem(string searchText)
        {
            bool isChild = false;
            //=== Check null
            if (string.IsNullOrEmpty(searchText))
            {
                // An empty search resets the whole subtree and returns true, so a parent counts
                // every node as visible.
                ClearFilterTreeViewItem();
                return true;
            }

            //=== Check Child
            if (Childs != null)
            {
                // Every child is filtered, with no early exit, so flags below an earlier match are
                // still updated.
                foreach (SelectedTreeViewItemM item in Childs)
                {
                    if (item.FilterTreeViewItem(searchText))
                    {
                        isChild = true;
                    }
                }
            }

            //=== Check All Node
            IsMatchSearchCriteria = IsMutchSearchCriteria(searchText);

            //=== Expand Type Catalog when found child
            IsExpanded = isChild;
            // A node with a matching descendant is both expanded and shown, even when its own text
            // does not match.
            IsVisible = IsMatchSearchCriteria || isChild;
            return IsMatchSearchCriteria || isChild;
        }
        /// <summary>
        /// The text is compared case-insensitively against both the title and the decimal form of
        /// RvtObjId. For example, "123" matches an element whose id is 51234.
        /// </summary>
        private bool IsMutchSearchCriteria(string searchCriteria)
        {
            bool resule = false;

            if (_title.ToLower().Contains(searchCriteria.ToLower())
                || _rvtObjId.ToString().ToLower().Contains(searchCriteria.ToLower()))
            {
                resule = true;
            }
            return resule;
        }
  
        public ObservableCollection<SelectedTreeViewItemM> Childs
        {
            get { return _childs; }
            set { SetProperty(ref _childs, value, nameof(Childs)); OnPropertyChanged(nameof(Childs)); }
        }
        public bool IsInstance
        {
            get { return _isInstance; }
            set { SetProperty(ref _isInstance, value, nameof(IsInstance)); OnPropertyChanged(nameof(IsInstance)); }
        }
        public bool IsType
        {
            get { return _isType; }
            set { SetProperty(ref _isType, value, nameof(IsType)); OnPropertyChanged(nameof(IsType)); }
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value, nameof(IsVisible)); OnPropertyChanged(nameof(IsVisible)); }
        }




        #region ----Commands
        public RelayCommand ShowSelectedOnRevitCmd { get; private set; }
        public RelayCommand CalculateRvtTypeItemCmd { get; private set; }
        public RelayCommand CalculateRvtInstanceItemCmd { get; private set; }
        public RelayCommand ShowSelectedTypeOnRevitCmd { get; private set; }

        /// <summary>
        /// Called from the constructor, so the four commands exist before any binding reads them;
        /// each CanExecute delegate returns true.
        /// </summary>
        private void _initCommands()
        {
            ShowSelectedOnRevitCmd = new RelayCommand(() => OnShowSelectedOnRevit(), () => CanShowSelectedOnRevit());
            CalculateRvtTypeItemCmd = new RelayCommand(() => OnCalculateRvtTypeItem(), () => CanCalculateRvtTypeItem());
            CalculateRvtInstanceItemCmd = new RelayCommand(() => OnCalculateRvtInstanceItem(), () => CanCalculateRvtInstanceItem());
            ShowSelectedTypeOnRevitCmd = new RelayCommand(() => OnShowSelectedTypeOnRevit(), () => CanShowSelectedTypeOnRevit());
        }
        /// <summary>
        /// The calculation sends a copied list of the child nodes, the Uid of MainVM's active
        /// catalog, this node's element id and the first catalog id. If the node has no catalog
        /// ids, nothing is sent.
        /// </summary>
        private void OnCalculateRvtTypeItem()
        {
            //use first catalog id when there are more than one
            if (_catalogIds.Count == 0)
            {
                return;
            }
            var catId = _catalogIds[0].Id;

            var vM = HostApp.IHstApp.GetService<MainVM>();
            var dp = HostApp.IHstApp.GetService<IDataProvider>();
            dp.CalculateRvtTypeItem(Childs.ToList(), vM.ActiveCatalogInfo.Uid, RvtObjId, catId);

        }
        private bool CanCalculateRvtTypeItem()
        {
            return true;
        }
        /// <summary>
        /// This command does not check for an empty collection, so an empty list of catalog ids can
        /// reach the provider.
        /// </summary>
        private void OnCalculateRvtInstanceItem()
        {
            var vM = HostApp.IHstApp.GetService<MainVM>();
            var dp = HostApp.IHstApp.GetService<IDataProvider>();

            dp.CalculateRvtInstanceItem(_rvtObjId, _catalogIds.ToList(), vM.ActiveCatalogInfo.Uid);

        }
        private bool CanCalculateRvtInstanceItem()
        {
            return true;
        }
        /// <summary>
        /// The provider takes a list of ids, so this node's single id is wrapped in a one-element
        /// list.
        /// </summary>
        private void OnShowSelectedOnRevit()
        {
            //=== Init Data
            List<long> rvtIds = new List<long>();
            rvtIds.Add(RvtObjId);
            //=== Select Element on Revit
            var dp = HostApp.IHstApp.GetService<IDataProvider>();
            dp.OnShowSelectedOnRevit(rvtIds);
        }
        private bool CanShowSelectedOnRevit()
        {
            return true;
        }

        /// <summary>
        /// This does the same as OnShowSelectedOnRevit but calls the provider's type-selection
        /// method.
        /// </summary>
        private void OnShowSelectedTypeOnRevit()
        {
            //=== Init Data
            List<long> rvtIds = new List<long>();
            rvtIds.Add(RvtObjId);
            //=== Select Element on Revit
            var dp = HostApp.IHstApp.GetService<IDataProvider>();
            dp.OnShowSelectectedTypeOnRevit(rvtIds);
        }
        private bool CanShowSelectedTypeOnRevit()
        {
            return true;
        }


        #endregion
    }

    /// <summary>
    /// An observable wrapper for one catalog id string, so that each id in CatalogIds can raise
    /// change notifications.
    /// </summary>
    public class CatalogIdM : BaseM
    {
        private string _id;

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value, nameof(Id)); OnPropertyChanged(nameof(Id)); }
        }
    }
}
