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
                ("New catalog", "NewCatalogCmd"), ("Update catalog", "UpdateCatalogCmd"), ("Update from web", "UpdateCatalogByWebCmd"), ("Delete catalog", "DeleteCatalogCmd"),
                ("Calculate", "CalculateCmd"), ("Selected catalog items", "ShowSelectedCatalogItemsCmd") })
                tools.Children.Add(CommandButton(text, command));
            // The library's catalogs, the one chosen made active; the active catalog's information and units.
            var catalog = new WrapPanel();
            var catalogs = new ComboBox { DisplayMemberPath = "Name", MinWidth = 120, Margin = new Thickness(2) };
            catalogs.SetBinding(ItemsControl.ItemsSourceProperty, "Catalogs");
            Button select = CommandButton("Make active", "SelectActiveCatalogCmd");
            select.SetBinding(Button.CommandParameterProperty, new Binding("SelectedItem") { Source = catalogs });
            catalog.Children.Add(catalogs);
            catalog.Children.Add(select);
            foreach (string field in new[] { "Name", "Description", "Version" })
            {
                var box = new TextBox { MinWidth = 80, Margin = new Thickness(2), ToolTip = field };
                box.SetBinding(TextBox.TextProperty, "ActiveCatalogInfo." + field);
                catalog.Children.Add(box);
            }
            foreach (var (text, command) in new[] { ("Save information", "UpdateCatalogInfoCmd"), ("Unit definitions", "UpdateCatalogUnitDefinitionsCmd") })
                catalog.Children.Add(CommandButton(text, command));
            var panel = new DockPanel();
            DockPanel.SetDock(tools, Dock.Top);
            DockPanel.SetDock(catalog, Dock.Top);
            panel.Children.Add(tools);
            panel.Children.Add(catalog);
            DockPanel.SetDock(status, Dock.Bottom);
            DockPanel.SetDock(progress, Dock.Bottom);
            panel.Children.Add(status);
            panel.Children.Add(progress);
            panel.Children.Add(work);
            Content = panel;
        }

        private static Button CommandButton(string text, string command)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.SetBinding(Button.CommandProperty, command);
            return button;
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

    /// <summary>
    /// The catalog elements the selected elements have in common, built when first shown.
    /// </summary>
    public class SelectedCatalogItemsView : BaseView
    {
        public SelectedCatalogItemsView()
        {
            Initialized += (sender, e) => Build();
        }

        private void Build()
        {
            var list = new DataGrid { AutoGenerateColumns = true, CanUserAddRows = false, IsReadOnly = true };
            list.SetBinding(ItemsControl.ItemsSourceProperty, "SelectedCatalogItems");
            Content = list;
        }
    }

    /// <summary>
    /// An estimate: when it ran, the calculated catalog elements and the model elements' rows, the catalog
    /// elements that could not be calculated, and the export to a workbook; built when first shown.
    /// </summary>
    public class CalculateItemsView : BaseView
    {
        public CalculateItemsView()
        {
            Initialized += (sender, e) => Build();
        }

        private void Build()
        {
            var time = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
            time.SetBinding(TextBlock.TextProperty, new MultiBinding { StringFormat = "{0:G} - {1:T}",
                Bindings = { new Binding("StartEndTime.StartTime"), new Binding("StartEndTime.EndTime") } });
            var export = new Button { Content = "Export to Excel", HorizontalAlignment = HorizontalAlignment.Right };
            export.SetBinding(Button.CommandProperty, "ExportToExcelCmd");
            var tabs = new TabControl();
            foreach (var (header, source) in new[] { ("Catalog elements", "CalculateItems"), ("Model elements", "ElementRows") })
            {
                var grid = new DataGrid { AutoGenerateColumns = true, CanUserAddRows = false, IsReadOnly = true };
                grid.SetBinding(ItemsControl.ItemsSourceProperty, source);
                tabs.Items.Add(new TabItem { Header = header, Content = grid });
            }
            var notDeclared = new ListBox { MaxHeight = 120, ToolTip = "Not calculated" };
            notDeclared.SetBinding(ItemsControl.ItemsSourceProperty, "NotDeclaredCatIds");
            var panel = new DockPanel();
            DockPanel.SetDock(time, Dock.Top);
            DockPanel.SetDock(export, Dock.Bottom);
            DockPanel.SetDock(notDeclared, Dock.Bottom);
            panel.Children.Add(time);
            panel.Children.Add(export);
            panel.Children.Add(notDeclared);
            panel.Children.Add(tabs);
            Content = panel;
        }
    }
}
