/*
 * Connects a properties panel to a PropertiesViewModel held as its DataContext. Its buttons, its
 * load and close events and its text edits all go straight to view model methods. A single shared
 * instance is reachable through the static Instance property and is created on first access.
 */
using Autodesk.Revit.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using AutoAreaUI.ViewModel;
using System.Windows.Controls.Primitives;

namespace AutoAreaUI.View
{
    public partial class PropertiesView : UserControl
    {
        public PropertiesView()
        {
            InitializeComponent();
        }

        private static PropertiesView _instance = null;
        public static PropertiesView Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created lazily on first read; assigning null through the setter makes the
                    // next read build a new instance.
                    _instance = new PropertiesView();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }
        public PropertiesViewModel ViewModel
        {
            get => DataContext as PropertiesViewModel;
            set => DataContext = value;
        }
        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OnWindowLoad();
        }

        private void btn_ExitAndSave_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CloseAndSave();
        }

        private void btn_ImportSelected_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ImportSelectedSchedulesAndViews();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ViewModel.OnWindowClose();
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Events from senders that are not TextBox controls are ignored. The view model
            // receives the TextBox control itself rather than just its text.
            var textBox = sender as System.Windows.Controls.TextBox;
            if (textBox != null)
            {
                ViewModel.AutoAreaTypeDescriptionChanged(textBox);
            }
        }

    }
}
