/*
 * Models a catalog tree node carrying an id, description, category, unit, quantity, price and a
 * linked data item. Two search paths exist. FilterTreeViewItem works bottom-up and returns whether
 * the subtree has a match. ApplyCriteria works top-down, keeps a stack of ancestors and reveals
 * the whole ancestor chain above each match. Clone makes a deep copy of the children, the data
 * item and the unit catalog.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Linq;
using JALVORO.DL;
using TCADCATCOM.PL.Models;

namespace JALVORO.PL.Models
{
    public class TreeItemM : BaseM, ITreeItemM, ICloneable
    {
        public bool IsFound = false;
        public ObservableCollection<TreeItemM> Children
        {
            get { return _children; }
            set { SetProperty(ref _children, value, nameof(Children)); OnPropertyChanged(nameof(Children)); }
        }
        public string ItemId
        {
            get { return _itemId; }
            set { SetProperty(ref _itemId, value, nameof(ItemId)); OnPropertyChanged(nameof(ItemId)); }
        }
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, nameof(Description)); OnPropertyChanged(nameof(Description)); }
        }
        public int CatUnitId
        {
            get { return _catUnitId; }
            set { SetProperty(ref _catUnitId, value, nameof(CatUnitId)); OnPropertyChanged(nameof(CatUnitId)); }
        }
        public string ItemCategoryName
        {
            get { return itemCategoryName; }
            set { SetProperty(ref itemCategoryName, value, nameof(ItemCategoryName)); OnPropertyChanged(nameof(ItemCategoryName)); }
        }

        /// <summary>
        /// This is true when the Children collection is empty; CheckChildren relies on it to clear
        /// match flags only on leaves.
        /// </summary>
        public bool IsLeaf => !Children.Any();
        public UnitsCatalogM UnitsCatalogM
        {
            get { return _unitsCatalogM; }
            set { SetProperty(ref _unitsCatalogM, value, nameof(UnitsCatalogM)); OnPropertyChanged(nameof(UnitsCatalogM)); }
        }
        public string Unit
        {
            get { return _unit; }
            set { SetProperty(ref _unit, value, nameof(Unit)); OnPropertyChanged(nameof(Unit)); }
        }
        public int Quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value, nameof(Quantity)); OnPropertyChanged(nameof(Quantity)); }
        }
        public double Price
        {
            get { return _price; }
            set { SetProperty(ref _price, value, nameof(Price)); OnPropertyChanged(nameof(Price)); }
        }

        public bool IsPrice
        {
            get { return _isPrice; }
            set { SetProperty(ref _isPrice, value, nameof(IsPrice)); OnPropertyChanged(nameof(IsPrice)); }
        }
        /// <summary>
        /// A node needs a non-empty Description plus either a price (the IsPrice flag or a non-zero
        /// Price) or a category name. For example, Description "Pipe" with Price 0, IsPrice false
        /// and no category gives false; setting Price to 12.5 gives true. The value is computed on
        /// each read and raises no notification of its own.
        /// </summary>
        public bool IsCatalogElement
        {
            get
            {
                if ((_isPrice || (_price != 0)) && !string.IsNullOrEmpty(_description))
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(ItemCategoryName) && !string.IsNullOrEmpty(_description))
                {
                    return true;
                }
                else return false;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value, nameof(IsExpanded)); OnPropertyChanged(nameof(IsExpanded)); }
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value, nameof(IsVisible)); OnPropertyChanged(nameof(IsVisible)); }
        }
        public bool IsNote
        {
            get { return _isNote; }
            set { SetProperty(ref _isNote, value, nameof(IsNote)); OnPropertyChanged(nameof(IsNote)); }
        }
        public bool IsMatchSearchCriteria
        {
            get { return _isMatchSearchCriteria; }
            set { SetProperty(ref _isMatchSearchCriteria, value, nameof(IsMatchSearchCriteria)); OnPropertyChanged(nameof(IsMatchSearchCriteria)); }
        }
        public IDataItemM Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value, nameof(Data)); OnPropertyChanged(nameof(Data)); }
        }
        private ObservableCollection<TreeItemM> _children = new ObservableCollection<TreeItemM>();
        private string _itemId = string.Empty;
        private string _description = string.Empty;
        private string itemCategoryName = string.Empty;
        private int _catUnitId;
        private UnitsCatalogM _unitsCatalogM;
        private string _unit;
        private int _quantity;
        private double _price;
        private bool _isPrice;
        private bool _isExpanded;
        private bool _isVisible;
        private bool _isNote;
        private bool _isMatchSearchCriteria = false;
        private IDataItemM _data;

        /// <summary>
        /// SetDefault makes a new node visible, collapsed and unmatched.
        /// </summary>
        public TreeItemM()
        {
            InitCmds();
            SetDefault();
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

            if (Children != null)
            {
                foreach (TreeItemM treeViewItemVM in Children)
                {
                    treeViewItemVM.ClearFilterTreeViewItem();
                }
            }
        }
        /// <summary>
        /// Each node is decided before its children and then pushed onto the stack, so a descendant
        /// that matches later can reveal it. Example with criteria "valve" on Pipes &gt; Steel &gt;
        /// Valve: Pipes and Steel are first hidden. Valve then matches with both on the stack, so
        /// they become visible, matched and expanded. An empty criteria never matches, so every
        /// node is hidden.
        /// </summary>
        internal void ApplyCriteria(string criteria, Stack<TreeItemM> ancestors)
        {
            if (IsCriteriaMatched(criteria))
            {
                _updateByMatchedCriteria(criteria, ancestors);
            }
            else
            {
                _updateByNotMatchedCriteria();
            }

            ancestors.Push(this);
            foreach (var child in Children)
            {
                child.ApplyCriteria(criteria, ancestors);
            }
            // The pop keeps the stack equal to the path from the root; without it, siblings would
            // treat this node as one of their ancestors.
            ancestors.Pop();
        }
        private void _updateByNotMatchedCriteria()
        {

            IsMatchSearchCriteria = false;
            IsVisible = false;
        }
        /// <summary>
        /// Stack enumeration runs from the nearest parent up to the root. Ancestors are marked as
        /// matched even when their own text does not match. CheckChildren then clears the flag on
        /// each non-matching leaf under each ancestor, so every match walks those subtrees again.
        /// </summary>
        private void _updateByMatchedCriteria(string criteria, Stack<TreeItemM> ancestors)
        {
            IsMatchSearchCriteria = true;
            IsVisible = true;
            foreach (var ancestor in ancestors)
            {
                ancestor.IsMatchSearchCriteria = true;
                ancestor.IsVisible = true;
                // This method is reached only after IsCriteriaMatched succeeds, which needs a
                // non-empty criteria, so ancestors are expanded here.
                ancestor.IsExpanded = !string.IsNullOrEmpty(criteria);
                CheckChildren(criteria, ancestor);
            }
            IsExpanded = false;
        }
        /// <summary>
        /// This clears the match and expansion flags on the node and its ancestors and leaves the
        /// node visible; CheckChildren then removes the match flag from non-matching leaves.
        /// </summary>
        private void _updatebyEmptyCriteria(string criteria, Stack<TreeItemM> ancestors)
        {
            IsMatchSearchCriteria = false;
            foreach (var ancestor in ancestors)
            {
                ancestor.IsMatchSearchCriteria = false;
                ancestor.IsExpanded = false;
                CheckChildren(criteria, ancestor);
            }
            IsExpanded = false;
            IsVisible = true;
        }
        /// <summary>
        /// The walk is depth-first through all descendants, but only leaves that fail the criteria
        /// lose their match flag; inner nodes keep theirs.
        /// </summary>
        private void CheckChildren(string criteria, TreeItemM parent)
        {
            foreach (var child in parent.Children)
            {
                if (child.IsLeaf && (child.IsCriteriaMatched(criteria) == false))
                {
                    child.IsMatchSearchCriteria = false;
                }
                CheckChildren(criteria, child);
            }

        }
        /// <summary>
        /// An empty criteria returns false here, whereas FilterTreeViewItem treats an empty search
        /// as "show everything".
        /// </summary>
        public bool IsCriteriaMatched(string criteria)
        {
            if (string.IsNullOrEmpty(criteria))
            {
                return false;
            }
            if (_compareStr(ItemId, criteria) || _compareStr(Description, criteria))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The comparison is case-insensitive because both strings are lower-cased before Contains.
        /// </summary>
        private bool _compareStr(string str1, string str2)
        {
            if (str1.ToLower().Contains(str2.ToLower()))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// This uses the same post-order scheme as SelectedTreeViewItemM: children first, then the
        /// node is visible when it or any descendant matches, and expanded only when a descendant
        /// matched.
        /// </summary>
        public bool FilterTreeViewItem(string searchText)
        {
            bool isChild = false;
            //=== Check null
            if (string.IsNullOrEmpty(searchText))
            {
                ClearFilterTreeViewItem();
                return true;
            }

            //=== Check Child
            if (Children != null)
            {
                foreach (TreeItemM item in Children)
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
            IsVisible = IsMatchSearchCriteria || isChild;
            return IsMatchSearchCriteria || isChild;
        }
        /// <summary>
        /// This checks ItemId or Description like IsCriteriaMatched, but has no empty guard,
        /// because its caller has already handled empty text.
        /// </summary>
        private bool IsMutchSearchCriteria(string searchCriteria)
        {
            bool resule = false;
            
            if (ItemId.ToLower().Contains(searchCriteria.ToLower())||
                Description.ToLower().Contains(searchCriteria.ToLower()))
            {
                resule = true;
            }
            return resule;
        }

        #region Commands
        public RelayCommand TestCmd { get; private set; }
        private void InitCmds()
        {
            TestCmd = new RelayCommand(() => Test(), () => CanTest());
        }

        private void Test()
        {
        }

        private bool CanTest()
        {
            return true;
        }

        #endregion

        double actualWidth;
        public double ActualWidth
        {
            get
            {
                return actualWidth;
            }
            set
            {
                SetProperty(ref actualWidth, value, nameof(ActualWidth));
            }
        }

        /// <summary>
        /// MemberwiseClone copies field references, so the clone would share the source's children
        /// collection until it is replaced below. Data is cloned without a null check, so Data must
        /// be set before cloning. UnitsCatalogM is cloned only when present.
        /// </summary>
        public object Clone()
        {
            TreeItemM cloned = (TreeItemM)this.MemberwiseClone();
            var children = new ObservableCollection<TreeItemM>();
            cloned.Data = (IDataItemM)this.Data.Clone();

            foreach (var m in this.Children)
            {
                children.Add((TreeItemM)m.Clone());
            }
            if (UnitsCatalogM != null)
            {
                cloned.UnitsCatalogM = (UnitsCatalogM)this.UnitsCatalogM.Clone();
            }
            // Assigning the new collection after the loop ensures the clone never returns holding
            // the source's children.
            cloned.Children = children;
            return cloned;
        }
    }
}
