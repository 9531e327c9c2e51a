using CommonRevit.RevitAccess;

namespace CommonRevit.Converters;

/// <summary>
/// Text of table cells and labels to numbers.
/// </summary>
public static class ValueConverter
{
    /// <summary>
    /// 0 for text that is no number, as GetRevitData.StringToDouble.
    /// </summary>
    public static double StringToDouble(string str) => GetRevitData.StringToDouble(str);

    /// <summary>
    /// int.MinValue for text that is no whole number: the value the table cells test for.
    /// </summary>
    public static int StringToInt32(string str) => int.TryParse(str, out int value) ? value : int.MinValue;
}
