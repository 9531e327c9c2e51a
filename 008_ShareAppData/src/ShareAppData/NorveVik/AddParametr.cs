/*
 * Declares an empty public class with no fields or methods.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace ShareAppData.NorveVik
{
    public class AddParametr
    {
    }
}
