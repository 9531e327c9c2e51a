using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

using AutoAreaUI.Model;
using ShareAppData;
using AutoAreaUI.View;
using ShareAppData.NorveVik;
using Licensing;

namespace AutoAreaUI.ViewModel
{
    [System.ComponentModel.LicenseProvider(typeof(EmbeddedLicenseProvider))]
    public partial class AutoAreaDivideCalculations
    {
        private double m_viewAngle = 0;

        #region Used outside of file.

        public List<SpatialElement> currentRoomAndAreaList;
        public bool bDivideRoom = true;

        #endregion

        #region Used outside of file / used as private.

        private int progress_step = 0;
        private List<int> ExistingAreas = new List<int>();
        private continue_work res_work = continue_work.canceled;
        private List<XYZ> connect_points = new List<XYZ>();
        private List<int> iconnect_lines = new List<int>();
        private int iNumViewCalculations = 0;
        private int iNumCreated = 0;
        #endregion

        #region Variables

        private string m_sLevel;
        public int polygon_number;
        private FamilySymbol annot_symbol;

        private Autodesk.Revit.DB.Element elDimLineType;  // all detail lines must be the same style
        private Autodesk.Revit.DB.Element elBoundaryLineType;  // all detail lines must be the same style
    
        private List<ElementId> group_det = new List<ElementId>();
        
        private XYZ room_ins_pt;
        private string roomName;
        private string roomNumber;
        int iCode;
        #endregion

        #region Revit

        /// <summary>
        /// Variables used in Revit
        /// </summary>
        private ExternalCommandData m_revit;
        private Document m_document;
        private Autodesk.Revit.DB.View acView;
        private Autodesk.Revit.Creation.Application m_createApp;
        private Autodesk.Revit.Creation.Document m_createDoc;

        private Autodesk.Revit.DB.TextNoteType m_text_type;
        public ExternalCommandData externalCommandData;

        public ProgressView progressDialog;


        #endregion

        /// <summary>
        /// Converts a length from internal units to the project's display unit and rounds it to the
        /// decimals of the unit's accuracy (0.01 gives two). Math.Round rounds halves to even, so
        /// 2.5 at accuracy 1 gives 2.
        /// </summary>
        private double ConvertAndRoundUnits(double num)
        {
            FormatOptions lenUnit = m_document.GetUnits().GetFormatOptions(SpecTypeId.Length);

            double d = UnitUtils.ConvertFromInternalUnits(num, lenUnit.GetUnitTypeId());

            double unit_accuracy = lenUnit.Accuracy;
            int decimals = 0;
            if (unit_accuracy < 1)
            {
                decimals = (int)Math.Ceiling(-Math.Log10(unit_accuracy) - 1e-9);
            }
            return Math.Round(d, decimals);
        }
        public ObservableCollection<AutoAreaType> CodesCollection;
        private int startNumber;
        private int typicalFloor;
        private string floorName;
        public bool DividePolygonToPrimitives;

        private AutoAreaType SelectedAreaType;
        private CurrentUnits curr_units;
        /// <summary>
        /// The collector is limited to this one id. The result is default(T), null for classes,
        /// when the element is missing or not of type T.
        /// </summary>
        public T GetElementByID<T>(int id)
        {
            var eid = new ElementId(id);
            var el = m_document.GetElement(eid);
            var collector = new FilteredElementCollector(m_document, new Collection<ElementId>() { eid });
            var filter = new ElementClassFilter(typeof(T));
            return collector.WherePasses(filter).Cast<T>().ToList().FirstOrDefault();
        }
        /// <summary>
        /// An finction that tries to extract a family symbol from a detail group
        /// </summary>
        /// <param name="gr">The detail group that needs to be checked</param>
        /// <returns>The first annotation symbol found in the group or null otherwise</returns>
        public AnnotationSymbol TryToGetFamilySymbolFromDetailGroup(Group gr)
        {
            AnnotationSymbol annotFamSym = null;
            foreach (ElementId grDetailId in gr.GetMemberIds())
            {
                Autodesk.Revit.DB.Element maybeFamSym = m_document.GetElement(grDetailId);
                // This compares the exact runtime type name, so subclasses are not matched. The
                // first symbol among the members wins.
                if (maybeFamSym.GetType().Name == "AnnotationSymbol")
                {
                    annotFamSym = maybeFamSym as AnnotationSymbol;
                    break;
                }
            }
            return annotFamSym;
        }

