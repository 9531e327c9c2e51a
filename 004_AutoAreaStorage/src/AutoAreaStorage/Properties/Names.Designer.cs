using System.Globalization;
using System.Resources;

namespace AutoAreaStorage.Properties
{
    /// <summary>
    /// The GUIDs and names of the schema that keeps AutoArea's data on the project (Names.resx).
    /// </summary>
    internal static class Names
    {
        private static ResourceManager resourceMan;

        internal static CultureInfo Culture { get; set; }

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("AutoAreaStorage.Properties.Names", typeof(Names).Assembly);

        internal static string SchemaBuilderGuid => ResourceManager.GetString(nameof(SchemaBuilderGuid), Culture);

        internal static string ApplicationGuid => ResourceManager.GetString(nameof(ApplicationGuid), Culture);

        internal static string SchemaName => ResourceManager.GetString(nameof(SchemaName), Culture);

        internal static string SchemaDocumentation => ResourceManager.GetString(nameof(SchemaDocumentation), Culture);
    }
}
