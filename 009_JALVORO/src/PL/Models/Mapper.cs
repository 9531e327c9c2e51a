/*
 * Converts catalog, settings, unit, tree and selection models from the data layer into the
 * presentation layer, and converts some of them back, using extension methods that are all named
 * Map or MapTo…. A catalog tree is built depth-first, and the catalog's unit definitions decide
 * whether each leaf is drawn as a note or as an ordinary file. Unit entries are resolved against
 * the static MainVM.UnitsRvtCatalogM list, so that list must be loaded before any units are
 * mapped. Rows from dynamic query results are read by member name at runtime and turned into
 * calculation, debug and selected-catalog items. Revit parameters are mapped together with a value
 * from ICatalogCalculationSrv.
 */
using Autodesk.Revit.DB;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using JALVORO.PL.ViewModels;
using JALVORO.SL;
using TCADCATCOM.DL.Models;
using static JALVORO.PL.ViewModels.MainVM;
using static TCADCATCOM.Utils.CatalogHelper;

namespace JALVORO.PL.Models
{
    public static class Mapper
    {
        /// <summary>
        /// Maps the catalog's info and its whole item tree. The unit definitions are passed down so
        /// that each leaf can be checked for a NotCalculate unit.
        /// </summary>
        public static CatalogM Map(this TCADCATCOM.DL.Models.Catalog model, List<CatalogUnitDefinition> catalogUnitDefinitions)
        {
            return new CatalogM
            {
                CatalogInfo = Map(model.CatalogInfo),
                TreeItemsColl = new ObservableCollection<TreeItemM>(Map(model.Data, model, catalogUnitDefinitions))
            };
        }

        /// <summary>
        /// The nested ActiveCatalog initializer sets Uid on the instance the new object already
        /// holds and does not create one, so AppSettingsM must create ActiveCatalog when it is
        /// constructed.
        /// </summary>
        public static TCADCATCOM.PL.Models.AppSettingsM Map(this TCADCATCOM.DL.Models.AppSettings model)
        {
            return new TCADCATCOM.PL.Models.AppSettingsM
            {
                ActiveCatalog =
                {
                    Uid = model.ActiveCatalog.Uid
                },
                IsRTL = model.IsRTL,
                IsCalcViewRTL = model.IsCalcViewRTL,
                SelectionType = model.SelectionType,
                IsShowId = model.IsShowId,
                IsShowItemCategoryName = model.IsShowItemCategoryName,
                BrowserFontSize = model.BrowserFontSize,
                CatalogsRootPath = model.CatalogsRootPath
            };
        }

        /// <summary>
        /// Mirror of the mapping above in the other direction. It has the same need for
        /// ActiveCatalog to exist as soon as AppSettings is constructed.
        /// </summary>
        public static TCADCATCOM.DL.Models.AppSettings Map(this TCADCATCOM.PL.Models.AppSettingsM model)
        {
            return new TCADCATCOM.DL.Models.AppSettings
            {
                ActiveCatalog =
                {
                    Uid = model.ActiveCatalog.Uid
                },
                IsRTL = model.IsRTL,
                IsCalcViewRTL = model.IsCalcViewRTL,
                SelectionType = model.SelectionType,
                IsShowId = model.IsShowId,
                IsShowItemCategoryName = model.IsShowItemCategoryName,
                BrowserFontSize = model.BrowserFontSize,
                CatalogsRootPath = model.CatalogsRootPath
            };
        }

        /// <summary>
        /// Any exception raised during the recursive mapping is logged and not rethrown. The caller
        /// then gets whatever items were added before the failure, which may be a partial tree.
        /// </summary>
        public static List<TreeItemM> Map(this List<TCADCATCOM.DL.Models.TreeItem> treeItems, TCADCATCOM.DL.Models.Catalog catalog, List<CatalogUnitDefinition> catalogUnitDefinitions)
        {
            var treeItemMs = new ObservableCollection<TreeItemM>();

            try
            {
                modelToModelVM(treeItems, treeItemMs, catalog, catalogUnitDefinitions);
            }
            catch (Exception ex)
            {
                HostApp.IHstApp
                     .GetService<TCADCATCOM.SL.ILogSrv>()
                     .ERR("Catalog Mapper exception message: " + ex.Message, false);
            }

            return treeItemMs.ToList();
        }

