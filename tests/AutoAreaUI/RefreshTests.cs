using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.ViewModel;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaUI
{
    [Collection("Licence state")]
    public class RefreshTests
    {
        public RefreshTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        [Fact]
        public void RefreshCountsTheAreaGroupsUntilTheHiddenGroupName()
        {
            var doc = new Document();
            var command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };
            Assert.Equal(Result.Succeeded, AutoAreaRefreshCalculation.RefreshCommand(command));
            Assert.Equal("Групп обновлено: 0", TaskDialog.LastShown.MainContent);

            // Area groups are known by a hidden part of their name (StringConstants.areaGroupPartName): the refresh
            // stops at the first group, before any transaction or change.
            var group = new Group(doc) { Name = "Group 1" };
            Assert.Throws<ArgumentNullException>(() => AutoAreaRefreshCalculation.RefreshCommand(command));
            Assert.Same(group, doc.GetElement(group.Id));
            Assert.False(doc.IsModifiable);
        }
    }
}
