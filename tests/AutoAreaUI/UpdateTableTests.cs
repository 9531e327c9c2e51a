using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.Common;
using AutoAreaUI.Model;
using AutoAreaUI.ViewModel;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaUI
{
    [Collection("Licence state")]
    public class UpdateTableTests
    {
        public UpdateTableTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        private static Parameter Text(string name, string value)
        {
            var parameter = new Parameter(name, StorageType.String);
            parameter.Set(value);
            return parameter;
        }

        [Fact]
        public void TableCalculationChecksTheFloorsThenStopsAtTheHiddenNames()
        {
            var doc = new Document();
            var plan = new ViewPlan(doc) { Name = "Floor 1", ViewType = ViewType.AreaPlan, GenLevel = new Level(doc) };
            var table = new AnnotationSymbol(doc) { OwnerViewId = plan.Id };
            var label = new AnnotationSymbol(doc) { OwnerViewId = plan.Id };
            label.Parameters.Insert(Text("AREA", "12.5"));
            var command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };

            // The dialog reads its settings first; their defaults are named by hidden strings (ShareData.GetDefaultProperties).
            Assert.Throws<ArgumentNullException>(() => new UpdateTableViewModel(null, command, table, FirstPageTableType.None));

            var model = new VirtualTableModel(table, command);
            model.CalculateTableSubtract(new List<FptFloor>());
            Assert.Equal("Ошибка данных при подсчете площадей!", TaskDialog.LastShown.MainContent);
            var floor = new FptFloor { FloorName = "Floor 1", RelativeViewId = plan.Id };
            floor.LanrerexAAreaLabels.Add(label.Id);
            model.CalculateTableSubtract(new List<FptFloor> { floor, new FptFloor(floor) });
            Assert.Equal("Не уникальный ключ этажа: Floor 1!" + Environment.NewLine, TaskDialog.LastShown.MainContent);

            // The labels' parameters are known by hidden names (StringConstants.ParameterName_Area …), the lot area cell
            // too (StringConstants.LOT_AREA): the calculation stops there.
            Assert.Throws<ArgumentNullException>(() => model.CalculateTableSubtract(new List<FptFloor> { floor }));
            Assert.Throws<ArgumentNullException>(() => model.CalculateTableSubtract(new List<FptFloor> { new FptFloor { FloorName = "Floor 2" } }));
            // Each cell of a table asks whether the user fills it, its name first compared with the lot area's.
            table.Parameters.Insert(Text("1_Sqr_210", "3"));
            Assert.Throws<ArgumentNullException>(() => new VirtualTableModel(table, command));
        }

        [Fact]
        public void FirstPageCellsAreReadFromTheirNames()
        {
            // Floor 3's cell of codes 101 and 102, code 102 edited by the user: the user's.
            var cell = new CellData(Text("3:w101:w102", "40"), new List<int> { 102 });
            Assert.Equal((RowType.Floor, ColumnType.Code, CellUpdateType.User, 3), (cell.RowType, cell.ColumnType, cell.CellUpdateType, cell.RowNumber));
            Assert.Equal(new[] { 101, 102 }, cell.Codes);
            Assert.Equal(":w101:w102", cell.GetPartNameForColumnGrouping());

            // A summary row stays the application's; in a name column, a part that is no number is the name.
            Assert.Equal(CellUpdateType.Application, new CellData(Text("Подземная часть :w102", ""), new List<int> { 102 }).CellUpdateType);
            var names = new CellData(Text("Надземная часть NAME_1:wжилые:w101", ""), new List<int>());
            Assert.Equal((RowType.SummaryAboveGround, ColumnType.Name, "жилые"), (names.RowType, names.ColumnType, names.Name));
            Assert.Equal(new[] { 101 }, names.Codes);

            // The table's area types come from the settings, whose defaults are named by hidden strings.
            var doc = new Document();
            var table = new AnnotationSymbol(doc);
            table.Parameters.Insert(Text("3:w101", "40"));
            var command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };
            Assert.Throws<ArgumentNullException>(() => UpdateTableViewModel.GetFirstPageTableParameters(table, command));
        }
    }
}
