// Namespaces that files import and from which they use nothing.
namespace JALVORO.PL.Presenters { internal static class NamespaceMarker { } }
namespace JALVORO.DL.Rep { internal static class NamespaceMarker { } }
namespace JALVORO.PL.Extensions { internal static class NamespaceMarker { } }
namespace JALVORO.HstApp { internal static class NamespaceMarker { } }
namespace JALVORO.Model { internal static class NamespaceMarker { } }
namespace JALVORO.PL.Converters.BindingConverters { internal static class NamespaceMarker { } }
namespace JALVORO.Services { internal static class NamespaceMarker { } }
namespace JALVORO.ViewModels { internal static class NamespaceMarker { } }
