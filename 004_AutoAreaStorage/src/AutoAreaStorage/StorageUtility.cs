using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace AutoAreaStorage
{
  public static class StorageUtility
  {
    /// <summary>
    /// The schema's name and id, then one line per element that holds data of it.
    /// </summary>
    public static string GetElementsWithSchema(Document doc, Schema schema)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("\r\nSchema: " + schema.SchemaName + " " + schema.GUID);
      foreach (Element e in new FilteredElementCollector(doc).Where(e => e.GetEntity(schema).IsValid()))
        sb.Append("\r\n  " + e.Id + " " + e.Name);
      return sb.ToString();
    }
  }
}
