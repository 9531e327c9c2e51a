/*
 * Imports one native routine, Reglen, from Tde.dll using the cdecl calling convention.
 */
using ShareAppData.NorveVik;
using System.Runtime.InteropServices;

namespace ShareAppData.NorveVik
{
	public class TdeApi
	{
		[DllImport("Tde.dll", EntryPoint = "Reglen", CallingConvention = CallingConvention.Cdecl)]
		public static extern int Reglen(int cProg, int Code, string prName);
	}
}
