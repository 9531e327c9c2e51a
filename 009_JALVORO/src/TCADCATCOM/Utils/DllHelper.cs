using System;
using System.IO;

namespace TCADCATCOM.Utils
{
    public static class DllHelper
    {
        /// <summary>
        /// The add-in's data folder, App_Data beside its assembly.
        /// </summary>
        public static string GetApp_Data_Dir() => Path.Combine(GetAssemblyDir(), "App_Data");

        internal static string GetAssemblyDir() =>
            Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(typeof(DllHelper).Assembly.CodeBase).Path));
    }

    public static class RibbonPushButtonHelper
    {
        /// <summary>
        /// A button text of at most two trimmed lines, as a large ribbon button shows it.
        /// </summary>
        public static string NormalizeButtonCmdText(string text)
        {
            string[] lines = text.Replace("\r", string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++) lines[i] = lines[i].Trim();
            return lines.Length <= 2 ? string.Join("\n", lines) : lines[0] + "\n" + string.Join(" ", lines, 1, lines.Length - 1);
        }
    }
}
