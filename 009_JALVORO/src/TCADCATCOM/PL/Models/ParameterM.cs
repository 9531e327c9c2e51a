using Autodesk.Revit.DB;
using TCADCATCOM.Utils;

namespace TCADCATCOM.PL.Models
{
    /// <summary>
    /// An element parameter with its value converted to a calculation unit.
    /// </summary>
    public class ParameterM
    {
        public string ParameterName { get; set; } = string.Empty;
        public string StringValue { get; set; } = string.Empty;
        public bool IsBuiltInParameter { get; set; }
        public double ConvertParamValue { get; set; }
        public string Rvt_Mapping { get; set; } = string.Empty;
        public Parameter RvtParameterObj { get; set; }

        /// <summary>
        /// A built-in parameter is named by its BuiltInParameter value, which does not change with the
        /// language of Revit; any other by its own name.
        /// </summary>
        public string GetBuiltInParameterName() =>
            IsBuiltInParameter && RvtParameterObj != null ? ((BuiltInParameter)RvtParameterObj.Id.Value).ToString() : ParameterName;
    }

    public class RvtSelectedElmntM
    {
        public string CategoryName { get; set; } = string.Empty;
        public string FamilyName { get; set; } = string.Empty;
        public string TypeName { get; set; } = string.Empty;
        public string Inst_UId { get; set; } = string.Empty;
        public RvtCmdType RvtCmdType { get; set; }
    }
}
