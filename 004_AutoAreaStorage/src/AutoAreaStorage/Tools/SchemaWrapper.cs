using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace AutoAreaStorage.Tools
{
  /// <summary>
  /// What a schema is made of (id, owners, access, fields), to build it or to tell it.
  /// </summary>
  [Serializable]
  public class SchemaWrapper
  {
    public SchemaWrapper(Guid schemaId, AccessLevel readAccess, AccessLevel writeAccess, string vendorId, string applicationId, string name, string documentation)
    {
      SchemaId = schemaId;
      ReadAccess = readAccess;
      WriteAccess = writeAccess;
      VendorId = vendorId;
      ApplicationId = applicationId;
      Name = name;
      Documentation = documentation;
    }

    public Guid SchemaId { get; }
    public AccessLevel ReadAccess { get; }
    public AccessLevel WriteAccess { get; }
    public string VendorId { get; }
    public string ApplicationId { get; }
    public string Name { get; }
    public string Documentation { get; }
    public List<FieldData> Fields { get; } = new List<FieldData>();

    /// <summary>
    /// Registers the schema; a field whose type is a string dictionary becomes a map field.
    /// </summary>
    public Schema FinishSchema()
    {
      SchemaBuilder builder = new SchemaBuilder(SchemaId);
      builder.SetReadAccessLevel(ReadAccess);
      builder.SetWriteAccessLevel(WriteAccess);
      builder.SetVendorId(VendorId);
      builder.SetApplicationGUID(new Guid(ApplicationId));
      builder.SetSchemaName(Name);
      builder.SetDocumentation(Documentation);
      foreach (FieldData field in Fields)
      {
        if (field.Type == typeof(IDictionary<string, string>).FullName)
          builder.AddMapField(field.Name, typeof(string), typeof(string));
        else
          builder.AddSimpleField(field.Name, Type.GetType(field.Type));
      }
      return builder.Finish();
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("Schema: " + Name + ", " + SchemaId + ", " + VendorId + ", " + ApplicationId + ", " + ReadAccess + "/" + WriteAccess);
      foreach (FieldData field in Fields)
        sb.Append(Environment.NewLine + field);
      return sb.ToString();
    }
  }
}
