using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using JALVORO.PL.Models;
using JALVORO.PL.ViewModels;
using NPOI.XSSF.UserModel;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.Utils;
using Xunit;
using Parameter = Autodesk.Revit.DB.Parameter;

namespace Tests.JALVORO
{
    [Collection("JALVORO")]
    public class CalculationTests
    {
        [Fact]
        public void LinkedElementsAreCalculatedByLengthCountAndAreaFromThePanelOrTheSelectionAndExportedToXlsx()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-c");
            Catalog catalog = JalvoroHost.SampleCatalog("cat-c", "1.0");
            catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions.Add(new CatalogUnitDefinition { UnitValue = "m2", CalcTypeUid = "area", CalcTypeUnitsUid = "m2" });
            catalog.Data.Add(new TreeItem { ItemId = "3.1", Description = "Screed", Unit = "m2", CatUnitId = catalog.CatalogInfo.TryToAddUnits("m2"), Price = 5, IsPrice = true });
            host.AddCatalog(catalog);
            var doc = new Document { PathName = Path.Combine(host.Dir, "Project.rvt") };
            doc.ActiveView = new View3D(doc);
            var wallType = new ElementType(doc) { Name = "Generic 200", FamilyName = "Basic Wall" };
            var doorType = new ElementType(doc) { Name = "0915 x 2134", FamilyName = "Single-Flush" };
            var floorType = new ElementType(doc) { Name = "Generic 300", FamilyName = "Floor" };
            Element wall1 = Add(doc, wallType, BuiltInCategory.OST_Walls, Measure(BuiltInParameter.CURVE_ELEM_LENGTH, UnitTypeId.Meters, 4), new XYZ(0, 0, 0), new XYZ(13, 1, 10));
            Element wall2 = Add(doc, wallType, BuiltInCategory.OST_Walls, Measure(BuiltInParameter.CURVE_ELEM_LENGTH, UnitTypeId.Meters, 6), new XYZ(50, 0, 0), new XYZ(70, 1, 10));
            Element door1 = Add(doc, doorType, BuiltInCategory.OST_Doors, null), door2 = Add(doc, doorType, BuiltInCategory.OST_Doors, null);
            Element floor = Add(doc, floorType, BuiltInCategory.OST_Floors, Measure(BuiltInParameter.HOST_AREA_COMPUTED, UnitTypeId.SquareMeters, 20));
            new Room(doc) { Name = "Office", Number = "101", BoundingBox = new BoundingBoxXYZ { Min = new XYZ(-5, -5, 0), Max = new XYZ(20, 20, 10) } };
            var uiApp = new UIApplication { ActiveUIDocument = new UIDocument(doc) };
            host.Get<HostVM>().RvtDataProvider.RvtUIApp = uiApp;
            MainVM mainVM = host.Get<MainVM>();
            Assert.Equal("cat-c", mainVM.ActiveCatalogInfo.Uid);

            // Each item linked through its own commands, with the element selected: plaster by the
            // walls' length, the door counted on its type, the screed by the floor's area and on
            // wall 1, which has no area to measure it by.
            void Link(string itemId, Element element, bool onType)
            {
                var item = (FileM)host.DP.GetCatalogMById("cat-c").TreeItemsColl.SelectMany(i => i.Children.Prepend(i)).Single(i => i.ItemId == itemId).Data;
                uiApp.ActiveUIDocument.Selection.SetElementIds(new[] { element.Id });
                (onType ? item.AddCatalogTypeDataCmd : item.AddCatalogInstanceDataCmd).Execute(null);
                ExternalEvent.RunPending(uiApp);
            }
            Link("1.1", wall1, true);
            Link("2.1", door1, true);
            Link("3.1", floor, true);
            Link("3.1", wall1, false);
            Assert.Equal("Count", host.DP.GetCatalogElement(RvtCmdType.Type, door2, "2.1").Parameters.Single().Name);

            mainVM.CalculateCmd.Execute(RvtFilterType.projectall.ToString());

