// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Runtime.CommandMethodAttribute): marks a method as a command, by its global name.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; }
    }
}
