/*
 * Drives the dialog that fills a table annotation symbol with per-floor rows built from the
 * project's area or floor plans. The constructor loads stored settings and column types, then
 * GetFirstPageTableData rebuilds the floor list: it picks the plans that own area symbols
 * (filtered by the status and scheme settings), makes one FptFloor per plan, and reorders them by
 * the saved floor order. The radio-button and scheme setters store the new choice in
 * AutoAreaProperties and rerun that refresh, so the grid always reflects the current settings. The
 * up and down buttons reorder CurrentFPT, and DialogOK computes the table, saves settings and
 * writes the symbol inside a Revit transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CommonRevit.RevitAccess;
using CommonRevit.RevitAccess.Snoop;
using ShareAppData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AutoAreaUI.View;
using AutoAreaUI.Model;
using System.Linq;

namespace AutoAreaUI.ViewModel
{
    using View = Autodesk.Revit.DB.View;

    public class UpdateTableViewModel : ViewModelBase
    {
        #region Fields
        private UpdateTableView _view;
        private ExternalCommandData _externalCommandData;

        // פרמטרים של מקרא טבלה + סכמות שטח של הפרויקט
        private AnnotationSymbol _firstPageTable;
        /// <summary>
        /// Rebuilt on every GetFirstPageTableData call and used by FillFirstPageTable and DialogOK,
        /// so it always reflects the latest refresh.
        /// </summary>
        private VirtualTableModel _vtm;
        /// <summary>
        /// The column types read at startup; the same collection instance is given to ColumnsFPT
        /// and to _vtm.CodesCollection, so IsAutoUpdate flags set on it are seen by all three.
        /// </summary>
        public ObservableCollection<AutoAreaType> CodesCollection;

        // אוספי מידע של UI
        private ObservableCollection<FptFloor> _currentFPT;                 // נוסח פלקט
        private ObservableCollection<AutoAreaType> _columnsFPT;             // עמודות של פלקט להגדרת עדכון אוטומטי
        private ObservableCollection<ViewPlan> _currentAreaViews;           // תכניות שטח זמינות
        private bool _buttonRb_AreasIsChecked;                              // רדיו בטן קובע סטטוס מקרא בלבד
        private bool _buttonRb_RoomsIsChecked;                              // רדיו בטן קובע סטטוס מקרא וסה"כ
        private ObservableCollection<RevitElement> _currentSchemes;         // סכימות שטח קיימות
        private RevitElement _currentScheme;                                // סכימת שטח נוכחית
        #endregion

        /// <summary>
        /// The dialog of the table symbol: reads the settings and the area types (the table's columns), then the floors
        /// (the area plans holding area labels) in their saved order.
        /// </summary>
        public UpdateTableViewModel(UpdateTableView view, ExternalCommandData commandData, AnnotationSymbol firstPageTable, AutoAreaUI.Common.FirstPageTableType firstPageTableType)
        {
            // The order matters: ReadDataAtInitDialog must fill CodesCollection and ColumnsFPT
            // must point to it before GetFirstPageTableData, whose GetManualUpdateColumnsByUser
            // walks ColumnsFPT.
            View = view;
            _commandData = commandData;
            _firstPageTable = firstPageTable;
            _currentFPT = new ObservableCollection<FptFloor>();
            _currentAreaViews = new ObservableCollection<ViewPlan>();
            _currentSchemes = new ObservableCollection<RevitElement>();
            ReadDataAtInitDialog();
            ColumnsFPT = CodesCollection;
            GetFirstPageTableData();
        }

        #region Properties
        public UpdateTableView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public ExternalCommandData _commandData
        {
            get { return _externalCommandData; }
            set { _externalCommandData = value; }
        }

        public ObservableCollection<FptFloor> CurrentFPT
        {
            get { return _currentFPT; }
            set
            {
                _currentFPT = value;
                OnPropertyChanged(nameof(CurrentFPT));
            }
        }

        public ObservableCollection<AutoAreaType> ColumnsFPT
        {
            get { return _columnsFPT; }
            set
            {
                _columnsFPT = value;
                OnPropertyChanged(nameof(ColumnsFPT));
            }
        }

        public ObservableCollection<ViewPlan> CurrentAreaViews
        {
            get { return _currentAreaViews; }
            set
            {
                _currentAreaViews = value;
                OnPropertyChanged(nameof(CurrentAreaViews));
            }
        }

        // כשמשנים סכימת שטח זמינה נרשום את שמה בעמוד המקרא
        public void SetAreaSchemeName(RevitElement re)
        {
            // Goes through the CurrentScheme setter, so the choice is stored in the properties and
            // the floor list is rebuilt.
            CurrentScheme = re;
        }

        public bool ButtonRb_AreasIsChecked
        {
            get { return _buttonRb_AreasIsChecked; }
            set
            {
                // Setting false only stores and notifies; the side effects run only for the button
                // being checked.
                _buttonRb_AreasIsChecked = value;

                if (_buttonRb_AreasIsChecked)
                {
                    // Areas mode uses the scheme combo box; the settings are persisted right away
                    // and the floor list is rebuilt without reloading the scheme list.
                    View.cb_AreaScheamNames.IsEnabled = true;
                    AutoAreaProperties.SetProperty("סטאטוס מקרא", "שטחים");
                    AutoAreaProperties.SetProperties(_commandData);
                    GetFirstPageTableData(false);
                }

                OnPropertyChanged(nameof(ButtonRb_AreasIsChecked));
            }
        }     // false=Room, true=Areas

        public bool ButtonRb_RoomsIsChecked
        {
            get { return _buttonRb_RoomsIsChecked; }
            set
            {
                _buttonRb_RoomsIsChecked = value;

                if (_buttonRb_RoomsIsChecked)
                {
                    // Rooms mode ignores schemes, so the combo box is disabled before the same
                    // persist-and-refresh as the areas button.
                    View.cb_AreaScheamNames.IsEnabled = false;
                    AutoAreaProperties.SetProperty("סטאטוס מקרא", "חדרים");
                    AutoAreaProperties.SetProperties(_commandData);
                    GetFirstPageTableData(false);
                }

                OnPropertyChanged(nameof(ButtonRb_RoomsIsChecked));
            }
        }     // false=Room, true=Areas

        public ObservableCollection<RevitElement> CurrentSchemes
        {
            get { return _currentSchemes; }
            set
            {
                _currentSchemes = value;
                OnPropertyChanged(nameof(CurrentSchemes));
            }
        }

        public RevitElement CurrentScheme
        {
            get { return _currentScheme; }
            set
            {
                // The equality guard stops a repeated assignment from triggering another full
                // refresh.
                if (_currentScheme == value)
                    return;

                _currentScheme = value;
                OnPropertyChanged(nameof(CurrentScheme));

                // Only the in-memory property is changed here; it is written to the document later
                // by Save or by a radio-button change.
                AutoAreaProperties.SetProperty("סכימת שטח בתבנית", CurrentScheme.Name);

                GetFirstPageTableData(false);
            }
        }
        #endregion

        // בניית מלאי הסכימות ותכניות השטח
        internal void UpdateViewsCollection(bool isOnInit = true)
        {
            // Get Area Plans by selected named scheme 
            var areaViews = UpdateTableViewModel.GetRevitProjectAAreaViews(new List<string> { AutoAreaProperties.GetProperty("סטאטוס מקרא"),
                                    AutoAreaProperties.GetProperty("סכימת שטח בתבנית") }, _commandData);

            // Both the outer call and a nested one started by the CurrentScheme setter inside
            // GetRevitAreaSchemes fill this list; the UniqueId checks below keep a view from being
            // added twice.
            CurrentAreaViews.Clear();

            if (isOnInit)
                GetRevitAreaSchemes();

            // With no scheme selected yet, every returned view is shown unfiltered.
            if (CurrentScheme == null)
            {
                foreach (var item in areaViews)
                {
                    View v = item;
                    if (CurrentAreaViews.Any(x => x.UniqueId == v.UniqueId))
                        continue;
                    CurrentAreaViews.Add(v as ViewPlan);
                }

                return;
            }

            // The pseudo-scheme added in GetRevitAreaSchemes, or rooms status, means no scheme
            // filter, so every view is kept.
            if (CurrentScheme.Name == "מצב" ||
                AutoAreaProperties.GetProperty("סטאטוס מקרא").Equals("חדרים", StringComparison.CurrentCultureIgnoreCase))
            {
                foreach (var item in areaViews)
                {
                    View v = item;
                    if (CurrentAreaViews.Any(x => x.UniqueId == v.UniqueId))
                        continue;
                    CurrentAreaViews.Add(v as ViewPlan);
                }

                return;
            }

            // A real scheme is selected in areas mode: only area plans whose area scheme name
            // equals the selected name are kept.
            foreach (var item in areaViews)
            {
                View v = item;
                ViewPlan vp = v as ViewPlan;
                if (vp == null)
                    continue;
                if (vp.ViewType != ViewType.AreaPlan)
                    continue;
                if (vp.AreaScheme.Name != CurrentScheme.Name)
                    continue;
                if (CurrentAreaViews.Any(x => x.UniqueId == v.UniqueId))
                    continue;

                CurrentAreaViews.Add(vp);
            }

            return;
        }

        // שליפת המידע בפעם הראשונה וכן בזמן הפיתוח
        internal void GetFirstPageTableData(bool isOnInit = true)
        {
            int index = 0;

            // Each call builds a new table model and a new list of floors; the radio and scheme
            // setters call it with isOnInit false so the scheme list is not rebuilt.
            GetRevitData.GetRevitUnits(_commandData);
            GetManualUpdateColumnsByUser();

            _vtm = new VirtualTableModel(_firstPageTable, _commandData);
            _vtm.CodesCollection = CodesCollection;

            UpdateViewsCollection(isOnInit);       // build current area view collection and set the current scheme

            // _currentFPT may already contain user changes
            CurrentFPT.Clear();

            // קבלת המידע של נוסח פלקט
            foreach (ViewPlan item in CurrentAreaViews)
            {
                FptFloor fptFloor = new FptFloor();
                fptFloor.RelativeViewId = item.Id;
                fptFloor.FloorName = item.Name;


                // A level without a valid elevation keeps NaN, which the row stores as is.
                var elevation = GetRevitData.GetLevelElevation(_commandData.Application.ActiveUIDocument.Document, item.GenLevel.Id);
                if (!double.IsNaN(elevation))
                {
                    fptFloor.RelativeElevation = elevation;
                }
                else
                    fptFloor.RelativeElevation = double.NaN;

                // Index starts as the order of CurrentAreaViews; the saved order below may replace
                // it.
                fptFloor.Index = index;
                index++;

                // Collects the ids of the area symbols placed in this plan as the row's labels.
                foreach (var item2 in GetRevitData.GetAAreaSymbolsFromView(_commandData.Application.ActiveUIDocument.Document, item))
                {
                    fptFloor.LanrerexAAreaLabels.Add(item2.Id);
                }

                CurrentFPT.Add(fptFloor);
            }

            // Saved order is the string written by FloorsNamesByUserSort, e.g.
            // "0#Ground!@,1#First!@,"; an empty value leaves the plan order in place.
            var savedFloorOrder = AutoAreaProperties.GetProperty("שורות להעלאה בחלוקת התוואי");

            if (savedFloorOrder.Length == 0)
                return;

            // הפיכת הטקסט (פר קומה) למקבצים 
            try
            {
                List<FptFloor> tempList = new List<FptFloor>();
                string[] first = new string[] { "!@," };

                // Each "!@," separated entry is split at "#" and its two parts go to the
                // two-string FptFloor constructor; an entry without both parts throws and is
                // swallowed, leaving the floors in plan order.
                foreach (var item in savedFloorOrder.Split(first, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] second = new string[] { "#" };
                    string[] secondvalues = item.Split(second, StringSplitOptions.RemoveEmptyEntries);

                    tempList.Add(new FptFloor(secondvalues[0], secondvalues[1]));
                }

                SortFloorsByRDS(tempList);
            }
            catch 
            {
            }
        }

        // button_Menu_Up
        internal void MoveUpListItem()
        {
            // Moving a row up means taking it out of its place and inserting a copy one position
            // earlier; e.g. selected index 2 gives i = 1, the row is removed at 2 and inserted at
            // 1.
            object selected = View.dg_TableView.SelectedItem;

            if (selected == null)
                return;

            FptFloor listItem = selected as FptFloor;

            int i = View.dg_TableView.SelectedIndex - 1;

            if (i >= CurrentFPT.Count)
                return;

            // The first row has i = -1 and cannot move up.
            if (i < 0)
                return;

            FptFloor item = new FptFloor(listItem);

            CurrentFPT.RemoveAt(i + 1);
            CurrentFPT.Insert(i, item);

            // Index is renumbered to match positions, because FloorsNamesByUserSort saves Index as
            // the order.
            for (int x = 0; x < CurrentFPT.Count; x++)
            {
                CurrentFPT.ElementAt(x).Index = x;
            }

            View.dg_TableView.SelectedIndex = i;
            return;
        }

        // מעלה את השורה הנוכחית בטבלת המקרא למטה
        // button_Menu_Down
        internal void MoveDownListItem()
        {
            object selected = View.dg_TableView.SelectedItem;

            if (selected == null)
                return;

            FptFloor listItem = selected as FptFloor;

            // Example: rows A, B, C with A (0) selected gives i = 1; removing at 0 leaves B, C and
            // inserting at 1 gives B, A, C. The last row gives i equal to Count and stops.
            int i = View.dg_TableView.SelectedIndex + 1;

            if (i >= CurrentFPT.Count)
                return;

            if (i < 0)
                return;

            FptFloor item = new FptFloor(listItem);

            CurrentFPT.RemoveAt(i - 1);
            CurrentFPT.Insert(i, item);

            for (int x = 0; x < CurrentFPT.Count; x++)
            {
                CurrentFPT.ElementAt(x).Index = x;
            }

            View.dg_TableView.SelectedIndex = i;

            return;
        }

        // כפתור אישור  3 שלבים
        internal void DialogOK()
        {
            // The table values are computed from the current grid order first, then settings are
            // stored, and only then is the symbol written; Revit requires the model change to
            // happen inside a started transaction.
            FillFirstPageTable();

            Save();

            using (Transaction trans = new Transaction(_commandData.Application.ActiveUIDocument.Document, 
                "עדכון מקרא" + _firstPageTable.Name))
            {
                trans.Start();

                _vtm.WriteDataToRevitSymbol();

                trans.Commit();
            }
        }

        // כפתור ביטול
        internal void DialogCancel()
        {
        }

        // טרם הפעלת הדיאלוג
        internal void OnWindowLoad()
        {
        }

        // שליפת המידע מנוס טבלה לקהה
        public static FirstPageTableData GetFirstPageTableParameters(AnnotationSymbol symb, ExternalCommandData commandData)
        {
            // Static helper that only wraps the symbol and command data in a FirstPageTableData;
            // it uses no dialog state.
            return new FirstPageTableData(symb, commandData);
        }

        // ממלא ומחזיר אוסף תכניות השטח של הפרויקט ע"פ סכימה + מסער
        public static List<View> GetRevitProjectAAreaViews(List<string> args, ExternalCommandData _commandData)
        {
            // args[0] is the status value (rooms or areas) and args[1] the scheme name; with fewer
            // than two entries the result is null.
            if (args.Count < 2)
                return null;

            List<AnnotationSymbol> projectAnnSymbols = new CmdSnoopDB(_commandData).GetProjectAreaSymbols();
            List<View> filteredViewsForOperation = new List<View>();

            // In rooms mode the views are the floor plans that own area symbols; otherwise they
            // are the area plans that own them. Each view appears once, in the order its first
            // symbol is met.
            if (args.ElementAt(0).Equals("חדרים", StringComparison.CurrentCultureIgnoreCase))
            {
                // itarate on symbols and create a unique views list
                foreach (var item in projectAnnSymbols)
                {
                    View v = _commandData.Application.ActiveUIDocument.Document.GetElement(item.OwnerViewId) as View;
                    if (v.ViewType != ViewType.FloorPlan)
                        continue;

                    if (IsViewExist(filteredViewsForOperation, item.OwnerViewId)) continue;

                    filteredViewsForOperation.Add(v);
                }
            }
            else
            {
                // itarate on symbols and create a unique views list
                foreach (var item in projectAnnSymbols)
                {
                    View v = _commandData.Application.ActiveUIDocument.Document.GetElement(item.OwnerViewId) as View;
                    if (v.ViewType != ViewType.AreaPlan)
                        continue;

                    if (IsViewExist(filteredViewsForOperation, item.OwnerViewId)) continue;

                    filteredViewsForOperation.Add(v);
                }

                // The pseudo-scheme name added in GetRevitAreaSchemes means all area plans, with
                // no scheme filtering.
                if (args.ElementAt(1).Equals("מצב", StringComparison.CurrentCultureIgnoreCase))
                    return filteredViewsForOperation;

                List<View> areaPlansForSchemaOperation = new List<View>();

                // now filter only this schema views
                foreach (var item in filteredViewsForOperation)
                {
                    if ((item as ViewPlan).AreaScheme.Name == args.ElementAt(1))
                        areaPlansForSchemaOperation.Add(item);
                }

                filteredViewsForOperation = areaPlansForSchemaOperation;
            }

            return filteredViewsForOperation;
        }

        // בודק אם תכנית השטח קיימת
        public static bool IsViewExist(List<View> list, ElementId id)
        {
            // Because callers add a view only when it is not found, a match count is 0 or 1 here,
            // so exactly one means present.
            return list.Where(x => x.Id == id).Count() == 1 ? true : false;
        }

        // לשמור את כל העריכות כולל סטטוס + סוגי עמודות + סכימת שטח האחרונה שנבחרה
        public void Save()
        {
            try
            {
                // Stores the symbol id, the selected scheme name (null when none), the floor order
                // and the manual column codes, then writes them all to the document in one
                // SetProperties call; any failure is shown as an error message.
                AutoAreaProperties.SetProperty("קבוע מקרא שטח", _firstPageTable.Id.ToString());

                AutoAreaProperties.SetProperty("סכימת שטח בתבנית", CurrentScheme?.Name);

                AutoAreaProperties.SetProperty("שורות להעלאה בחלוקת התוואי", FloorsNamesByUserSort());

                AutoAreaProperties.SetProperty("שורות בעדכון אוטומטי", CreateManualUpdateColumnsByUserString());

                AutoAreaProperties.SetProperties(_commandData);
            }
            catch (Exception ex)
            {
                Message.ShowError("Save went wrong:" + ex.Message);
            }

            return;
        }

        private void GetManualUpdateColumnsByUser()
        {
            // Reads the "#" separated codes written by CreateManualUpdateColumnsByUserString, e.g.
            // "3#7#" gives entries 3 and 7.
            string value = AutoAreaProperties.GetProperty("שורות בעדכון אוטומטי");
            List<int> returnList = new List<int>();

            try
            {
                string[] first = new string[] { "#" };
                string[] firstvalues;
                firstvalues = value.Split(first, StringSplitOptions.RemoveEmptyEntries);

                foreach (AutoAreaType item in ColumnsFPT)
                {
                    int x = 0;

                    while (x < firstvalues.Length)
                    {
                        // When a column's code text equals a saved entry, its IsAutoUpdate flag is
                        // set and, in the manual branch, the code is recorded; columns with no
                        // saved entry keep their flag.
                        if (item.Code.ToString() == firstvalues[x])
                        {
                            if (item.Code.ToString() == " Zawm")
                            {
                                item.IsAutoUpdate = true;
                            }
                            else
                            {
                                item.IsAutoUpdate = false;
                                returnList.Add(item.Code);
                            }
                        }

                        x++;
                    }
                }

                // Assigned last, so an exception earlier leaves ShareData.ManualUpdateCodes as it
                // was.
                ShareData.ManualUpdateCodes = returnList;
            }
            catch
            {
            }
        }

        // יוצר סטרינג על בסיס המשוב של המשתמש בפקדים של הטבחים
        private string CreateManualUpdateColumnsByUserString()
        {
            // Lists the codes of columns with IsAutoUpdate off, each followed by "#"; codes 3 and
            // 7 give "3#7#", and no manual columns give an empty string.
            string returnStr = string.Empty;

            foreach (var item in ColumnsFPT)
            {
                if (item.IsAutoUpdate)
                    continue;

                returnStr = returnStr + item.Code + "#";
            }

            return returnStr;
        }

        // מחזיר סטרינג מסודר כך שקשור לבחירה של המשתמש בממשק
        private string FloorsNamesByUserSort()
        {
            // Writes each row as Index, "#", name and "!@,", in the collection's current order;
            // e.g. two rows give "0#Ground!@,1#First!@,".
            string project = string.Empty;

            foreach (var item in CurrentFPT)  // אוסף תכניות שטח
            {
                project = project + item.Index + "#" + item.FloorName + "!@,";
            }
            return project;
        }

        // ממיין את הקומות לפי הנתונים הקיימים בטבלת הקרדינציה בדף העבודה
        private void SortFloorsByRDS(List<FptFloor> tempList)
        {
            // Floors found in the saved order take their saved index; the others are appended
            // after them.
            List<FptFloor> sortList = new List<FptFloor>();
            List<FptFloor> unSortList = new List<FptFloor>();

            foreach (var floor in CurrentFPT)
            {
                // שליפת הקומה מהרשימה הקיימת של הקומות המקרא
                var list = tempList.Where(x => x.FloorName == floor.FloorName);

                // Only a name with exactly one saved entry counts as matched; a new floor or a
                // name saved twice goes to the unsorted list.
                if (list.Count() == 1)
                // מדובר באותה קומה ולכן ניתן להעבירה למיקומה הנוכחי
                {
                    FptFloor ftp = new FptFloor(floor);
                    ftp.Index = list.ElementAt(0).Index;
                    sortList.Add(ftp);
                    continue;
                }

                // מדובר בקומה חדשה ולכן מיקומה מדובר יהיה תחילה אחרי הקומות האחרות לאחר מכן יאורגנו
                unSortList.Add(floor);
            }

            // Example: current floors A, B, C with saved "0#C!@,1#A!@," gives sortList C, A after
            // sorting, renumbered 0 and 1, then B appended with index 2.
            sortList.Sort((x, y) => x.Index.CompareTo(y.Index));

            int xx = 0;
            for (int i = 0; i < sortList.Count; i++)
            {
                xx = i;
                sortList.ElementAt(i).Index = i;
            }

            foreach (var item in unSortList)
            {
                xx++;
                item.Index = xx;
                sortList.Add(item);
            }

            // Replacing the collection through the property raises the change notification, so a
            // bound grid picks up the new order.
            CurrentFPT.Clear();
            CurrentFPT = new ObservableCollection<FptFloor>(sortList);
        }

        // מקריאה ראשונית להציג את סטאטוס מקרא ומערך העמודות
        private void ReadDataAtInitDialog()
        {
            // Loads the stored settings from the document before any of them are read.
            AutoAreaProperties.GetProperties(_commandData);

            CodesCollection = new ObservableCollection<AutoAreaType>(AutoAreaProperties.GetAutoAreaTypes(true));

            if (AutoAreaProperties.GetProperty("סטאטוס מקרא") == "שטחים")
            {
                // The backing fields are set directly, skipping the radio setters, so nothing is
                // saved or refreshed before the collections exist. Any status other than the areas
                // value selects rooms.
                _buttonRb_AreasIsChecked = true;
                return;
            }

            _buttonRb_RoomsIsChecked = true;
        }

        // ממלא את אוסף סכימות השטח של הפרויקט כולל תאומו של ההיה בשדה מקרא לו ישנו ערך
        private void GetRevitAreaSchemes()
        {
            // The list starts with a pseudo-scheme with id "-1", which means no scheme filter,
            // followed by the project's schemes, one per name.
            var vals = new CmdSnoopDB(_commandData).GetAreaSchemes();

            RevitElement current = new RevitElement(
                "מצב", "-1")
            { };

            // Keeps the previously selected scheme name, since the list is cleared and rebuilt
            // with new entries.
            string aux = string.Empty;

            if (CurrentScheme != null)
                aux = CurrentScheme.Name;

            CurrentSchemes.Clear();
            if (!CurrentSchemes.Any(p => p.Name == current.Name))
                CurrentSchemes.Add(current);


            foreach (var item in vals)
            {
                current = new RevitElement(item.Name, item.Id.ToString())
                { };

                if (CurrentSchemes.Any(p => p.Name == current.Name))
                    continue;

                CurrentSchemes.Add(current);
            }

            // An earlier selection is matched again by name; otherwise the scheme name stored in
            // the properties is used. Assigning CurrentScheme runs its setter, which triggers a
            // nested refresh of the floor list.
            if (!string.IsNullOrEmpty(aux))
            {
                for (int i = 0; i < CurrentSchemes.Count; i++)
                {
                    if (aux == CurrentSchemes.ElementAt(i).Name)
                    {
                        CurrentScheme = CurrentSchemes.ElementAt(i);
                        return;
                    }
                }

                return;
            }

            try
            {
                AutoAreaProperties.GetProperties(_commandData);

                for (int i = 0; i < CurrentSchemes.Count; i++)
                {
                    if (AutoAreaProperties.GetProperty("סכימת שטח בתבנית") == CurrentSchemes.ElementAt(i).Name)
                    {
                        CurrentScheme = CurrentSchemes.ElementAt(i);
                        return;
                    }
                }
            }
            catch
            {
            }

            return;
        }

        public void FillFirstPageTable()
        {
            try
            {
                // Passes a snapshot list of the rows in grid order; any error is reported to the
                // user and does not stop the dialog.
                _vtm.CalculateTableSubtract(CurrentFPT.ToList());
            }
            catch (Exception ex)
            {
                Message.ShowError("דיאלוג עדכון טבלה - מילוי מקרא לפני סגירה." + ex.Message);
            }
        }
    }
}
