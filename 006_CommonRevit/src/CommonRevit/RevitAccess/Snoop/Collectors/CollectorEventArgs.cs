/*
 * Event arguments exposing a read-only object to snoop through ObjToSnoop, backed by a private
 * field.
 */
namespace CommonRevit.RevitAccess.Snoop.Collectors
{
    public class CollectorEventArgs : System.EventArgs
    {
        private object m_objToSnoop;
        public object ObjToSnoop
        {
            get
            {
                return m_objToSnoop;
            }
        }
    }
}
