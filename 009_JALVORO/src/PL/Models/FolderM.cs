/*
 * Represents a folder node as a bindable model: each property setter stores its value through
 * SetProperty and raises a change notification so bound views refresh. The constructor first
 * creates TestCmd and then builds a three-entry context menu. One entry points at a command
 * resolved from the host's CatalogBrowserTreeVM service, and another at a command owned by this
 * instance. Clone produces a shallow copy that shares reference-typed state with the original.
 */
using CommunityToolkit.Mvvm.Input;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using JALVORO.PL.ViewModels;
using TCADCATCOM.BL.Helpers;
using TCADCATCOM.DL.Models;
using TCADCATCOM.DL.Service;
using TCADCATCOM.PL.Models;

namespace JALVORO.PL.Models
{
    public class FolderM : BaseM, IDataItemM, ICloneable
    {
        public string ItemId
        {
            get => _itemId;
            set
            {
                _ = SetProperty(ref _itemId, value);
                OnPropertyChanged();
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _ = SetProperty(ref _description, value);
                OnPropertyChanged();
            }
        }

        public AppIcon IconClosed
        {
            get => _iconClosed;
            set
            {
                _ = SetProperty(ref _iconClosed, value);
                OnPropertyChanged();
            }
        }

        public AppIcon IconOpened
        {
            get => _iconOpened;
            set
            {
                _ = SetProperty(ref _iconOpened, value);
                OnPropertyChanged();
            }
        }

        public string SubIconKind
        {
            get => _subIconKind;
            set
            {
                _ = SetProperty(ref _subIconKind, value);
                OnPropertyChanged();
            }
        }

        public bool IsSubIconVisible
        {
            get => _isSubIconVisible;
            set
            {
                _ = SetProperty(ref _isSubIconVisible, value);
                OnPropertyChanged();
            }
        }

        public ObservableCollection<MenuItemM> ContextMenuItems
        {
            get { return _contextMenuItems; }
        }

        public bool IsNote
        {
            get => _isNote;
            set
            {
                _ = SetProperty(ref _isNote, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// InitCmds must run before InitContextMenu because the menu captures TestCmd; in the
        /// reverse order the print entry would be built with a null command.
        /// </summary>
        public FolderM() : base()
        {
            InitCmds();
            InitContextMenu();
        }

        private string _itemId = string.Empty;
        private string _description = string.Empty;
        private AppIcon _iconClosed = null!;
        private AppIcon _iconOpened = null!;
        private string _subIconKind = string.Empty;
        private bool _isSubIconVisible = false;
        /// <summary>
        /// Assigned only by InitContextMenu and exposed without a setter, so the collection
        /// instance does not change after construction.
        /// </summary>
        private ObservableCollection<MenuItemM> _contextMenuItems = null!;
        private bool _isNote = false;

        #region Context menu
        private void InitContextMenu()
        {
            // The null check makes a repeated call keep the existing menu rather than build a new
            // one.
            if (_contextMenuItems == null)
            {
                _contextMenuItems = CreateContextMenuFolderItems();
            }
        }

        private ObservableCollection<MenuItemM> CreateContextMenuFolderItems()
        {
            ObservableCollection<MenuItemM> menuItemsM = [];
            // The update entry reuses the tree view model's LoadCatalogDataCmd. The host's service
            // provider must therefore be able to supply a CatalogBrowserTreeVM whenever a FolderM
            // is constructed.
            MenuItemM updateCMenu = new((ICommand)HostApp.IHstApp.GetService<CatalogBrowserTreeVM>().LoadCatalogDataCmd,
                                        TCADCATCOM.PL.Models.Localization.Message.UpdateFolder,
                                        PackIconMaterialKind.TableSearch);
            // Added second, so the menu order is the update entry, this entry, then the print
            // entry.
            MenuItemM separador1 = new(true);
            MenuItemM testCmd = new((ICommand)TestCmd, TCADCATCOM.PL.Models.Localization.Message.Print, PackIconMaterialKind.AbjadHebrew);
            menuItemsM.Add(updateCMenu);
            menuItemsM.Add(separador1);
            menuItemsM.Add(testCmd);
            return menuItemsM;
        }
        #endregion

        public RelayCommand TestCmd { get; private set; } = null!;
        private void InitCmds()
        {
            // CanTest always returns true, so the command always reports itself as executable.
            TestCmd = new RelayCommand(() => { Test(); }, () => CanTest());
        }

        private void Test() { }

        private static bool CanTest() { return true; }

        public object Clone()
        {
            // MemberwiseClone copies field values only. The clone therefore shares the context
            // menu collection, both AppIcon objects and TestCmd with the original. Because the
            // command's lambda captured the original instance, invoking it from the clone runs the
            // original's Test.
            return (FolderM)this.MemberwiseClone();
        }
    }
}
