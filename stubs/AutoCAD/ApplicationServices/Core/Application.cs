// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.ApplicationServices.Core.Application): the running session with its documents.
using System;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event EventHandler Idle;

        // AutoCAD's message loop raises Idle when no command runs; a host stands in for that loop.
        public static void RaiseIdle() { Idle?.Invoke(null, EventArgs.Empty); }
    }
}
