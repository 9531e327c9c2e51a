using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TCADCATCOM.DL.Models;
using TCADCATCOM.PL.Models;

namespace TCADCATCOM.Utils
{
    public static class BitmapHelper
    {
        /// <summary>
        /// Loads name.png from the folder dir beside the assembly file asmFile (or beside this assembly
        /// when no loaded assembly has that file name); null when there is no such picture.
        /// </summary>
        public static BitmapImage GetBitmapImage(string name, string asmFile, string dir)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => !a.IsDynamic && string.Equals(Path.GetFileName(a.Location), asmFile, StringComparison.OrdinalIgnoreCase));
            string asmDir = assembly != null ? Path.GetDirectoryName(assembly.Location) : DllHelper.GetAssemblyDir();
            string file = Path.Combine(asmDir, dir, name + ".png");
            if (!File.Exists(file)) return null;
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(file);
            image.EndInit();
            return image;
        }

        public static ImageSource ResizeBitmapSource(BitmapImage image, double width, double height) =>
            new TransformedBitmap(image, new ScaleTransform(width / image.PixelWidth, height / image.PixelHeight));

        public static AppIcon CreateAppIcon(IconSourceType sourceType, string name, string style) =>
            new AppIcon { SourceType = sourceType, Name = name, Style = style };
    }
}
