// Example host: loads Dralerel.dll as AutoCAD's NETLOAD does and runs one of its commands or LISP functions.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    internal static class Program
    {
        // Usage: AcadHost.exe <command or LISP function> [text argument ...]
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: AcadHost.exe <command or LISP function> [text argument ...]");
                return 2;
            }
            string dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dralerel.dll");
            Assembly assembly = Assembly.LoadFrom(dll);
            foreach (Type type in assembly.GetExportedTypes())
            {
                foreach (MethodInfo method in type.GetMethods())
                {
                    string command = method.GetCustomAttributes<CommandMethodAttribute>().Select(a => a.GlobalName).FirstOrDefault();
                    string lisp = method.GetCustomAttributes<LispFunctionAttribute>().Select(a => a.GlobalName).FirstOrDefault();
                    if (!string.Equals(command ?? lisp, args[0], StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // A LISP call with no arguments hands the function null, as AutoCAD does.
                    object[] parameters = null;
                    if (lisp != null)
                    {
                        ResultBuffer buffer = args.Length > 1 ? new ResultBuffer(args.Skip(1).Select(a => new TypedValue((int)LispDataType.Text, a)).ToArray()) : null;
                        parameters = new object[] { buffer };
                    }
                    object result = Run(method.IsStatic ? null : Activator.CreateInstance(type), method, parameters);
                    AcadApp.RaiseIdle();
                    foreach (string message in AcadApp.DocumentManager.MdiActiveDocument.Editor.Messages)
                    {
                        Console.Write(message);
                    }
                    Console.WriteLine();
                    Console.WriteLine("=> " + (result ?? "nil"));
                    return 0;
                }
            }
            Console.Error.WriteLine("Unknown command: " + args[0]);
            return 1;
        }

        // Runs the method; a dialog it opens is printed and closed, since no one is at the screen.
        private static object Run(object target, MethodInfo method, object[] parameters)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    // Mono's message box keeps its text in this field.
                    object text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                    Console.WriteLine("[dialog] " + (text ?? form.Text));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                return method.Invoke(target, parameters);
            }
            finally
            {
                timer.Stop();
            }
        }
    }
}
