using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ShareAppData
{
  [LicenseProvider(typeof (Licensing.LicenseKeyProvider))]
  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  public class StringConstants
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringConstants()
    {
      LicenseManager.Validate(typeof (StringConstants));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal StringConstants()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        if (object.ReferenceEquals((object) StringConstants.resourceMan, (object) null))
          StringConstants.resourceMan = new ResourceManager("ShareAppData.StringConstants", typeof (StringConstants).Assembly);
        return StringConstants.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.resourceCulture;
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        StringConstants.resourceCulture = value;
      }
    }

    public static string areaGroupPartName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2384), StringConstants.resourceCulture);
      }
    }

    public static string areaNumberLableName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2422), StringConstants.resourceCulture);
      }
    }

    public static string areaTagNumber_ParameterName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2464), StringConstants.resourceCulture);
      }
    }

    public static string AutoAreaLabelFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2522), StringConstants.resourceCulture);
      }
    }

    public static string AutoAreaLabelName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2568), StringConstants.resourceCulture);
      }
    }

    public static string AutoAreaLabelType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2606), StringConstants.resourceCulture);
      }
    }

    public static string ElementAreaRoomCode
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2644), StringConstants.resourceCulture);
      }
    }

    public static string ElementAreaRoomType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2686), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageCommon
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2728), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageCommon_50
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2762), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageCommonExtended
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2802), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv317
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2852), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv317_50
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2894), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv317Extended
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(2942), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv318
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3000), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv318_50
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3042), StringConstants.resourceCulture);
      }
    }

    public static string FirstPageTelAviv318Extended
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3090), StringConstants.resourceCulture);
      }
    }

    public static string LOT_AREA
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3148), StringConstants.resourceCulture);
      }
    }

    public static string ParameterName_Area
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3168), StringConstants.resourceCulture);
      }
    }

    public static string ParameterName_Code
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3208), StringConstants.resourceCulture);
      }
    }

    public static string ParameterName_Floor
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3248), StringConstants.resourceCulture);
      }
    }

    public static string ParameterName_Formula
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3290), StringConstants.resourceCulture);
      }
    }

    public static string ParameterName_Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3336), StringConstants.resourceCulture);
      }
    }

    public static string PrototypeName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3376), StringConstants.resourceCulture);
      }
    }

    public static string ScheduleAddName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3406), StringConstants.resourceCulture);
      }
    }

    public static string ScheduleSubtractName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3440), StringConstants.resourceCulture);
      }
    }

    public static string LANREREX_AUTOAREA_MAIN_FRAME
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3484), StringConstants.resourceCulture);
      }
    }

    public static string LanrerexBoundryLineTypeName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3538), StringConstants.resourceCulture);
      }
    }

    public static string LanrerexDimensionsLineTypeName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3590), StringConstants.resourceCulture);
      }
    }

    public static string LanrerexText1
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return StringConstants.ResourceManager.GetString(CryptoUtilities.Xkqp1CKB3(3648), StringConstants.resourceCulture);
      }
    }

    // Settings keys and values that AutoArea's views compare (plain names; a case label needs a
    // const). The divide setting is the one the divide dialog keeps as "DividePolygonsToPrimitives"
    // = "True"/"False"; the main frame is area type 101.
    public const string DividePolygonByPrimitives = "True";
    public const string CalculationMethodAdd = "Add";
    public const string CalculationMethodSubtract = "Subtract";

    public static string DividePolygonMethod => "DividePolygonsToPrimitives";

    public static string DividePolygonByRevit => "False";

    public static string CalculationMethod => "CalculationMethod";

    public static string areaTag_MainFrame_CODE => "101";

    /// <summary>
    /// The lot area cell of the first page table.
    /// </summary>
    public static string PAGE1_Lot_Area => StringConstants.LOT_AREA;

    // Texts of the table, read under their own names.
    public static string NotClosedBoundary => StringConstants.ResourceManager.GetString(nameof(NotClosedBoundary), StringConstants.resourceCulture);

    public static string MsgFormulaByComputer => StringConstants.ResourceManager.GetString(nameof(MsgFormulaByComputer), StringConstants.resourceCulture);

    public static string NumViewCalculations => StringConstants.ResourceManager.GetString(nameof(NumViewCalculations), StringConstants.resourceCulture);

    public static string ToolTip_AnnotationDuplicate => StringConstants.ResourceManager.GetString(nameof(ToolTip_AnnotationDuplicate), StringConstants.resourceCulture);

    public static string PolygonNumberChanged => StringConstants.ResourceManager.GetString(nameof(PolygonNumberChanged), StringConstants.resourceCulture);

    public static string DuplicationParameter => StringConstants.ResourceManager.GetString(nameof(DuplicationParameter), StringConstants.resourceCulture);

    public static string ReplacedByFreeNumber => StringConstants.ResourceManager.GetString(nameof(ReplacedByFreeNumber), StringConstants.resourceCulture);

    public static string ParameterCheckForDuplicatesTitle => StringConstants.ResourceManager.GetString(nameof(ParameterCheckForDuplicatesTitle), StringConstants.resourceCulture);

    public static string LABEL_PARTS_OF_NAME_SUMMARY => StringConstants.ResourceManager.GetString(nameof(LABEL_PARTS_OF_NAME_SUMMARY), StringConstants.resourceCulture);
  }
}
