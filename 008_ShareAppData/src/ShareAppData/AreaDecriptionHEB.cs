using System.Globalization;
using System.Resources;

namespace ShareAppData
{
    /// <summary>
    /// The default descriptions of the area types (Hebrew), a string resource of the original build
    /// ("ShareAppData.AreaDecriptionHEB") that this source does not hold: a lookup gives null.
    /// </summary>
    public static class AreaDecriptionHEB
    {
        private static ResourceManager resourceMan;

        public static CultureInfo Culture { get; set; }

        private static string GetString(string name)
        {
            if (typeof(AreaDecriptionHEB).Assembly.GetManifestResourceInfo("ShareAppData.AreaDecriptionHEB.resources") == null)
                return null;
            resourceMan ??= new ResourceManager("ShareAppData.AreaDecriptionHEB", typeof(AreaDecriptionHEB).Assembly);
            return resourceMan.GetString(name, Culture);
        }

        public static string ResourceText101 => GetString(nameof(ResourceText101));
        public static string ResourceText102 => GetString(nameof(ResourceText102));
        public static string ResourceText103 => GetString(nameof(ResourceText103));
        public static string ResourceText104 => GetString(nameof(ResourceText104));
        public static string ResourceText105 => GetString(nameof(ResourceText105));
        public static string ResourceText210 => GetString(nameof(ResourceText210));
        public static string ResourceText211 => GetString(nameof(ResourceText211));
        public static string ResourceText212 => GetString(nameof(ResourceText212));
        public static string ResourceText213 => GetString(nameof(ResourceText213));
        public static string ResourceText214 => GetString(nameof(ResourceText214));
        public static string ResourceText215 => GetString(nameof(ResourceText215));
        public static string ResourceText216 => GetString(nameof(ResourceText216));
        public static string ResourceText217 => GetString(nameof(ResourceText217));
        public static string ResourceText218 => GetString(nameof(ResourceText218));
        public static string ResourceText230 => GetString(nameof(ResourceText230));
        public static string ResourceText801 => GetString(nameof(ResourceText801));
        public static string ResourceText802 => GetString(nameof(ResourceText802));
        public static string ResourceText803 => GetString(nameof(ResourceText803));
        public static string ResourceText850 => GetString(nameof(ResourceText850));
        public static string ResourceText851 => GetString(nameof(ResourceText851));
        public static string ResourceText852 => GetString(nameof(ResourceText852));
        public static string ResourceText122 => GetString(nameof(ResourceText122));
        public static string ResourceText123 => GetString(nameof(ResourceText123));
        public static string ResourceText26 => GetString(nameof(ResourceText26));
        public static string ResourceText804 => GetString(nameof(ResourceText804));
        public static string ResourceText805 => GetString(nameof(ResourceText805));
        public static string ResourceText806 => GetString(nameof(ResourceText806));
        public static string ResourceText807 => GetString(nameof(ResourceText807));
        public static string ResourceText853 => GetString(nameof(ResourceText853));
        public static string ResourceText854 => GetString(nameof(ResourceText854));
        public static string ResourceText855 => GetString(nameof(ResourceText855));
        public static string ResourceText856 => GetString(nameof(ResourceText856));
        public static string ResourceText857 => GetString(nameof(ResourceText857));
        public static string ResourceText821 => GetString(nameof(ResourceText821));
        public static string ResourceText822 => GetString(nameof(ResourceText822));
        public static string ResourceText823 => GetString(nameof(ResourceText823));
        public static string ResourceText824 => GetString(nameof(ResourceText824));
        public static string ResourceText825 => GetString(nameof(ResourceText825));
    }
}
