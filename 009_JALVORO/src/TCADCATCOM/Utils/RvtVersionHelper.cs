using System.IO;
using Autodesk.Revit.DB;

namespace TCADCATCOM.Utils
{
    public static class RvtVersionHelper
    {
        public static bool IsElementVisibleInView(View view, Element element) => view == null || !element.IsHidden(view);

        /// <summary>
        /// Built-in parameters have negative ids.
        /// </summary>
        public static bool IsBuildInParameter(Parameter parameter) => parameter.Id.Value < 0;

        public static string GetDocNameWithoutExtension(this Document document) => Path.GetFileNameWithoutExtension(document.PathName);
    }
}
