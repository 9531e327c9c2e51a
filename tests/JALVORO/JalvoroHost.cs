using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using JHost = JALVORO.HostApp;
using JALVORO.DL;
using JALVORO.PL.ViewModels;
using JALVORO.PL.Views;
using JALVORO.RVT;
using JALVORO.SL;
using Microsoft.Extensions.DependencyInjection;
using NPOI.XSSF.UserModel;
using TCADCATCOM.DL.Models;
using TCADCATCOM.SL;
using Xunit;

namespace Tests.JALVORO
{
    [CollectionDefinition("JALVORO")]
    public class JalvoroCollection { }

    /// <summary>
    /// The add-in's services joined as in HostApp's container, with a library folder and the settings
    /// pointing at it.
    /// </summary>
    internal sealed class JalvoroHost : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "jalvoro-" + Guid.NewGuid().ToString("N"));
        public readonly ScriptedDlg Dlg = new ScriptedDlg();

        public JalvoroHost(Action<AppSettings> settings = null)
        {
            Directory.CreateDirectory(Library);
            var appSettings = new AppSettings { CatalogsRootPath = Library };
            settings?.Invoke(appSettings);
            new AppSettingsSrv().Write(appSettings, JHost.AssemblyDirectory);

            var handler = new RvtRequestHandler();
            JHost.HostVM = new HostVM(ExternalEvent.Create(handler), handler, Dispatcher.CurrentDispatcher);
            typeof(JHost).GetProperty(nameof(JHost.Services)).SetValue(null, Services(JHost.HostVM, Dlg).BuildServiceProvider());
            JHost.IHstApp = new JHost();
        }

        /// <summary>
        /// HostApp's registrations less the views that need WPF to be made, the user's dialogs scripted.
        /// </summary>
        private static ServiceCollection Services(HostVM hostVM, IRvtDlgSrv dlg)
        {
            var services = new ServiceCollection();
            services.AddSingleton<ILogSrv, LogSrv>();
            services.AddSingleton<IRvtDlgSrv>(dlg);
            services.AddSingleton<IJsonSrv, JsonSrv>();
            services.AddSingleton<IFileSrv, FileSrv>();
            services.AddSingleton<IXlsxSrv, XlsxSrv>();
            services.AddSingleton<IAppSettingsSrv, AppSettingsSrv>();
            services.AddSingleton<IEncryptionSrv, EncryptionSrv>();
            services.AddSingleton<IDataProvider, DataProvider>();
            services.AddSingleton<IWebServiceSrv, WebServiceSrv>();
            services.AddSingleton<ICalcMapinRulesSrv, CalcMapinRulesSrv>();
            services.AddSingleton<ICatalogSrv, CatalogSrv>();
            services.AddSingleton<ICatalogCalculationSrv, CatalogCalculationSrv>();
            services.AddSingleton<HostVM>(hostVM);
            services.AddSingleton<MainVM>();
            services.AddSingleton<CatalogBrowserTreeVM>();
            services.AddSingleton<SelectedCatalogItemsVM>();
            services.AddSingleton<SelectedCatalogItemsView>();
            services.AddSingleton<CalculateItemsView>();
            services.AddSingleton<CalculateItemsVM>();
            return services;
        }

        public string Library => Path.Combine(Dir, "lib");

        public void Dispose() => Directory.Delete(Dir, true);

        public T Get<T>() => JHost.IHstApp.GetService<T>();

        public DataProvider DP => (DataProvider)Get<IDataProvider>();

        /// <summary>
        /// A catalog of the library, written as the add-in writes it.
        /// </summary>
        public string AddCatalog(Catalog catalog)
        {
            string path = Path.Combine(Library, catalog.CatalogInfo.Uid + ".xcat");
            Get<IJsonSrv>().WriteEncryptedCat(Get<IEncryptionSrv>(), catalog, path);
            return path;
        }

        /// <summary>
        /// A catalog with the units m (a length in metres) and pcs (counted), and items 1 (a group), 1.1 (m, 10) and 2.1 (pcs, 100).
        /// </summary>
        public static Catalog SampleCatalog(string uid, string version)
        {
            var catalog = new Catalog();
            catalog.CatalogInfo.Uid = uid;
            catalog.CatalogInfo.Name = "Sample";
            catalog.CatalogInfo.Version = version;
            catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions.AddRange(new[]
            {
                new CatalogUnitDefinition { UnitValue = "m", CalcTypeUid = "length", CalcTypeUnitsUid = "m" },
                new CatalogUnitDefinition { UnitValue = "pcs", CalcTypeUid = "38d71202-5e1b-4626-b39b-16f7a7dfa502", CalcTypeUnitsUid = "pcs" }
            });
            var group = new TreeItem { ItemId = "1", Description = "Walls", IsExpanded = true };
            group.Children.Add(new TreeItem { ItemId = "1.1", Description = "Plaster", Unit = "m", CatUnitId = catalog.CatalogInfo.TryToAddUnits("m"), Price = 10, IsPrice = true });
            catalog.Data.Add(group);
            catalog.Data.Add(new TreeItem { ItemId = "2.1", Description = "Door", Unit = "pcs", CatUnitId = catalog.CatalogInfo.TryToAddUnits("pcs"), Price = 100, IsPrice = true });
            return catalog;
        }

        /// <summary>
        /// A workbook whose first sheet holds the rows, as wide as Header; numbers are numeric cells.
        /// </summary>
        public string Xlsx(string name, params string[][] rows)
        {
            string path = Path.Combine(Dir, name);
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Catalog");
            for (int i = 0; i < rows.Length; i++)
            {
                var row = sheet.CreateRow(i);
                for (int j = 0; j < Header.Length; j++)
                {
                    if (j >= rows[i].Length)
                        row.CreateCell(j).SetCellValue(string.Empty);
                    else if (double.TryParse(rows[i][j], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double number))
                        row.CreateCell(j).SetCellValue(number);
                    else
                        row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            using (var stream = new FileStream(path, FileMode.Create))
                workbook.Write(stream);
            return path;
        }

        public static readonly string[] Header = { "Id", "Description", "Unit", "Quantity", "Price", "Category" };
    }

    /// <summary>
    /// The user at the add-in's dialogs: picks SelectPath, saves to SavePath, answers Yes.
    /// </summary>
    internal sealed class ScriptedDlg : IRvtDlgSrv
    {
        public string SelectPath = string.Empty;
        public string SavePath = string.Empty;
        public readonly List<string> Warnings = new List<string>();

        public void Info(string message) { }

        public void Info(string title, string message) { }

        public void Warning(string message) => Warnings.Add(message);

        public void Error(string message) => Warnings.Add(message);

        public bool QuestionYesNo(string message) => true;

        public string SaveFileDialogShow(string filter, string initialDirectory, string fileName) => SavePath;

        public bool SelectFileDialog(out string path, string filter, string title)
        {
            path = SelectPath;
            return path.Length > 0;
        }
    }
}
