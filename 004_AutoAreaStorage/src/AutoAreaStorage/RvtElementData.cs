/*
 * Builds three schema descriptors once, in a static constructor, and exposes them as shared static
 * fields. It also produces a text report of the elements carrying each extensible storage schema
 * returned by Schema.ListSchemas. For each schema the report appends StorageUtility output, or an
 * error line if that schema throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using AutoAreaStorage.DataStore;
using AutoAreaStorage.Properties;

namespace AutoAreaStorage
{
public class RvtElementData
	{
		public static RvtSchemaDataStore DataStoreVer1;

		public static RvtSchemaDataStore DataStoreVer1_2;

		public static RvtSchemaDataStore DataStoreVer2;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetElementsWithAllSchemas(Document doc)
		{
			StringBuilder builder = new StringBuilder();
			IList<Schema> schemas = Schema.ListSchemas();
			if (schemas.Count == 0)
				return string.Empty;
			foreach (Schema current in schemas)
			{
				try
				{
					builder.Append(StorageUtility.GetElementsWithSchema(doc, current));
				}
				catch (Exception ex)
				{
					builder.Append(string.Format("\r\nError in schema: {0}", ex));
				}
			}
			return builder.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static RvtElementData()
		{
			// Argument positions differ between the stores. Versions 1 and 1_2 pass a schema name
			// second and the documentation field name fourth. Version 2 passes the application
			// GUID second and its schema name third.
			DataStoreVer1 = new RvtSchemaDataStore(new Guid(PrevDataStoreDetails.mtRevitAAreaSchemeGuid), PrevDataStoreDetails.mtRevitAAreaSchemeName, PrevDataStoreDetails.mtRevitAAreaInfoFieldName, PrevDataStoreDetails.mtRevitAAreaInfoFieldNameDoc, AccessLevel.Public, AccessLevel.Public);
			DataStoreVer1_2 = new RvtSchemaDataStore(new Guid(PrevDataStoreDetails.mtRevitAAreaSchemeGuid1_2), PrevDataStoreDetails.mtRevitAAreaSchemeName1_2, PrevDataStoreDetails.mtRevitAAreaSchemeName1_2, PrevDataStoreDetails.mtRevitAAreaInfoFieldNameDoc, AccessLevel.Public, AccessLevel.Public);
			DataStoreVer2 = new RvtSchemaDataStore(new Guid(Names.SchemaBuilderGuid), Names.ApplicationGuid, Names.SchemaName, Names.SchemaDocumentation, AccessLevel.Public, AccessLevel.Public);
		}
	}
}
