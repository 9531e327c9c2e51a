/*
 * Reports protection as passed only when native Reglen returns 1; any exception is shown in a
 * message box and gives false.
 */
using System;
using System.Windows.Forms;

namespace ShareAppData.NorveVik
{
	public class Protection
	{
		private const int protectMod = 144;
		public bool CheckProtection(int ver, string appName)
		{
			try
			{
				if (TdeApi.Reglen(ver, protectMod, appName) == 1)
					return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return false;
		}
	}
}