        /// <summary>
        /// This function sets the parameters about code and description for the current (selected) areas
        /// </summary>
        /// <param name="externalCommandData">    command data</param>
        /// <param name="currentRoomAndAreaSet">  Selected list of spatial elements</param>
        /// <param name="aat">Area code and description</param>
        /// <returns>the function execution state, success (true) or not (false)</returns>
        public static bool StoreRoomAreaAsParameter(ExternalCommandData externalCommandData, List<SpatialElement> currentRoomAndAreaSet, AutoAreaType aat)
        {
            foreach (SpatialElement sp in currentRoomAndAreaSet)
            {

                BuiltInCategory bic = BuiltInCategory.OST_Rooms;
                // Any category name other than these two keeps OST_Rooms.
                switch (sp.Category.Name)
                {
                    case "Areas":
                        bic = BuiltInCategory.OST_Areas;
                        break;
                    case "Rooms":
                        bic = BuiltInCategory.OST_Rooms;
                        break;
                    default:
                        break;
                }
                // The parameter is bound to the whole category, so later elements of the same
                // category find it without another insertion.
                if (sp.LookupParameter(StringConstants.ElementAreaRoomCode) == null)
                {
                    new CommonRevit.RevitAccess.AddParameter(externalCommandData, bic, true).InsertParameter(StringConstants.ElementAreaRoomCode, CommonRevit.RevitAccess.RVT_PARAMETER_TYPE.INTEGER);
                }
                // Setting a parameter changes the document, so the caller must have a transaction
                // open.
                sp.LookupParameter(StringConstants.ElementAreaRoomCode).Set(aat.Code);

                if (sp.LookupParameter(StringConstants.ElementAreaRoomType) == null)
                {
                    new CommonRevit.RevitAccess.AddParameter(externalCommandData, bic, true).InsertParameter(StringConstants.ElementAreaRoomType, CommonRevit.RevitAccess.RVT_PARAMETER_TYPE.TEXT);
                }
                sp.LookupParameter(StringConstants.ElementAreaRoomType).Set(aat.CodeDescription);
                
            }
            // Always returns true. Failures surface only as exceptions.
            return true;
        }


        /// <summary>
        /// Function that extracts areas or rooms from the selected objects and adds them to the working set.
        /// </summary>
        /// <param name="selected">the objects previously selected</param>
        /// <param name="RoomAndAreaWorkingSet">the working set that needs to be populated</param>
        public static void MakeRoomsSet(ElementSet selected, List<SpatialElement> RoomAndAreaWorkingSet)
        {
            // Tags are resolved to their room or area. Anything else that is not a spatial element
            // is ignored. An element already in the working set, including one added before this
            // call, is not added again.
            foreach (Autodesk.Revit.DB.Element e in selected)
            {
                SpatialElement sp = e as SpatialElement;
                if (sp == null)
                {
                    if (e is AreaTag)
                        sp = (e as AreaTag).Area;
                    else if (e is RoomTag)
                        sp = (e as RoomTag).Room;
                }

                if (sp!=null)
                {
                    bool exists = false;
                    for (int i = 0; i < RoomAndAreaWorkingSet.Count; i++)
                    {
                        if (sp.Id.IntegerValue == RoomAndAreaWorkingSet[i].Id.IntegerValue)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        RoomAndAreaWorkingSet.Add(sp);
                    }
                }
            }
        }
        /// <summary>
        /// Unlike MakeRoomsSet, this keeps duplicates: a room and its tag, or two tags of one room,
        /// each add an entry.
        /// </summary>
        public static List<SpatialElement> MakeRoomsSet2(ElementSet selected)
        {
            List<SpatialElement> enclosures = new List<SpatialElement>();
            foreach (Autodesk.Revit.DB.Element e in selected)
            {
                SpatialElement sp = e as SpatialElement;
                if (sp == null)
                {
                    if (e is AreaTag)
                        sp = (e as AreaTag).Area;
                    else if (e is RoomTag)
                        sp = (e as RoomTag).Room;
                }

                if (sp != null)
                {
                    enclosures.Add(sp);
                }
            }

            return enclosures;
        }
        
        /// <summary>
        /// Function to get the detail line types (line styles, as DetailCurve.LineStyle takes) for
        /// dimensions and for the boundary.
        /// </summary>
        private void GetLineTypes()
        {
            // The scan stops once both styles are found. A style that is not found leaves its
            // field unchanged, which is null on the first call.
            bool bDimDone = false, bBoundaryDone = false;
            foreach (Autodesk.Revit.DB.Element elLineStyle in new FilteredElementCollector(m_document).OfClass(typeof(GraphicsStyle)).ToElements())
            {
                // The name is upper-cased before comparing, so the match ignores case only for
                // upper-case constants.
                if (elLineStyle.Name.ToUpper() == StringConstants.LanrerexDimensionsLineTypeName)
                {
                    elDimLineType = elLineStyle;

                    bDimDone = true;
                }

                if (elLineStyle.Name.ToUpper() == StringConstants.LanrerexBoundryLineTypeName)
                {
                    elBoundaryLineType = elLineStyle;

                    bBoundaryDone = true;
                }

                if (bBoundaryDone && bDimDone)
                    break;
            }
        }

