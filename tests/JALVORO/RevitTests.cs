using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using JALVORO.DL;
using JALVORO.PL.Models;
using JALVORO.PL.ViewModels;
using JALVORO.RVT.Commands;
using JALVORO.SL;
using TCADCATCOM.DL.Models;
using CatalogElement = TCADCATCOM.DL.Models.CalcSettings.CatalogElement;
using TCADCATCOM.PL.Models;
using NPOI.XSSF.UserModel;
using TCADCATCOM.Utils;
using Xunit;
using JHost = JALVORO.HostApp;

namespace Tests.JALVORO
{
    /// <summary>
    /// JALVORO in the Revit stand-in: its start, its ribbon commands and the links between catalog
    /// elements and model elements.
    /// </summary>
    [Collection("JALVORO")]
    public class RevitTests
    {
        [Fact]
        public void StartsThroughItsManifestWithARibbonOfLicensedCommands()
        {
            XElement addIn = XDocument.Load(Path.Combine(JHost.AssemblyDirectory, "JALVORO.addin")).Root.Element("AddIn");
            var app = (IExternalApplication)Activator.CreateInstance(Assembly.LoadFrom(Path.Combine(JHost.AssemblyDirectory, addIn.Element("Assembly").Value))
                .GetType(addIn.Element("FullClassName").Value));
            var uiControlled = new UIControlledApplication();

            Assert.Equal(Result.Succeeded, app.OnStartup(uiControlled));

            var buttons = uiControlled.GetRibbonPanels().Single(p => p.Name == "JALVORO-2025").GetItems().Cast<PushButton>().ToList();
            Type[] commands = { typeof(ShowHideMainAppPanelCmd), typeof(ImportProjElementsCmd), typeof(ExportProjElementsCmd) };
            Assert.Equal(commands.Select(t => t.FullName), buttons.Select(b => b.ClassName));
            Assert.Equal(commands.Select(t => t.FullName), buttons.Select(b => b.AvailabilityClassName));
            Assert.NotNull(JHost.IHstApp.GetService<HostVM>());

            var doc = new Document { PathName = "Project.rvt" };
            var uiApp = new UIApplication { ActiveUIDocument = new UIDocument(doc) };
            uiControlled.OnViewActivated(uiApp);
            Assert.Same(doc, MainVM.CurDocument);
            Assert.False(((IExternalCommandAvailability)new ExportProjElementsCmd()).IsCommandAvailable(new UIApplication(), new CategorySet()));

            var data = new ExternalCommandData { Application = uiApp };
            string message = string.Empty;
            foreach (Type command in commands)
                Assert.Equal(Result.Failed, ((IExternalCommand)Activator.CreateInstance(command)).Execute(data, ref message, new ElementSet()));

            Licensed(() =>
            {
                Assert.Equal(Result.Succeeded, new ShowHideMainAppPanelCmd().Execute(data, ref message, new ElementSet()));
                Assert.True(uiApp.GetDockablePane(ShowHideMainAppPanelCmd.PaneId).IsShown());
            });
            Assert.Equal(Result.Succeeded, app.OnShutdown(uiControlled));
        }

