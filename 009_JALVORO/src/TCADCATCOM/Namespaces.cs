// Namespaces of the library that JALVORO imports and from which it calls nothing.
namespace TCADCATCOM.DL.Enums { internal static class NamespaceMarker { } }
namespace TCADCATCOM.DL.Service { internal static class NamespaceMarker { } }
namespace TCADCATCOM.BL.Helpers { internal static class NamespaceMarker { } }
namespace TCADCATCOM.Calculation { internal static class NamespaceMarker { } }
namespace TCADCATCOM.PL.ViewModels { internal static class NamespaceMarker { } }
namespace TCADCATCOM.PL.Views { internal static class NamespaceMarker { } }
namespace TCADCOMMON.CM { internal static class NamespaceMarker { } }
