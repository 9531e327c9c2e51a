/*
 * Calls the native function Reglen from Tde.dll with a version, a fixed code and an application
 * name, and treats a return value of 1 as passing.
 */
using System;
using System.Runtime.InteropServices;

namespace Protect
{
    public class TdeApi
    {
        [DllImport("Tde.dll", EntryPoint = "Reglen", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Reglen(int cProg, int Code, string prName);
    }

    public class Protection
    {
        private const int protectMod = 0x90;

        public bool CheckProtection(int ver, string appName)
        {
            try
            {
                // Any other return value, or an exception such as Tde.dll not being found, gives
                // false; the exception message is shown first.
                if (TdeApi.Reglen(ver, protectMod, appName) == 1)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return false;
        }
    }
    public class LineUtils
    {
    }
}
