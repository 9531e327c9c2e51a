/*
 * Connects a progress window to a ProgressViewModel held as its DataContext. Loading calls
 * OnWindowLoad, then the first ContentRendered calls ProcessStart, so the work begins only after
 * the window has been drawn once. The cancel button forwards to ProcessCancel, and
 * SetCurrentValueTop moves the top progress bar through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AutoAreaUI.ViewModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace AutoAreaUI.View
{
    /// <summary>
    /// Логика взаимодействия для ProgressView.xaml
    /// </summary>
    public partial class ProgressView : Window
    {
        public ProgressView()
        {
            InitializeComponent();
        }

        public ProgressViewModel ViewModel
        {
            // Returns null when DataContext holds another type, so the view model must be set
            // before the handlers below run.
            get => DataContext as ProgressViewModel;
            set => DataContext = value;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OnWindowLoad();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            ViewModel.ProcessStart();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ProcessCancel();
        }
        public void SetCurrentValueTop(double value)
        {
            // BeginInvoke returns at once and queues the update at Background priority, so it runs
            // after pending rendering and input work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action<object>(delegate (object obj)
            {
                progressBarTop.SetValue(ProgressBar.ValueProperty, value);
            }), null);
        }
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
