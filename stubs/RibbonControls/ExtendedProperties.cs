// Stand-in for the ribbon/menu/tooltip control library: the provider of the extended properties
// of ribbon tabs, which has to listen before a workspace switch. Nothing is drawn; it keeps only
// whether it listens.
namespace Autodesk.Internal.Windows
{
    public static class ExtendedPropertyProvider
    {
        public static bool IsRegistered { get; private set; }

        public static void RegisterEvent()
        {
            IsRegistered = true;
        }
    }
}
