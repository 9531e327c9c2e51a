using System;
using System.Windows;
using System.Windows.Interop;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace JALVORO.PL.ViewModels
{
    /// <summary>
    /// A view model that tells bindings when its properties change.
    /// </summary>
    public class BaseVM : ObservableObject
    {
    }

    /// <summary>
    /// The view model of a modal dialog: ShowDialog shows its view in a window owned by Revit's main
    /// window and returns DlgResult once the window is closed.
    /// </summary>
    public class BaseDialogVM : BaseVM
    {
        private object _window;
        private bool _dlgResult;

        public BaseDialogVM()
        {
            CloseWithoutResultCmd = new RelayCommand(CloseWindow);
            CloseWithResultCmd = new RelayCommand(() =>
            {
                DlgResult = true;
                CloseWindow();
            });
        }

        public bool DlgResult
        {
            get => _dlgResult;
            set => SetProperty(ref _dlgResult, value);
        }

        /// <summary>
        /// Closes the dialog, leaving DlgResult as it is.
        /// </summary>
        public RelayCommand CloseWithoutResultCmd { get; }

        public RelayCommand CloseWithResultCmd { get; }

        public bool ShowDialog(FrameworkElement view, string titleName, double Width, double Height, bool IsResizable, double MinWidth, double MinHeight, bool ShowInTaskbar)
        {
            DlgResult = false;
            view.DataContext = this;
            var window = new Window
            {
                Title = titleName,
                Content = view,
                Width = Width,
                Height = Height,
                MinWidth = MinWidth,
                MinHeight = MinHeight,
                ResizeMode = IsResizable ? ResizeMode.CanResize : ResizeMode.NoResize,
                ShowInTaskbar = ShowInTaskbar,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            new WindowInteropHelper(window).Owner = HostApp.WinHendler;
            _window = window;
            window.ShowDialog();
            _window = null;
            return DlgResult;
        }

        private void CloseWindow() => (_window as Window)?.Close();
    }
}
