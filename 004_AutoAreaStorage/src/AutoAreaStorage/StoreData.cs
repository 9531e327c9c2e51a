/*
 * Reads and writes a string dictionary on the document's ProjectInformation element, keyed by the
 * schema GUID from Names, through CreateStorage. A failed write is shown to the user as an error
 * message instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using CommonRevit.RevitAccess;
using AutoAreaStorage.Properties;
using AutoAreaStorage.StorageCommands;
using AutoAreaStorage.Tools;

namespace AutoAreaStorage
{
public static class StoreData
	{
		private static SchemaWrapper m_SchemaWrapper;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Dictionary<string, string> GetSchemaDictionary(Document m_Document)
		{
			// The as cast returns null when the extracted data is not a Dictionary<string,
			// string>.
			return CreateStorage.LookupAndExtractData(m_Document.ProjectInformation, new Guid(Names.SchemaBuilderGuid), out m_SchemaWrapper) as Dictionary<string, string>;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CreateNewSchemaOrEditExisting(Document m_Document, Dictionary<string, string> data)
		{
			try
			{
				CreateStorage.CreateSet(m_Document.ProjectInformation, new Guid(Names.SchemaBuilderGuid), AccessLevel.Public, AccessLevel.Public, "zzDontTouchMeIveFoundIt", Names.ApplicationGuid, Names.SchemaName, Names.SchemaDocumentation, data);
			}
			catch (Exception ex)
			{
				Message.ShowError("Creating new or editing existing schema error: " + ex.Message);
			}
		}
	}
}
