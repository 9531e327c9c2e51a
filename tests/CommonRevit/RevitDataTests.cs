using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CommonRevit.DuplicateView;
using CommonRevit.RevitAccess;
using CommonRevit.RevitAccess.Snoop;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.CommonRevit
{
    [Collection("Licence state")]
    public class RevitDataTests
    {
        public RevitDataTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        private static ExternalCommandData Command(Document doc) =>
            new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };

        [Fact]
        public void SharedParameterIsWrittenToTheSharedParameterFile()
        {
            var doc = new Document();
            ExternalCommandData command = Command(doc);
            string path = Path.GetTempFileName();
            command.Application.Application.SharedParametersFilename = path;
            var add = new AddParameter(command, BuiltInCategory.OST_Rooms, true);

            DefinitionGroup group = add.GetOrCreateSharedParamsGroup(command.Application.Application.OpenSharedParameterFile(), "AutoArea");
            Definition code = add.GetOrCreateSharedParamsDefinition(group, RVT_PARAMETER_TYPE.TEXT, "Area_Code", false);
            Assert.Contains("\tArea_Code\tTEXT\t\t1\t0\t", File.ReadAllText(path));

            // Read back from the file: the group and definition are found, not made twice.
            group = add.GetOrCreateSharedParamsGroup(command.Application.Application.OpenSharedParameterFile(), "AutoArea");
            Assert.Equal(((ExternalDefinition)code).GUID, ((ExternalDefinition)add.GetOrCreateSharedParamsDefinition(group, RVT_PARAMETER_TYPE.INTEGER, "Area_Code", true)).GUID);
            Assert.Equal(SpecTypeId.String.Text, group.Definitions["Area_Code"].GetDataType());

            // InsertParameter names its scratch file and group with hidden strings (108, 120, 0): it stops there.
            Assert.Throws<ArgumentNullException>(() => add.InsertParameter("Area_Code", RVT_PARAMETER_TYPE.TEXT));
            Assert.Equal(0, doc.ParameterBindings.Size);
            File.Delete(path);
        }

        [Fact]
        public void DraftingViewsAndSchedulesAreCopiedFromThePrototype()
        {
            var proto = new Document();
            var table = new ViewDrafting(proto) { Name = "Table 1" };
            new ViewDrafting(proto) { Name = "Table 2" };
            new ViewSchedule(proto) { Name = "Areas" };
            new Element(proto) { Name = "cell", OwnerViewId = table.Id };
            string path = Path.GetTempFileName();
            proto.SaveAs(path);
            proto = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
            File.Delete(path);
            var project = new Document();

            List<ViewDrafting> tables = new FilteredElementCollector(proto).OfType<ViewDrafting>().Where(v => v.Name == "Table 1").ToList();
            DuplicateViewUtils.DuplicateDraftingViews(proto, tables, project);
            DuplicateViewUtils.DuplicateSchedules(proto, new FilteredElementCollector(proto).OfType<ViewSchedule>(), project);

            View copy = new FilteredElementCollector(project).OfType<ViewDrafting>().Single();
            Assert.Equal("Table 1", copy.Name);
            Assert.Equal("cell", new FilteredElementCollector(project, copy.Id).Single(e => e.OwnerViewId == copy.Id).Name);
            Assert.True(GetRevitData.ValidateIsDraftingViewIsExist(Command(project), "Table 1"));
            Assert.Equal("Areas", new FilteredElementCollector(project).OfType<ViewSchedule>().Single().Name);

            // The job opens the prototype by its hidden file name (StringConstants.PrototypeName): it stops there.
            GetRevitData.LoadFirstPageTables(Command(project), new List<string>());
            Assert.Throws<ArgumentNullException>(() => GetRevitData.LoadFirstPageTables(Command(project), new List<string> { "Table 2" }));
        }

        [Fact]
        public void AreaLabelsAreLookedUpInPlanViewsOnly()
        {
            var doc = new Document();
            var plan = new ViewPlan(doc);
            doc.ActiveView = new View3D(doc);
            new AreaScheme(doc) { Name = "Gross Building" };

            // A 3D view is refused (a message, no list); numbering then starts at 1.
            Assert.Null(GetRevitData.GetAAreaSymbolsFromView(doc, doc.ActiveView));
            Assert.Equal(1, GetRevitData.SearchFirstFreeNumber(Command(doc)));
            Assert.Empty(GetRevitData.GetAAreaSymbolsFromView(doc, plan));
            Assert.Equal("Gross Building", new CmdSnoopDB(Command(doc)).GetAreaSchemes().Single().Name);

            // Groups of the plan are told apart by a hidden name part (StringConstants.areaGroupPartName): it stops there.
            var label = new AnnotationSymbol(doc) { OwnerViewId = plan.Id };
            Assert.Null(GetRevitData.GetParameter(label, "Area_Code"));
            using (var t = new Transaction(doc, "group"))
            {
                t.Start();
                doc.Create.NewGroup(new List<ElementId> { label.Id });
                t.Commit();
            }
            Assert.Throws<ArgumentNullException>(() => GetRevitData.GetAAreaSymbolsFromView(doc, plan));
        }
    }
}
