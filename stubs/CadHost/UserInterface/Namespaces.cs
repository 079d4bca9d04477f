// Stand-in for the CAD host: namespaces of the host that the user-interface layer imports
// without calling any of their members. Each holds one empty internal class only so that the
// imports resolve.
namespace Autodesk.AutoCAD.UIFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.UIFramework.Workspaces
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.Windows.Controls
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.LayoutSwitch
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.Interop
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    internal static class NamespaceMarker
    {
    }
}
