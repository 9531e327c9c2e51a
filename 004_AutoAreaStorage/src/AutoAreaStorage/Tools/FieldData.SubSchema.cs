using Autodesk.Revit.DB;

namespace AutoAreaStorage.Tools
{
  public partial class FieldData
  {
    /// <summary>
    /// A field of the given name, value type name and unit; a sub-schema when the field holds entities.
    /// </summary>
    public FieldData(string name, string typeIn, ForgeTypeId unit, SchemaWrapper subSchema)
    {
      m_Name = name;
      m_Type = typeIn;
      m_Unit = unit;
      m_SubSchema = subSchema;
    }
  }
}
