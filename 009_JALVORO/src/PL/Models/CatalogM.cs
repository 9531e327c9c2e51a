/*
 * Holds one catalog for the browser tree: its info record, the root tree items, a separate
 * search-results collection and the IsRTL and IsShowId flags, each setter raising change
 * notification. Clone makes an independent copy of the roots and the info record. IsTreeExpanded,
 * Convert1 and Convert2 look only at the root items. The two convert methods wrap each root in a
 * TIM; the second also passes a lower-cased search string and can queue that work on a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Controls;
using JALVORO.PL.Views;
using TCADCATCOM.PL.Models;
using static JALVORO.PL.ViewModels.CatalogBrowserTreeVM;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;
using System.Windows.Threading;
using TIM = JALVORO.PL.ViewModels.TIM;

namespace JALVORO.PL.Models
{
    public class CatalogM : BaseM, ICloneable
    {
        #region Fields 

        private bool _isRTL = false;
        private bool _isShowId = false;
        private ObservableCollection<TreeItemM> _treeItemsSearchColl = new ObservableCollection<TreeItemM>();
        private ObservableCollection<TreeItemM> _treeItemsColl = new ObservableCollection<TreeItemM>();
        private CatalogInfoM _catalogInfo;

        #endregion


        #region Ctors

        public CatalogM() : base()
        {
            
        }

        #endregion


        #region Properties 

        public bool IsRTL { get => _isRTL;
            set { SetProperty(ref _isRTL, value); OnPropertyChanged();}
        }

        public bool IsShowId { get => _isShowId; set
            {
                SetProperty(ref _isShowId, value); OnPropertyChanged();
            }
        }
        public ObservableCollection<TreeItemM> TreeItemsSearchColl { get => _treeItemsSearchColl; set
            {
                SetProperty(ref _treeItemsSearchColl, value); OnPropertyChanged();
            }
        }
        public ObservableCollection<TreeItemM> TreeItemsColl { get => _treeItemsColl; set 
               {
                   SetProperty(ref _treeItemsColl, value); OnPropertyChanged();
               }
        }
        public CatalogInfoM CatalogInfo
        {
            get => _catalogInfo;
            set {SetProperty(ref _catalogInfo,value);OnPropertyChanged();}
        }

        #endregion

        #region IClonable implementation
        public object Clone()
        {
            // MemberwiseClone copies the flags and collection references, so TreeItemsSearchColl
            // stays shared with the source. Only the roots and CatalogInfo are replaced below, and
            // CatalogInfo must be non-null or Clone throws.
            CatalogM _result = (CatalogM)this.MemberwiseClone();

            ObservableCollection<TreeItemM> _newCatalogItems = new ObservableCollection<TreeItemM>();
            foreach (TreeItemM item in TreeItemsColl)
            {
                _newCatalogItems.Add((TreeItemM)item.Clone());
            }

            _result.CatalogInfo = (CatalogInfoM)CatalogInfo.Clone();

            _result.TreeItemsColl = _newCatalogItems;
            

            return _result;
        }

        /// <summary>
        /// Returns true as soon as any root item is expanded. Nested items are not checked, and an
        /// empty tree gives false.
        /// </summary>
        public bool IsTreeExpanded()
        {
            foreach (TreeItemM treeItemM in this.TreeItemsColl)
            {
                if (treeItemM.IsExpanded) return true;
            }

            return false;
        }

        public List<TIM> Convert1()
        {
            List<TIM> result = new List<ViewModels.TIM>();
            TreeItemsColl.ToList().ForEach(x =>
            {
                result.Add(new ViewModels.TIM(x));
            });
            
            return result;
        }

        /// <summary>
        /// criteria must be non-null. Without a dispatcher the list is complete on return. With
        /// one, each root is queued at Background priority and the method returns without waiting,
        /// so the list gains its items as the dispatcher runs the queued actions.
        /// </summary>
        public List<TIM> Convert2(Dispatcher dispatcher,string criteria)
        {
            List<TIM> result = new List<ViewModels.TIM>();
            if (dispatcher == null)
                TreeItemsColl.ToList().ForEach(x =>
                {
                    result.Add(new ViewModels.TIM(x,null,criteria.ToLower()));
                });
            else
            {
                // ToList takes a snapshot of the roots, so each queued action keeps the item it
                // was given even if TreeItemsColl changes meanwhile.
                foreach (TreeItemM x in TreeItemsColl.ToList())
                {
                    dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        result.Add(new ViewModels.TIM(x, null, criteria.ToLower()));
                    }));

                }
            }
            
            return result;
        }
        #endregion


    }
}
