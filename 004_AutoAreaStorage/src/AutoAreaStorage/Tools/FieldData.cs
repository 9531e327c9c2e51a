/*
 * Holds the description of one field as a name, a type string, a unit id and an optional nested
 * SchemaWrapper, and renders them as a single text line for display or logging.
 */
#region Namespaces

using System;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
#endregion

namespace AutoAreaStorage.Tools
{
  /// <summary>
  /// A field.
  /// </summary>
  [Serializable]
  public partial class FieldData
  {
    SchemaWrapper m_SubSchema;
    String m_Name;
    String m_Type;
    ForgeTypeId m_Unit;
    internal FieldData()
    {
    }

    /// <summary>
    /// Passes null as the fourth argument, so a field built this way starts with no sub-schema.
    /// </summary>
    public FieldData(string name, string typeIn, ForgeTypeId unit) : this(name, typeIn, unit, null)
    {
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();

      // Each field's text starts with "; " so that consecutive fields can be joined; for example,
      // name "Width" and type "Double" give "; Width,Double," followed by the unit text.
      sb.Append("; ");
      sb.Append(Name);

      sb.Append(',');

      sb.Append(Type);

      sb.Append(',');
      sb.Append(Unit.ToString());

      // A nested schema is written on its own line after a tab.
      if (SubSchema != null)
        sb.Append(System.Environment.NewLine + "\t" + SubSchema.ToString());

      return sb.ToString();
    }

    public string Name
    {
      get
      {
        return m_Name;
      }
      set
      {
        m_Name = value;
      }
    }
    public string Type
    {
      get
      {
        return m_Type;
      }
      set
      {
        m_Type = value;
      }
    }
    public ForgeTypeId Unit
    {
      get
      {
        return m_Unit;
      }
      set
      {
        m_Unit = value;
      }
    }
    public SchemaWrapper SubSchema
    {
      get
      {
        return m_SubSchema;
      }
      set
      {
        m_SubSchema = value;
      }
    }
  }
}
