using System.Windows.Threading;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using JALVORO.PL.Views;
using JALVORO.RVT;


namespace JALVORO.PL.ViewModels
{
    public class HostVM : BaseVM
    {
        // Held as object, so that the view model loads where WPF is absent (the tests under Mono).
        private object _mainPanelView;
        public RvtRequestHandler RvtHandler { get; set; }
        public RvtDataProvider RvtDataProvider { get; set; }
        public Dispatcher HostDispatcher { get; set; }

        #region 바인딩 속성
        public BaseView MainPanelView
        {
            get => (BaseView)_mainPanelView;
            set { SetProperty(ref _mainPanelView, value); OnPropertyChanged(); }
        }
        #endregion


        public HostVM()
        {
            _initCommands();
        }
        /// <summary>
        /// Chains to this() so command setup runs before the host objects are assigned.
        /// </summary>
        public HostVM(ExternalEvent exEvent, RvtRequestHandler handler, Dispatcher dispacher) : this()
        {
            HostDispatcher = dispacher;

            RvtHandler = handler;
            // The provider shares the handler held in RvtHandler, paired with the external event.
            RvtDataProvider = new RvtDataProvider(exEvent, handler);
        }


        //모든 명령들 초기화 및 실행함수
        void _initCommands()
        {
        }
    }
}
