using System.IO;
using GetValueFromIni;
using Xunit;

namespace Tests.NorveVik
{
    public class ValFromIniTests
    {
        [Fact]
        public void ValueWrittenUnderSectionIsReadBack()
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            new ValFromIni(path, "[Paths]", "Root") { Svalue = "C:/models" };

            Assert.Equal("C:/models", new ValFromIni(path, "[Paths]", "Root").Svalue);
            File.Delete(path);
        }
    }
}
