#region Namespaces
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
#endregion

namespace AutoAreaStorage
{
  /// <summary>
  /// store a data dictionary in an element using extensible storage
  /// </summary>
  public static class V2022DataStore
  {
    #region private
    // single instance of formatting for JSON use
    static Formatting _formatting = Formatting.None;
    // single definition of schema field name
    static String _sheame_field_name = "FieldName";
    // schema uid
    static String _sheame_uid = "00000000-0000-0000-0000-000000000000";
    // schema documentation
    static String _sheame_doc = "SCHEMA_DOCUMENTATION";
    // schema vendor id
    static String _sheame_vendor_id = "VENDOR_ID";
    // schema app setting's name
    static String _sheame_name_app_settings = "SchemaName";
    #endregion

    /// <summary>
    /// here's how you get your data out
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IDictionary<string, string> GetData(Document doc, Element e)
    {
      // The empty dictionary is replaced by the parse result, so a stored JSON "null" comes back
      // as null rather than empty.
      IDictionary<String, String> ret = new Dictionary<String, String>();
      // get the schema
      var m_schema = GetSchema();
      // This overload opens and commits its own transaction, so it cannot be called while another
      // transaction is running on doc.
      using (var transaction = new Transaction(doc, "get slab fill data")) 
      {
        transaction.Start();
        // The whole dictionary lives as one JSON string in a single field of this element's
        // entity.
        ret = StrToObj<IDictionary<String, String>>(e.GetEntity(m_schema).Get<string>(m_schema.GetField(_sheame_field_name), UnitTypeId.Custom));
        transaction.Commit();
      }
      return ret;
    }

    /// <summary>
    /// here's how you get your data out given the transaction and doc 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IDictionary<string, string> GetData(Transaction t, Document doc, Element e)
    {
      // The result is whatever the stored JSON parses to, so it can be null.
      IDictionary<String, String> ret = new Dictionary<String, String>();
      // get the schema
      var m_schema = GetSchema();
      // Reading works inside the caller's session, and nothing here starts or ends a transaction.
      ret = StrToObj<IDictionary<String, String>>(e.GetEntity(m_schema).Get<string>(m_schema.GetField(_sheame_field_name), UnitTypeId.Custom));
      return ret;
    }
    /// <summary>
    /// here's how you set your data
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetData(Document doc, Element e, IDictionary<String, String> dic)
    {
      // get the schema
      var mySchema = GetSchema();
      // start a transaction just to save the data
      using (var transaction = new Transaction(doc, "save slab fill"))
      {
        transaction.Start();
        var myEntity = new Entity(mySchema);
        // get the field defined in the schema
        var myField = mySchema.GetField(_sheame_field_name);
        // convert our data to a string
        myEntity.Set<String>(myField, ObjToStr(dic), UnitTypeId.Custom);
        // An element holds one entity per schema, so this replaces every key stored before and
        // does not merge with it.
        e.SetEntity(myEntity);
        transaction.Commit();
      }
    }

    /// <summary>
    /// here's how you set your data given the transaction and doc
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetData(Transaction t, Document doc, Element e, IDictionary<String, String> dic)
    {
      // get the schema
      var mySchema = GetSchema();
      // The caller must already have a transaction running on doc, because SetEntity changes the
      // model and nothing here starts one.
      var myEntity = new Entity(mySchema);
      // get the field defined in the schema
      var myField = mySchema.GetField(_sheame_field_name);
      // convert our data to a string
      myEntity.Set<String>(myField, ObjToStr(dic), UnitTypeId.Custom);
      // Any keys stored before are dropped, not merged.
      e.SetEntity(myEntity);
    }

    /// <summary>
    /// here's where you build the schema
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Schema GetSchema()
    {
      // prepare
      var sb = new SchemaBuilder(new Guid(_sheame_uid));

      // Public read and write lets any add-in access this data, not only the matching vendor.
      sb.SetReadAccessLevel(AccessLevel.Public);
      sb.SetWriteAccessLevel(AccessLevel.Public);
      sb.SetVendorId(_sheame_vendor_id);
      sb.SetSchemaName(_sheame_name_app_settings);

      // create the schema
      var f = sb.AddSimpleField(_sheame_field_name, typeof(string));
      f.SetDocumentation(_sheame_doc);

      // Every call builds the same schema from the same constants, and the GUID is what ties
      // stored entities to it.
      return sb.Finish();
    }

    /// <summary>
    /// Converts the data to a json string
    /// </summary>
    /// <param name="model">The data to be parsed into a JSON string</param>
    ///
    /// <returns>Returns a JSON string on success; throws an exception on failure.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static String ObjToStr<T>(T model)
    {
      string ret = String.Empty;

      try
      {
        // Compact JSON, for example {"a":"1"}. A null dictionary is written as "null".
        ret = JsonConvert.SerializeObject(model, _formatting);
      }
      catch (Exception ex)
      {
        // Callers receive a plain Exception whose message ends with the Json.NET message.
        throw new Exception("Exception in convert SettingsModel instance to Json string. " + ex.Message);
      }

      return ret;
    }

    /// <summary>
    /// Converts a json string to the data
    /// </summary>
    /// <param name="str">The Json string will be converted.</param>
    /// <returns>Returns the data from a JSON string on success; throws an exception on failure.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static T StrToObj<T>(String str)
    {
      T ret = default;

      try
      {
        ret = JsonConvert.DeserializeObject<T>(str);
      }
      catch (Exception ex)
      {
        throw new Exception("Exception in convert Json string to SettingsModel instance. " + ex.Message);
      }

      return ret;
    }

    ///<summary>
    ///  Stores a point in a wall through Extensible Storage and reads it back
    ///</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StoreDataInWall(Wall wall, XYZ dataToStore)
    {
      using (Transaction transaction = new Transaction(wall.Document, "Data Storage"))
      {
        transaction.Start();

        // Create a schema.
        SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid("4a9836a9-22ab-4133-86a9-974b3d5f066b"));

        schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
        // Vendor write access lets only an add-in with this vendor id change the stored point.
        schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
        schemaBuilder.SetVendorId("VENDOR_ID");
        schemaBuilder.SetSchemaName("ADD Data Storage");

        FieldBuilder fieldBuilder = schemaBuilder.AddSimpleField("ADD Data Storage", typeof(XYZ));
        // An XYZ field needs a spec. Length makes values pass through unit conversion, so 1 m is
        // kept internally as about 3.2808 ft.
        fieldBuilder.SetSpec(SpecTypeId.Length);
        fieldBuilder.SetDocumentation("Unknown Field");

        Schema sh = schemaBuilder.Finish();

        Entity ent = new Entity(sh); // Creating Entity

        Field fld = sh.GetField("ADD Data Storage");

        // The coordinates are taken as metres and converted to internal length units on storing.
        ent.Set<XYZ>(fld, dataToStore, UnitTypeId.Meters);

        wall.SetEntity(ent); // Binding entity to the element

        // Reading back inside the same transaction returns the entity that was just set.
        Entity retrievedEntity = wall.GetEntity(sh); // Retrieving Entity

        var value = retrievedEntity.Get<XYZ>(sh.GetField("ADD Data Storage"), UnitTypeId.Meters);
        transaction.Commit();
      }
    }
  }
}
