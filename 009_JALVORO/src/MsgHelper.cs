/*
 * Passes a text message to an external messenger assembly by reflection. That DLL is located from
 * a one-line path file under the machine-wide Common Documents folder. Failures are logged and
 * never thrown to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using JALVORO.SL;
using TCADCATCOM.SL;

namespace JALVORO
{
  public static class MsgHelper
  {
    public static void SendClientMsg(string msg)
    {
      string _path = "";
      try
      {
        _path = GetTmessengerPath("LIC_VERSION");
        // The method is static, hence the null target; a missing file, type or method all end in
        // an exception that is caught below.
        Assembly.LoadFrom(_path).GetType("MSG_TYPE_NAME").GetMethod("MSG_METHOD_NAME", new Type[] { typeof(string) }).Invoke(null, new object[] { msg });
      }
      catch (Exception)
      {

        LogSrv.App.ERR($"Send message from App to License Manager is failed\n{_path}");
      }
    }

    public static string GetTmessengerPath(string version)
    {
      var _LicHelperDir = new DirectoryInfo(GetLicHelperPath(version));

      string result = String.Empty; ;
      // Example: a path file holding D:\Lic\Helper gives D:\Lic\TCADCATCOM\TCADCMSG.dll.
      return result = Path.Combine(_LicHelperDir.Parent.FullName, @"TCADCATCOM", @"TCADCMSG.dll");
    }

    public static string GetLicHelperPath(string version)
    {
      string result = String.Empty;

      var licHelperDirFile = ReadFileContent($"{Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments)}\\ELLERIA Software Solutions\\ELLERIA Software Solutions\\{version}\\lhpath.dat");

      // Only a file of exactly one line is accepted; otherwise the result stays empty.
      if (licHelperDirFile.Count == 1)
      {
        result = licHelperDirFile[0];
      }
      return result;
    }

    static List<string> ReadFileContent(string path)
    {
      var str = new List<string>();
      return File.ReadAllLines(path, Encoding.UTF8).ToList();
    }
  }
}
