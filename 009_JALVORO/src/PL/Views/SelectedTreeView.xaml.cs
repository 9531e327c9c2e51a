/*
 * Dialog code-behind for a list of catalog rows, using the main view model from the host's service
 * provider. Selecting a catalog row looks up its details through the catalog service and shows
 * them in a message box. A row's button takes the entry out of the view model's shown catalog ids,
 * queues it for deletion, removes the row and re-runs the catalog browser command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JALVORO.PL.Controls;
using JALVORO.PL.ViewModels;
using JALVORO.SL;

namespace JALVORO.PL.Views
{
    /// <summary>
    /// Interaction logic for SelectedTreeView.xaml
    /// </summary>
    public partial class SelectedTreeView : BaseDialogView {
        public SelectedTreeView()
        {
            InitializeComponent();
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var mainVM = HostApp.IHstApp.GetService<MainVM>();
            // In debug mode, selecting a row shows nothing.
            if (mainVM.IsDebug) return;

            // Only the first newly selected row is used, and rows that are not catalog objects are
            // skipped.
            if (e.AddedItems.Count > 0) {
                var item = e.AddedItems[0] as ListViewCatItem;
                if (!item!.IsCatalogObj) return;
                // The lookup is keyed by the active catalog's Uid together with the row's Value.
                var catitem = HostApp.IHstApp.GetService<ICatalogSrv>()!.GetCatalogItemById(mainVM.ActiveCatalogInfo.Uid, item.Value!);
                System.Windows.Forms.MessageBox.Show($@"Item_Id:{catitem.ItemId}
                Description:{catitem.Description}
                Cena: {catitem.Price}

                Id Jedn: {catitem.CatUnitId}
                Id Jedn2: {catitem.UnitsCatalogM.id}
                UnitValue: {catitem.UnitsCatalogM.UnitValue}
                UnitValue: {catitem.UnitsCatalogM.UnitsRvt.Type}
                Jednostka: {catitem.UnitsCatalogM.CalculationUnit.Name} - {catitem.UnitsCatalogM.CalculationUnit.Rvt_mapping_per_version}",
                    "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            var item = ((sender as Button).DataContext as ListViewCatItem)!;
            var curM = (DataContext as SelectedTreeViewVM)!;
            var showM = curM.ForShow;
            // Only the first matching id is removed; the break stops the loop before it goes on
            // over the collection it has just changed.
            foreach (var i in showM!.CatalogIds) {
                if (i.Id.Equals(item.Value)) {
                    showM.CatalogIds.Remove(i);
                    break;
                }
            }
            // Each deletion entry is a two-element array holding the row's element id first and
            // its Value second.
            curM.ListElementsForDelete.Add(new object[] { item.RvtObjId!, item.Value! });

            var mainVM = HostApp.IHstApp.GetService<MainVM>();
            var lv = (FindName("lvCatalogItemElement") as ListView)!;
            lv.Items.Remove(item);
            lv.UpdateLayout();

            // The catalog browser command runs only after the row has been removed from the list.
            mainVM.ShowCatBrowserCmd.Execute(null);
        }

    }
}
