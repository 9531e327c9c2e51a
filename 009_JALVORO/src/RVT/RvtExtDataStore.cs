using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace JALVORO.RVT
{
    /// <summary>
    /// Text kept on model elements in Revit's extensible storage: one schema per catalog and scope,
    /// holding the text in the field ParamName.
    /// </summary>
    public class RvtExtDataStore
    {
        private readonly Guid _schemaGuid;
        private readonly string _scopeName;
        private readonly string _fieldName;
        private readonly string _vendorId;
        private readonly AccessLevel _readAccess;
        private readonly AccessLevel _writeAccess;

        public RvtExtDataStore(string catalogUid, string ScopeName, string ParamName, string vendorId, AccessLevel readAccess, AccessLevel writeAccess)
        {
            using (MD5 md5 = MD5.Create())
                _schemaGuid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(catalogUid + "|" + ScopeName + "|" + ParamName)));
            _scopeName = ScopeName;
            _fieldName = ParamName;
            _vendorId = vendorId;
            _readAccess = readAccess;
            _writeAccess = writeAccess;
        }

        /// <summary>
        /// The element's text, empty when it has none; with createSchema the schema is registered if
        /// it is not yet.
        /// </summary>
        public string GetData(Document doc, Element element, bool createSchema)
        {
            Schema schema = createSchema ? GetSchema() : Schema.Lookup(_schemaGuid);
            if (schema == null || element == null) return string.Empty;
            Entity entity = element.GetEntity(schema);
            return entity.IsValid() ? entity.Get<string>(_fieldName) ?? string.Empty : string.Empty;
        }

        public void SaveData(Document doc, Element element, string data) =>
            SaveDataColl(doc, new List<object[]> { new object[] { element, data } });

        /// <summary>
        /// Saves [Element, text] pairs in one transaction (or in the caller's, when one is open); a
        /// pair without an element is skipped.
        /// </summary>
        public void SaveDataColl(Document doc, List<object[]> dataColl)
        {
            Schema schema = GetSchema();
            Transaction transaction = doc.IsModifiable ? null : new Transaction(doc, "JALVORO catalog data");
            transaction?.Start();
            try
            {
                foreach (object[] data in dataColl)
                {
                    if (!(data[0] is Element element)) continue;
                    var entity = new Entity(schema);
                    entity.Set(_fieldName, (string)data[1]);
                    element.SetEntity(entity);
                }
                transaction?.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }

        private Schema GetSchema()
        {
            Schema schema = Schema.Lookup(_schemaGuid);
            if (schema != null) return schema;
            var builder = new SchemaBuilder(_schemaGuid);
            builder.SetSchemaName(_scopeName);
            builder.SetReadAccessLevel(_readAccess);
            builder.SetWriteAccessLevel(_writeAccess);
            builder.SetVendorId(_vendorId);
            builder.AddSimpleField(_fieldName, typeof(string));
            return builder.Finish();
        }
    }
}
