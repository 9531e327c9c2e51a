/*
 * Passes one pending request code between threads; a new request overwrites any earlier one not
 * yet taken.
 */
using Autodesk.Revit.UI;
using System.Threading;

namespace JALVORO.RVT
{
    public class RvtRequestAction
    {
        private int m_request;

        public RvtRequestActionId Take()
        {
            // Reading also resets the value to zero, so each request is taken only once.
            return (RvtRequestActionId)Interlocked.Exchange(ref m_request, 0);
        }

        public void Make(RvtRequestActionId request)
        {
            Interlocked.Exchange(ref m_request, (int)request);
        }
    }
}
