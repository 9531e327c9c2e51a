using System.Collections.Generic;

namespace TCADCATCOM.DL.Models
{
    /// <summary>
    /// A file or folder shown in a tree.
    /// </summary>
    public abstract class TreeFileSysData
    {
        public string Name { get; set; } = string.Empty;
        public string FullName { get; set; } = string.Empty;
    }

    public class TreeDirectoryData : TreeFileSysData
    {
        public List<TreeFileSysData> Childs { get; set; } = new List<TreeFileSysData>();
    }

    public class TreeFileData : TreeFileSysData
    {
    }

    public enum IconSourceType
    {
        SVGICON,
        TCOL
    }
}
