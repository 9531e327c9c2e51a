/*
 * WPF content shown inside a Windows Forms WrapperWinForm dialog. The constructor keeps the host
 * and sets its title, and the view model is read from DataContext. OK and Cancel first notify the
 * view model, then set the host's DialogResult and close it. Two buttons open and close a settings
 * popup.
 */
using AutoAreaUI.Model;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace AutoAreaUI.View
{
  /// <summary>
  ///   Interaction logic for UpdateTableView.xaml
  /// </summary>
  public partial class UpdateTableView
  {
    private WrapperWinForm _hostView;
    public WrapperWinForm HostView
    {
      get => _hostView;
      set => _hostView = value;
    }
    public UpdateTableViewModel ViewModel => DataContext as UpdateTableViewModel;

    /// <summary>
    /// The view hosted in the form, which bears the title.
    /// </summary>
    public UpdateTableView(WrapperWinForm hostView, string title)
    {
      InitializeComponent();
      HostView = hostView;
      hostView.SetWindowTitle(title);
    }

    /// <summary>
    /// When nothing is selected, this falls back to the first item so the view model still receives
    /// a scheme. With an empty list it does nothing.
    /// </summary>
    private void cb_AreaScheamNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var selected = (RevitElement)cb_AreaScheamNames.SelectedItem;
      if (selected != null)
      {
        ViewModel.SetAreaSchemeName(selected);
        return;
      }
      if (cb_AreaScheamNames.Items.Count <= 0) return;
      ViewModel.SetAreaSchemeName((RevitElement)cb_AreaScheamNames.Items.GetItemAt(0));
    }
    private void btn_MoveUP_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.MoveUpListItem();
    }
    private void btn_MoveDown_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.MoveDownListItem();
    }
    private void btn_OK_Click(object sender, RoutedEventArgs e)
    {
      // The view model finishes its work before the form closes. Setting DialogResult gives the
      // code that opened the host dialog OK as its result, so it can tell this apart from Cancel.
      ViewModel.DialogOK();
      HostView.DialogResult = System.Windows.Forms.DialogResult.OK;
      //This statement for close window and view
      HostView.Close();
    }
    private void btn_Cancel_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.DialogCancel();
      HostView.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      //This statement for close window and view
      HostView.Close();
    }
    private void RowDoubleClick(object sender, RoutedEventArgs e)
    {
      _ = (DataGridRow)sender;
    }
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
    }
    private void btn_UpdateSettings_Click(object sender, RoutedEventArgs e)
    {
      popup.IsOpen = true;
    }
    private void btn_PopupClose_Click(object sender, RoutedEventArgs e)
    {
      popup.IsOpen = false;
    }
    private void LotArea_TextChanged(object sender, TextChangedEventArgs e)
    {
    }
  }
}
