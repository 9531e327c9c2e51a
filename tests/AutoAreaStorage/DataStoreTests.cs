using System;
using System.Collections.Generic;
using AutoAreaStorage;
using Autodesk.Revit.DB;
using IntelliLock.Licensing;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaStorage
{
    [Collection("Licence state")]
    public class DataStoreTests
    {
        public DataStoreTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense();
        }

        [Fact]
        public void SettingsAreWrittenAndReadBackOnProjectInformation()
        {
            var doc = new Document();
            V2022DataStore.SetData(doc, doc.ProjectInformation, new Dictionary<string, string> { { "CalculationMethod", "Add" }, { "410_Name", "x" } });
            V2022DataStore.SetData(doc, doc.ProjectInformation, new Dictionary<string, string> { { "CalculationMethod", "Subtract" } });

            // The second write replaces the first; the overload without a transaction reads inside the caller's.
            Assert.Equal(new Dictionary<string, string> { { "CalculationMethod", "Subtract" } }, V2022DataStore.GetData(doc, doc.ProjectInformation));
            using (var t = new Transaction(doc, "read"))
            {
                t.Start();
                Assert.Equal("Subtract", V2022DataStore.GetData(t, doc, doc.ProjectInformation)["CalculationMethod"]);
            }
        }

        [Fact]
        public void ElementWithoutSettingsHasNoEntity()
        {
            // As in Revit: no entity to read, which the settings' reader takes as "use the defaults".
            var doc = new Document();
            Assert.ThrowsAny<Exception>(() => V2022DataStore.GetData(doc, doc.ProjectInformation));
            Assert.False(doc.IsModifiable);
        }

        [Fact]
        public void ElementDataIsSavedReadAndRemoved()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
            var doc = new Document();
            var wall = new Wall(doc);
            var other = new Wall(doc);

            Assert.True(RvtElementData.DataStoreVer1.SaveData(doc, wall, "floors: 3"));
            Assert.Equal("floors: 3", RvtElementData.DataStoreVer1.GetData(doc, (int)wall.Id.Value));
            Assert.Null(RvtElementData.DataStoreVer1.GetData(doc, other));
            Assert.False(RvtElementData.DataStoreVer1.SaveData(doc, 1, "no such element"));
            Assert.Contains(wall.Id + " ", RvtElementData.GetElementsWithAllSchemas(doc));

            Assert.True(RvtElementData.DataStoreVer1.RemoveData(doc, wall));
            Assert.False(RvtElementData.DataStoreVer1.IsSchemeExist(wall));
        }
    }
}