            var calculation = host.Get<CalculateItemsVM>();
            Assert.IsType<global::JALVORO.PL.Views.CalculateItemsView>(mainVM.WorkPanelView);
            var items = calculation.CalculateItems;
            Assert.Equal(new[] { "1.1", "3.1", "2.1" }, items.Select(x => x.Id));
            Assert.Equal(new[] { (2, 10.0, 100.0, "m"), (2, 20.0, 100.0, "m2"), (2, 2.0, 200.0, "pcs") }, items.Select(x => (x.Quantity, x.TotalValue, x.Sum, x.Units)));
            Assert.Equal(new[] { wall1.Id.Value, wall2.Id.Value }, items[0].InstanceList);
            Assert.Equal(new[] { wall1.Id.Value, floor.Id.Value }, items[1].InstanceList);
            Assert.Equal(new[] { "1.1", "3.1" }, calculation.ElementRows.Where(x => x.Room_name == "Office").Select(x => x.CatalogId));
            Assert.Equal(new[] { "3.1" }, calculation.NotDeclaredCatIds);
            Assert.Empty(host.Dlg.Warnings);

            host.Dlg.SavePath = Path.Combine(host.Dir, "calculation.xlsx");
            calculation.ExportToExcelCmd.Execute(null);
            using (var stream = File.OpenRead(host.Dlg.SavePath))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                Assert.Equal("Проект: Project", sheet.GetRow(1).GetCell(0).StringCellValue);
                var row = sheet.GetRow(4);
                Assert.Equal(("1.1", 2.0, 10.0, 100.0), (row.GetCell(0).StringCellValue, row.GetCell(3).NumericCellValue, row.GetCell(4).NumericCellValue, row.GetCell(5).NumericCellValue));
            }
            using (File.Open(host.Dlg.SavePath, FileMode.Open, FileAccess.Read, FileShare.None))
                calculation.ExportToExcelCmd.Execute(null);
            Assert.Single(host.Dlg.Warnings);

            // The selected-items dialog calculates the selection.
            uiApp.ActiveUIDocument.Selection.SetElementIds(new[] { wall2.Id });
            new SelectedTreeViewVM(uiApp).CalculateItemsCmd.Execute(null);
            CalculateItemM selected = calculation.CalculateItems.Single();
            Assert.Equal((1, 60.0), (selected.Quantity, System.Math.Round(selected.Sum, 9)));

            // An element linked to an item the catalog doesn't hold is left out; the elements after it are still calculated.
            host.DP.AddValueInCatalogElement(RvtCmdType.Instance, new TCADCATCOM.DL.Models.CalcSettings.CatalogElement("cat-c", "9.9", "Removed"), wall1);
            ExternalEvent.RunPending(uiApp);
            mainVM.CalculateCmd.Execute(RvtFilterType.projectall.ToString());
            Assert.Equal(new[] { wall2.Id.Value }, calculation.CalculateItems.Single(x => x.Id == "1.1").InstanceList);

            // An item linked on an element whose type carries no item is found on that element.
            Element slab = Add(doc, new ElementType(doc) { Name = "Slab", FamilyName = "Floor" }, BuiltInCategory.OST_Floors, null);
            Link("3.1", slab, false);
            Assert.Contains(host.DP.GetNotDeclaredCatItemColl("3.1"), x => (x.RvtId, x.RvtCmdType) == (slab.Id.Value, RvtCmdType.Instance));
        }

        private static Element Add(Document doc, ElementType type, BuiltInCategory category, Parameter measure, XYZ min = null, XYZ max = null)
        {
            var element = new Element(doc) { Category = Category.GetCategory(doc, category), BoundingBox = min == null ? null : new BoundingBoxXYZ { Min = min, Max = max } };
            element.ChangeTypeId(type.Id);
            if (measure != null) element.Parameters.Insert(measure);
            return element;
        }

        private static Parameter Measure(BuiltInParameter builtIn, ForgeTypeId unit, double value)
        {
            var measure = new Parameter(builtIn, builtIn == BuiltInParameter.HOST_AREA_COMPUTED ? "Area" : "Length", StorageType.Double, unit);
            measure.Set(UnitUtils.ConvertToInternalUnits(value, unit));
            return measure;
        }
    }
}
