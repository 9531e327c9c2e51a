using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using AutoAreaStorage.Tools;

namespace AutoAreaStorage.StorageCommands
{
  /// <summary>
  /// Keeps a string dictionary on an element, in one map field of a schema of its own.
  /// </summary>
  public static class CreateStorage
  {
    private const string DataFieldName = "Data";

    /// <summary>
    /// The dictionary stored on the element under the schema, and the schema's description; null
    /// (and no description) when the schema isn't known or the element holds no data of it.
    /// </summary>
    public static object LookupAndExtractData(Element storageElement, Guid schemaId, out SchemaWrapper schemaWrapper)
    {
      schemaWrapper = null;
      Schema schema = Schema.Lookup(schemaId);
      Field field = schema?.GetField(DataFieldName);
      if (field == null || !storageElement.GetEntity(schema).IsValid())
        return null;
      schemaWrapper = new SchemaWrapper(schema.GUID, schema.ReadAccessLevel, schema.WriteAccessLevel, schema.VendorId, schema.ApplicationGUID.ToString(), schema.SchemaName, schema.Documentation);
      schemaWrapper.Fields.Add(new FieldData(DataFieldName, typeof(IDictionary<string, string>).FullName, UnitTypeId.Custom));
      return new Dictionary<string, string>(storageElement.GetEntity(schema).Get<IDictionary<string, string>>(field));
    }

    /// <summary>
    /// Builds the schema (once per session) and stores the dictionary on the element, in a
    /// transaction of its own; the data replaces what the element held under the schema.
    /// </summary>
    public static void CreateSet(Element storageElement, Guid schemaId, AccessLevel readAccess, AccessLevel writeAccess, string vendorId, string applicationId, string name, string documentation, Dictionary<string, string> data)
    {
      SchemaWrapper wrapper = new SchemaWrapper(schemaId, readAccess, writeAccess, vendorId, applicationId, name, documentation);
      wrapper.Fields.Add(new FieldData(DataFieldName, typeof(IDictionary<string, string>).FullName, UnitTypeId.Custom));
      Schema schema = Schema.Lookup(schemaId) ?? wrapper.FinishSchema();
      Entity entity = new Entity(schema);
      entity.Set<IDictionary<string, string>>(schema.GetField(DataFieldName), data);
      using (Transaction t = new Transaction(storageElement.Document, "Store " + name))
      {
        t.Start();
        storageElement.SetEntity(entity);
        t.Commit();
      }
    }
  }
}
