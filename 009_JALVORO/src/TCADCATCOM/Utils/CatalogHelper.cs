using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using TCADCATCOM.Config;
using TCADCATCOM.PL.Models;

namespace TCADCATCOM.Utils
{
    public static class CatalogHelper
    {
        public enum CalcType
        {
            UnKnown,
            NotCalculate
        }

        /// <summary>
        /// The UniqueId of the first element of the type, found by the type's UniqueId or else by its
        /// category, family and type names; empty when none.
        /// </summary>
        public static string FindElementInstIdByTypeId(List<object> elements, string typeUid, string categoryName, string familyName, string typeName)
        {
            foreach (Element element in elements.OfType<Element>())
            {
                if (!(element.Document.GetElement(element.GetTypeId()) is ElementType type)) continue;
                if (type.UniqueId == typeUid || (element.Category?.Name == categoryName && type.FamilyName == familyName && type.Name == typeName))
                    return element.UniqueId;
            }
            return string.Empty;
        }

        /// <summary>
        /// The numeric parameters of the type and the instance a quantity can be calculated from.
        /// </summary>
        public static List<Parameter> GetPossibleParams(Element type, Element instance) =>
            new[] { type, instance }.Where(e => e != null)
                .SelectMany(e => e.Parameters.Cast<Parameter>())
                .Where(p => p.StorageType == StorageType.Double).ToList();

        /// <summary>
        /// Those of them measured in one of the calculation units (a virtual length unit takes any length parameter).
        /// </summary>
        public static List<Parameter> GetPossibleParams(List<CalculationUnitM> calculationUnits, Element type, Element instance) =>
            GetPossibleParams(type, instance).Where(p => p.GetUnitTypeId() != null && calculationUnits.Any(u =>
                u.Rvt_mapping_per_version == p.GetUnitTypeId().TypeId
                || (u.Rvt_mapping_per_version == CatalogConfig.VirtualRevitMapping.Length && IsLength(p.GetUnitTypeId())))).ToList();

        private static bool IsLength(ForgeTypeId unit) =>
            unit.Equals(UnitTypeId.Feet) || unit.Equals(UnitTypeId.Meters) || unit.Equals(UnitTypeId.Centimeters) || unit.Equals(UnitTypeId.Millimeters);

        /// <summary>
        /// The room holding the centre of the element's bounding box, or null.
        /// </summary>
        public static Room TryGetRoomByBoundingBox(UIDocument uiDoc, Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null) return null;
            XYZ centre = 0.5 * (box.Min + box.Max);
            return new FilteredElementCollector(uiDoc.Document).OfType<Room>().FirstOrDefault(r => r.IsPointInRoom(centre));
        }

        /// <summary>
        /// Copies the file to path.bak1, shifting older copies up to path.bak{backupCount}.
        /// </summary>
        public static void SaveToBackup(string path, int backupCount)
        {
            if (!File.Exists(path)) return;
            for (int i = backupCount - 1; i >= 1; i--)
            {
                string older = $"{path}.bak{i}";
                if (File.Exists(older)) File.Copy(older, $"{path}.bak{i + 1}", true);
            }
            File.Copy(path, path + ".bak1", true);
        }
    }
}
