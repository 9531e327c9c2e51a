using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace JALVORO.PL.Views
{
    /// <summary>
    /// A view of the main panel's work area.
    /// </summary>
    public class BaseView : UserControl
    {
    }

    /// <summary>
    /// A view shown in a modal dialog (BaseDialogVM.ShowDialog).
    /// </summary>
    public class BaseDialogView : UserControl
    {
    }

    /// <summary>
    /// The main panel: the work area view above the status bar and its progress, built when the
    /// panel is first shown (where WPF is absent, as under Mono, it never is).
    /// </summary>
    public class MainView : BaseView
    {
        public MainView()
        {
            Initialized += (sender, e) => Build();
        }

        private void Build()
        {
            NameScope.SetNameScope(this, new NameScope());
            var status = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
            status.SetBinding(TextBlock.TextProperty, "StatusBar.Message");
            RegisterName("StatusMessageText", status);
            var progress = new ProgressBar { Height = 8 };
            progress.SetBinding(ProgressBar.MaximumProperty, "StatusBar.ProgressMax");
            progress.SetBinding(ProgressBar.ValueProperty, "StatusBar.ProgressVal");
            progress.SetBinding(ProgressBar.IsIndeterminateProperty, "StatusBar.ProgressIsInterminet");
            progress.SetBinding(VisibilityProperty, new Binding("StatusBar.ProgressVis") { Converter = new BooleanToVisibilityConverter() });
            var work = new ContentControl();
            work.SetBinding(ContentProperty, "WorkPanelView");
            var tools = new WrapPanel();
            foreach (var (text, command) in new[] { ("Catalog", "ShowCatBrowserCmd"), ("Selected items", "ShowSelectedItemsCmd"),
                ("With catalog data", "ShowRvtItemsWithDataCmd"), ("Without catalog data", "ShowRvtItemsWithoutDataCmd"),
                ("Export mapping", "ExportRvtMapCmd"), ("Import mapping", "ImportRvtMapCmd"), ("Clear mapping", "RemoveAllRvtMapSettingsCmd"),
                ("New catalog", "NewCatalogCmd"), ("Update catalog", "UpdateCatalogCmd"), ("Update from web", "UpdateCatalogByWebCmd"), ("Delete catalog", "DeleteCatalogCmd") })
            {
                var button = new Button { Content = text, Margin = new Thickness(2) };
                button.SetBinding(Button.CommandProperty, command);
                tools.Children.Add(button);
            }
            var panel = new DockPanel();
            DockPanel.SetDock(tools, Dock.Top);
            panel.Children.Add(tools);
            DockPanel.SetDock(status, Dock.Bottom);
            DockPanel.SetDock(progress, Dock.Bottom);
            panel.Children.Add(status);
            panel.Children.Add(progress);
            panel.Children.Add(work);
            Content = panel;
        }
    }

    /// <summary>
    /// The add-in's dockable pane in Revit, showing the host view model's main panel view.
    /// </summary>
    public class HostView : Autodesk.Revit.UI.IDockablePaneProvider
    {
        public void SetupDockablePane(Autodesk.Revit.UI.DockablePaneProviderData data)
        {
            var content = new ContentControl { DataContext = HostApp.HostVM };
            content.SetBinding(ContentControl.ContentProperty, nameof(ViewModels.HostVM.MainPanelView));
            data.FrameworkElement = content;
        }
    }

    public class MainDescriptionView : BaseView
    {
        public MainDescriptionView()
        {
            var text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            text.SetBinding(TextBlock.TextProperty, "ErrMassege");
            Content = text;
        }
    }

    /// <summary>
    /// The parameter mapping: the element parameters, checked where the catalog element calculates from
    /// them, and Save.
    /// </summary>
    public class RvtParametersMaping : BaseView
    {
        public RvtParametersMaping()
        {
            var list = new DataGrid { AutoGenerateColumns = true, CanUserAddRows = false };
            list.SetBinding(ItemsControl.ItemsSourceProperty, "Rules");
            var save = new Button { Content = "Save", HorizontalAlignment = HorizontalAlignment.Right };
            save.SetBinding(Button.CommandProperty, "SaveCmd");
            var panel = new DockPanel();
            DockPanel.SetDock(save, Dock.Bottom);
            panel.Children.Add(save);
            panel.Children.Add(list);
            Content = panel;
        }
    }

    public class SelectedCatalogItemsView : BaseView
    {
    }

    public class CalculateItemsView : BaseView
    {
    }
}