        [Fact]
        public void CatalogItemIsLinkedToTheSelectedElementOrItsTypeShownAndUnlinked()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-l");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-l", "1.0"));
            var (uiApp, wall1, wall2, door) = Model(host);
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Element wallType = uiDoc.Document.GetElement(wall1.GetTypeId());
            var item = (FileM)host.DP.GetCatalogMById("cat-l").TreeItemsColl.Single(i => i.ItemId == "1").Children.Single().Data;

            uiDoc.Selection.SetElementIds(new[] { wall1.Id, wall2.Id });
            item.AddCatalogInstanceDataCmd.Execute(null);
            uiDoc.Selection.SetElementIds(new ElementId[0]);
            item.AddCatalogTypeDataCmd.Execute(null);
            Assert.Equal(2, host.Dlg.Warnings.Count);

            uiDoc.Selection.SetElementIds(new[] { wall1.Id });
            item.AddCatalogInstanceDataCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);
            uiDoc.Selection.SetElementIds(new[] { wall2.Id });
            item.AddCatalogTypeDataCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);
            Assert.Equal("CURVE_ELEM_LENGTH", host.DP.GetCatalogElement(RvtCmdType.Instance, wall1, "1.1").Parameters.Single().Name);
            Assert.False(host.DP.GetCatalogElement(RvtCmdType.Type, wall2, "1.1").IsBlank());
            uiDoc.Selection.SetElementIds(new[] { wall1.Id });
            item.AddCatalogTypeDataCmd.Execute(null);
            Assert.Equal(3, host.Dlg.Warnings.Count);

            item.ShowElementsCmd.Execute(null);
            Assert.Equal(new[] { wall1.Id, wall2.Id }, uiDoc.ShownElementIds);
            host.Get<MainVM>().ShowRvtItemsWithoutDataCmd.Execute(null);
            Assert.Equal(new[] { door.Id }, uiDoc.ShownElementIds);

            host.DP.UnlinkCatalogData(wall1.Id.Value, "1.1");
            ExternalEvent.RunPending(uiApp);
            host.DP.UnlinkCatalogData(wallType.Id.Value, "1.1");
            ExternalEvent.RunPending(uiApp);
            Assert.True(host.DP.GetCatalogElement(RvtCmdType.Instance, wall1, "1.1").IsBlank());
            host.Get<MainVM>().ShowRvtItemsWithDataCmd.Execute(null);
            Assert.Equal("0 Items Found", host.Get<MainVM>().StatusBar.Message);
        }

        [Fact]
        public void SelectedElementsShowTheCatalogItemsTheyHaveInCommon()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-s");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-s", "1.0"));
            var (uiApp, wall1, wall2, door) = Model(host);
            Link(host, uiApp, RvtCmdType.Type, wall1, "1.1");
            Link(host, uiApp, RvtCmdType.Instance, wall1, "2.1");
            MainVM mainVM = host.Get<MainVM>();

            uiApp.ActiveUIDocument.Selection.SetElementIds(new[] { wall1.Id, wall2.Id });
            mainVM.ShowSelectedCatalogItemsCmd.Execute(null);

            Assert.IsType<global::JALVORO.PL.Views.SelectedCatalogItemsView>(mainVM.WorkPanelView);
            SelectedCatalogItemM item = host.Get<SelectedCatalogItemsVM>().SelectedCatalogItems.Single();
            Assert.Equal(("1.1", "m", 10.0), (item.Catalog_id, item.UnitCatValue, item.Unit_price));
            Assert.Equal(new[] { wall1.Id.Value, wall2.Id.Value }, item.Instance_Ids);
        }

        [Fact]
        public void SelectedItemsTreeJoinsCategoriesFamiliesAndTypes()
        {
            SelectedTreeViewItem Branch(string category, string family, string type, long instance) => new SelectedTreeViewItem
            {
                Title = category,
                Childs = { new SelectedTreeViewItem { Title = family, Childs = { new SelectedTreeViewItem { Title = type, Childs = { new SelectedTreeViewItem { Title = "Door", RvtObjId = instance } } } } } }
            };
            var tree = new SelectedCatalogTreeViewItem();
            tree.AddToCatalogSelected(Branch("Doors", "Single-Flush", "0915 x 2134", 1));
            tree.AddToCatalogSelected(Branch("Doors", "Single-Flush", "0915 x 2134", 2));
            tree.AddToCatalogSelected(Branch("Doors", "Single-Flush", "0813 x 2134", 3));
            tree.AddToCatalogSelected(Branch("Walls", "Basic Wall", "0915 x 2134", 4));

            var roots = tree.Map();
            Assert.Equal(new[] { "Doors", "Walls" }, roots.Select(x => x.Title));
            var types = roots[0].Childs.Single().Childs;
            Assert.Equal(new[] { "0915 x 2134", "0813 x 2134" }, types.Select(x => x.Title));
            Assert.Equal(new[] { 1L, 2L }, types[0].Childs.Select(x => x.RvtObjId));
        }

        [Fact]
        public void ParameterMappingLinksTheCatalogItemByTheCheckedParametersOnly()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-p");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-p", "1.0"));
            var (uiApp, wall1, wall2, door) = Model(host);
            var mapping = new RvtParametersMapingVM
            {
                Parameters = host.DP.GetDictinctValueInCatalogElements(wall1, wall1.Document, host.Get<ICatalogSrv>().GetCatalogItemById("cat-p", "1.1").UnitsCatalogM),
                CatalogItem = host.Get<ICatalogSrv>().GetCatalogItemById("cat-p", "1.1"),
                RvtElement = new RvtSelectedElmntM { Inst_UId = wall1.UniqueId, RvtCmdType = RvtCmdType.Type },
                Rules = new ObservableCollection<RuleCalcListItem>
                {
                    new RuleCalcListItem { ParameterName = "CURVE_ELEM_LENGTH", IsChecked = true },
                    new RuleCalcListItem { ParameterName = "Width" }
                }
            };

            mapping.SaveCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);

            var link = host.DP.GetCatalogElement(RvtCmdType.Type, wall2, "1.1");
            Assert.Equal(("Plaster", "CURVE_ELEM_LENGTH", true), (link.Name, link.Parameters.Single().Name, link.Parameters.Single().IsBuiltIn));
        }

        [Fact]
        public void MappingRulesAreExportedClearedAndImportedInTheSameLanguageOnly()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-m");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-m", "1.0"));
            var (uiApp, wall1, wall2, door) = Model(host);
            Link(host, uiApp, RvtCmdType.Type, wall1, "1.1");
            MainVM mainVM = host.Get<MainVM>();
            host.Dlg.SavePath = host.Dlg.SelectPath = Path.Combine(host.Dir, "map.json");
            MainVM.LanguageType = "English_USA";

            mainVM.ExportRvtMapCmd.Execute(null);
            mainVM.RemoveAllRvtMapSettingsCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);
            Assert.True(host.DP.GetCatalogElement(RvtCmdType.Type, wall2, "1.1").IsBlank());
            MainVM.LanguageType = "German";
            mainVM.ImportRvtMapCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);
            Assert.True(host.DP.GetCatalogElement(RvtCmdType.Type, wall2, "1.1").IsBlank());
            Assert.Single(host.Dlg.Warnings);

            MainVM.LanguageType = "English_USA";
            mainVM.ImportRvtMapCmd.Execute(null);
            ExternalEvent.RunPending(uiApp);
            Assert.False(host.DP.GetCatalogElement(RvtCmdType.Type, wall2, "1.1").IsBlank());
        }

        [Fact]
        public void ProjectElementsAreExportedToXlsxAndImportedBackWithTheSameEstimate()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-x");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-x", "1.0"));
            var (uiApp, wall1, wall2, door) = Model(host);
            Link(host, uiApp, RvtCmdType.Type, wall1, "1.1");
            Link(host, uiApp, RvtCmdType.Instance, door, "2.1", "Count");
            var data = new ExternalCommandData { Application = uiApp };
            string message = string.Empty;
            string xlsx = Path.Combine(host.Dir, "elements.xlsx");
            string Estimate() => string.Join(" ", ((ObservableCollection<CalculateItemM>)host.DP.Calculte(RvtFilterType.withcat.ToString())[0])
                .Select(x => FormattableString.Invariant($"{x.Id}:{x.TotalValue:0.###}:{x.Sum:0.##}")));
            string estimate = Estimate();
            Assert.Equal("1.1:6.096:60.96 2.1:1:100", estimate);

            Licensed(() =>
            {
                Assert.Equal(Result.Cancelled, new ExportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                host.Dlg.SavePath = xlsx;
                Assert.Equal(Result.Succeeded, new ExportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                using (var stream = File.OpenRead(xlsx))
                {
                    var sheet = new XSSFWorkbook(stream).GetSheet("Project Elements");
                    Assert.Equal(3, sheet.LastRowNum);
                    Assert.Equal(new[] { door.UniqueId, "[]" }, new[] { 5, 6 }.Select(i => sheet.GetRow(3).GetCell(i).StringCellValue));
                    Assert.Equal("Count", CatalogElement.GetCatElmntColl(sheet.GetRow(3).GetCell(7).StringCellValue).Single().Parameters.Single().Name);
                }

                host.Get<MainVM>().RemoveAllRvtMapSettingsCmd.Execute(null);
                ExternalEvent.RunPending(uiApp);
                host.Dlg.SelectPath = host.Xlsx("catalog.xlsx", JalvoroHost.Header);
                Assert.Equal(Result.Cancelled, new ImportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                Assert.Single(host.Dlg.Warnings);
                host.Dlg.SelectPath = xlsx;
                Assert.Equal(Result.Succeeded, new ImportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                Assert.Equal(estimate, Estimate());

                // A cell left blank, which the sheet then lacks, keeps the cells after it in their columns.
                XSSFWorkbook workbook;
                using (var stream = File.OpenRead(xlsx))
                    workbook = new XSSFWorkbook(stream);
                var doorRow = workbook.GetSheet("Project Elements").GetRow(3);
                doorRow.RemoveCell(doorRow.GetCell(1));
                using (var stream = File.Create(xlsx))
                    workbook.Write(stream);
                host.Get<MainVM>().RemoveAllRvtMapSettingsCmd.Execute(null);
                ExternalEvent.RunPending(uiApp);
                Assert.Equal(Result.Succeeded, new ImportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                Assert.Equal(estimate, Estimate());

                // A sheet whose links are ids only (as before) changes nothing.
                doorRow.GetCell(7).SetCellValue("1.1;2.1");
                using (var stream = File.Create(xlsx))
                    workbook.Write(stream);
                Assert.Equal(Result.Cancelled, new ImportProjElementsCmd().Execute(data, ref message, new ElementSet()));
                Assert.Equal(2, host.Dlg.Warnings.Count);
            });
            Assert.Equal(estimate, Estimate());
            Assert.True(host.DP.GetCatalogElement(RvtCmdType.Instance, wall1, "2.1").IsBlank());
        }

        /// <summary>
        /// Runs the action behind JALVORO's licence check, as after a licence was found.
        /// </summary>
        private static void Licensed(Action action)
        {
            FieldInfo check = typeof(JHost).Assembly.GetType("JALVORO.Protection").GetField("LicPrevCheck", BindingFlags.NonPublic | BindingFlags.Static);
            check.SetValue(null, true);
            try { action(); }
            finally { check.SetValue(null, false); }
        }

        /// <summary>
        /// A project of two walls (each a length) of one type and a door, in the panel's session.
        /// </summary>
        private static (UIApplication, Element, Element, Element) Model(JalvoroHost host)
        {
            var doc = new Document { PathName = Path.Combine(host.Dir, "Project.rvt") };
            doc.ActiveView = new View3D(doc);
            var wallType = new ElementType(doc) { Name = "Generic 200", FamilyName = "Basic Wall" };
            var doorType = new ElementType(doc) { Name = "0915 x 2134", FamilyName = "Single-Flush" };
            Element Add(ElementType type, BuiltInCategory category)
            {
                var e = new Element(doc) { Category = Category.GetCategory(doc, category) };
                e.ChangeTypeId(type.Id);
                if (category != BuiltInCategory.OST_Walls) return e;
                var length = new Parameter(BuiltInParameter.CURVE_ELEM_LENGTH, "Length", StorageType.Double, UnitTypeId.Meters);
                length.Set(10.0);
                e.Parameters.Insert(length);
                return e;
            }
            Element wall1 = Add(wallType, BuiltInCategory.OST_Walls), wall2 = Add(wallType, BuiltInCategory.OST_Walls), door = Add(doorType, BuiltInCategory.OST_Doors);
            var uiApp = new UIApplication { ActiveUIDocument = new UIDocument(doc) };
            host.Get<HostVM>().RvtDataProvider.RvtUIApp = uiApp;
            _ = host.Get<MainVM>(); // the panel is open: the library is loaded
            return (uiApp, wall1, wall2, door);
        }

        private static void Link(JalvoroHost host, UIApplication uiApp, RvtCmdType level, Element element, string itemId, string parameter = "CURVE_ELEM_LENGTH")
        {
            var link = new CatalogElement(host.Get<MainVM>().ActiveCatalogInfo.Uid, itemId, itemId);
            link.Parameters.Add(new TCADCATCOM.DL.Models.CalcSettings.Parameter(parameter, true, string.Empty));
            host.DP.AddValueInCatalogElement(level, link, element);
            ExternalEvent.RunPending(uiApp);
        }
    }
}
