/*
 * Keeps the add-in's settings in one shared static string dictionary, loaded from and saved to the
 * project information element of the active Revit document through V2022DataStore. GetProperties
 * copies the stored pairs into a fresh dictionary and fills in any missing keys from ShareData's
 * defaults. If loading fails for any reason, it falls back to the defaults and writes them
 * straight back. GetProperty and SetProperty read and change only the in-memory dictionary, so
 * edits reach the document only when SetProperties is called. GetAutoAreaTypes turns the stored
 * descriptions into a fixed list of area types, so GetProperties must run before it or anything
 * else here.
 */
using AutoAreaStorage;
using AutoAreaUI.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ShareAppData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AutoAreaUI.Model
{
    public static class AutoAreaProperties
    {
        /// <summary>
        /// Null until GetProperties runs or a caller assigns it; GetProperty, SetProperty and
        /// CompareAndFixPropertiesColl all dereference it.
        /// </summary>
        private static Dictionary<string, string> _propertyCollection;
        public static Dictionary<string, string> PropertyCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _propertyCollection;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _propertyCollection = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetProperties(ExternalCommandData commandData)
        {
            try
            {
                // With no active UI document this throws, which lands in the catch and switches
                // the whole collection to defaults.
                Document doc = commandData.Application.ActiveUIDocument.Document;
                ProjectInfo projectInfo = doc.ProjectInformation;
                // ToDictionary builds a new dictionary, so later edits don't touch what GetData
                // returned; a duplicate key makes ToDictionary throw ArgumentException, which also
                // takes the default path.
                PropertyCollection = AutoAreaStorage.V2022DataStore.GetData(doc, projectInfo).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                CompareAndFixPropertiesColl();
            }
            catch (Exception)
            {
                // Replaces every stored value, not just unreadable ones, then persists them; if
                // that write fails, the exception from SetProperties leaves this method.
                PropertyCollection = ShareData.GetDefaultProperties();
                SetProperties(commandData);
            }
        }
        /// <summary>
        /// Works like the overload above but hands the caller's transaction to GetData; the
        /// fallback write in its catch goes through SetProperties, which does not take the
        /// transaction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetProperties(Transaction t, ExternalCommandData commandData)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                ProjectInfo projectInfo = doc.ProjectInformation;
                PropertyCollection = AutoAreaStorage.V2022DataStore
                    .GetData(t, doc, projectInfo)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                CompareAndFixPropertiesColl();
            }
            catch (Exception)
            {
                PropertyCollection = ShareData.GetDefaultProperties();
                SetProperties(commandData);
            }
        }
        /// <summary>
        /// Adds each default key the loaded collection lacks, keeping stored values and any extra
        /// stored keys. Example: stored {"101":"X"} with defaults {"101":"A","210":"B"} gives
        /// {"101":"X","210":"B"}. The added defaults stay in memory only, until SetProperties runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CompareAndFixPropertiesColl()
        {
            var defaultProperties = ShareData.GetDefaultProperties();
            foreach (var k in defaultProperties.Keys.ToList())
            {
                if (!PropertyCollection.ContainsKey(k))
                {
                    PropertyCollection.Add(k, defaultProperties[k]);
                }
            }
        }

        /// <summary>
        /// Writes the whole collection in one call; any failure is rethrown as a plain Exception
        /// with the original message in its text but without the original exception attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProperties(ExternalCommandData commandData)
        {
            try
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                ProjectInfo projectInfo = doc.ProjectInformation;
                // The null-forgiving operator only quiets the compiler; a null collection still
                // reaches SetData as null.
                AutoAreaStorage.V2022DataStore.SetData(doc, projectInfo, PropertyCollection!);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to write Properties in ZALSAVIA:" + ex.Message);
            }
        }

        /// <summary>
        /// A missing key is added with an empty value in memory and "" is returned. Example:
        /// GetProperty("999") on a collection without "999" returns "" and leaves "999" mapped to
        /// "". A null collection makes TryGetValue throw before the try, so that error is not
        /// rewrapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProperty(string key)
        {
            if (!PropertyCollection.TryGetValue(key, out string? value))
            {
                try
                {
                    SetProperty(key, string.Empty);
                    return string.Empty;
                }
                catch
                {
                    throw new Exception("Failed to read Properties for key:" + key + " Try recreate the key with default Values?");
                }
            }
            return value;
        }

        /// <summary>
        /// Remove returns false rather than throwing when the key is absent, so Remove then Add
        /// both inserts and overwrites. A null key or null collection throws and is rewrapped with
        /// the key in the message. Nothing is persisted here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProperty(string key, string propertyValue)
        {
            try
            {
                PropertyCollection.Remove(key);
                PropertyCollection.Add(key, propertyValue);
            }
            catch
            {
                throw new Exception("Failed to write Property for key:" + key + " Try recreate the key with default Values?");
            }
        }
        /// <summary>
        /// Builds a new list on every call, in the order written below: 38 entries. The first 17
        /// use the five-argument constructor and the rest the four-argument one. Only 851–853 and
        /// 854–857 get IsNotManualUpdate set to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AutoAreaType> GetAutoAreaTypes(bool addMainFrameToCollection)
        {
            // Each description is read under its code as text, the key PropertiesViewModel saves it
            // under; GetProperty adds an empty entry for a key that is missing.
            // addMainFrameToCollection is passed only to the first entry.
            List<AutoAreaType> autoAreaOptions = [];


            //101 Mainframe

            AutoAreaType aat = new AutoAreaType(101, GetProperty("101"), true, addMainFrameToCollection, AreaTypeGroup.Frame); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            //210-230
            aat = new AutoAreaType(210, GetProperty("210"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(211, GetProperty("211"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(212, GetProperty("212"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(213, GetProperty("213"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(214, GetProperty("214"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(215, GetProperty("215"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(216, GetProperty("216"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(217, GetProperty("217"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(218, GetProperty("218"), false, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(230, GetProperty("230"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            // List order follows these lines, not the numeric codes, so 123 and 103–105 come after
            // 230 inside the ServiceRegular group.
            aat = new AutoAreaType(123, GetProperty("123"), false, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(103, GetProperty("103"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(104, GetProperty("104"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(105, GetProperty("105"), true, true, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);


            //850 Summary
            aat = new AutoAreaType(850, GetProperty("850"), false, false, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);


            //102 Empty and Gross
            aat = new AutoAreaType(102, GetProperty("102"), true, false, AreaTypeGroup.ServiceRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);


            //normal
            aat = new AutoAreaType(801, GetProperty("801"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(802, GetProperty("802"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(803, GetProperty("803"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            

            // IsNotManualUpdate is false for this run of three, unlike the MainRegular entries
            // around it.
            aat = new AutoAreaType(851, GetProperty("851"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(852, GetProperty("852"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(853, GetProperty("853"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);            


            aat = new AutoAreaType(821, GetProperty("821"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(822, GetProperty("822"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(823, GetProperty("823"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(824, GetProperty("824"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);            
            aat = new AutoAreaType(825, GetProperty("825"), false, AreaTypeGroup.MainRegular); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);     
            

            
            //extended
            
            aat = new AutoAreaType(122, GetProperty("122"),  true, AreaTypeGroup.ServiceExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            // The key is the code's plain decimal text, so code 26 is read under "26" with no
            // padding.
            aat = new AutoAreaType(26, GetProperty("26"),  true, AreaTypeGroup.ServiceExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            
            // From here the group is MainExtended, and the third constructor argument is false for
            // all eight entries.
            aat = new AutoAreaType(804, GetProperty("804"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(805, GetProperty("805"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(806, GetProperty("806"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(807, GetProperty("807"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = true; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(854, GetProperty("854"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(855, GetProperty("855"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(856, GetProperty("856"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);
            aat = new AutoAreaType(857, GetProperty("857"),  false, AreaTypeGroup.MainExtended); aat.IsNotManualUpdate = false; autoAreaOptions.Add(aat);

            // Because every GetProperty call above can add an empty entry, calling this can
            // enlarge PropertyCollection; those entries persist only if SetProperties runs later.
            return autoAreaOptions;
        }
    }
}
