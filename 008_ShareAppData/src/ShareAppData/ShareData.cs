/*
 * Keeps process-wide state for the add-in in static members: the Revit UI application, a native
 * window and its handle, a ribbon panel, and the folder of the running assembly. The static
 * constructor validates the license before anything else and only then fills the path, name and
 * version fields, so no member can be used without that check passing. GetDefaultProperties builds
 * a fresh key/value map from CryptoUtilities and AreaDecriptionHEB values on every call.
 * GetSerialNumber pairs a fixed string with a value that GetSerialFromReg2022 reads from the local
 * machine registry.
 */
using Autodesk.Revit.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ShareAppData
{
  /// <summary>
  /// The static constructor passes this type to LicenseManager.Validate, which consults this
  /// provider.
  /// </summary>
  [LicenseProvider(typeof (Licensing.LicenseKeyProvider))]
  public static class ShareData
  {
    private static UIControlledApplication _revitApplication;
    private static NativeWindow _rvtNativeWindow;
    /// <summary>
    /// Plain public field with no accessor logic; it is IntPtr.Zero until something assigns it.
    /// </summary>
    public static IntPtr WinHendler;
    private static RibbonPanel _panelAutoArea;
    public const double TOLERANCE = 1E-05;
    public const int FIRST_PAGE_TABLE_PERCENT_ROUND = 2;
    public static string ExecutingAssemblyPath;
    private static List<int> _manualUpdateCodes;
    public static string ApplicationName;
    public static string ApplicationVersion;

    /// <summary>
    /// Runs once, before the first access to any member. If Validate throws, the runtime wraps the
    /// error in a TypeInitializationException, and every later access to ShareData in the same
    /// application domain throws as well.
    /// </summary>
    static ShareData()
    {
      LicenseManager.Validate(typeof (ShareData));
      // Keeps the folder that holds the assembly file, not the file path itself; a later step can
      // combine this folder with file names.
      ShareData.ExecutingAssemblyPath = ShareData.GetCurrentAccembly().Directory.FullName;
      ShareData.ApplicationName = CryptoUtilities.Xkqp1CKB3(2330);
      ShareData.ApplicationVersion = CryptoUtilities.Xkqp1CKB3(2360);
    }

    /// <summary>
    /// Stores whatever was last assigned and is null until set; the other property wrappers below
    /// behave the same way.
    /// </summary>
    public static UIControlledApplication revitApplication
    {
      get
      {
        return ShareData._revitApplication;
      }
      set
      {
        ShareData._revitApplication = value;
      }
    }

    public static NativeWindow RvtNativeWindow
    {
      get
      {
        return ShareData._rvtNativeWindow;
      }
      set
      {
        ShareData._rvtNativeWindow = value;
      }
    }

    public static RibbonPanel panelAutoArea
    {
      get
      {
        return ShareData._panelAutoArea;
      }
      set
      {
        ShareData._panelAutoArea = value;
      }
    }

    /// <summary>
    /// Built from the location of the assembly that holds this code, so it names this library's
    /// file even when another assembly calls it.
    /// </summary>
    public static FileInfo GetCurrentAccembly()
    {
      return new FileInfo(Assembly.GetExecutingAssembly().Location);
    }

    /// <summary>
    /// While nothing has been assigned, each get returns a new empty list that is never stored.
    /// Items added to that list are lost, and two calls return different instances; only a list
    /// passed to the setter persists.
    /// </summary>
    public static List<int> ManualUpdateCodes
    {
      get
      {
        if (ShareData._manualUpdateCodes == null)
          return new List<int>();
        return ShareData._manualUpdateCodes;
      }
      set
      {
        ShareData._manualUpdateCodes = value;
      }
    }

    /// <summary>
    /// A new dictionary is built on each call, so callers can change the result without affecting
    /// later calls. The collection initializer calls Add for each pair, so two equal keys would
    /// throw ArgumentException when the method runs.
    /// </summary>
    public static Dictionary<string, string> GetDefaultProperties()
    {
      return new Dictionary<string, string>()
      {
        {
          CryptoUtilities.Xkqp1CKB3(1282),
          CryptoUtilities.Xkqp1CKB3(1324)
        },
        {
          CryptoUtilities.Xkqp1CKB3(1362),
          CryptoUtilities.Xkqp1CKB3(1400)
        },
        {
          CryptoUtilities.Xkqp1CKB3(1420),
          CryptoUtilities.Xkqp1CKB3(1460)
        },
        {
          CryptoUtilities.Xkqp1CKB3(1472),
          CryptoUtilities.Xkqp1CKB3(1518)
        },
        {
          CryptoUtilities.Xkqp1CKB3(1528),
          string.Empty
        },
        {
          CryptoUtilities.Xkqp1CKB3(1578),
          string.Empty
        },
        {
          CryptoUtilities.Xkqp1CKB3(1622),
          string.Empty
        },
        {
          CryptoUtilities.Xkqp1CKB3(1666),
          CryptoUtilities.Xkqp1CKB3(1720)
        },
        {
          CryptoUtilities.Xkqp1CKB3(1820),
          AreaDecriptionHEB.ResourceText101
        },
        {
          CryptoUtilities.Xkqp1CKB3(1830),
          AreaDecriptionHEB.ResourceText102
        },
        {
          CryptoUtilities.Xkqp1CKB3(1840),
          AreaDecriptionHEB.ResourceText103
        },
        {
          CryptoUtilities.Xkqp1CKB3(1850),
          AreaDecriptionHEB.ResourceText104
        },
        {
          CryptoUtilities.Xkqp1CKB3(1860),
          AreaDecriptionHEB.ResourceText105
        },
        {
          CryptoUtilities.Xkqp1CKB3(1870),
          AreaDecriptionHEB.ResourceText210
        },
        {
          CryptoUtilities.Xkqp1CKB3(1880),
          AreaDecriptionHEB.ResourceText211
        },
        {
          CryptoUtilities.Xkqp1CKB3(1890),
          AreaDecriptionHEB.ResourceText212
        },
        {
          CryptoUtilities.Xkqp1CKB3(1900),
          AreaDecriptionHEB.ResourceText213
        },
        {
          CryptoUtilities.Xkqp1CKB3(1910),
          AreaDecriptionHEB.ResourceText214
        },
        {
          CryptoUtilities.Xkqp1CKB3(1920),
          AreaDecriptionHEB.ResourceText215
        },
        {
          CryptoUtilities.Xkqp1CKB3(1930),
          AreaDecriptionHEB.ResourceText216
        },
        {
          CryptoUtilities.Xkqp1CKB3(1940),
          AreaDecriptionHEB.ResourceText217
        },
        {
          CryptoUtilities.Xkqp1CKB3(1950),
          AreaDecriptionHEB.ResourceText218
        },
        {
          CryptoUtilities.Xkqp1CKB3(1960),
          AreaDecriptionHEB.ResourceText230
        },
        {
          CryptoUtilities.Xkqp1CKB3(1970),
          AreaDecriptionHEB.ResourceText801
        },
        {
          CryptoUtilities.Xkqp1CKB3(1980),
          AreaDecriptionHEB.ResourceText802
        },
        {
          CryptoUtilities.Xkqp1CKB3(1990),
          AreaDecriptionHEB.ResourceText803
        },
        {
          CryptoUtilities.Xkqp1CKB3(2000),
          AreaDecriptionHEB.ResourceText850
        },
        {
          CryptoUtilities.Xkqp1CKB3(2010),
          AreaDecriptionHEB.ResourceText851
        },
        {
          CryptoUtilities.Xkqp1CKB3(2020),
          AreaDecriptionHEB.ResourceText852
        },
        {
          CryptoUtilities.Xkqp1CKB3(2030),
          AreaDecriptionHEB.ResourceText122
        },
        {
          CryptoUtilities.Xkqp1CKB3(2040),
          AreaDecriptionHEB.ResourceText123
        },
        {
          CryptoUtilities.Xkqp1CKB3(2050),
          AreaDecriptionHEB.ResourceText26
        },
        {
          CryptoUtilities.Xkqp1CKB3(2058),
          AreaDecriptionHEB.ResourceText804
        },
        {
          CryptoUtilities.Xkqp1CKB3(2068),
          AreaDecriptionHEB.ResourceText805
        },
        {
          CryptoUtilities.Xkqp1CKB3(2078),
          AreaDecriptionHEB.ResourceText806
        },
        {
          CryptoUtilities.Xkqp1CKB3(2088),
          AreaDecriptionHEB.ResourceText807
        },
        {
          CryptoUtilities.Xkqp1CKB3(2098),
          AreaDecriptionHEB.ResourceText853
        },
        {
          CryptoUtilities.Xkqp1CKB3(2108),
          AreaDecriptionHEB.ResourceText854
        },
        {
          CryptoUtilities.Xkqp1CKB3(2118),
          AreaDecriptionHEB.ResourceText855
        },
        {
          CryptoUtilities.Xkqp1CKB3(2128),
          AreaDecriptionHEB.ResourceText856
        },
        {
          CryptoUtilities.Xkqp1CKB3(2138),
          AreaDecriptionHEB.ResourceText857
        },
        {
          CryptoUtilities.Xkqp1CKB3(2148),
          AreaDecriptionHEB.ResourceText821
        },
        {
          CryptoUtilities.Xkqp1CKB3(2158),
          AreaDecriptionHEB.ResourceText822
        },
        {
          CryptoUtilities.Xkqp1CKB3(2168),
          AreaDecriptionHEB.ResourceText823
        },
        {
          CryptoUtilities.Xkqp1CKB3(2178),
          AreaDecriptionHEB.ResourceText824
        },
        {
          CryptoUtilities.Xkqp1CKB3(2188),
          AreaDecriptionHEB.ResourceText825
        }
      };
    }

    /// <summary>
    /// The order is fixed: index 0 holds the constant string and index 1 holds the registry value,
    /// which is empty when the registry has nothing to give.
    /// </summary>
    public static List<string> GetSerialNumber()
    {
      return new List<string>()
      {
        CryptoUtilities.Xkqp1CKB3(2198),
        ShareData.GetSerialFromReg2022()
      };
    }

    public static string GetSerialFromReg2022()
    {
      string val = string.Empty;
      // The single-argument OpenSubKey opens the key read-only and returns null rather than
      // throwing when the key does not exist.
      RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(CryptoUtilities.Xkqp1CKB3(2214));
      try
      {
        if (registryKey != null)
        {
          object obj = registryKey.GetValue(CryptoUtilities.Xkqp1CKB3(2302));
          // GetValue returns null for a missing value name; in that case val keeps its empty
          // default.
          if (obj != null)
            val = obj.ToString();
        }
      }
      finally
      {
        // Runs even when GetValue throws, so the key handle is released on every path; the
        // null-conditional call covers the case where the key was not found.
        registryKey?.Dispose();
      }
      return val;
    }
  }
}