        /// <summary>
        /// Depth-first walk: each item is mapped and added, and then its Children are mapped into
        /// the new node's own Children collection. For example, a root with two children yields one
        /// top-level node that holds two child nodes. A null list ends that branch.
        /// </summary>
        private static void modelToModelVM(List<TCADCATCOM.DL.Models.TreeItem> treeItems, ObservableCollection<TreeItemM> treeItemMs, TCADCATCOM.DL.Models.Catalog catalog, List<CatalogUnitDefinition> catalogUnitDefinitions)
        {
            if (treeItems != null)
            {
                foreach (var item in treeItems)
                {
                    var temp = new TreeItemM();

                    // Replaces the TreeItemM created just above with the mapped one.
                    temp = item.Map(catalog, catalogUnitDefinitions);

                    treeItemMs.Add(temp);

                    modelToModelVM(item.Children, temp.Children, catalog, catalogUnitDefinitions);
                }
            }

        }

        /// <summary>
        /// Reverse mapping for a single node. Only the identifying, pricing and category fields are
        /// carried over, and children are not mapped.
        /// </summary>
        public static TCADCATCOM.DL.Models.TreeItem Map(this TreeItemM model)
        {
            return new TCADCATCOM.DL.Models.TreeItem
            {
                CatUnitId = model.CatUnitId,
                ItemId = model.ItemId,
                Description = model.Description,
                Quantity = model.Quantity,
                Price = model.Price,
                IsPrice = model.IsPrice,
                ItemCategoryName = model.ItemCategoryName
            };
        }

        /// <summary>
        /// Builds the data-layer unit through its constructor from id, unit value and calculation
        /// type.
        /// </summary>
        public static TCADCATCOM.DL.Models.UnitsCatalog Map(this TCADCATCOM.PL.Models.UnitsCatalogM model)
        {
            return new UnitsCatalog(model.id, model.UnitValue, model.CalcType);
        }

        /// <summary>
        /// Each entry is dispatched on its runtime type by the single-item Map, which throws on
        /// types it does not support.
        /// </summary>
        public static List<TreeItemM> Map(this List<TCADCATCOM.DL.Models.TreeFileSysData> obj)
        {
            var temp = new List<TreeItemM>();

            foreach (var item in obj)
            {
                temp.Add(item.Map());
            }

            return temp;
        }

