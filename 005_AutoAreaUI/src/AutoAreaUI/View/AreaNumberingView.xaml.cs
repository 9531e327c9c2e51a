/*
 * Area numbering dialog window whose license is checked once, before any instance is made.
 * Instance lazily creates one shared window and reuses it until reassigned. Loading and both
 * buttons hand off to the view model held in DataContext, so a view model must be set before the
 * window loads.
 */
using CommonRevit;

using Licensing;

using System.ComponentModel;
using System.Windows;

namespace AutoAreaUI.View;

[LicenseProvider(typeof(EmbeddedLicenseProvider))]
public partial class AreaNumberingView : Window
{
    private static AreaNumberingView _instance;
    /// <summary>
    /// 单例模式
    /// </summary>
    public static AreaNumberingView Instance { get => _instance ??= new AreaNumberingView(); set => _instance = value; }

    /// <summary>
    /// ViewModel
    /// </summary>
    public AutoAreaUI.ViewModel.AreaNumberingViewModel ViewModel
    {
        // Yields null when DataContext holds no AreaNumberingViewModel, because `as` never throws.
        get => DataContext as AutoAreaUI.ViewModel.AreaNumberingViewModel;
        set => DataContext = value;
    }

    static AreaNumberingView()
    {
        // Runs once per type; if Validate finds no valid license it throws, and the type can't be
        // used.
        LicenseManager.Validate(typeof(AreaNumberingView));
    }

    public AreaNumberingView()
    {
        InitializeComponent();
    }

    private void Window_Closed(object sender, System.EventArgs e)
    {
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Reads ViewModel without a null check, so a null ViewModel here throws
        // NullReferenceException.
        AutoAreaUI.Common.UIHelper.MoveWindowToCenter(this, ViewModel._commandData);
    }

    private void btn_OK_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.DialogOK();
    }

    private void btn_Cancel_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.DialogCancel();
    }
}
