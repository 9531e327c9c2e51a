/*
 * Code-behind for the update-settings control; it only loads the XAML layout.
 */
using AutoAreaUI.Model;
using AutoAreaUI.ViewModel;
using System.Windows.Controls;

namespace AutoAreaUI.View
{
  /// <summary>
  /// Interaction logic for UpdateSettingsView.xaml
  /// </summary>
  public partial class UpdateSettingsView : UserControl
  {
    public UpdateSettingsView()
    {
      InitializeComponent();
    }
  }
}
