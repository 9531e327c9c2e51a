/*
 * Holds string constants for schema GUIDs, schema names, an application GUID, and map, field and
 * documentation names. RvtElementData passes several of them into RvtSchemaDataStore constructors.
 */
namespace AutoAreaStorage
{
internal class PrevDataStoreDetails
	{
		internal const string mtRevitAAreaSchemeGuid1_2 = "d764bfc3-264b-4b4d-8059-3f2abd4f452e";

		/// <summary>
		/// RvtElementData passes this name as both the schema name and the third constructor
		/// argument of the 1_2 store.
		/// </summary>
		internal const string mtRevitAAreaSchemeName1_2 = "ELLERIA_REV_AArea";

		internal const string mtRevitAAreaSchemeGuid = "46BCE8F5-9734-4BDD-BE90-421CB531DB41";

		internal const string mtRevitAAreaSchemeName = "MtRevitAArea";

		internal const string mtRevitAAreaAppGuid = "250a1c44-bec7-4f09-ad28-eccaf99ffeb0";

		internal const string mtRevitAAreaMapName = "MtRevitAAreaMap";

		internal const string mtRevitAAreaInfoFieldName = "MtRevitAAreaInfo";

		internal const string mtRevitAAreaInfoFieldNameDoc = "MtRevitAAreaDocumentation";

		internal const string mtRevitFloorKeyIsDepended = "IS_DEPENDED";
	}
}
