using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using JALVORO.DL;
using JALVORO.PL.Models;

namespace JALVORO.PL.ViewModels
{
    /// <summary>
    /// The catalog browser: the active catalog's tree and its search.
    /// </summary>
    public class CatalogBrowserTreeVM : BaseVM
    {
        private CatalogM _catalogM;
        private string _searchCriteria = string.Empty;
        private bool _isReadOnly;
        private bool _isEnabledSearchTxt = true;

        public CatalogBrowserTreeVM()
        {
            LoadCatalogDataCmd = new RelayCommand(OnLoadCatalogData);
            SearchCatalogCmd = new RelayCommand(OnSearchCatalog);
        }

        public CatalogM CatalogM
        {
            get => _catalogM;
            set => SetProperty(ref _catalogM, value);
        }

        public string SearchCriteria
        {
            get => _searchCriteria;
            set => SetProperty(ref _searchCriteria, value);
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        public bool IsEnabledSearchTxt
        {
            get => _isEnabledSearchTxt;
            set => SetProperty(ref _isEnabledSearchTxt, value);
        }

        /// <summary>
        /// Reloads the library from the catalog folder and shows the active catalog again.
        /// </summary>
        public RelayCommand LoadCatalogDataCmd { get; }

        /// <summary>
        /// Filters the tree by the search text, keeping the catalog as it was for the search's cancel;
        /// the tree is read-only while filtered.
        /// </summary>
        public RelayCommand SearchCatalogCmd { get; }

        private void OnLoadCatalogData()
        {
            var mainVM = HostApp.IHstApp.GetService<MainVM>();
            var dataProvider = HostApp.IHstApp.GetService<IDataProvider>();
            dataProvider.LoadAllCatalogs(mainVM.AppSettings.CatalogsRootPath);
            CatalogM = dataProvider.GetCatalogMById(mainVM.ActiveCatalogInfo.Uid);
        }

        private void OnSearchCatalog()
        {
            if (CatalogM == null) return;
            if (MainVM.TmpCatalogMClone == null)
                MainVM.TmpCatalogMClone = (CatalogM)CatalogM.Clone();
            foreach (TreeItemM item in CatalogM.TreeItemsColl)
                item.FilterTreeViewItem(SearchCriteria);
            IsReadOnly = !string.IsNullOrEmpty(SearchCriteria);
        }
    }

    /// <summary>
    /// A catalog tree item for display, with the children that match a search (all of them without one).
    /// </summary>
    public class TIM
    {
        public TIM(TreeItemM item) : this(item, null, null) { }

        public TIM(TreeItemM item, TIM parent, string criteria)
        {
            Item = item;
            Parent = parent;
            IsMatch = !string.IsNullOrEmpty(criteria) && item.IsCriteriaMatched(criteria);
            Children = item.Children.Select(c => new TIM(c, this, criteria))
                .Where(c => string.IsNullOrEmpty(criteria) || c.IsMatch || c.Children.Count > 0).ToList();
        }

        public TreeItemM Item { get; }

        public TIM Parent { get; }

        public bool IsMatch { get; }

        public List<TIM> Children { get; }
    }
}
