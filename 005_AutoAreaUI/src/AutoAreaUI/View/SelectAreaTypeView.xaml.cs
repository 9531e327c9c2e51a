/*
 * Code-behind for a window where the user picks an area type. Every UI event is forwarded to the
 * DividePolygonsViewModel held in DataContext, and Instance hands out one shared window that is
 * created on first access.
 */
using AutoAreaUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AutoAreaUI.View
{
  /// <summary>
  ///   Interaction logic for SelectAreaTypeView.xaml
  /// </summary>
  public partial class SelectAreaTypeView
  {
    public SelectAreaTypeView()
    {
      InitializeComponent();
    }

    private static SelectAreaTypeView _instance;

    /// <summary>
    /// Builds the shared window on first read. Assigning null makes the next read construct a fresh
    /// window.
    /// </summary>
    public static SelectAreaTypeView Instance
    {
      get { return _instance ?? (_instance = new SelectAreaTypeView()); }
      set => _instance = value;
    }

    /// <summary>
    /// Returns null when DataContext is unset or holds another type. It must be assigned before the
    /// window loads, because the handlers below call it without a check.
    /// </summary>
    public DividePolygonsViewModel ViewModel
    {
      get => DataContext as DividePolygonsViewModel;
      set => DataContext = value;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      ViewModel.OnWindowLoad();
    }
    private void btn_OK_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.CloseAndSave();
    }
    private void btn_Cancel_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.Close();
    }

    private void listBoxAreas_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // A cleared selection, or an item that is not an AutoAreaType, is ignored, so the previously
      // chosen type stays in the view model.
      if (!(listBoxAreas.SelectedItem is Model.AutoAreaType aAreaType)) return;
      ViewModel.SelectedAAreaType = aAreaType;
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      ViewModel.OnWindowClose();
    }
  }
}
