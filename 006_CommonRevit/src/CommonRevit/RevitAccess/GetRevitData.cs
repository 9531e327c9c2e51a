/*
 * Static helpers that read and prepare Revit project data for the area-labelling commands, mostly
 * working on the active document taken from ExternalCommandData. One group checks for and loads
 * what those commands need: the area label family and type, schedule views copied from the
 * prototype file next to the assembly, and drafting views copied by name from the same file.
 * Another group reads area annotation symbols placed in area groups of a view, finds the first
 * free tag number and parses area and elevation values. The unit helpers report the project's
 * length and area display units. Activate is the shared step for family types: it opens its own
 * transaction only when the document is not already being modified, so callers work both inside
 * and outside a transaction.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using CommonRevit.DuplicateView;
using ShareAppData;
using Selection = Autodesk.Revit.UI.Selection.Selection;

#endregion

namespace CommonRevit.RevitAccess
{
    public static class GetRevitData
    {
        /// <summary>
        /// Returns the first parameter whose definition name equals argName exactly
        /// (case-sensitive), or null when the element has no such parameter.
        /// </summary>
        public static Parameter GetParameter(Element el, string argName)
        {
            Parameter returnOb = null;
            foreach (Parameter param in el.Parameters)
            {
                if (param.Definition.Name == argName)
                {
                    returnOb = param;
                    break;
                }
            }

            return returnOb;
        }

        /// <summary>
        /// Searches only view-independent ViewDrafting elements in the active document; the name
        /// match is exact and case-sensitive, unlike the schedule check below.
        /// </summary>
        public static bool ValidateIsDraftingViewIsExist(ExternalCommandData commandData, string viewName)
        {
            var collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);
            var filter = new ElementMulticlassFilter(new List<Type> { typeof(ViewDrafting) });
            collector.WherePasses(filter);
            collector.WhereElementIsViewIndependent();
            var draftingViews = collector.OfType<ViewDrafting>();
            var isExist = false;
            foreach (var d in draftingViews)
            {
                if (d.Name == viewName)
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }

        /// <summary>
        /// Resolves each id against the active document, in the order of the collection, and
        /// inserts the result into a new ElementSet; an empty collection gives an empty set.
        /// </summary>
        public static ElementSet GetElementsByIds(ExternalCommandData commandData, ICollection<ElementId> ids)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var elements = new ElementSet();
            foreach (var id in ids)
            {
                elements.Insert(doc.GetElement(id));
            }

            return elements;
        }

        /// <summary>
        /// True only when three things hold at once: a family named exactly AutoAreaLabelName
        /// exists, it has a type whose name matches AutoAreaLabelType ignoring case, and a schedule
        /// named viewName exists.
        /// </summary>
        public static bool ValidateIsScheduleViewAndLabelIsExist(ExternalCommandData commandData, string viewName)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var isLabelFamilyExist = true;
            var isTypeExist = true;
            // These flags start as true; isTypeExist only becomes false when the family is found
            // without the type, and a missing family is caught by the label null check below.
            var isScheduleExist = true;
            var families = new FilteredElementCollector(doc).OfClass(typeof(Family)).ToElements();
            Family label = null;
            FamilySymbol labelType = null;
            foreach (var el in families)
            {
                var e = el as Family;
                if (e != null && e.Name == StringConstants.AutoAreaLabelName)
                {
                    label = e;
                    foreach (var id in label.GetFamilySymbolIds())
                    {
                        var fs = doc.GetElement(id) as FamilySymbol;
                        // Activate changes the document; outside a transaction it opens its own.
                        Activate(fs);
                        // The match ignores case; the break stops the search at the first matching
                        // type, so types after it in the family are not activated.
                        if (string.Compare(fs.Name, StringConstants.AutoAreaLabelType, true) == 0)
                        {
                            labelType = fs;
                            break;
                        }
                    }

                    if (labelType == null)
                    {
                        isTypeExist = false;
                    }
                    else
                    {
                        isTypeExist = true;
                        // Leaves the family loop once the type is found; without the break the
                        // scan would go on through the remaining families.
                        break;
                    }
                }
            }

            if (label == null)
            {
                isLabelFamilyExist = false;
            }

            isScheduleExist = ValidateIsScheduleViewIsExist(commandData, viewName);

            return isLabelFamilyExist && isTypeExist && isScheduleExist;
        }

        /// <summary>
        /// The schedule name match ignores case because both sides are upper-cased before
        /// comparing.
        /// </summary>
        private static bool ValidateIsScheduleViewIsExist(ExternalCommandData commandData, string viewName)
        {
            var collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);
            var filter = new ElementMulticlassFilter(new List<Type> { typeof(ViewSchedule) });
            collector.WherePasses(filter);
            collector.WhereElementIsViewIndependent();
            var schedules = collector.OfType<ViewSchedule>();
            var isExist = false;
            foreach (var d in schedules)
            {
                if (d.Name.ToUpper() == viewName.ToUpper())
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }

        /// <summary>
        /// Rebuilds the schedules from the prototype. It deletes the existing label families,
        /// copies every view-independent schedule from the prototype file into the project and then
        /// runs the label family check.
        /// </summary>
        public static void LoadScheduals(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var app = commandData.Application.Application;
            var families = new FilteredElementCollector(doc).OfClass(typeof(Family)).ToElements();
            foreach (var el in families)
            {
                var family = el as Family;
                // Uses Contains, so any family whose name includes AutoAreaLabelName is deleted,
                // not only an exact match; each deletion runs in its own committed transaction.
                if (family != null && family.Name.Contains(StringConstants.AutoAreaLabelName))
                {
                    using (var trans = new Transaction(doc, "Delete " + StringConstants.AutoAreaLabelName))
                    {
                        trans.Start();
                        doc.Delete(family.Id);
                        trans.Commit();
                    }
                }
            }

            // The prototype file is expected in the folder of the executing assembly.
            var filePath = ShareData.ExecutingAssemblyPath + "\\" + StringConstants.PrototypeName;
            var projectDoc = doc;
            Document schedulesFile = null;
            try
            {
                schedulesFile = app.OpenDocumentFile(filePath);
            }
            catch
            {
                // Any failure to open the file is replaced by a new exception whose message names
                // the prototype and the full path that was tried; the original exception is not
                // kept.
                throw new Exception(
                    StringConstants.PrototypeName + " " + "הקובץ אינו קיים בנתיב המבוקש" + Environment.NewLine
                    + "הקובץ הנידרש הוא " + filePath);
            }

            var collector = new FilteredElementCollector(schedulesFile);
            var filter = new ElementMulticlassFilter(new List<Type> { typeof(ViewSchedule) });
            collector.WherePasses(filter);
            collector.WhereElementIsViewIndependent();
            var schedules = collector.OfType<ViewSchedule>();
            // The prototype document stays open until the copy is done and is closed right after
            // it.
            DuplicateViewUtils.DuplicateSchedules(schedulesFile, schedules, projectDoc);
            schedulesFile.Close();

            // Runs after the copy so that the check sees the families present in the project at
            // that point.
            IsScheduleFamilyOK(doc);
        }

        /// <summary>
        /// True when the label family exists and has a type matching AutoAreaLabelType ignoring
        /// case. When the family is present but that type is not, it loads the family from
        /// AutoAreaLabelFileName in the assembly folder and searches its types again.
        /// </summary>
        private static bool IsScheduleFamilyOK(Document doc)
        {
            var returnFlag = false;
            var families = new FilteredElementCollector(doc).OfClass(typeof(Family)).ToElements();

            Family label = null;
            FamilySymbol labelType = null;
            foreach (var el in families)
            {
                var e = el as Family;
                if (e != null && e.Name == StringConstants.AutoAreaLabelName)
                {
                    label = e;
                    // There is no break in this loop, so every type of the family gets activated,
                    // and a later match would replace an earlier one.
                    foreach (var id in label.GetFamilySymbolIds())
                    {
                        var fs = doc.GetElement(id) as FamilySymbol;
                        Activate(fs);
                        if (string.Compare(fs.Name, StringConstants.AutoAreaLabelType, true) == 0)
                        {
                            labelType = fs;
                        }
                    }

                    // A missing family is not loaded here: with label still null the method just
                    // returns false.
                    if (labelType == null)
                    {
                        var labelPath = ShareData.ExecutingAssemblyPath + "\\" + StringConstants.AutoAreaLabelFileName;
                        try
                        {
                            using (var trans = new Transaction(doc, "loadLabelFamily"))
                            {
                                trans.Start();
                                // LoadFamily writes the loaded family back into label, so the type
                                // search after it runs on the loaded family.
                                doc.LoadFamily(labelPath, new FamilyOptionLoader(), out label);
                                trans.Commit();
                            }

                            foreach (var id in label.GetFamilySymbolIds())
                            {
                                var fs = doc.GetElement(id) as FamilySymbol;
                                Activate(fs);
                                if (string.Compare(fs.Name, StringConstants.AutoAreaLabelType, true) == 0)
                                {
                                    labelType = fs;
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            // Every exception in the load block, including a failed load or type
                            // search, is rethrown as a new exception naming the label file and
                            // carrying the original message.
                            throw new Exception(
                                StringConstants.AutoAreaLabelFileName + " " + "הקובץ אינו קיים בנתיב המבוקש" + Environment.NewLine
                                + err.Message);
                        }
                    }
                }
            }

            if (label == null)
            {
                returnFlag = false;
            }
            else if (labelType == null)
            {
                returnFlag = false;
            }
            else
            {
                returnFlag = true;
            }

            return returnFlag;
        }

        /// <summary>
        /// Copies the drafting views whose names appear in viewsNmaesToCopy from the prototype file
        /// into the active project. An empty list returns at once without opening the file.
        /// </summary>
        public static void LoadFirstPageTables(ExternalCommandData commandData, List<string> viewsNmaesToCopy)
        {
            if (viewsNmaesToCopy.Count > 0)
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                var app = commandData.Application.Application;
                var filePath = ShareData.ExecutingAssemblyPath + "\\" + StringConstants.PrototypeName;
                var ProjrctDoc = doc;
                Document schedualsDoc = null;

                try
                {
                    schedualsDoc = app.OpenDocumentFile(filePath);
                }
                catch
                {
                    throw new Exception(
                        StringConstants.PrototypeName + " " + "הקובץ אינו קיים בנתיב המבוקש" + Environment.NewLine
                        + "הקובץ הנידרש הוא " + filePath);
                }

                var collector = new FilteredElementCollector(schedualsDoc);
                var filter = new ElementMulticlassFilter(new List<Type> { typeof(ViewDrafting) });
                collector.WherePasses(filter);
                collector.WhereElementIsViewIndependent();
                var allViewDrafting = collector.OfType<ViewDrafting>();

                var revitViewsFromProto = new List<ViewDrafting>();
                foreach (var view in allViewDrafting)
                {
                    var tempViewName = view.Name;
                    // The match is exact; names in the list that have no drafting view in the
                    // prototype are skipped without notice.
                    if (viewsNmaesToCopy.Contains(tempViewName))
                    {
                        revitViewsFromProto.Add(view);
                    }
                }

                DuplicateViewUtils.DuplicateDraftingViews(schedualsDoc, revitViewsFromProto, ProjrctDoc);

                schedualsDoc.Close();
            }
        }

        /// <summary>
        /// Returns null instead of an empty set when nothing is selected, so callers must check for
        /// null.
        /// </summary>
        public static ElementSet GetCurrentSelection(ExternalCommandData commandData)
        {
            var uiDoc = commandData.Application.ActiveUIDocument;
            var selection = uiDoc.Selection;

            var els = GetElementsByIds(commandData, selection.GetElementIds());
            if (els.Size == 0)
            {
                return null;
            }

            return els;
        }

        /// <summary>
        /// Reads from the document's active view, so the result depends on which view the user has
        /// open.
        /// </summary>
        public static List<AnnotationSymbol> GetAAreaSymbolsFromCurrentView(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            return GetAAreaSymbolsFromView(doc, doc.ActiveView);
        }

        /// <summary>
        /// Returns null, after showing an error, for 3D, sheet, schedule and section views.
        /// Otherwise it returns the annotation symbols of the area label type that belong to area
        /// groups visible in the view; the list is empty if none are found.
        /// </summary>
        public static List<AnnotationSymbol> GetAAreaSymbolsFromView(Document currentProject, View view)
        {
            var retList = new List<AnnotationSymbol>();

            var isRejectedView = false;
            if (view as View3D != null)
            {
                isRejectedView = true;
            }

            if (view as ViewSheet != null)
            {
                isRejectedView = true;
            }

            if (view as ViewSchedule != null)
            {
                isRejectedView = true;
            }

            if (view as ViewSection != null)
            {
                isRejectedView = true;
            }

            if (isRejectedView)
            {
                Message.ShowError("תוכנית הלוקח צריכה להיערך בהיטל ריק");
                return null;
            }

            // Passing view.Id limits the collector to groups visible in that view.
            var groupsCol = new FilteredElementCollector(currentProject, view.Id)
                .OfClass(typeof(Group))
                .ToElements();
            foreach (var item in groupsCol)
            {
                var group = item as Group;
                if (group != null)
                {
                    // Groups are picked by a name that contains areaGroupPartName, and only their
                    // members are searched.
                    if (group.Name.Contains(StringConstants.areaGroupPartName))
                    {
                        var symbolsIds = group.GetMemberIds();
                        foreach (var id in symbolsIds)
                        {
                            var symbol = currentProject.GetElement(id) as AnnotationSymbol;
                            if (symbol != null)
                            {
                                // The symbol name is upper-cased before comparing, so the match
                                // works only if areaNumberLableName is itself upper-case.
                                if (symbol.Name.ToUpper() == StringConstants.areaNumberLableName)
                                {
                                    retList.Add(symbol);
                                }
                            }
                        }
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Returns the first type of the label family whose name matches AutoAreaLabelType ignoring
        /// case, or null. Each type checked on the way is activated first, even when its name does
        /// not match.
        /// </summary>
        public static FamilySymbol GetFamilySymbol(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            FamilySymbol retObj = null;
            var coll = new FilteredElementCollector(doc).OfClass(typeof(Family)).ToElements().GetEnumerator();
            while (coll.MoveNext())
            {
                var label = coll.Current as Family;
                if (label != null)
                {
                    if (label.Name == StringConstants.AutoAreaLabelName)
                    {
                        foreach (var id in label.GetFamilySymbolIds())
                        {
                            var fs = doc.GetElement(id) as FamilySymbol;
                            Activate(fs);
                            if (string.Compare(fs.Name, StringConstants.AutoAreaLabelType, true) == 0)
                            {
                                retObj = fs;
                                return retObj;
                            }
                        }
                    }
                }
            }

            return retObj;
        }

        /// <summary>
        /// Activating a type changes the model: outside a transaction it runs in one of its own.
        /// </summary>
        private static void Activate(FamilySymbol fs)
        {
            // IsModifiable is true inside an open transaction; activating directly there avoids
            // starting a nested transaction, which the document would not allow.
            if (fs.IsActive || fs.Document.IsModifiable)
            {
                fs.Activate();
                return;
            }

            using (var trans = new Transaction(fs.Document, "Activate " + fs.Name))
            {
                trans.Start();
                fs.Activate();
                trans.Commit();
            }
        }

        /// <summary>
        /// Returns the smallest positive tag number not used by the area symbols of the active
        /// view. A rejected view (null list) gives 1.
        /// </summary>
        public static int SearchFirstFreeNumber(ExternalCommandData commandData)
        {
            var res = 1;
            var areaList = GetAAreaSymbolsFromCurrentView(commandData);
            if (areaList == null)
            {
                return 1;
            }

            var tagNumbers = new List<int>();
            foreach (var item in areaList)
            {
                foreach (Parameter parameter in item.Parameters)
                {
                    if (parameter.Definition != null)
                    {
                        // As with symbol names, the parameter name is upper-cased before
                        // comparing, so areaTagNumber_ParameterName has to be upper-case to match.
                        if (parameter.Definition.Name.ToUpper() == StringConstants.areaTagNumber_ParameterName)
                        {
                            int tempVal;
                            try
                            {
                                // Values that do not parse as integers throw and are skipped by
                                // the catch; a null string converts to 0, which is below the
                                // starting value of 1 and has no effect.
                                tempVal = Convert.ToInt32(parameter.AsString());
                                tagNumbers.Add(tempVal);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            // Sorting makes a single pass enough. Example: tags 4, 1, 2 sort to 1, 2, 4, res goes
            // 1 to 2 to 3, and 4 > 3 stops the loop, so the result is 3. Duplicates such as 1, 1,
            // 2 are harmless because the second 1 is neither equal to nor greater than res, which
            // is already 2.
            tagNumbers.Sort();
            foreach (var num in tagNumbers)
            {
                if (res == num)
                {
                    res++;
                }
                else if (num > res)
                {
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Takes the first space-separated token and parses it as a number, so "12.5 m2" gives
        /// 12.5. An empty or all-space string, or a token that does not parse, gives 0.
        /// </summary>
        public static double GetAreaFromRevitSymb(string str)
        {
            double res = 0;
            var s = new string[] { " " };
            var array = str.Split(s, StringSplitOptions.RemoveEmptyEntries);

            if (array.Length == 0)
            {
                return res;
            }

            res = StringToDouble(array[0]);
            return res;
        }

        /// <summary>
        /// TryParse uses the current culture and leaves 0 when parsing fails, so a bad string is
        /// never reported as an error.
        /// </summary>
        public static double StringToDouble(string str)
        {
            var res = 0.0;
            double.TryParse(str, out res);
            return res;
        }

        /// <summary>
        /// An id of -1 (no level) returns NaN rather than throwing. Otherwise it converts the level
        /// elevation from Revit internal units to MetersCentimeters.
        /// </summary>
        public static double GetLevelElevation(Document currentProject, ElementId levelId)
        {
            double levelElevation;
            if (levelId.IntegerValue == -1)
            {
                return double.NaN;
            }

            levelElevation = UnitUtils.ConvertFromInternalUnits(
                (currentProject.GetElement(levelId) as Level).Elevation, UnitTypeId.MetersCentimeters);

            return levelElevation;
        }

        #region units

        /// <summary>
        /// Returns the unit the project uses to display lengths, not Revit's internal unit.
        /// </summary>
        public static ForgeTypeId GetUserLengthUnits(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var units = doc.GetUnits();
            return units.GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
        }

        public static ForgeTypeId GetUserAreaUnits(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var units = doc.GetUnits();
            return units.GetFormatOptions(SpecTypeId.Area).GetUnitTypeId();
        }

        /// <summary>
        /// Maps the project length unit to the matching area unit: centimeters, millimeters and
        /// meters give their square units. Any other length unit throws NotSupportedException
        /// through NotSupported.
        /// </summary>
        public static ForgeTypeId AreaUnitsByLength(ExternalCommandData commandData)
        {
            var dut = GetUserLengthUnits(commandData);
            if (dut == UnitTypeId.Centimeters)
            {
                return UnitTypeId.SquareCentimeters;
            }

            if (dut == UnitTypeId.Millimeters)
            {
                return UnitTypeId.SquareMillimeters;
            }

            if (dut == UnitTypeId.Meters)
            {
                return UnitTypeId.SquareMeters;
            }

            NotSupported(dut);
            return UnitTypeId.SquareCentimeters;
        }

        /// <summary>
        /// Returns the same value as GetUserAreaUnits: the display unit of the project's area
        /// format.
        /// </summary>
        public static ForgeTypeId AreaUnitsByArea(ExternalCommandData commandData)
        {
            var doc = commandData.Application.ActiveUIDocument.Document;
            var units = doc.GetUnits();
            var fo = units.GetFormatOptions(SpecTypeId.Area);
            return fo.GetUnitTypeId();
        }

        /// <summary>
        /// Always throws; the message includes the unit id and its user-visible label.
        /// </summary>
        private static void NotSupported(ForgeTypeId dut)
        {
            throw new NotSupportedException(
                $"'{dut.ToString()}' Type ({LabelUtils.GetLabelForUnit(dut)}) is not supported");
        }

        /// <summary>
        /// Returns the full area FormatOptions (unit, rounding and symbol settings) rather than
        /// only the unit id.
        /// </summary>
        public static FormatOptions GetRevitUnits(ExternalCommandData _revitCommand)
        {
            var doc = _revitCommand.Application.ActiveUIDocument.Document;
            return doc.GetUnits().GetFormatOptions(SpecTypeId.Area);
        }

        #endregion
    }
}
