/*
 * Stores and reads one string per element in Revit extensible storage, under a schema identified
 * by a fixed GUID held by each instance. Every save, read or remove first resolves the schema by
 * that GUID through GetOrCreateSchema or Schema.Lookup. Writes and removals attach or delete an
 * Entity inside their own transaction. The int-id overloads resolve the element and pass it on to
 * the Element overloads. Schema name, field name, documentation and access levels are kept in
 * instance state and are used only when the schema is first built.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using AutoAreaStorage.Properties;

namespace AutoAreaStorage.DataStore
{
    /// <summary>
    /// 该类用于存储AutoArea的ref和pre数据
    /// </summary>

    [Serializable]
    [LicenseProvider(typeof(LicenseUtilities.LicenseFileStore))]
    public class RvtSchemaDataStore
    {
        public string VendorId;

        private string _SchemaName, _FieldName, _FieldDoc;
        /// <summary>
        /// Key for Schema.Lookup; every instance sharing this GUID resolves to the same registered
        /// schema.
        /// </summary>
        private Guid _SchemaUid;
        /// <summary>
        /// Starts equal to fieldDoc and is written as the schema's own documentation when the
        /// schema is built.
        /// </summary>
        public string SchemaDescription;
        /// <summary>
        /// Applied to the SchemaBuilder only when the schema does not exist yet.
        /// </summary>
        private AccessLevel _ReadAccess, _WriteAccess;

        /// <summary>
        /// A store of one string field (fieldName) of the schema; the documentation given is the
        /// field's and the schema's.
        /// </summary>
        public RvtSchemaDataStore(Guid schemaUid, string schemaName, string fieldName, string fieldDoc, AccessLevel readAccess, AccessLevel writeAccess)
        {
            _SchemaUid = schemaUid;
            _SchemaName = schemaName;
            _FieldName = fieldName;
            _FieldDoc = fieldDoc;
            SchemaDescription = fieldDoc;
            _ReadAccess = readAccess;
            _WriteAccess = writeAccess;
        }

        /// <summary>
        /// Runs once, before the type is first used; LicenseManager.Validate throws when the
        /// provider grants no license, so no instance can be created then.
        /// </summary>
        static RvtSchemaDataStore()
        {
            LicenseManager.Validate(typeof(RvtSchemaDataStore));
        }

        //******************************************************************
        // Schema Properties
        //******************************************************************
        /// <summary>
        /// 架构名称——用于区分链接模型和本体模型
        /// </summary>
        public string SchemaName { get => _SchemaName; set => _SchemaName = value; }
        /// <summary>
        /// 字段名称——用于区分参考模型和预处理模型へ
        /// </summary>
        public string FieldName { get => _FieldName; set => _FieldName = value; }
        /// <summary>
        /// 字段说明
        /// </summary>
        public string FieldDoc { get => _FieldDoc; set => _FieldDoc = value; }
        /// <summary>
        /// 架构的唯一ID
        /// </summary>
        public Guid SchemaUid { get => _SchemaUid; set => _SchemaUid = value; }

        /// <summary>
        /// 架构的读取权限
        /// </summary>
        private AccessLevel ReadAccess { get => _ReadAccess; set => _ReadAccess = value; }
        /// <summary>
        /// 架构的写入权限
        /// </summary>
        private AccessLevel WriteAccess { get => _WriteAccess; set => _WriteAccess = value; }

        #region 核心程序
        /// <summary>
        /// 保存数据到固定的元素上
        /// </summary>
        public bool SaveData(Document rvtDoc, int eId, string data)
        {
            // 获取详图元素
            ElementId eleId = new ElementId(eId);
            // GetElement returns null for an unknown id, which the Element overload turns into
            // false.
            Element ele = rvtDoc.GetElement(eleId);

            // 保存数据
            return SaveData(rvtDoc, ele, data);
        }

        /// <summary>
        /// 保存数据到固定的元素上
        /// </summary>
        public bool SaveData(Document rvtDoc, Element e, string data)
        {
            // A null element returns false before any transaction is opened.
            if (e == null) return false;
            // 保存
            Transaction t = new Transaction(rvtDoc);
            // Exceptions from Start, SetEntity or Commit propagate after Dispose, so failure is
            // never reported as false.
            try
            {
                // 开启事务
                t.Start("Save Data from " + SchemaName + " to " + e.Name);

                // 获取架构（如果不存在，则创建；否则就直接从revit model中提取）
                Schema schema = GetOrCreateSchema();

                // A fresh Entity is built on each save, so only the one string field is written.
                Entity ent = new Entity(schema);
                // 保存数据
                // 设置字段
                Field f = schema.GetField(this.FieldName);

                // SetEntity stores one entity per schema on an element, so saving again replaces
                // the earlier string.
                ent.Set<string>(f, data);

                // 设置详图元素数据集
                e.SetEntity(ent);

                // 提交事务
                t.Commit();
            }
            finally { t.Dispose(); }

            // Reached only after Commit, so true means the data was written.
            return true;
        }


        /// <summary>
        /// 移除数据到固定的元素上
        /// </summary>
        public bool RemoveData(Document rvtDoc, int eId)
        {
            // 获取详图元素
            ElementId eleId = new ElementId(eId);
            // An unknown id yields null, and RemoveData then returns false.
            Element ele = rvtDoc.GetElement(eleId);

            // 移除数据
            return RemoveData(rvtDoc, ele);
        }

        /// <summary>
        /// 移除数据到固定的元素上
        /// </summary>
        public bool RemoveData(Document rvtDoc, Element e)
        {
            // 如果数据架构不存在，则查找产生——只要不存在，返回False
            Schema schema = Schema.Lookup(this.SchemaUid);
            // Lookup only, with no creation: if no schema with this GUID is registered, there can
            // be nothing to delete.
            if (schema == null) return false;
            // 如果元素不为空
            else if (e != null)
            {
                // 移除
                Transaction t = new Transaction(rvtDoc);
                // Disposing in finally rolls the transaction back if DeleteEntity throws.
                try
                {
                    // 开启事务
                    t.Start("Retrieve Data from " + SchemaName + " to " + e.Name);

                    // 删除数据
                    e.DeleteEntity(schema);

                    // 提交事务
                    t.Commit();
                }
                finally { t.Dispose(); }

                // Returns true once the commit succeeds, even if the element held no entity of
                // this schema.
                return true;
            }

            // Reached only when the schema exists but the element is null.
            return false;
        }


        /// <summary>
        /// 从固定的元素上提取数据
        /// </summary>
        public string GetData(Document rvtDoc, int eId)
        {
            // 获取详图元素
            ElementId eleId = new ElementId(eId);
            // The element must exist, because the Element overload reads e.Name when it starts the
            // transaction.
            Element ele = rvtDoc.GetElement(eleId);

            // 读取数据
            return GetData(rvtDoc, ele);
        }

        /// <summary>
        /// 从固定的元素上提取数据（使用指定的应用GUID）
        /// </summary>
        public string GetDataFix1(Document rvtDoc, int eId, string appUid)
        {
            // 获取详图元素
            ElementId eleId = new ElementId(eId);
            Element ele = rvtDoc.GetElement(eleId);

            // 读取数据
            return GetDataFix1(rvtDoc, ele, appUid);
        }

        /// <summary>
        /// 从固定的元素上提取数据（使用指定的应用GUID）
        /// </summary>
        public string GetDataFix1(Document rvtDoc, Element e, string appUid)
        {
            // 返回结果
            string result = null;

            // 获取架构（如果不存在，则创建）
            Schema schema = GetOrCreateSchema(appUid);

            // 提取
            Transaction t = new Transaction(rvtDoc);
            // The schema is created before the transaction opens, so a read can register it as a
            // side effect.
            try
            {
                // 开启事务
                t.Start("Retrieve Data from " + SchemaName + " to " + e.Name);

                // 提取数据集合
                Entity ent = e.GetEntity(schema);
                // An early return skips Commit, and Dispose then rolls back the transaction, which
                // made no changes; the result stays null.
                if (ent == null || !ent.IsValid()) return result;

                // 获取数据字段
                try { result = ent.Get<string>(schema.GetField(FieldName)); }
                catch (Exception E) { CommonRevit.RevitAccess.Message.ShowError(E.Message); }

                // 提交事务
                t.Commit();
            }
            finally { t.Dispose(); }

            // Null when the element has no valid entity or the field read failed; otherwise the
            // stored string.
            return result;
        }

        /// <summary>
        /// 从固定的元素上提取数据
        /// </summary>
        public string GetData(Document rvtDoc, Element e)
        {

            // 返回结果
            string result = null;

            // 获取架构（如果不存在，则创建；否则就直接从revit model中提取）
            Schema schema = GetOrCreateSchema();

            // 提取
            Transaction t = new Transaction(rvtDoc);
            try
            {
                // 开启事务
                t.Start("Retrieve Data from " + SchemaName + " to " + e.Name);

                // 提取数据集合
                Entity ent = e.GetEntity(schema);
                // As in GetDataFix1, the early return leaves the transaction uncommitted, and the
                // caller gets null.
                if (ent == null || !ent.IsValid()) return result;


                // 获取数据字段
                try { result = ent.Get<string>(schema.GetField(FieldName)); }
                catch (Exception E) { CommonRevit.RevitAccess.Message.ShowError(E.Message); }

                // 提交事务
                t.Commit();
            }
            finally { t.Dispose(); }

            // A failed field read only shows a message, so null is returned and the transaction is
            // still committed.
            return result;
        }
        #endregion

        /// <summary>
        /// 直接从Application里创建或提取架构
        /// </summary>
        public Schema GetOrCreateSchema(string appUid)
        {
            // Only the GUID is matched; for example, if GetDataFix1 first built the schema with
            // application GUID A, a later GetOrCreateSchema() returns that same schema, still
            // tagged with A.
            Schema result = Schema.Lookup(SchemaUid);

            // 如果schema为空，则创建；否则就返回result
            if (result == null) // 产生
            {
                // ! 创建的数据架构以后是不会修改的，否则的话之前存储的数据就无法访问了
                SchemaBuilder schemaBuilder = new SchemaBuilder(SchemaUid);
                schemaBuilder.SetSchemaName(this.SchemaName);
                schemaBuilder.SetReadAccessLevel(this.ReadAccess);
                schemaBuilder.SetWriteAccessLevel(this.WriteAccess);
                schemaBuilder.SetDocumentation(this.SchemaDescription);
                // new Guid throws FormatException unless appUid parses as a GUID; this runs only
                // when the lookup found nothing.
                schemaBuilder.SetApplicationGUID(new Guid(appUid));
                schemaBuilder.AddSimpleField(this.FieldName, typeof(string)).SetDocumentation(this.FieldDoc);
                // Finish registers the schema, so later Lookup calls with this GUID in the session
                // find it.
                result = schemaBuilder.Finish();
            }

            return result;
        }

        /// <summary>
        /// 创建或提取架构（使用默认的应用GUID）
        /// </summary>
        public Schema GetOrCreateSchema()
        {
            // The same lookup-first rule as the overload above; the default application GUID
            // applies only if this call builds the schema.
            Schema result = Schema.Lookup(SchemaUid);

            // 如果schema为空，则创建；否则就返回result
            if (result == null) // 产生
            {
                // ! 创建的数据架构以后是不会修改的，否则的话之前存储的数据就无法访问了
                SchemaBuilder schemaBuilder = new SchemaBuilder(SchemaUid);
                schemaBuilder.SetSchemaName(this.SchemaName);
                schemaBuilder.SetReadAccessLevel(this.ReadAccess);
                schemaBuilder.SetWriteAccessLevel(this.WriteAccess);
                schemaBuilder.SetDocumentation(this.SchemaDescription);
                // Uses the application GUID from Names.SchemaBuilderGuid, unlike the overload
                // above, which takes it from the caller.
                schemaBuilder.SetApplicationGUID(new Guid(Names.SchemaBuilderGuid));
                schemaBuilder.AddSimpleField(this.FieldName, typeof(string)).SetDocumentation(this.FieldDoc);
                result = schemaBuilder.Finish();
            }

            return result;
        }

        /// <summary>
        /// 判断元素上是否存在该架构的有效数据
        /// </summary>
        public bool IsSchemeExist(Element e)
        {
            // Unlike GetData, this check never creates the schema, so an unregistered schema means
            // false with no side effect.
            Schema schema = Schema.Lookup(this.SchemaUid);
            if (schema == null) return false;

            Entity ent = e.GetEntity(schema);
            // An entity that exists but is invalid also counts as absent.
            if (ent == null) return false;

            return ent.IsValid();
        }

    }
}
