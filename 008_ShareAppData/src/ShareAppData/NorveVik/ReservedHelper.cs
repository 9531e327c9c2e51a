/*
 * Declares an empty internal class, with no members, visible only within its assembly.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB.Analysis;
using Microsoft.Win32;

namespace ShareAppData.NorveVik
{
	internal class ReservedHelper
	{
	}
}