        /// <summary>
        /// The source item's IsExpanded flag chooses between a folder node and a file node, while
        /// the new node itself always starts collapsed. A folder whose description is "=note" (any
        /// letter case) is flagged as a note. A file is a note when its unit's definition has
        /// CalcType NotCalculate. When catalog is null a non-folder item gets no Data at all.
        /// </summary>
        public static TreeItemM Map(this TCADCATCOM.DL.Models.TreeItem model, TCADCATCOM.DL.Models.Catalog catalog, List<CatalogUnitDefinition> catalogUnitDefinitions)
        {
            var temp = new TreeItemM();


            temp.ItemId = model.ItemId;
            temp.Description = model.Description;
            temp.Unit = model.Unit;
            temp.CatUnitId = model.CatUnitId;
            temp.ItemCategoryName = model.ItemCategoryName;
            temp.Quantity = model.Quantity;
            temp.Price = model.Price;
            temp.IsPrice = model.IsPrice;
            temp.IsExpanded = false;

            if (model.IsExpanded)
            {
                temp.Data = new FolderM()
                {
                    ItemId = model.ItemId,
                    Description = model.Description,
                    IconClosed = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "Folder_Closed", "BtnIcon"),
                    IconOpened = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "folder_opened", "BtnIcon")
                };
                //check if is note
                if (temp.Description.Equals("=note", StringComparison.OrdinalIgnoreCase))
                {
                    temp.Data.IsNote = true;
                    temp.IsNote = true;
                }
            }
            else
            {

                if (catalog != null)
                {
                    // Two-step lookup: CatUnitId finds the catalog's unit entry, and that entry's
                    // UnitValue then finds the matching unit definition.
                    var unitCat = catalog.CatalogInfo.FindeUnitCatalogById(model.CatUnitId);
                    var calc_type = catalogUnitDefinitions.getCatalogUnitDefinitionByUnitValue(unitCat);
                    //check if note
                    if (calc_type != null && calc_type.CalcType == TCADCATCOM.Utils.CatalogHelper.CalcType.NotCalculate)
                    {
                        // Note leaves use the same icon for the closed and open states, and IsNote
                        // is set on both the Data object and the tree node.
                        temp.Data = new FileM()
                        {
                            ItemId = model.ItemId,
                            Description = model.Description,
                            IconClosed = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "NoteIcon", "BtnIcon"),
                            IconOpened = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "NoteIcon", "BtnIcon"),
                            IsNote = true
                        };
                        temp.IsNote = true;
                    }
                    else
                    {
                        // Every other leaf gets the spreadsheet-file icon and keeps IsNote unset.
                        temp.Data = new FileM()
                        {
                            ItemId = model.ItemId,
                            Description = model.Description,
                            IconClosed = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "FileExcel", "BtnIcon"),
                            IconOpened = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "FileExcel", "BtnIcon")
                        };
                    }
                }

            }


            return temp;
        }

        /// <summary>
        /// List.Find returns the first definition whose UnitValue equals the unit's value, or null
        /// when none does; callers check for null.
        /// </summary>
        private static TCADCATCOM.DL.Models.CatalogUnitDefinition getCatalogUnitDefinitionByUnitValue(this List<TCADCATCOM.DL.Models.CatalogUnitDefinition> catalogUnitDefinitions, TCADCATCOM.DL.Models.UnitsCatalog unitsCatalog)
        {
            return catalogUnitDefinitions.Find(x => x.UnitValue.Equals(unitsCatalog.UnitValue));
        }

        /// <summary>
        /// Directories and files are the only supported kinds. Any other subclass throws, and the
        /// message includes its runtime type name.
        /// </summary>
        public static TreeItemM Map(this TCADCATCOM.DL.Models.TreeFileSysData obj)
        {
            if (obj is TCADCATCOM.DL.Models.TreeDirectoryData)
                return (obj as TCADCATCOM.DL.Models.TreeDirectoryData).Map();
            else if (obj is TCADCATCOM.DL.Models.TreeFileData)
                return (obj as TCADCATCOM.DL.Models.TreeFileData).Map();
            else throw new Exception($"TreeFileSysData to TreeViewItemM not supported type = {obj.GetType()}");
        }

        /// <summary>
        /// Each Revit unit type is mapped together with its list of calculation units.
        /// </summary>
        public static TCADCATCOM.PL.Models.UnitsRvtCatalogM Map(this TCADCATCOM.DL.Models.UnitsRvtCatalog model)
        {
            TCADCATCOM.PL.Models.UnitsRvtCatalogM Res = new TCADCATCOM.PL.Models.UnitsRvtCatalogM();
            foreach (var _ in model.UnitsRvts)
            {
                Res.UnitsRvts.Add(_.Map());
            }
            return Res;
        }

        public static TCADCATCOM.PL.Models.UnitsRvtM Map(this TCADCATCOM.DL.Models.UnitsRvt model)
        {
            TCADCATCOM.PL.Models.UnitsRvtM Res = new TCADCATCOM.PL.Models.UnitsRvtM();

            Res.Uid = model.Uid;
            Res.Type = model.Type;

            foreach (var _ in model.Calculation_units)
            {
                Res.Calculation_units.Add(_.Map());
            }
            return Res;
        }

        /// <summary>
        /// Both Revit mapping fields are copied, so the presentation model keeps the mapping keys
        /// for each Revit version the data defines.
        /// </summary>
        public static TCADCATCOM.PL.Models.CalculationUnitM Map(this TCADCATCOM.DL.Models.CalculationUnit model)
        {
            return new TCADCATCOM.PL.Models.CalculationUnitM
            {
                Uid = model.Uid,
                Name = model.Name,
                rvt_mapping_2020 = model.rvt_mapping_2020,
                rvt_mapping_2023 = model.rvt_mapping_2023
            };
        }


        /// <summary>
        /// Both ItemId and Description take the directory's short Name, while the FolderM's
        /// Description holds the FullName. Children are mapped recursively through the type
        /// dispatch above, so nested folders and files keep their structure.
        /// </summary>
        public static TreeItemM Map(this TCADCATCOM.DL.Models.TreeDirectoryData obj)
        {
            var temp = new TreeItemM();

            temp.ItemId = obj.Name;
            temp.Description = temp.ItemId;
            temp.Data = new FolderM()
            {
                ItemId = obj.Name,
                Description = obj.FullName,
                IconClosed = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "Folder_Closed", "BtnIcon"),
                IconOpened = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.SVGICON, "folder_opened", "BtnIcon")
            };

            foreach (var item in obj.Childs)
            {
                temp.Children.Add(item.Map());
            }

            return temp;
        }

        public static TCADCATCOM.PL.Models.ActiveCatalogM Map(this TCADCATCOM.DL.Models.ActiveCatalog model)
        {

            return new TCADCATCOM.PL.Models.ActiveCatalogM
            {
                Uid = model.Uid
            };
        }

        public static TCADCATCOM.DL.Models.ActiveCatalog Map(this TCADCATCOM.PL.Models.ActiveCatalogM model)
        {
            return new TCADCATCOM.DL.Models.ActiveCatalog()
            {
                Uid = model.Uid
            };
        }

        /// <summary>
        /// Units are resolved with this catalog's own unit definitions. The nested
        /// CatalogConfiguration initializer writes into the instance that CatalogInfoM already
        /// holds, and the definitions list is the same List instance the data model uses.
        /// </summary>
        public static TCADCATCOM.PL.Models.CatalogInfoM Map(this TCADCATCOM.DL.Models.CatalogInfo model)
        {
            return new TCADCATCOM.PL.Models.CatalogInfoM
            {
                Uid = model.Uid,
                Name = model.Name,
                Version = model.Version,
                CreatedDate = model.CreatedDate,
                Description = model.Description,
                Img_base_64 = model.Img_base_64,
                CatalogFullPath = model.CatalogFullPath,
                Units = model.Units.Map(model.CatalogConfiguration.CatalogUnitDefinitions),
                CatalogConfiguration =
                {
                    CatalogUnitDefinitions = model.CatalogConfiguration.CatalogUnitDefinitions,
                    ExcelConfiguration = model.CatalogConfiguration.ExcelConfiguration
                }
            };
        }

        /// <summary>
        /// Converts the unit system and the unit entries back into the data layer.
        /// </summary>
        public static TCADCATCOM.DL.Models.Units Map(this TCADCATCOM.PL.Models.UnitsM model)
        {
            return new TCADCATCOM.DL.Models.Units
            {
                Units_system = model.Units_system,
                CatalogUnits = model.UnitsCatalogs.Map(),
            };
        }

        public static List<TCADCATCOM.DL.Models.UnitsCatalog> Map(this ObservableCollection<TCADCATCOM.PL.Models.UnitsCatalogM> model)
        {
            var res = new List<UnitsCatalog>();

            foreach (var uCat in model)
            {
                // The constructor is given CalcType.UnKnown, and the real calculation type is
                // assigned on the next line together with DisplayName.
                var _ = new UnitsCatalog(uCat.id, uCat.UnitValue, TCADCATCOM.Utils.CatalogHelper.CalcType.UnKnown);
                _.CalcType = uCat.CalcType;
                _.DisplayName = uCat.DisplayName;

                res.Add(_);
            }

            return res;
        }

        /// <summary>
        /// Mutates newCat and returns that same instance. Its identity, descriptive fields, path
        /// and whole configuration are taken from existingCat, so it keeps only its own Data and
        /// Units. After the call both catalogs share the configuration object.
        /// </summary>
        public static TCADCATCOM.DL.Models.Catalog OverwriteCatalog(this TCADCATCOM.DL.Models.Catalog newCat, TCADCATCOM.DL.Models.Catalog existingCat)
        {
            newCat.CatalogInfo.CatalogConfiguration.ExcelConfiguration = existingCat.CatalogInfo.CatalogConfiguration.ExcelConfiguration;
            newCat.CatalogInfo.Uid = existingCat.CatalogInfo.Uid;
            newCat.CatalogInfo.Name = existingCat.CatalogInfo.Name;
            newCat.CatalogInfo.Version = existingCat.CatalogInfo.Version;
            newCat.CatalogInfo.CreatedDate = existingCat.CatalogInfo.CreatedDate;
            newCat.CatalogInfo.Description = existingCat.CatalogInfo.Description;
            newCat.CatalogInfo.Img_base_64 = existingCat.CatalogInfo.Img_base_64;
            newCat.CatalogInfo.CatalogFullPath = existingCat.CatalogInfo.CatalogFullPath;

            newCat.CatalogInfo.CatalogConfiguration = existingCat.CatalogInfo.CatalogConfiguration;
            return newCat;
        }

        /// <summary>
        /// Builds the presentation units. Each entry is resolved against the given unit definitions
        /// and the static Revit unit list.
        /// </summary>
        public static TCADCATCOM.PL.Models.UnitsM Map(this TCADCATCOM.DL.Models.Units model, List<CatalogUnitDefinition> _catalogUnitDefinitions)
        {
            return new TCADCATCOM.PL.Models.UnitsM
            {
                Units_system = model.Units_system,
                UnitsCatalogs = model.CatalogUnits.Map(_catalogUnitDefinitions),
            };
        }

        /// <summary>
        /// Each entry receives the shared MainVM.UnitsRvtCatalogM.UnitsRvts list as its choices and
        /// is resolved through its definition. For example, a value whose definition has
        /// CalcTypeUid "Area" and CalcTypeUnitsUid "sqm" gets the UnitsRvt with Uid "Area" and then
        /// that type's calculation unit with Uid "sqm". Entries without a definition keep UnitsRvt
        /// and CalculationUnit unset.
        /// </summary>
        public static ObservableCollection<TCADCATCOM.PL.Models.UnitsCatalogM> Map(this List<TCADCATCOM.DL.Models.UnitsCatalog> model, List<CatalogUnitDefinition> _catalogUnitDefinitions)
        {
            var res = new ObservableCollection<TCADCATCOM.PL.Models.UnitsCatalogM>();

            foreach (var uCat in model)
            {
                var _ = new TCADCATCOM.PL.Models.UnitsCatalogM();

                _.id = uCat.id;
                _.UnitValue = uCat.UnitValue;
                _.UnitsRvts = MainVM.UnitsRvtCatalogM.UnitsRvts;
                var unitsRvt = getUnitRvtTypeByUnitVal(uCat.UnitValue, _catalogUnitDefinitions);

                if (unitsRvt != null)
                {
                    _.UnitsRvt = unitsRvt;

                    // Icon and None types have no calculation unit, which matches how
                    // MapCatUnitDef stores those two types.
                    if (!unitsRvt.Type.Equals("Icon") && !unitsRvt.Type.Equals("None"))
                    {
                        _.CalculationUnit = getCalculateRvtUnitById(uCat.UnitValue, unitsRvt, _catalogUnitDefinitions);
                    }
                }

                _.CalcType = uCat.CalcType;
                _.DisplayName = uCat.DisplayName;

                res.Add(_);
            }

            return res;
        }

        /// <summary>
        /// Returns null when no definition has this unit value or when no Revit unit type has the
        /// definition's CalcTypeUid. This lookup compares Uids case-sensitively.
        /// </summary>
        private static TCADCATCOM.PL.Models.UnitsRvtM getUnitRvtTypeByUnitVal(string unitValue, List<CatalogUnitDefinition> _catalogUnitDefinitions)
        {
            var catUnitDef = _catalogUnitDefinitions.Find(x => x.UnitValue.Equals(unitValue));

            if (catUnitDef == null)
                return null;

            return UnitsRvtCatalogM.UnitsRvts.ToList().Find(x => x.Uid.Equals(catUnitDef.CalcTypeUid));
        }

        /// <summary>
        /// Scans the type's calculation units for the definition's CalcTypeUnitsUid, ignoring case.
        /// Returns null when either the definition or the calculation unit is missing.
        /// </summary>
        private static TCADCATCOM.PL.Models.CalculationUnitM getCalculateRvtUnitById(string unitValue, TCADCATCOM.PL.Models.UnitsRvtM unitsRvtM, List<CatalogUnitDefinition> _catalogUnitDefinitions)
        {
            var catUnitDef = _catalogUnitDefinitions.Find(x => x.UnitValue.Equals(unitValue));

            if (catUnitDef == null)
                return null;

            foreach (var item in unitsRvtM.Calculation_units)
            {
                if (item.Uid.Equals(catUnitDef.CalcTypeUnitsUid, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a fixed four-level tree, with every node made visible: selected item, then
        /// catalog item, then Revit type (flagged IsRvtObj and IsType), then Revit instance
        /// (flagged IsRvtObj and IsInstance). Deeper levels in the source are not read.
        /// </summary>
        public static ObservableCollection<SelectedTreeViewItemM> Map(this SelectedCatalogTreeViewItem model)
        {
            var parentItems = new ObservableCollection<SelectedTreeViewItemM>();
            foreach (var item in model.SelectedTreeViewItems)
            {
                var parentItem = item.Map();
                parentItem.IsVisible = true;
                // add Childs
                foreach (var catItem in item.Childs)
                {
                    var childCatItem = catItem.Map();
                    childCatItem.IsVisible = true;
                    parentItem.Childs.Add(childCatItem);
                    // add RvtObjs
                    foreach (var rvtObj in catItem.Childs)
                    {
                        var childRvtObj = rvtObj.Map();
                        childRvtObj.IsVisible = true;

                        childRvtObj.IsRvtObj = true;
                        childRvtObj.IsType = true;
                        childCatItem.Childs.Add(childRvtObj);
                        // add RvtObjInstance
                        foreach (var rvtObjInst in rvtObj.Childs)
                        {
                            var childRvtObjInstance = rvtObjInst.Map();
                            childRvtObjInstance.IsVisible = true;

                            childRvtObjInstance.IsInstance = true;
                            childRvtObjInstance.IsRvtObj = true;
                            childRvtObj.Childs.Add(childRvtObjInstance);
                        }

                    }
                }
                parentItems.Add(parentItem);
            }

            return parentItems;
        }

        /// <summary>
        /// The catalog ids are copied into new CatalogIdM objects, so the result does not share id
        /// objects with the source.
        /// </summary>
        public static SelectedTreeViewItemM Map(this SelectedTreeViewItem model)
        {
            var res = new SelectedTreeViewItemM();
            res.Title = model.Title;
            res.RvtObjId = model.RvtObjId;
            res.Type_Uid = model.Type_Uid;
            res.Inst_UId = model.Inst_UId;
            res.Inst_Category_Name = model.Inst_Category_Name;
            res.Type_FamilyName = model.Type_FamilyName;
            res.Type_Name = model.Type_Name;
            // add CatalogIds
            foreach (var ids in model.CatalogIds)
            {
                res.CatalogIds.Add(new CatalogIdM { Id = ids.Id });
            }

            return res;
        }

        /// <summary>
        /// Same layout as the directory mapping, but a file uses a FileM node, a TCOL icon and has
        /// no children.
        /// </summary>
        public static TreeItemM Map(this TCADCATCOM.DL.Models.TreeFileData obj)
        {
            var temp = new TreeItemM();

            temp.ItemId = obj.Name;
            temp.Description = temp.ItemId;
            temp.Data = new FileM()
            {
                ItemId = temp.ItemId,
                Description = obj.FullName,
                IconClosed = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.TCOL, "file", "BtnIcon"),
                IconOpened = TCADCATCOM.Utils.BitmapHelper.CreateAppIcon(TCADCATCOM.DL.Models.IconSourceType.TCOL, "file", "BtnIcon")
            };

            return temp;
        }

        /// <summary>
        /// Maps each id to a data-layer CatalogItem built from that id.
        /// </summary>
        public static List<TCADCATCOM.DL.Models.CatalogItem> Map(this ObservableCollection<CatalogIdM> model)
        {
            var catItems = new List<TCADCATCOM.DL.Models.CatalogItem>();
            foreach (var item in model)
            {
                catItems.Add(item.Map());
            }
            return catItems;
        }

        public static TCADCATCOM.DL.Models.CatalogItem Map(this CatalogIdM model)
        {
            return new TCADCATCOM.DL.Models.CatalogItem(model.Id);
        }

        /// <summary>
        /// Skips entries whose Revit unit Uid is null, empty or "DisplayName". Every entry must
        /// already have UnitsRvt set, because its Uid is read before the check.
        /// </summary>
        public static List<TCADCATCOM.DL.Models.CatalogUnitDefinition> MapCatUnitDefColl(this ObservableCollection<TCADCATCOM.PL.Models.UnitsCatalogM> model)
        {
            var res = new List<TCADCATCOM.DL.Models.CatalogUnitDefinition>();

            foreach (var item in model)
            {
                if (!string.IsNullOrEmpty(item.UnitsRvt.Uid) && !item.UnitsRvt.Uid.Equals("DisplayName"))
                    res.Add(item.MapCatUnitDef());
            }

            return res;
        }

        /// <summary>
        /// For the Icon and None types, the type Uid itself is stored as the units Uid, matched
        /// without regard to case. Every other type needs CalculationUnit to be set, because its
        /// Uid is read.
        /// </summary>
        public static TCADCATCOM.DL.Models.CatalogUnitDefinition MapCatUnitDef(this TCADCATCOM.PL.Models.UnitsCatalogM model)
        {
            var res = new TCADCATCOM.DL.Models.CatalogUnitDefinition();

            res.UnitValue = model.UnitValue;
            res.CalcTypeUid = model.UnitsRvt.Uid;
            if (model.UnitsRvt.Uid.Equals("Icon", StringComparison.OrdinalIgnoreCase))
                res.CalcTypeUnitsUid = "Icon";
            else if (model.UnitsRvt.Uid.Equals("None", StringComparison.OrdinalIgnoreCase))
                res.CalcTypeUnitsUid = "None";
            else
                res.CalcTypeUnitsUid = model.CalculationUnit.Uid;
            return res;
        }

        /// <summary>
        /// Each row is mapped independently, so one bad row does not stop the others.
        /// </summary>
        public static ObservableCollection<TCADCATCOM.PL.Models.CalculateItemM> MapToCalcItemM(this List<dynamic> modelObj)
        {
            var res = new ObservableCollection<TCADCATCOM.PL.Models.CalculateItemM>();
            var models = modelObj.ToList();
            foreach (var model in models)
            {
                res.Add(_mapToCalcItemM(model));
            }
            return res;
        }
        /// <summary>
        /// Members are bound at runtime, so a row that lacks a member, or holds a value that cannot
        /// be assigned, raises a binder exception. That exception is logged, and the item keeps the
        /// fields set before the failure. Units is filled from the row's UnitDekelValue.
        /// </summary>
        private static TCADCATCOM.PL.Models.CalculateItemM _mapToCalcItemM(dynamic model)
        {
            var res = new TCADCATCOM.PL.Models.CalculateItemM();
            try
            {
                res.Id = model.Id;
                res.Units = model.UnitDekelValue;
                res.Price = model.Price;
                res.Sum = model.Sum;
                res.TotalValue = model.TotalValue;
                res.ItemCategoryName = model.ItemCategoryName;
                res.Quantity = model.Quantity;
                res.Description = model.Description;
                res.InstanceList = model.InstanceList;
            }
            catch (Exception ex)
            {
                HostApp.IHstApp
                     .GetService<TCADCATCOM.SL.ILogSrv>()
                     .ERR("_mapToCalcItemM() : " + ex.Message, false);
            }

            return res;
        }

        /// <summary>
        /// This mapping has no try/catch, so one row without a member stops the whole mapping.
        /// Several fields are renamed on the way: Catalog_id goes to CatalogId, Price to UnitPrice,
        /// Quantity to Qty and Sum to TotalPrice.
        /// </summary>
        public static ObservableCollection<TCADCATCOM.PL.Models.DebugM.Result1M> MapToResult1(this List<dynamic> modelObj)
        {
            var res = new ObservableCollection<TCADCATCOM.PL.Models.DebugM.Result1M>();
            var models = modelObj.ToList();
            foreach (var model in models)
            {
                var temp = new TCADCATCOM.PL.Models.DebugM.Result1M();
                temp.Uid = model.Uid;
                temp.CatalogId = model.Catalog_id;
                temp.Units = model.Units;
                temp.UnitPrice = model.Price;
                temp.Qty = model.Quantity;
                temp.TotalPrice = model.Sum;
                temp.Description = model.Description;
                temp.InstId = model.InstId;
                temp.UnitDekelValue = model.UnitDekelValue;
                temp.ItemCategoryName = model.ItemCategoryName;
                temp.Room_name = model.Room_name;
                temp.Room_number = model.Room_number;
                temp.Inst_Category_Name = model.Inst_Category_Name;
                temp.Type_FamilyName = model.Type_FamilyName;
                temp.Type_Name = model.Type_Name;

                res.Add(temp);
            }

            return res;
        }

        public static ObservableCollection<TCADCATCOM.PL.Models.SelectedCatalogItemM> MapToSelectedCatItems(this List<dynamic> modelObj)
        {
            var res = new ObservableCollection<TCADCATCOM.PL.Models.SelectedCatalogItemM>();

            var models = modelObj.ToList();
            // The threshold is the number of distinct InstId values in the rows. A group is kept
            // only when its row count equals that number.
            var numberOfAllItems = models.GroupBy(x => x.InstId).ToList().Count;
            // Per-instance groups reach the threshold only when one instance is selected. For
            // instance 10 with catalog items A and B, the threshold is 1, so (10,A) and (10,B) are
            // both added.
            var groupByInstId = models.GroupBy(x => new
            {
                InstId = x.InstId,
                Catalog_id = x.Catalog_id,
            }).ToList();

            // Per-type groups catch catalog items shared by all selected instances. For instances
            // 10 and 11 of type T that both carry A, the threshold is 2 and (T,A) has 2 rows, so A
            // is added with Instance_Ids [10, 11]. If 11 lacked A, (T,A) would have 1 row and be
            // left out.
            var groupByTypeId = models.GroupBy(x => new
            {
                Type_Id = x.Type_Id,
                Catalog_id = x.Catalog_id,
            }).ToList();

            foreach (var rootGrp in groupByInstId)
            {
                if (rootGrp.Count() == numberOfAllItems)
                {
                    res.Add(MapToSelectedCatItem(rootGrp.First()));
                }
            }

            foreach (var secondGrp in groupByTypeId)
            {
                if (secondGrp.Count() == numberOfAllItems)
                {
                    var temp = MapToSelectedCatItem(secondGrp.First());
                    temp.Instance_Ids = getAllInstanceIds(secondGrp.ToList());
                    res.Add(temp);
                }
            }

            return res;
        }
        /// <summary>
        /// Each row's InstId must convert to long at runtime; otherwise the Add call throws.
        /// </summary>
        private static List<long> getAllInstanceIds(List<dynamic> elmnts)
        {
            var lst = new List<long>();
            foreach (var item in elmnts)
            {
                lst.Add(item.InstId);
            }

            return lst;
        }

        /// <summary>
        /// Takes the fields shared by the group from one row: UnitDekelValue goes to UnitCatValue
        /// and Price to Unit_price.
        /// </summary>
        private static TCADCATCOM.PL.Models.SelectedCatalogItemM MapToSelectedCatItem(dynamic model)
        {
            var res = new TCADCATCOM.PL.Models.SelectedCatalogItemM();
            res.Type_Id = model.Type_Id;
            res.Catalog_id = model.Catalog_id;
            res.UnitCatValue = model.UnitDekelValue;
            res.Description = model.Description;
            res.Unit_price = model.Price;
            res.Definition = model.Definition;

            return res;
        }

        /// <summary>
        /// The cast works only when the dynamic object implements IDictionary&lt;string,
        /// object&gt;, as ExpandoObject does. Any other object throws InvalidCastException.
        /// </summary>
        private static bool isContainProp(dynamic model, string propName)
        {
            if (((IDictionary<String, Object>)model).ContainsKey(propName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes a display copy that starts expanded, visible and matching the search. Data is the
        /// same object as in the source, so changes to it show in both. Children and
        /// ItemCategoryName are not copied.
        /// </summary>
        public static TreeItemM MapToTreeM(this TreeItemM model)
        {
            var res = new TreeItemM();
            res.ItemId = model.ItemId;
            res.Description = model.Description;
            res.Unit = model.Unit;
            res.CatUnitId = model.CatUnitId;
            res.Quantity = model.Quantity;
            res.Price = model.Price;
            res.IsPrice = model.IsPrice;
            res.IsExpanded = true;
            res.IsMatchSearchCriteria = true;
            res.IsVisible = true;
            res.Data = model.Data;
            res.IsNote = model.IsNote;
            res.Data.IsNote = model.Data.IsNote;

            return res;
        }

        /// <summary>
        /// Maps each Revit parameter with the same mapping key and keeps the list order.
        /// </summary>
        public static ObservableCollection<TCADCATCOM.PL.Models.ParameterM> Map(this List<Autodesk.Revit.DB.Parameter> model, string rvt_mapping)
        {
            ObservableCollection<TCADCATCOM.PL.Models.ParameterM> res = new ObservableCollection<TCADCATCOM.PL.Models.ParameterM>();

            foreach (var item in model)
            {
                res.Add(item.Map(rvt_mapping));
            }

            return res;
        }

        private static TCADCATCOM.PL.Models.ParameterM Map(this Autodesk.Revit.DB.Parameter model, string rvt_mapping)
        {

            // The calculation service is looked up each time a parameter is mapped.
            var calcSrv = HostApp.IHstApp.GetService<ICatalogCalculationSrv>();

            var res = new TCADCATCOM.PL.Models.ParameterM();
            res.ParameterName = model.Definition.Name;

            // AsValueString gives Revit's formatted display text for the parameter, while
            // ConvertParamValue below produces a value converted for the given mapping key.
            res.StringValue = model.AsValueString();
            if (TCADCATCOM.Utils.RvtVersionHelper.IsBuildInParameter(model))
            {
                res.IsBuiltInParameter = true;
            }

            res.ConvertParamValue = calcSrv.ConvertParamValue(rvt_mapping, model);


            res.Rvt_Mapping = rvt_mapping;
            // Keeps the live Revit Parameter so that later code can reach it without looking it up
            // again.
            res.RvtParameterObj = model;

            return res;
        }

        /// <summary>
        /// Reads the instance category, family, type name and unique id by member name from a query
        /// row.
        /// </summary>
        public static TCADCATCOM.PL.Models.RvtSelectedElmntM MapToRvtSelectedElement(dynamic model)
        {
            var res = new TCADCATCOM.PL.Models.RvtSelectedElmntM();
            res.CategoryName = model.Inst_Category_Name;
            res.FamilyName = model.Type_FamilyName;
            res.TypeName = model.Type_Name;
            res.Inst_UId = model.Inst_UId;

            return res;
        }

        /// <summary>
        /// Reads the selected item's Element and its type in the item's Document. Not an extension
        /// method, for the same reason as MapToRvtSelectedElement.
        /// </summary>
        public static TCADCATCOM.PL.Models.RvtSelectedElmntM GetRvtSelectedElmntM(dynamic selection)
        {
            Autodesk.Revit.DB.Element element = selection.Element;
            Autodesk.Revit.DB.Document document = selection.Document;
            // Elements without a type return an invalid type id, so GetElement yields null. The
            // null-conditional reads below then fall back to empty strings, as they do for an
            // element without a category.
            var type = document.GetElement(element.GetTypeId()) as Autodesk.Revit.DB.ElementType;
            var res = new TCADCATCOM.PL.Models.RvtSelectedElmntM();
            res.CategoryName = element.Category?.Name ?? string.Empty;
            res.FamilyName = type?.FamilyName ?? string.Empty;
            res.TypeName = type?.Name ?? string.Empty;
            res.Inst_UId = element.UniqueId;

            return res;
        }

        /// <summary>
        /// Copies the spreadsheet import settings, meaning the start row, the column limit and the
        /// column for each catalog field, back into the data layer.
        /// </summary>
        public static TCADCATCOM.DL.Models.ExcelConfiguration Map(this TCADCATCOM.PL.Models.ExcelConfigurationM model)
        {
            return new TCADCATCOM.DL.Models.ExcelConfiguration
            {
                IndexShit = model.IndexShit,
                StartRow = model.StartRow,
                MaxAmountColumns = model.MaxAmountColumns,
                ItemId = model.ItemId,
                Description = model.Description,
                Unit = model.Unit,
                Quantity = model.Quantity,
                Price = model.Price,
                ItemCategoryName = model.ItemCategoryName
            };
        }
    }
}
