using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using JALVORO.PL.Models;
using JALVORO.PL.ViewModels;
using JALVORO.SL;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;
using TCADCATCOM.SL;
using Xunit;

namespace Tests.JALVORO
{
    [Collection("JALVORO")]
    public class CatalogTests
    {
        [Fact]
        public void NewCatalogFromXlsxHasItsUnitsAndTree()
        {
            using var host = new JalvoroHost();
            var xlsx = host.Get<IXlsxSrv>();
            var conf = new ExcelConfiguration();
            string path = host.Xlsx("new.xlsx", JalvoroHost.Header,
                new[] { "1", "Walls" }, new[] { "1.1", "Plaster", "m", "", "10" }, new[] { "1.2", "Paint", "m2", "", "2.5" },
                new[] { "2", "Doors" }, new[] { "2.1", "Door", "pcs", "", "100" });

            Catalog catalog = xlsx.ExcelToCatalog(xlsx.ExcelReadAndSaveDT(path, conf.IndexShit, conf.StartRow, conf.MaxAmountColumns), conf, new System.Collections.Generic.List<CatalogUnitDefinition>());
            CatalogM catalogM = catalog.Map(catalog.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions);

            Assert.Equal(new[] { "", "m", "m2", "pcs" }, catalogM.CatalogInfo.Units.UnitsCatalogs.Select(u => u.UnitValue));
            Assert.Equal(new[] { "1", "2" }, catalogM.TreeItemsColl.Select(x => x.ItemId));
            Assert.Equal(new[] { "1.1", "1.2" }, catalogM.TreeItemsColl[0].Children.Select(x => x.ItemId));
            Assert.IsType<FolderM>(catalogM.TreeItemsColl[0].Data);
            TreeItem paint = catalog.Data[0].Children[1];
            Assert.Equal((2.5, "m2"), (paint.Price, catalog.CatalogInfo.FindeUnitCatalogById(paint.CatUnitId).UnitValue));

            string empty = host.Xlsx("empty.xlsx", JalvoroHost.Header);
            Assert.Empty(xlsx.ExcelToCatalog(xlsx.ExcelReadAndSaveDT(empty, 0, 1, 0), conf, new System.Collections.Generic.List<CatalogUnitDefinition>()).Data);
        }

        [Fact]
        public void ActiveCatalogIsUpdatedFromXlsxButNotFromALockedSheet()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-a");
            string file = host.AddCatalog(JalvoroHost.SampleCatalog("cat-a", "1.0"));
            Assert.Equal("cat-a", host.Get<MainVM>().ActiveCatalogInfo.Uid);
            host.Dlg.SavePath = file;

            host.Dlg.SelectPath = host.Xlsx("update.xlsx", JalvoroHost.Header, new[] { "1", "Walls" }, new[] { "1.1", "Plaster", "m", "", "12" });
            using (File.Open(host.Dlg.SelectPath, FileMode.Open, FileAccess.Read, FileShare.None))
                host.DP.CatConvertFromXlsxToJson();
            Assert.Equal(10, host.Get<IJsonSrv>().Read<Catalog>(file).Data[0].Children[0].Price);
            Assert.Single(host.Dlg.Warnings);

            host.DP.CatConvertFromXlsxToJson();
            Catalog updated = host.Get<IJsonSrv>().Read<Catalog>(file);
            Assert.Equal(("cat-a", "Sample", 12.0), (updated.CatalogInfo.Uid, updated.CatalogInfo.Name, updated.Data[0].Children[0].Price));
            Assert.Equal("length", updated.CatalogInfo.CatalogConfiguration.CatalogUnitDefinitions[0].CalcTypeUid);
        }

        [Fact]
        public void ActiveCatalogIsChosenFromTheLibraryAndKeptInTheSettings()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-1");
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-1", "1.0"));
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-2", "2.0"));
            MainVM mainVM = host.Get<MainVM>();

            mainVM.SelectActiveCatalogCmd.Execute(mainVM.Catalogs.Single(c => c.Uid == "cat-2"));

