/*
 * Holds the status bar state: a message, a progress bar with visibility, text, maximum, value and
 * an indeterminate flag, and a cancel-search flag. Commands take one value or a [max, value,
 * message] list and apply it synchronously on the main view's dispatcher. UpdateProgressBar
 * instead queues all progress values at once on the host dispatcher. Hiding the progress bar
 * re-enables the catalog browser's search box, and CancelSearchCmd restores a saved catalog copy
 * to the browser and clears its search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using JALVORO.DL;
using JALVORO.PL.Views;

namespace JALVORO.PL.ViewModels
{
    public class StatusBarVM : BaseVM
    {
        #region Fields 

        /// <summary>
        /// Priority for the synchronous Dispatcher.Invoke calls made by the commands;
        /// UpdateProgressBar uses Background instead.
        /// </summary>
        const System.Windows.Threading.DispatcherPriority _priority
            = System.Windows.Threading.DispatcherPriority.Normal ;

        private string _Message = string.Empty;

        private string _ProgressMsg = string.Empty;
        private double _ProgressMax = 100.00;
        private bool _ProgressVis = false;
        private double _ProgressVal = 0.0;
        private bool _ProgressIsInterminet = true;
        private bool cancelSearch = false;

        #endregion


        #region Ctors

        public StatusBarVM()
        {
            _initCommands();
        }

        #endregion

        #region Properties

        public string Message { get => _Message;
            set { SetProperty(ref _Message, value); OnPropertyChanged();}
        }

        /// <summary>
        /// Writes the given text straight into the main view's StatusMessageText TextBlock,
        /// bypassing the Message binding. FindName must return an element of that name and type, or
        /// this throws.
        /// </summary>
        private void onPropertyChanged(string fieldName)
        {
            ((System.Windows.Controls.TextBlock)HostApp.IHstApp.GetService<MainView>().FindName("StatusMessageText")).Text = fieldName;
        }
        
        public bool ProgressVis
        { 
            get => _ProgressVis;
            set
            {
                SetProperty(ref _ProgressVis, value);
                OnPropertyChanged();
                // Called after the new value is stored, so onEnableSearchTxt sees it.
                onEnableSearchTxt();
            }
        }

        private void onEnableSearchTxt()
        {
            // Only hiding acts: if the work panel currently shows the catalog browser tree, its
            // search box is enabled again. Showing the bar leaves the box as it is.
            if (!_ProgressVis)
            {
                BaseView? _wView = HostApp.IHstApp.GetService<MainVM>().WorkPanelView;
                if (_wView is CatalogBrowserTreeView)
                {
                    (_wView.DataContext as CatalogBrowserTreeVM).IsEnabledSearchTxt = true;
                     
                }
            }
        }

        public string ProgressMsg
        {
            get => _ProgressMsg;
            set { SetProperty(ref _ProgressMsg, value); OnPropertyChanged();}
        }
        public double ProgressMax { get => _ProgressMax;
            set
            {
                SetProperty(ref _ProgressMax, value);
                OnPropertyChanged();
            }
        }
        public double ProgressVal { get => _ProgressVal;
            set
            {
                SetProperty(ref _ProgressVal, value);
                OnPropertyChanged();
            }
        }

        public bool CancelSearch
        {
            get => cancelSearch;
            set { SetProperty(ref cancelSearch, value); OnPropertyChanged(); }
        }

        public bool ProgressIsInterminet { get => _ProgressIsInterminet; set
            {
                // Compares before assigning, so PropertyChanged fires only on a real change.
                if (_ProgressIsInterminet != value)
                {
                    _ProgressIsInterminet = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The update is queued at Background priority and the method returns at once. The values
        /// are applied later on the host dispatcher. A null msg becomes empty, and pbMaximum and
        /// pbValue default to 0.
        /// </summary>
        public void UpdateProgressBar(string msg,bool isPbVisible,bool isPbActive = false,bool isPbIndeterminate  = true, double pbMaximum = 0.0,double pbValue = 0.0)
        {
            
            // All five values are set inside one queued action, so they change together in a
            // single dispatcher turn rather than one by one from the caller.
            HostApp.HostVM.HostDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                
                                ProgressVis = isPbVisible; ProgressMsg = msg==null?"":msg; ProgressIsInterminet =isPbIndeterminate;
                                ProgressMax = pbMaximum;ProgressVal = pbValue; 
                            }));
        }
        #endregion

        #region Commands

        public RelayCommand<string> SetMsgCmd { get; private set; }
        public RelayCommand<bool> ShowProgressCmd { get; private set; }
        public RelayCommand<string> SetProgressMsgCmd { get; private set; }
        public RelayCommand<List<object>> SetProgressCmd { get; private set; }
        public RelayCommand CancelSearchCmd { get; private set; }



        void _initCommands()
        {
            SetMsgCmd = new RelayCommand<string>(msg => OnSetMsg(msg), msg => CanSetMsg());
            ShowProgressCmd = new RelayCommand<bool>(flag => OnShowProgress(flag), flag => CanShowProgress());
            SetProgressMsgCmd = new RelayCommand<string>(msg => OnSetProgressMsg(msg), msg => CanSetProgressMsg());
            SetProgressCmd = new RelayCommand<List<object>>(args => OnSetProgress(args), args => CanSetProgress());
            CancelSearchCmd = new RelayCommand(() => OnCancelSearch(), () => CanCancelSearch());
        }

        private void OnSetMsg(string msg)
        {
            // Invoke makes the caller wait until Message has been set on the main view's
            // dispatcher thread, so the command can be executed from a worker thread.
            HostApp.IHstApp.GetService<MainView>().Dispatcher
                .Invoke(_priority, new Action<string>(message => { Message = message; }), msg);
        }

        private bool CanSetMsg()
        {
            return true;
        }

        private void OnShowProgress(bool isShow)
        {
            HostApp.IHstApp.GetService<MainView>().Dispatcher
                .Invoke(_priority, new Action<bool>(flag => { ProgressVis = flag; }), isShow);
        }


        private bool CanShowProgress()
        {
            return true;
        }

        private void OnSetProgressMsg(string msg)
        {
            HostApp.IHstApp.GetService<MainView>().Dispatcher
                .Invoke(_priority, new Action<string>(message => { ProgressMsg = message; }), msg);
        }

        private bool CanSetProgressMsg()
        {
            return true;
        }

        private void OnSetProgress(List<object> args)
        {
            var dispatcher = HostApp.IHstApp.GetService<MainView>().Dispatcher;

            // An invalid list is dropped with no change and no error.
            if (!_isValidSetProgressCmdArgs(args))
                return;

            // With args [100, 40, "Loading"], the bar gets maximum 100, value 40 and text
            // "Loading".
            int max = (int)args.ElementAt(0);
            int val = (int)args.ElementAt(1);
            string message = args.ElementAt(2).ToString();

            dispatcher.Invoke(_priority, new Action<int, int, string>((int max, int val, string message) =>
                {
                    ProgressMax = max;
                    ProgressVal = val;
                    ProgressMsg = message;
                }), max, val,message);

            
        }

        private bool CanSetProgress()
        {
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Accepts only a list of exactly three elements whose first two are non-null and pass
        /// _isInt. The third element is not inspected.
        /// </summary>
        private bool _isValidSetProgressCmdArgs(List<object> args)
        {
            bool _isValid = true;

            if (args.Count() != 3) 
                return false;

            //check args

            object maxArg = args.ElementAt(0);
            object valArg = args.ElementAt(1);
            object messageArg = args.ElementAt(2);

            if (maxArg == null || !_isInt(maxArg)) 
                return false;
            
            if (valArg == null || !_isInt(valArg)) 
                return false;
               
           
            return _isValid;
        }

        private bool _isInt(object obj)
        {
            bool _isValid = true;

            int _obj = -1;
            // Parses the value's ToString with int.TryParse, so 40, "40" and "-3" pass while 12.5
            // or "abc" fail. The parsed number itself is discarded.
            if (!int.TryParse(obj.ToString(), out _obj))
                return false;

            return _isValid;
        }

        private void OnCancelSearch()
        {
            // Set first, so the flag holds even when another view is in the work panel and the
            // rest is skipped.
            cancelSearch = true;
            //Set TreeView
            BaseView? _wView = HostApp.IHstApp.GetService<MainVM>().WorkPanelView;
            if (_wView is CatalogBrowserTreeView)
            {
                var _catalogVM = _wView.DataContext as CatalogBrowserTreeVM;
                // A saved catalog copy is put back and the static slot cleared, so a second cancel
                // does not restore it again.
                if (MainVM.TmpCatalogMClone != null)
                {
                      
                    _catalogVM.CatalogM = MainVM.TmpCatalogMClone;
                    MainVM.TmpCatalogMClone = null;
                }
                // The search text is then cleared, the tree made editable again and the search box
                // enabled.
                _catalogVM.SearchCriteria = string.Empty;
                _catalogVM.IsReadOnly = false;
                _catalogVM.IsEnabledSearchTxt = true;
            }
            

        }
        private bool CanCancelSearch()
        {
            return true;
        }

        #endregion
    }
}
