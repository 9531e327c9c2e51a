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
    public class NumberingTests
    {
        public NumberingTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        [Fact]
        public void DialogOpensOnTheViewsFirstFreeNumberAndTypicalFloorsUntilTheHiddenGroupName()
        {
            var doc = new Document();
            var command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };
            doc.ActiveView = new ViewPlan(doc) { Name = "Floor 1", ViewType = ViewType.AreaPlan };
            var dialog = new AreaNumberingViewModel(null, command);
            Assert.Equal(("Floor 1", 1, 1), (dialog.CurrentViewName, dialog.FirstFreeAreaNum, dialog.TypicalFloorNum));

            // A sheet holds no area labels: the user is told, and the numbers start at 1.
            doc.ActiveView = new ViewSheet(doc) { Name = "Sheet" };
            Assert.Equal(1, new AreaNumberingViewModel(null, command).FirstFreeAreaNum);
            Assert.Equal(TaskDialogIcon.TaskDialogIconError, TaskDialog.LastShown.MainIcon);

            // The labels are those of the view's area groups, known by a hidden part of their name
            // (StringConstants.areaGroupPartName): the dialog stops at the first group.
            doc.ActiveView = new ViewPlan(doc) { Name = "Floor 2", ViewType = ViewType.AreaPlan };
            new Group(doc) { OwnerViewId = doc.ActiveView.Id };
            Assert.Throws<ArgumentNullException>(() => new AreaNumberingViewModel(null, command));
        }
    }
}
