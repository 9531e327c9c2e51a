using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using JALVORO.PL.ViewModels;
using NPOI.XSSF.UserModel;
using TCADCATCOM.DL.Models.CalcSettings;
using TCADCATCOM.PL.Models;
using TCADCATCOM.Utils;
using Xunit;
using CalcParameter = TCADCATCOM.DL.Models.CalcSettings.Parameter;
using Parameter = Autodesk.Revit.DB.Parameter;

namespace Tests.JALVORO
{
    [Collection("JALVORO")]
    public class CalculationTests
    {
        [Fact]
        public void LinkedElementsAreCalculatedFromThePanelOrTheSelectionAndExportedToXlsx()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-c");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-c", "1.0"));
            var doc = new Document { PathName = Path.Combine(host.Dir, "Project.rvt") };
            doc.ActiveView = new View3D(doc);
            var wallType = new ElementType(doc) { Name = "Generic 200", FamilyName = "Basic Wall" };
            Element wall1 = Wall(doc, wallType, 4, new XYZ(0, 0, 0), new XYZ(13, 1, 10));
            Element wall2 = Wall(doc, wallType, 6, new XYZ(50, 0, 0), new XYZ(70, 1, 10));
            new Room(doc) { Name = "Office", Number = "101", BoundingBox = new BoundingBoxXYZ { Min = new XYZ(-5, -5, 0), Max = new XYZ(20, 20, 10) } };
            var uiApp = new UIApplication { ActiveUIDocument = new UIDocument(doc) };
            host.Get<HostVM>().RvtDataProvider.RvtUIApp = uiApp;
            MainVM mainVM = host.Get<MainVM>();
            Assert.Equal("cat-c", mainVM.ActiveCatalogInfo.Uid);

            // Plaster by the walls' length, linked on their type; a door on wall 1 with nothing to count it by.
            var plaster = new CatalogElement("cat-c", "1.1", "by length");
            plaster.Parameters.Add(new CalcParameter(nameof(BuiltInParameter.CURVE_ELEM_LENGTH), true, string.Empty));
            host.DP.AddValueInCatalogElement(RvtCmdType.Type, plaster, wall1);
            ExternalEvent.RunPending(uiApp);
            host.DP.AddValueInCatalogElement(RvtCmdType.Instance, new CatalogElement("cat-c", "2.1", "door"), wall1);
            ExternalEvent.RunPending(uiApp);

            mainVM.CalculateCmd.Execute(RvtFilterType.projectall.ToString());

            var calculation = host.Get<CalculateItemsVM>();
            Assert.IsType<global::JALVORO.PL.Views.CalculateItemsView>(mainVM.WorkPanelView);
            var items = calculation.CalculateItems;
            Assert.Equal(new[] { "1.1", "2.1" }, items.Select(x => x.Id));
            Assert.Equal((2, 10.0, 100.0, "m"), (items[0].Quantity, items[0].TotalValue, items[0].Sum, items[0].Units));
            Assert.Equal(new[] { wall1.Id.Value, wall2.Id.Value }, items[0].InstanceList);
            Assert.Equal(new[] { "Office", "Office", "" }, calculation.ElementRows.Select(x => x.Room_name));
            Assert.Equal(new[] { "2.1" }, calculation.NotDeclaredCatIds);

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
        }

        private static Element Wall(Document doc, ElementType type, double metres, XYZ min, XYZ max)
        {
            var wall = new Element(doc) { Category = Category.GetCategory(doc, BuiltInCategory.OST_Walls), BoundingBox = new BoundingBoxXYZ { Min = min, Max = max } };
            wall.ChangeTypeId(type.Id);
            var length = new Parameter(BuiltInParameter.CURVE_ELEM_LENGTH, "Length", StorageType.Double, UnitTypeId.Meters);
            length.Set(metres / 0.3048);
            wall.Parameters.Insert(length);
            return wall;
        }
    }
}
