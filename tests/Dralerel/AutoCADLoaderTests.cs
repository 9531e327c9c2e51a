using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Dralerel;
using Xunit;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.Dralerel
{
    // The loader keeps process-wide state (its function cache, the one editor) and its message boxes are
    // closed by looking at every open form, so these run one at a time and beside no other test.
    [CollectionDefinition("Dralerel", DisableParallelization = true)]
    public class DralerelCollection
    {
    }

    [Collection("Dralerel")]
    public class AutoCADLoaderTests
    {
        private static List<string> Editor => AcadApp.DocumentManager.MdiActiveDocument.Editor.Messages;

        // Runs a command or LISP function found by its attribute name, as AutoCAD does.
        internal static object Call(string name, ResultBuffer args = null)
        {
            MethodInfo method = typeof(AutoCADLoader).GetMethods().Single(m =>
                m.GetCustomAttributes<CommandMethodAttribute>().Any(a => a.GlobalName == name)
                || m.GetCustomAttributes<LispFunctionAttribute>().Any(a => a.GlobalName == name));
            return method.Invoke(new AutoCADLoader(), method.GetParameters().Length == 0 ? null : new object[] { args });
        }

        internal static ResultBuffer Texts(params string[] values)
        {
            return new ResultBuffer(values.Select(v => new TypedValue((int)LispDataType.Text, v)).ToArray());
        }

        // Runs the action and returns the text of each message box it showed, closing them.
        internal static List<string> Dialogs(Action action)
        {
            List<string> shown = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    shown.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) ?? form.Text);
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return shown;
        }

        [Fact]
        public void FirstLoadKeepsTheAutoCADState()
        {
            Assert.Equal(2, Call("dralerel_first_load"));
            AcadApp.RaiseIdle();
        }

        [Fact]
        public void LispFunctionsRejectAWrongArgumentList()
        {
            Editor.Clear();
            Assert.Null(Call("dralerelARX_first_load"));
            Assert.Null(Call("dralerelARX_first_load", Texts("Sample", "Sample")));
            Assert.Null(Call("state"));
            Assert.Null(Call("state", Texts("Sample")));
            Assert.Equal(Enumerable.Repeat("\nInvalid arguments list.\n", 4), Editor);
        }

        [Fact]
        public void FirstLoadLoadsTheProductLibraryAndReportsAMissingOne()
        {
            Assert.Empty(Dialogs(() => Call("dralerelARX_first_load", Texts("Sample"))));
            Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "SampleARX");

            string shown = Assert.Single(Dialogs(() => Call("dralerelARX_first_load", Texts("Missing"))));
            Assert.StartsWith(Path.Combine(Protection.GetLicensePath(), "MissingARX.dll") + " cannot open", shown);
        }

        [Fact]
        public void RegisteredLoadLoadsTheLibraryOfEachLicenceFile()
        {
            string[] files = { Path.Combine(Protection.GetLicensePath(), "Sample.lcn"), Path.Combine(Protection.GetLicensePath(), "Missing.lcn") };
            try
            {
                foreach (string file in files) File.WriteAllText(file, "");
                string shown = Assert.Single(Dialogs(() => Call("dralerel_registered_load")));
                Assert.Contains("MissingARX.dll cannot open", shown);
            }
            finally
            {
                foreach (string file in files) File.Delete(file);
            }
        }

        [Fact]
        public void StateRefusesWhatTheProductLibraryRefusesOrLacks()
        {
            object answer = null;
            Assert.Empty(Dialogs(() => answer = Call("state", Texts("Sample", "draw"))));
            Assert.NotNull(answer);
            Assert.NotEqual("draw", answer);

            List<string> shown = Dialogs(() => answer = Call("state", Texts("Missing", "draw")));
            Assert.NotEqual("draw", answer);
            Assert.Contains("MissingARX.dll cannot open", Assert.Single(shown));
        }

        [Fact]
        public void StateAnswersFromTheCacheForTheSameProductOnly()
        {
            List<string> cache = (List<string>)typeof(AutoCADLoader).GetField("allowedFunctions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            cache.Add("Missing:draw");
            try
            {
                Assert.Empty(Dialogs(() => Assert.Equal("draw", Call("state", Texts("Missing", "draw")))));
                Assert.Empty(Dialogs(() => Assert.NotEqual("draw", Call("state", Texts("Sample", "draw")))));
            }
            finally
            {
                cache.Remove("Missing:draw");
            }
        }
    }
}
