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
