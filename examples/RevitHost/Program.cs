// The Revit example host: does Revit's part in running an add-in on the Revit stand-in (stubs/RevitAPI), and no more.
// Usage: RevitHost.exe <manifest.addin> <model file> [command class name] ...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: RevitHost.exe <manifest.addin> <model file> [command class name] ...");
                return 2;
            }
            string manifest = Path.GetFullPath(args[0]);
            string addInDir = Path.GetDirectoryName(manifest);
            // An add-in's own dependencies load from its folder, as in Revit.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(addInDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            List<XElement> addIns = XDocument.Load(manifest).Root.Elements("AddIn").ToList();

            var uiControlledApp = new UIControlledApplication();
            var applications = new List<IExternalApplication>();
            foreach (XElement addIn in addIns.Where(a => (string)a.Attribute("Type") == "Application"))
            {
                var application = (IExternalApplication)Create(Path.Combine(addInDir, (string)addIn.Element("Assembly")), (string)addIn.Element("FullClassName"));
                Console.WriteLine($"{addIn.Element("FullClassName").Value}.OnStartup: {application.OnStartup(uiControlledApp)}");
                applications.Add(application);
            }

            // Commands: the manifest's, then those of the ribbon buttons the applications made.
            var commands = addIns.Where(a => (string)a.Attribute("Type") == "Command")
                .Select(a => (Assembly: Path.Combine(addInDir, (string)a.Element("Assembly")), Class: (string)a.Element("FullClassName"), Availability: (string)a.Element("AvailabilityClassName")))
                .Concat(uiControlledApp.GetRibbonPanels().SelectMany(p => p.GetItems()).OfType<PushButton>()
                    .Select(b => (Assembly: b.AssemblyName, Class: b.ClassName, Availability: b.AvailabilityClassName)))
                .ToList();

            string modelFile = Path.GetFullPath(args[1]);
            Document document = new Application().OpenDocumentFile(modelFile);
            var uiApp = new UIApplication { ActiveUIDocument = new UIDocument(document) };
            uiControlledApp.OnViewActivated(uiApp);
            uiControlledApp.OnIdling(uiApp);

            foreach (string name in args.Skip(2))
            {
                var command = commands.FirstOrDefault(c => c.Class == name || c.Class.EndsWith("." + name));
                if (command.Class == null)
                {
                    Console.WriteLine($"{name}: no such command");
                    continue;
                }
                if (!string.IsNullOrEmpty(command.Availability)
                    && !((IExternalCommandAvailability)Create(command.Assembly, command.Availability)).IsCommandAvailable(uiApp, new CategorySet()))
                {
                    Console.WriteLine($"{command.Class}: not available");
                    continue;
                }
                string message = string.Empty;
                Result result;
                try
                {
                    result = ((IExternalCommand)Create(command.Assembly, command.Class)).Execute(new ExternalCommandData { Application = uiApp }, ref message, new ElementSet());
                }
                catch (Exception e)
                {
                    // Revit reports a command's exception as its failure.
                    (result, message) = (Result.Failed, $"{e.GetType().Name}: {e.Message}");
                }
                Console.WriteLine($"{command.Class}: {result} {message}".TrimEnd());
                // What the command asked Revit to run once it is idle.
                ExternalEvent.RunPending(uiApp);
                uiControlledApp.OnIdling(uiApp);
            }

            string saved = Path.GetFullPath(Path.GetFileNameWithoutExtension(modelFile) + ".out" + Path.GetExtension(modelFile));
            document.SaveAs(saved);
            Console.WriteLine("Model saved: " + saved);
            foreach (IExternalApplication application in applications)
                application.OnShutdown(uiControlledApp);
            return 0;
        }

        private static object Create(string assemblyFile, string className) =>
            Activator.CreateInstance(Assembly.LoadFrom(assemblyFile).GetType(className, true));
    }
}
