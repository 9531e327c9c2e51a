using System;

namespace Dralerel
{
    /// <summary>
    /// AutoCAD's application events, handed on to handlers that take no arguments
    /// </summary>
    public static class ApplicationEvents
    {
        public delegate void ApplicationEventHandler();

        /// <summary>
        /// Raised each time AutoCAD goes idle
        /// </summary>
        public static event ApplicationEventHandler ApplicationIdle;

        static ApplicationEvents()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += delegate(object sender, EventArgs e)
            {
                ApplicationEventHandler handler = ApplicationIdle;
                if (handler != null)
                {
                    handler();
                }
            };
        }
    }
}