        /// <summary>
        /// Function to get the text note type.
        /// </summary>
        private void GetTextType()
        {
            // The first type whose upper-cased name matches wins. If none matches, m_text_type
            // keeps its previous value.
            foreach (TextNoteType elTextType in new FilteredElementCollector(m_document).OfClass(typeof(TextNoteType)).ToElements())
            {
                if (elTextType.Name.ToUpper() == StringConstants.LanrerexText1)
                {
                    m_text_type = elTextType;
                    break;
                }
            }
        }

        
        /// <summary>
        /// Function to get the numbers of all existing areas in the active view
        /// </summary>
        private void MakeSetExistingAreas()
        {
            // Cleared on every call, so the list holds only numbers from the current active view.
            ExistingAreas.Clear();
            foreach (var item in new FilteredElementCollector(m_document, acView.Id).OfClass(typeof(Autodesk.Revit.DB.Element)).ToElements())
            {
                var grp = item as Autodesk.Revit.DB.Group;
                if (grp == null) continue;
                // Any group whose name contains the prefix anywhere is scanned.
                if (!grp.Name.Contains(StringConstants.areaGroupPartName)) continue;
                var eleids = grp.GetMemberIds();
                foreach (var id in eleids)
                {

                    var symb = m_document.GetElement(id) as Autodesk.Revit.DB.AnnotationSymbol;
                    if (symb == null) continue;
                    if (!StringComparer.CurrentCultureIgnoreCase.Equals(StringConstants.areaNumberLableName, symb.Name)) continue;
                    foreach (var p in symb.Parameters)
                    {
                        var pa = p as Parameter;
                        if (pa.Definition == null) continue;
                        if (!StringComparer.CurrentCultureIgnoreCase.Equals(pa.Definition.Name, StringConstants.areaTagNumber_ParameterName)) continue;
                        try
                        {
                            // Convert.ToInt32 returns 0 for a null string, so a label with no
                            // value is recorded as 0. Non-numeric or out-of-range text throws and
                            // is skipped.
                            int number = Convert.ToInt32(pa.AsString());
                            ExistingAreas.Add(number);
                            // Only the first matching parameter of each symbol is read. The same
                            // number from two groups is added twice.
                            break;

                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialization of the class
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="dpvm"></param>
        /// <param name="processView"></param>
        public void Init(ExternalCommandData commandData, DividePolygonsViewModel dpvm, ProgressView processView)
        {
            m_revit = commandData;
            externalCommandData = commandData;

            bDivideRoom = dpvm.DividePolygonsToPrimitives;

            annot_symbol = CommonRevit.RevitAccess.GetRevitData.GetFamilySymbol(commandData);
            // This throws before any document or view field is set, leaving the object unusable.
            if(annot_symbol==null)
            {
                res_work = continue_work.canceled;
                throw new Exception("The selected level is inccorect.");
            }

            m_document = m_revit.Application.ActiveUIDocument.Document;

            CodesCollection = dpvm.CodesCollection;
            // A list filled by the caller beforehand is kept as is, and the current selection is
            // not read.
            if (currentRoomAndAreaList == null)
            {
                currentRoomAndAreaList = new List<SpatialElement>();

                MakeRoomsSet(
                    CommonRevit.RevitAccess.GetRevitData.GetElementsByIds(commandData, m_revit.Application.ActiveUIDocument.Selection.GetElementIds()),
                    currentRoomAndAreaList);
            }
            // Returning here leaves acView, the creation objects and the numbering fields unset,
            // so callers must check the list before continuing.
            if (currentRoomAndAreaList.Count < 1)
            {
                CommonRevit.RevitAccess.Message.ShowError("Please select one or more rooms to process");
                return;
            }

            acView = m_document.ActiveView;

            m_createApp = m_revit.Application.Application.Create;
            m_createDoc = m_revit.Application.ActiveUIDocument.Document.Create;

            m_sLevel = acView.Name;

            startNumber = dpvm.FirstFreeAreaNum;
            // Numbering of new parts starts at the first free number chosen on screen.
            polygon_number = startNumber;//the number by default
            typicalFloor = dpvm.TypicalFloorNum;
            iNumViewCalculations = typicalFloor;

            floorName = dpvm.CurrentViewName;

            DividePolygonToPrimitives = dpvm.DividePolygonsToPrimitives;

            SelectedAreaType = dpvm.SelectedAAreaType;

            curr_units = new CurrentUnits(m_document);

            progressDialog = processView;

            // The styles of the lines and notes the division draws.
            GetLineTypes();
            GetTextType();
        }

        /// <summary>
        /// A function to delete already existing detail groups with types that are under consideration
        /// from the active view.
        /// </summary>
        /// <param name="commandData">command data</param>
        private void DeleteExistingDetailGroups(ExternalCommandData commandData)
        {
            // The enclosures come from the current selection, not from currentRoomAndAreaList.
            List<SpatialElement> enclosures = MakeRoomsSet2(CommonRevit.RevitAccess.GetRevitData.GetCurrentSelection(commandData));

            if (enclosures.Count < 1)
            {
                return;
            }
            foreach (SpatialElement rm in enclosures)
            {
                // The view's elements are gathered again for each selected element, as a group
                // deleted for an earlier one is gone and can no longer be read.
                IList<Autodesk.Revit.DB.Element> elementsInView = new FilteredElementCollector(m_document, acView.Id).OfClass(typeof(Autodesk.Revit.DB.Element)).ToElements();
                foreach (Autodesk.Revit.DB.Element grpEl in elementsInView)
                {
                    Group grp = grpEl as Autodesk.Revit.DB.Group;
                    if (grp != null)
                    {
                        if (grp.Name.Contains(StringConstants.areaGroupPartName))
                        {
                            string id_str = string.Empty;
                            // The group name contains the prefix, so Substring cannot run past its
                            // end. The remainder equals the UniqueId only when the name starts
                            // with the prefix.
                            string grp_name = grp.Name.Substring(StringConstants.areaGroupPartName.Length);
                            try
                            {
                                id_str=grp_name;
                            }
                            catch
                            {
                                continue;
                            }
                            try
                            {
                                if (id_str == rm.UniqueId.ToString())
                                {
                                    // A failed deletion is silently ignored, and the loop moves on
                                    // to the next group.
                                    m_document.Delete(grpEl.Id);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Function to delete the existing detail groups of the given enclosures. Before the deletion process, it copies
        /// the code and its description from the detail group to the corresponding enclosure
        /// </summary>
        /// <param name="m_enclosures">Enclosures whose tags need to be extracted from the detail group and stored as parameters</param>
        /// <returns>operation success as a bool value</returns>
        private bool DeleteExistingRooms(List<SpatialElement> m_enclosures)
        {
            // Returns true if at least one group was deleted.
            bool successFlag = false;

            //the detail groups that are in the view
            foreach (Autodesk.Revit.DB.Element item in new FilteredElementCollector(m_document, acView.Id).OfClass(typeof(Autodesk.Revit.DB.Element)).ToElements())
            {
                var grp = item as Autodesk.Revit.DB.Group;
                if (grp != null)
                {
                    if (grp.Name.Contains(StringConstants.areaGroupPartName))
                    {
                        string id_str = string.Empty;
                        string grp_name = grp.Name.Substring(StringConstants.areaGroupPartName.Length);
                        try
                        {
                            id_str=grp_name;
                        }
                        catch
                        {
                            continue;
                        }
                        //the enclosures (spatial elements) that are provided
                        foreach (SpatialElement rm in m_enclosures)
                        {
                            if (id_str == rm.UniqueId.ToString())
                            {
                                try
                                {
                                    AnnotationSymbol symb = TryToGetFamilySymbolFromDetailGroup(grp);
                                    if (symb != null)
                                    {
                                        // two parameters that need to be stored in spatial elements,
                                        // under the names CalculateArea reads
                                        string detail_group_parameter_01 = "Code_Param";
                                        string detail_group_parameter_02 = "Desc_Param";
                                        string space_element_parameter_01 = StringConstants.ElementAreaRoomCode;
                                        string space_element_parameter_02 = StringConstants.ElementAreaRoomType;
                                        Parameter paramd1 = symb.LookupParameter(detail_group_parameter_01);
                                        Parameter paramd2 = symb.LookupParameter(detail_group_parameter_02);
                                        Parameter param1 = rm.LookupParameter(space_element_parameter_01);
                                        Parameter param2 = rm.LookupParameter(space_element_parameter_02);
                                        // Values are copied only into parameters that already
                                        // exist on the element. If the symbol lacks Code_Param or
                                        // Desc_Param, the exception is swallowed below, so neither
                                        // value is copied, but the group is still deleted.
                                        // The code is a whole number on the label and on the element.
                                        if (param1 != null)
                                            param1.Set(paramd1.AsInteger());
                                        if (param2 != null)
                                            param2.Set(paramd2.AsString());

                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // The deletion runs whether or not the copy succeeded, so codes
                                // already on the element survive only when the symbol holds no
                                // readable values.
                                m_document.Delete(item.Id);
                                successFlag = true;
                                // Once a group has matched an element, the remaining elements are
                                // not checked for it. The scan still goes on through other groups,
                                // so one element can lose several groups.
                                break;
                            }
                        }
                    }
                }
            }
            return successFlag;
        }
    }
}
