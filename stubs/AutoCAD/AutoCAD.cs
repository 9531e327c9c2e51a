// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.*): namespaces that Dralerel imports and from which nothing is called.
namespace Autodesk.AutoCAD.Geometry { internal static class NamespaceMarker { } }
namespace Autodesk.AutoCAD.Colors { internal static class NamespaceMarker { } }
