using System.IO;
using TCADCATCOM.Utils;

namespace TCADCATCOM.DL.Models
{
    /// <summary>
    /// The add-in's settings file. The web catalog addresses are set only in the file.
    /// </summary>
    public class AppSettings
    {
        public ActiveCatalog ActiveCatalog { get; set; } = new ActiveCatalog();
        public bool IsRTL { get; set; }
        public bool IsCalcViewRTL { get; set; }
        public int SelectionType { get; set; }
        public bool IsShowId { get; set; }
        public bool IsShowItemCategoryName { get; set; }
        public double BrowserFontSize { get; set; } = 12;
        public string CatalogsRootPath { get; set; } = Path.Combine(DllHelper.GetApp_Data_Dir(), "Catalogues");
        public string WebCatalogUri { get; set; }
        public string WebCatalogInfoUri { get; set; }
    }

    public class ActiveCatalog
    {
        public string Uid { get; set; } = string.Empty;
    }
}
