/*
 * Represents one catalog-file entry and links its context menu to commands that copy data from a
 * single selected Revit element into the catalog. The constructor builds the commands first and
 * then the menu, whose items hold those command objects. Both mapping commands check the selection
 * and refuse an element already mapped at the other level (type or instance). They then either
 * create a one-parameter calculation rule directly, or gather the existing rules and parameters
 * and pass them to the main view model's mapping command. Services are looked up through IHstApp
 * on every call instead of being kept in fields.
 */
using CommunityToolkit.Mvvm.Input;
using HostApp;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALVORO.DL;
using JALVORO.DL.Rep;
using JALVORO.PL.Controls;
using JALVORO.PL.ViewModels;
using JALVORO.SL;
using JALVORO.Utils;
using TCADCATCOM.DL.Models;
using TCADCATCOM.DL.Models.CalcSettings;

using Element = Autodesk.Revit.DB.Element;
using JALVORO.PL.Extensions;

using TCADCATCOM.SL;
using TCADCATCOM.Utils;
using TCADCATCOM;
using TCADCATCOM.PL.Models;


namespace JALVORO.PL.Models
{
    /// <summary>
    /// Класс для представления информации о файле каталогов.
    /// </summary>
    public class FileM : BaseM, IDataItemM, ICloneable
    {
        #region Внутренние переменные и атрибуты

        /// <summary>
        /// Starts empty rather than null. It is the key for every catalog lookup and data-provider
        /// call the commands make, so it must be set before any menu command runs.
        /// </summary>
        private string _itemId = string.Empty;
        private string _description = string.Empty;
        private AppIcon _iconClosed;
        private AppIcon _iconOpened;
        private string _subIconKind;
        private bool _isSubIconVisible;
        private bool _isNote;
        /// <summary>
        /// Built once by the constructor and exposed only through a getter, so the menu object
        /// stays the same for the life of the instance.
        /// </summary>
        private ObservableCollection<MenuItemM> _contextMenuItems;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор класса FileM. Инициализирует основные команды.
        /// </summary>
        public FileM()
        {
            // Order matters: the menu items are created with the current values of the command
            // properties, so building the menu first would hand them null commands.
            InitCmds();
            initContextMenu();
        }

        #endregion

        #region Свойства C#

        /// <summary>
        /// Уникальный идентификатор элемента.
        /// </summary>
        public string ItemId
        {
            get => _itemId;
            set
            {
                SetProperty(ref _itemId, value);
                OnPropertyChanged(nameof(ItemId));
            }


        }