            Assert.Equal(("cat-2", "2.0"), (mainVM.ActiveCatalogInfo.Uid, mainVM.ActiveCatalogInfo.Version));
            Assert.Equal("cat-2", new MainVM().ActiveCatalogInfo.Uid);
            using (File.Open(Path.Combine(global::JALVORO.HostApp.AssemblyDirectory, AppSettingsSrv.FileName), FileMode.Open, FileAccess.Read, FileShare.None))
                mainVM.SelectActiveCatalogCmd.Execute(mainVM.Catalogs.Single(c => c.Uid == "cat-1"));
            Assert.Single(host.Dlg.Warnings);
            Assert.Equal(("cat-1", "cat-2"), (mainVM.ActiveCatalogInfo.Uid, host.DP.AppSettingsRead().ActiveCatalog.Uid));
        }

        [Fact]
        public void LibraryAndActiveCatalogAreReadAgainAfterTheActiveCatalogIsWritten()
        {
            using var host = new JalvoroHost(s => s.ActiveCatalog.Uid = "cat-a");
            string file = host.AddCatalog(JalvoroHost.SampleCatalog("cat-a", "1.0"));
            MainVM mainVM = host.Get<MainVM>();
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-n", "1.0"));

            mainVM.ActiveCatalogInfo.Name = "Renamed";
            mainVM.ActiveCatalogInfo.Version = "1.1";
            mainVM.UpdateCatalogInfoCmd.Execute(null);

            Assert.Equal(("Renamed", "1.1"), (host.Get<IJsonSrv>().Read<Catalog>(file).CatalogInfo.Name, host.Get<IJsonSrv>().Read<Catalog>(file).CatalogInfo.Version));
            Assert.Equal(new[] { "cat-a", "cat-n" }, mainVM.Catalogs.Select(c => c.Uid).OrderBy(x => x));
            Assert.Equal(("cat-a", "Renamed"), (mainVM.ActiveCatalogInfo.Uid, mainVM.ActiveCatalogInfo.Name));

            host.Dlg.SavePath = file;
            host.Dlg.SelectPath = host.Xlsx("update.xlsx", JalvoroHost.Header, new[] { "1", "Walls" }, new[] { "1.1", "Plaster", "m", "", "12" });
            mainVM.UpdateCatalogCmd.Execute(null);
            Assert.Equal(12, host.Get<ICatalogSrv>().GetCatalogItemById("cat-a", "1.1").Price);
        }

        [Fact]
        public void EncryptedCatalogIsReadBackAndAMissingFileGivesNoCatalog()
        {
            using var host = new JalvoroHost();
            string file = host.AddCatalog(JalvoroHost.SampleCatalog("cat-e", "2.0"));

            Assert.DoesNotContain("Plaster", File.ReadAllText(file));
            Catalog read = host.Get<IJsonSrv>().Read<Catalog>(file);
            Assert.Equal(("cat-e", "2.0", "Plaster"), (read.CatalogInfo.Uid, read.CatalogInfo.Version, read.Data[0].Children[0].Description));
            Assert.Equal("cat-e", host.DP.GetCatalogInfo(file).Uid);
            Assert.Equal(string.Empty, host.DP.GetCatalogInfo(Path.Combine(host.Dir, "missing.xcat")).Uid);
        }

        [Fact]
        public void LibraryIsLoadedFromItsFolderAndFoundById()
        {
            using var host = new JalvoroHost();
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-1", "1.0"));
            host.AddCatalog(JalvoroHost.SampleCatalog("cat-2", "1.0"));
            File.WriteAllText(Path.Combine(host.Library, "broken.xcat"), "not a catalog");

            host.DP.LoadAllCatalogs(host.Library);

            Assert.Equal(new[] { "cat-1", "cat-2" }, host.DP.GetCatalogInfoColl().Select(c => c.Uid).OrderBy(x => x));
            Assert.Equal(Path.Combine(host.Library, "cat-2.xcat"), host.DP.GetCatalogById("cat-2").CatalogInfo.CatalogFullPath);
            Assert.Null(host.DP.GetCatalogById("cat-3"));
        }

        [Fact]
        public void AppSettingsAreWrittenAndReadAndAnUnreadableFileGivesDefaults()
        {
            using var host = new JalvoroHost();
            var settings = new AppSettingsM { IsRTL = true, BrowserFontSize = 15, CatalogsRootPath = host.Library };
            settings.ActiveCatalog.Uid = "cat-s";

            Assert.True(host.DP.AppSettingsWrite(settings));
            AppSettingsM read = host.DP.AppSettingsRead();
            Assert.Equal((true, 15.0, host.Library, "cat-s"), (read.IsRTL, read.BrowserFontSize, read.CatalogsRootPath, read.ActiveCatalog.Uid));

            File.WriteAllText(Path.Combine(global::JALVORO.HostApp.AssemblyDirectory, AppSettingsSrv.FileName), "{ broken");
            Assert.Equal((false, string.Empty), (host.DP.AppSettingsRead().IsRTL, host.DP.AppSettingsRead().ActiveCatalog.Uid));
        }

        [Fact]
        public void CatalogIsUpdatedFromTheWebWhenNewerOnly()
        {
            var web = new HttpListener();
            int port = FreePort();
            web.Prefixes.Add($"http://127.0.0.1:{port}/");
            web.Start();
            Catalog served = null;
            var serving = new Thread(() =>
            {
                while (web.IsListening)
                {
                    HttpListenerContext context;
                    try { context = web.GetContext(); } catch (HttpListenerException) { return; }
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(served);
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/info" ? json : new EncryptionSrv().EncryptCatalog(json));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            serving.Start();
            try
            {
                using var host = new JalvoroHost(s =>
                {
                    s.WebCatalogUri = $"http://127.0.0.1:{port}/catalog";
                    s.WebCatalogInfoUri = $"http://127.0.0.1:{port}/info";
                });
                string file = host.AddCatalog(JalvoroHost.SampleCatalog("cat-w", "1.0"));
                host.DP.LoadAllCatalogs(host.Library);

                served = JalvoroHost.SampleCatalog("cat-w", "1.0");
                served.Data.RemoveAt(1);
                Assert.False(host.DP.UpdataCatalogByWeb());
                served.CatalogInfo.Uid = "cat-unknown";
                served.CatalogInfo.Version = "2.0";
                Assert.False(host.DP.UpdataCatalogByWeb());
                Assert.Equal(2, host.Get<IJsonSrv>().Read<Catalog>(file).Data.Count);
                Assert.Single(host.Dlg.Warnings);

                served.CatalogInfo.Uid = "cat-w";
                Assert.True(host.DP.UpdataCatalogByWeb());
                Catalog updated = host.Get<IJsonSrv>().Read<Catalog>(file);
                Assert.Equal(("2.0", 1), (updated.CatalogInfo.Version, updated.Data.Count));
                Assert.Equal(2, host.Get<IJsonSrv>().Read<Catalog>(file + ".bak1").Data.Count);
            }
            finally
            {
                web.Stop();
            }
        }

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
