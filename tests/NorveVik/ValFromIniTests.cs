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
            Assert.Equal("", new ValFromIni(path, "[Paths]", "Root").Svalue);
            new ValFromIni(path, "[Paths]", "Root") { Svalue = "C:/models" };

            Assert.Equal("C:/models", new ValFromIni(path, "[Paths]", "Root").Svalue);
            File.Delete(path);
        }

        [Fact]
        public void KeyMustStartTheLine()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "[Paths]", "OldRoot=x", "Root", "Root=y" });

            Assert.Equal("y", new ValFromIni(path, "[Paths]", "Root").Svalue);
            File.Delete(path);
        }

        [Fact]
        public void HeaderOnLastLineGetsThePairBelowIt()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "[Other]", "A=1", "[Paths]" });
            new ValFromIni(path, "[Paths]", "Root") { Svalue = "z" };

            Assert.Equal(new[] { "[Other]", "A=1", "[Paths]", "Root=z" }, File.ReadAllLines(path));
            File.Delete(path);
        }
    }
}