        /// <summary>
        /// Описание элемента.
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                SetProperty(ref _description, value);
                OnPropertyChanged(nameof(Description));
            }
        }

        public AppIcon IconClosed
        {
            get => _iconClosed;
            set
            {
                SetProperty(ref _iconClosed, value);
                OnPropertyChanged(nameof(IconClosed));
            }
        }

        public AppIcon IconOpened
        {
            get => _iconOpened;
            set
            {
                SetProperty(ref _iconOpened, value);
                OnPropertyChanged(nameof(IconOpened));
            }
        }

        public string SubIconKind
        {
            get => _subIconKind;
            set
            {
                SetProperty(ref _subIconKind, value);
                OnPropertyChanged(nameof(SubIconKind));
            }
        }

        public bool IsSubIconVisible
        {
            get => _isSubIconVisible;
            set
            {
                SetProperty(ref _isSubIconVisible, value);
                OnPropertyChanged(nameof(IsSubIconVisible));
            }
        }

        /// <summary>
        /// Флаг, указывающий, является ли элемент заметкой.
        /// </summary>
        public bool IsNote
        {
            get => _isNote;
            set
            {
                SetProperty(ref _isNote, value);
                OnPropertyChanged(nameof(IsNote));
            }
        }

        /// <summary>
        /// Контекстное меню для элементов каталога.
        /// </summary>
        public ObservableCollection<MenuItemM> ContextMenuItems => _contextMenuItems;

        #endregion

        #region Методы
        /// <summary>
        /// инициализирует контекстное меню 
        /// </summary>
        private void initContextMenu()
        {

            // The null check means a repeated call keeps the existing collection instead of
            // replacing the menu that views may already be bound to.
            if (_contextMenuItems is null)
            {
                _contextMenuItems = _createContextMenuFileItems();
            }
        }

        /// <summary>
        /// метод создания главного контекстного меню
        /// </summary>
        private ObservableCollection<MenuItemM> _createContextMenuFileItems()
        {
            ObservableCollection<MenuItemM> items = new();
            MenuItemM firstItem = new MenuItemM(AddCatalogInstanceDataCmd, "Подставить выбранные данные", PackIconMaterialKind.AbjadHebrew);
            // The same separator instance is added at two positions in the list.
            MenuItemM separatorItem = new MenuItemM(true);
            MenuItemM secondItem = new MenuItemM(AddCatalogTypeDataCmd, "Подставить данные", PackIconMaterialKind.RulerSquare);
            MenuItemM thirdItem = new MenuItemM(ShowElementsCmd, "Показать каталогизируемые элементы", PackIconMaterialKind.RulerSquare);
            items.Add(firstItem);
            //икон должно быть строка
            firstItem.IconKind_str = "ER=RulerSquareCompass";
            items.Add(separatorItem);
            // As with the first item, the string icon set here is the value the menu uses
            // alongside the PackIconMaterialKind given to the constructor.
            secondItem.IconKind_str = "ER=RulerSquare";
            items.Add(secondItem);
            items.Add(separatorItem);
            thirdItem.IconKind_str = "ER=EyeOutline";
            items.Add(thirdItem);
            return items;
        }


        #region Cmd Заполент информацией из выбранного элемента - выбранного в Revit
        public RelayCommand<object>? AddCatalogInstanceDataCmd { get; private set; }
        public RelayCommand<object>? AddCatalogTypeDataCmd { get; private set; }
        public RelayCommand? ShowElementsCmd { get; private set; }
        /// <summary>
        /// Инициализирует команды мапинга
        /// </summary>
        private void InitCmds()
        {
            // The CanExecute delegates always return true, so these commands are always enabled
            // and all checks happen inside the execute handlers.
            AddCatalogInstanceDataCmd = new RelayCommand<object>(param => OnAddCatalogInstanceData(param), param => CanAddCatalogInstanceData());
            AddCatalogTypeDataCmd = new RelayCommand<object>(param => OnAddCatalogTypeData(param), param => CanAddCatalogTypeData());
            ShowElementsCmd = new RelayCommand(() => OnShowElements(), () => CanShowElements());
        }

        /// <summary>
        /// // экземпляр типа
        /// </summary>
        private bool CanAddCatalogInstanceData()
        {
            return true;
        }

        private void OnAddCatalogInstanceData_OLD()
        {
            IHstApp.GetService<IDataProvider>().GetActiveRvtDocSelection(ItemId, RvtCmdType.Instance);
        }

        /// <summary>
        /// экземпляр типа
        /// </summary>
        private void OnAddCatalogInstanceData(object param)
        {
            // The active catalog's Uid and this entry's ItemId together identify the catalog item
            // that gets fetched below.
            var mainVM = IHstApp.GetService<MainVM>();
            string catalogId = mainVM.ActiveCatalogInfo.Uid;
            IRvtDlgSrv rvtDlgSrv = IHstApp.GetService<IRvtDlgSrv>();
            ICatalogSrv catalogSrv = IHstApp.GetService<ICatalogSrv>();
            IDataProvider dp = IHstApp.GetService<IDataProvider>();
            // Returns null after showing a warning unless exactly one element was selected. The
            // result is dynamic, so its Element and Document members are resolved at run time.
            var selection = readAndcheckInputCondition(param);
            if (selection == null) return;
            TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl = dp.GetCatalogElement(RvtCmdType.Type, selection.Element, ItemId); // получаем данные выбранного типа на уровне файла каталога
            // A non-blank type-level record means the element's type already maps to this ItemId,
            // so an instance-level mapping is refused and nothing is changed.
            if (!calcEl.IsBlank())
            {
                rvtDlgSrv.Warning("Элемент мапится на текущий тип. Выберите другой тип!");
                return;
            }
            calcEl = dp.GetCatalogElement(RvtCmdType.Instance, selection.Element, ItemId); // получаем данные выбранного типа на уровне Entity
            TreeItemM catItem = catalogSrv.GetCatalogItemById(catalogId, ItemId);

            // здесь рвт-зависимая логика. Возможно лучше перенести на уровень ViewModel ListViewCatItem
            ObservableCollection<ParameterM> parametersCoActiveRule = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM, true);
            List<RuleCalcListItem> items = null;

            string _mapInType = catItem.UnitsCatalogM.UnitsRvt.Type;
            // An empty Type attribute on the catalog item's Revit units stops the command before
            // any rule is created or any dialog opens.
            if (string.IsNullOrEmpty(_mapInType))
            {
                rvtDlgSrv.Warning($"Заполните атрибут типа для элемента {ItemId}");
                return;
            }
            RvtSelectedElmntM _rvtItem = Mapper.GetRvtSelectedElmntM(selection);
            // The selected-element model is marked as instance-level so the mapping dialog knows
            // which level it is editing.
            _rvtItem.RvtCmdType = RvtCmdType.Instance;
            // If the record is blank and exactly one candidate parameter was found, a rule is
            // created directly no matter what the type attribute is. The "Element" check only
            // changes whether existing rules are filtered. For example, with "Element" and two
            // parameters, the flow goes to the else branch and the rules are mapped unfiltered.
            if (_mapInType.Equals("Element") && parametersCoActiveRule.Count == 1)
            {
                if (calcEl.IsBlank())
                {
                    //просто т.к. параметров в выбранных типах меньше-столько, будем создавать только одно правило, при этом параметр будет взят первый в списке
                    //второе условие как исключительный случай создания правила, при этом элемент каталога не имеет записей
                    TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl2 = new(mainVM.ActiveCatalogInfo.Uid
                        , catItem.ItemId
                       , $"Расчет по формуле" + $" {parametersCoActiveRule[0].GetBuiltInParameterName()}");

                    // The rule is named after the single parameter: for a parameter whose built-in
                    // name is Length, the name becomes "Расчет по формуле Length". The parameter
                    // is added with an empty third argument.
                    TCADCATCOM.DL.Models.CalcSettings.Parameter par = new(parametersCoActiveRule[0].GetBuiltInParameterName(), parametersCoActiveRule[0].IsBuiltInParameter, "");
                    calcEl2.Parameters.Add(par);
                    // The new rule is written at instance level for the selected element. The
                    // method then returns without opening the mapping dialog.
                    dp.AddValueInCatalogElement(RvtCmdType.Instance, calcEl2, selection.Element);

                    mainVM.StatusBar.Message = $"Данные из типа ({_rvtItem.CategoryName} {_rvtItem.FamilyName} {_rvtItem.TypeName}) внесены в каталог";
                    return;
                }
                else
                {
                    // This query is repeated without the extra flag, and its result replaces the
                    // earlier list.
                    ObservableCollection<ParameterM> evaluatedParams = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM);
                    parametersCoActiveRule = evaluatedParams;
                    // For "Element" the existing rules are filtered against the evaluated
                    // parameters. The evaluated list replaces parametersCoActiveRule, so the
                    // dialog and the rule items come from the same parameters.
                    items = TCADCATCOM.DL.Models.Mapper.MapToRuleCalcItems(calcEl.GetCalculationElementColl(), evaluatedParams, true /*фильтровать*/);
                }
            }
            else
            {
                if (calcEl.IsBlank() && parametersCoActiveRule.Count == 1)
                {
                    TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl2 = new(mainVM.ActiveCatalogInfo.Uid
                        , catItem.ItemId
                       , $"Расчет по формуле" + $" {parametersCoActiveRule[0].GetBuiltInParameterName()}");

                    TCADCATCOM.DL.Models.CalcSettings.Parameter par = new(parametersCoActiveRule[0].GetBuiltInParameterName(), parametersCoActiveRule[0].IsBuiltInParameter, "");
                    calcEl2.Parameters.Add(par);
                    dp.AddValueInCatalogElement(RvtCmdType.Instance, calcEl2, selection.Element);
                    mainVM.StatusBar.Message = $"Данные из типа ({_rvtItem.CategoryName} {_rvtItem.FamilyName} {_rvtItem.TypeName}) внесены в каталог";
                    return;
                }
                else
                {
                    ObservableCollection<ParameterM> outParameters = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM);
                    parametersCoActiveRule = outParameters;
                    // Passing false keeps all existing calculation rules instead of filtering them
                    // against the evaluated parameters.
                    items = TCADCATCOM.DL.Models.Mapper.MapToRuleCalcItems(calcEl.GetCalculationElementColl(), outParameters, false);
                }
            }

            // Every path that reaches this point has assigned items. The receiving command depends
            // on the element order: parameters, catalog item, selected element, rule list.
            object[] _param = { parametersCoActiveRule, catItem, _rvtItem, new ObservableCollection<RuleCalcListItem>(items) };

            // The main view model's mapping command handles the rest, taking the editing of these
            // rules out of this model.
            mainVM.RvtParameterMapingCmd.Execute(_param);
        }

        /// <summary>
        /// экземпляр типа
        /// </summary>
        private void OnAddCatalogTypeData_OLD()
        {
            IHstApp.GetService<IDataProvider>().GetActiveRvtDocSelection(ItemId, RvtCmdType.Type);
        }


        /// <summary>
        /// экземпляр типа
        /// </summary>
        private void OnAddCatalogTypeData(object param)
        {
            // Mirrors the instance handler with the levels swapped: an existing instance-level
            // record blocks the command, and new rules are written at type level.
            var mainVM = IHstApp.GetService<MainVM>();
            string catalogId = mainVM.ActiveCatalogInfo.Uid;
            IRvtDlgSrv rvtDlgSrv = IHstApp.GetService<IRvtDlgSrv>();
            IHstApp.GetService<ICalcMapinRulesSrv>();
            ICatalogSrv catalogSrv = IHstApp.GetService<ICatalogSrv>();
            IDataProvider dp = IHstApp.GetService<IDataProvider>();
            var selection = readAndcheckInputCondition(param);
            if (selection == null) return;
            TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl = dp.GetCatalogElement(RvtCmdType.Instance, selection.Element, ItemId); // получаем данные выбранного типа на уровне каталога
            // A non-blank instance-level record means this element is already mapped to ItemId as
            // an instance, so type-level mapping is refused.
            if (!calcEl.IsBlank())
            {
                rvtDlgSrv.Warning("Элемент мапится на текущий тип. Выберите другой тип!");
                return;
            }
            calcEl = dp.GetCatalogElement(RvtCmdType.Type, selection.Element, ItemId); // получаем данные выбранного типа на уровне Entity
            TreeItemM catItem = catalogSrv.GetCatalogItemById(catalogId, ItemId);

            // здесь рвт-зависимая логика. Возможно лучше перенести на уровень ViewModel ListViewCatItem
            ObservableCollection<ParameterM> parametersCoActiveRule = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM, true);
            List<RuleCalcListItem> items = null;

            string _mapInType = catItem.UnitsCatalogM.UnitsRvt.Type;
            if (string.IsNullOrEmpty(_mapInType))
            {
                rvtDlgSrv.Warning($"Заполните атрибут типа для элемента {ItemId}");
                return;
            }
            RvtSelectedElmntM _rvtItem = Mapper.GetRvtSelectedElmntM(selection);
            // The selected-element model is marked as type-level before it is passed to the
            // mapping dialog.
            _rvtItem.RvtCmdType = RvtCmdType.Type;
            // On the Type path, "Element" with no existing record and a single candidate parameter
            // creates the rule from that parameter.
            if (_mapInType.Equals("Element") && parametersCoActiveRule.Count == 1)
            {
                if (calcEl.IsBlank())
                {
                    TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl2 = new(mainVM.ActiveCatalogInfo.Uid
                      , catItem.ItemId
                     , $"Расчет по формуле" + $" {parametersCoActiveRule[0].GetBuiltInParameterName()}");

                    TCADCATCOM.DL.Models.CalcSettings.Parameter par = new(parametersCoActiveRule[0].GetBuiltInParameterName()
                        , parametersCoActiveRule[0].IsBuiltInParameter, "");
                    calcEl2.Parameters.Add(par);
                    // The rule is stored at type level for the selected element, and the status
                    // bar reports the category, family and type names taken from the selection.
                    dp.AddValueInCatalogElement(RvtCmdType.Type, calcEl2, selection.Element);
                    mainVM.StatusBar.Message = $"Данные из типа ({_rvtItem.CategoryName} {_rvtItem.FamilyName} {_rvtItem.TypeName}) внесены в каталог";
                    return;
                }
                else
                {
                    ObservableCollection<ParameterM> evaluatedParams = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM);
                    parametersCoActiveRule = evaluatedParams;
                    items = TCADCATCOM.DL.Models.Mapper.MapToRuleCalcItems(calcEl.GetCalculationElementColl(), evaluatedParams, true /*фильтровать*/);
                }
            }
            else
            {
                if (calcEl.IsBlank() && parametersCoActiveRule.Count == 1)
                {
                    TCADCATCOM.DL.Models.CalcSettings.CatalogElement calcEl2 = new(mainVM.ActiveCatalogInfo.Uid
                        , catItem.ItemId
                       , $"Расчет по формуле" + $" {parametersCoActiveRule[0].GetBuiltInParameterName()}");

                    TCADCATCOM.DL.Models.CalcSettings.Parameter par = new(parametersCoActiveRule[0].GetBuiltInParameterName(), parametersCoActiveRule[0].IsBuiltInParameter, "");
                    calcEl2.Parameters.Add(par);
                    dp.AddValueInCatalogElement(RvtCmdType.Type, calcEl2, selection.Element);
                    mainVM.StatusBar.Message = $"Данные из типа ({_rvtItem.CategoryName} {_rvtItem.FamilyName} {_rvtItem.TypeName}) внесены в каталог";
                    return;
                }
                else
                {
                    ObservableCollection<ParameterM> evaluatedParams = dp.GetDictinctValueInCatalogElements(selection.Element, selection.Document, catItem.UnitsCatalogM);
                    parametersCoActiveRule = evaluatedParams;
                    // Without filtering, every existing rule for this catalog item is listed in
                    // the dialog.
                    items = TCADCATCOM.DL.Models.Mapper.MapToRuleCalcItems(calcEl.GetCalculationElementColl(), evaluatedParams, false);
                }
            }

            object[] _param = { parametersCoActiveRule, catItem, _rvtItem, new ObservableCollection<RuleCalcListItem>(items) };

            // This sends the same four-element array as the instance handler, so the mapping
            // command can handle both levels; only the RvtCmdType on the selected-element model
            // differs.
            mainVM.RvtParameterMapingCmd.Execute(_param);
        }

        /// <summary>
        /// // экземпляр типа
        /// </summary>
        private bool CanAddCatalogTypeData()
        {
            return true;
        }

        private void OnShowElements()
        {
            // Asks the data provider to show the Revit elements catalogued under this ItemId.
            IHstApp.GetService<IDataProvider>().OnShowRvtItemsByCatId(ItemId);
        }
        /// <summary>
        /// // элементы
        /// </summary>
        private bool CanShowElements()
        {
            return true;
        }
        /// <summary>
        /// проверка перед выполнением операции копирования данных
        /// </summary>
        private dynamic readAndcheckInputCondition(object param)
        {
            // A non-ListViewCatItem argument, including null, becomes null here, and the current
            // Revit selection is used instead.
            ListViewCatItem listViewCat = param as ListViewCatItem;
            IDataProvider dp = IHstApp.GetService<IDataProvider>();
            IRvtDlgSrv rvtDlgSrv = IHstApp.GetService<IRvtDlgSrv>();
            // The active Revit selection is read first and is replaced below when a list-view item
            // was passed, so an item from the list view takes priority.
            List<object> selection = dp.GetAllRvtSelectedElmnts();
            if (listViewCat is not null)
            {
                selection = listViewCat.ToRvtElmntColl();
            }
            // Zero or several elements each give a separate warning and null, so callers only go
            // on with exactly one element.
            if (selection.Count == 0)
            {
                rvtDlgSrv.Warning($"Выберите элемент, используюя диалоговое окно его выделения.");
                return null;
            }
            if (selection.Count > 1)
            {
                rvtDlgSrv.Warning($"Выберите только один элемент.");
                return null;
            }
            return selection.First();
        }
        #endregion
        #endregion
        #region ICloneable

        /// <summary>
        /// Метод клонирования экзепляра класса/
        /// </summary>
        public object Clone()
        {
            // A shallow copy: the clone shares the command objects and the menu collection with
            // the source, and those commands' lambdas still refer to the source instance and its
            // ItemId.
            return MemberwiseClone();
        }

        #endregion
    }
}
