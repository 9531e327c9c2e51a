// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Runtime.LispFunctionAttribute): marks a method as a LISP function, by its global name.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; }
    }
}
