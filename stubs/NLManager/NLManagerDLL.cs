// Stand-in for NLManager.dll, the network licence manager whose path net.ini names: a licence server's client, which always refuses.
using System;

namespace NLManagerDLL
{
    public class NLManagerDLL
    {
        /// <summary>
        /// 0: no licence, 1: a local licence, 2: a network licence. No server answers here: 0.
        /// </summary>
        public int GetLicenceType(string product)
        {
            return 0;
        }

        /// <summary>
        /// Takes a seat of the network licence for this machine; no server gives one.
        /// </summary>
        public bool InsertUserPasport(string product, string hardID, string userName, DateTime lastBoot)
        {
            return false;
        }

        /// <summary>
        /// Frees this machine's seat; no server holds one.
        /// </summary>
        public bool DeleteUserPasport(string product, string hardID, string userName, DateTime lastBoot)
        {
            return false;
        }

        /// <summary>
        /// Whether this machine still holds its seat; no server holds one.
        /// </summary>
        public bool CheckStateForCurrentPasport(string product, string hardID)
        {
            return false;
        }
    }
}
