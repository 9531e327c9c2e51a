/*
 * Checks the product license by loading a licensing assembly and calling its GetLicense3 through
 * dynamic dispatch with this product's name and version. The assembly comes from the folder named
 * in a one-line path file, or else from the add-in's own folder. A positive answer is cached in a
 * static flag so later checks return at once, while a negative or failed answer is retried on
 * every call. Load errors show an error dialog, are logged, and count as no license. JSON helpers
 * read and write a LicFilePath model.
 */
using System;

using Microsoft.Win32;
using System.Reflection;
using System.IO;

using TCADCATCOM.SL;
using JALVORO.SL;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Text;

namespace JALVORO
{
  //------------------------------------
  public class Protection
  {
    private const string APP_NAME = "LorvaBex";
    private const string MSG_INF_APP_LICENSE_NOT_VALID =
       "Your Revit BIM Catalog Manager application license is not valid.";
    private const string MSG_ERR_LIC_CONFIG_FILE_NOT_FOUND =
      "License configuration file not found.";
    private const string MSG_ERR_LIC_FILE_NOT_FOUND =
      "License file not found.";

    private const string Name = "LorvaBex";
    private const string Version = "2025.0.0.0";

    private const string LicAsmName = "Olic.ClientCommon.CommonLic";
    private const string LicAsmMethodName = "GetLicense3";
    private const string LicConfigName = "lic.config";
    private const string LicDll = "Olic.ClientCommon.dll";


    /// <summary>
    /// Static, so once a successful check sets it, it holds for the whole Revit session; nothing
    /// shown resets it.
    /// </summary>
    private static bool LicPrevCheck;

    //------------------------------------
    public static bool GetLicense()
    {
      bool _license = false;

      if (LicPrevCheck == true)
        return true;


      try
      {
        _license = LoadProtectionRT();

      }
      catch (Exception ex)
      {
        // Any exception while loading, of whatever type, leads to the same dialog text plus a log
        // entry, and _license stays false.
        RvtDlgSrv.Instance.Error(MSG_ERR_LIC_CONFIG_FILE_NOT_FOUND);
        LogSrv.App.ERR("Load Assembly License Error Message:\nError: " +
                                       $"{ex.Message}");
      }

      if (!_license)
      {
        return false;
      }
      return true;
    }
    //------------------------------------
    private static bool LoadProtectionRT()
    {
      bool _license = false;
      string _full_lic_dll_nm = Path.Combine(GetLicDirPath(), LicDll);

      var assembly = Assembly.LoadFrom(_full_lic_dll_nm);
      var license = assembly.GetType(LicAsmName);
      // Looked up by exact signature (string, string, List<string>, bool); the call below goes
      // through dynamic and is bound by name at run time.
      var dMethod = license.GetMethod(LicAsmMethodName,
          new Type[] { typeof(string), typeof(string),
            typeof(List<string>), typeof(bool) });

      // Needs a public parameterless constructor on the licensing type.
      dynamic obj = Activator.CreateInstance(license);

      // Called with the product name and version, an empty list and false.
      _license = obj.GetLicense3(Name, Version, new List<string>(), false);

      if (_license == true)
        LicPrevCheck = true;

      return _license;
    }
    //------------------------------------
    public static string GetLicDirPath()
    {
      string _licDir = string.Empty;
      try
      {
        // A missing path file throws, and an empty result is turned into an exception here, so
        // both cases fall back to the add-in folder below.
        _licDir = GetLicHelperPath("LIC_VERSION");
        if (string.IsNullOrEmpty(_licDir))
          throw new Exception("LicHelper Path is not found!");
      }
      catch (Exception ex)
      {
        LogSrv.App.WRN("Attention me. LicHelper dir is not found. Some exception:\n" + ex.Message);
        _licDir = AssemblyDirectory;
        LogSrv.App.WRN($"LicDir by default\n{_licDir}");
      }

      return _licDir;
    }

    private static string GetLicHelperPath(string version)
    {
      string result = string.Empty;

      // The path file sits in a folder named after version under the machine-wide Common Documents
      // folder.
      var licHelperDirFile = ReadFileContent($"{Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments)}\\ELLERIA Software Solutions\\ELLERIA Software Solutions\\{version}\\lhpath.dat");

      if (licHelperDirFile.Count == 1)
      {
        result = licHelperDirFile[0];
      }
      return result;
    }
    static List<string> ReadFileContent(string path)
    {
      List<string> str = new();

      return File.ReadAllLines(path, Encoding.UTF8).ToList();
    }

    //------------------------------------
    private static string GetLicDirPath_OLD()
    {
      string licPath = AssemblyDirectory;

      //------------------------------
      return licPath;
    }
    //-------------------------------------------------------
    private static void Write(string path, LicFilePath model)
    {
      using StreamWriter file = File.CreateText(path);
      // Overwrites the file at path with the model serialized as JSON.
      JsonSerializer serializer = new();
      serializer.Serialize(file, model);
    }
    //---------------------------------------------------------
    private static LicFilePath Read(string path)
    {
      LicFilePath model = new();

      using StreamReader file = File.OpenText(path);
      JsonSerializer serializer = new();

      model = (LicFilePath)serializer.Deserialize(file,
                                              typeof(LicFilePath));

      return model;
    }
    //---------------------------------------------------------
    private static string GetLicFileName()
    {
      string file_abs_name = string.Empty;

      // Yields "LorvaBex.Dat.2025.0.0.0" from Name and Version.
      return file_abs_name = String.Format("{0}.Dat.{1}",
                                Name, Version);
    }
    //-------------------------------------------------------
    private static string AssemblyDirectory
    {
      get
      {
        UriBuilder uri = new(Assembly.GetExecutingAssembly().CodeBase);
        string path = Uri.UnescapeDataString(uri.Path);
        return Path.GetDirectoryName(path);
      }
    }

    //------------------------------------
  }
  //---------------------------------------------------------
  public class LicFilePath
  {
    public string PathToLicDir { get; set; }
    public void SetDefault()
    {
      // Relative default path; it is not combined with any base folder here.
      PathToLicDir = "Documents/ELLERIA";
    }
  }
}
