using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaCommands;
using AutoAreaCommands.Helpers;
using AutoAreaUI.Common;
using AutoAreaUI.ViewModel;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaCommands
{
    [Collection("Licence state")]
    public class CommandTests
    {
        public CommandTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense();
        }

        private static void Licensed() => EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };

        private static ExternalCommandData Open(Document doc, params Element[] selection)
        {
            var uiDoc = doc == null ? null : new UIDocument(doc);
            uiDoc?.Selection.SetElementIds(selection.Select(e => e.Id).ToList());
            return new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = uiDoc } };
        }

        private static Result Run(IExternalCommand command, ExternalCommandData data)
        {
            string message = string.Empty;
            return command.Execute(data, ref message, new ElementSet());
        }

        /// <summary>A family with the parameter AREA and a selected label showing it.</summary>
        private static (Document Doc, Parameter Label, ExternalCommandData Data) Family()
        {
            var doc = new Document { IsFamilyDocument = true };
            using (var t = new Transaction(doc)) { t.Start(); doc.FamilyManager.AddParameter("AREA", null, SpecTypeId.Area, true); t.Commit(); }
            var label = new TextElement(doc) { Text = "AREA" };
            var parameter = new Parameter(AreaExportStrings.ParameterLabel, StorageType.String);
            label.Parameters.Insert(parameter);
            return (doc, parameter, Open(doc, label));
        }

        [Fact]
        public void EachCommandIsRefusedWithoutALicence()
        {
            var family = Family();
            var doc = new Document();
            var data = Open(doc, new AnnotationSymbol(doc) { Name = "TABLE_总平表" });
            foreach (IExternalCommand command in new IExternalCommand[] { new UpdateTableCommand(), new DivideAreasCommand(),
                new RefreshAreasCommand(), new PropertiesCommand(), new AreaNumberingCommand(), new CreateByLabelsCommand() })
                Assert.Equal(Result.Failed, Run(command, data));
            Assert.Equal(Result.Failed, Run(new CreateByLabelsCommand(), family.Data));
            Assert.Null(family.Doc.FamilyManager.GetAssociatedFamilyParameter(family.Label));
        }

        [Fact]
        public void LabelsAreLinkedToTheFamilyParametersTheyName()
        {
            Licensed();
            var family = Family();
            Assert.Equal(Result.Succeeded, Run(new CreateByLabelsCommand(), family.Data));
            Assert.False(family.Doc.IsModifiable);

            // The link is kept in the saved family.
            string path = Path.GetTempFileName();
            family.Doc.SaveAs(path);
            Document saved = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
            File.Delete(path);
            Parameter label = new FilteredElementCollector(saved).OfType<TextElement>().Single().Parameters.Cast<Parameter>().Single();
            Assert.Equal("AREA", saved.FamilyManager.GetAssociatedFamilyParameter(label).Definition.Name);

            // A project, or no document at all, is no family: the command stops.
            MessageManager.MessageBuff.Clear();
            Assert.Equal(Result.Cancelled, Run(new CreateByLabelsCommand(), Open(new Document())));
            Assert.Equal(Result.Cancelled, Run(new CreateByLabelsCommand(), Open(null)));
            Assert.Equal("Для выполнения команды требуется открыть семейство!Активный документ не найден.", MessageManager.MessageBuff.ToString());
        }

        [Fact]
        public void TheTableCommandNeedsASelectedTableThenStopsAtItsView()
        {
            Licensed();
            var doc = new Document();
            Assert.Equal(Result.Cancelled, Run(new UpdateTableCommand(), Open(doc)));
            Assert.Equal(Result.Cancelled, Run(new UpdateTableCommand(), Open(doc, new Wall(doc))));
            Assert.Equal("您未选择表格！", TaskDialog.LastShown.MainContent);

            // The table's kind comes from its name; the dialog's WPF view can't load under Mono.
            var command = new UpdateTableCommand();
            Assert.Throws<TypeLoadException>(() => Run(command, Open(doc, new AnnotationSymbol(doc) { Name = "table_总平表" })));
            Assert.Equal(FirstPageTableType.Table_总平表, typeof(UpdateTableCommand).GetField("firstPageTableType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(command));
        }

        [Fact]
        public void TheDialogCommandsStopAtTheirViewsAndTheDivisionAtTheLabelFamilysHiddenName()
        {
            Licensed();
            var doc = new Document();
            var data = Open(doc, new Area(doc));
            foreach (IExternalCommand command in new IExternalCommand[] { new DivideAreasCommand(), new PropertiesCommand(), new AreaNumberingCommand() })
                Assert.Throws<TypeLoadException>(() => Run(command, data));

            // Once the dialog is closed with OK, its progress runs the division, which first looks for the label family:
            // its name is hidden (StringConstants.AutoAreaLabelName), so none is found.
            var progress = new ProgressViewModel(null, data) { DividePolygons = new DividePolygonsViewModel(null, data, null) };
            Assert.Equal("The selected level is inccorect.", Assert.Throws<Exception>(() => progress.ProcessStart()).Message);
        }

        [Fact]
        public void TheRefreshCountsTheGroupsItRenewsThenStopsAtTheGroupsHiddenName()
        {
            Licensed();
            var doc = new Document();
            Assert.Equal(Result.Succeeded, Run(new RefreshAreasCommand(), Open(doc)));
            Assert.Equal("Групп обновлено: 0", TaskDialog.LastShown.MainContent);
            Assert.False(doc.IsModifiable);

            // Area groups are known by a part of their name (StringConstants.areaGroupPartName), hidden.
            new Group(doc) { Name = "Level 1" };
            Assert.Throws<ArgumentNullException>(() => Run(new RefreshAreasCommand(), Open(doc)));
            Assert.False(doc.IsModifiable);
        }

        [Fact]
        public void TheNoDocumentRuleHoldsOnlyWithNoDocumentOpen()
        {
            var rule = new AvailabilityNoOpenDocument();
            Assert.True(rule.IsCommandAvailable(new UIApplication(), new CategorySet()));
            Assert.False(rule.IsCommandAvailable(Open(new Document()).Application, new CategorySet()));
        }
    }
}
