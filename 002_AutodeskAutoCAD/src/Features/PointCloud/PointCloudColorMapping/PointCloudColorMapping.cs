/*
 * Gives typed access to the colour mapping dialog's localized strings. A single ResourceManager is
 * created on first use from this assembly's embedded resources. Each property then looks up its
 * own key for the current UI culture, so the text follows the user's language without caching.
 */
namespace Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping
{
    /// <summary>
    /// The strings of the colour mapping dialog: its ramp menu and the point classification names.
    /// </summary>
    internal static class PointCloudColorMapping
    {
        static System.Resources.ResourceManager resourceMan;

        static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created lazily on the first property read and reused after that.
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource name exactly, or every lookup
                    // fails.
                    resourceMan = new System.Resources.ResourceManager("Autodesk.AutoCAD.Windows.Features.PointCloudColorMapping.PointCloudColorMapping", typeof(PointCloudColorMapping).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Each key is spelled exactly like its property; a key missing from the resources gives
        /// null instead of text.
        /// </summary>
        public static string EditColor
        {
            get { return ResourceManager.GetString("EditColor"); }
        }

        public static string AddColor
        {
            get { return ResourceManager.GetString("AddColor"); }
        }

        public static string DeleteColor
        {
            get { return ResourceManager.GetString("DeleteColor"); }
        }

        public static string ReverseColorOrder
        {
            get { return ResourceManager.GetString("ReverseColorOrder"); }
        }

        public static string RerampColors
        {
            get { return ResourceManager.GetString("RerampColors"); }
        }

        /// <summary>
        /// The classification names follow, looked up in the same way.
        /// </summary>
        public static string Createdneverclassified
        {
            get { return ResourceManager.GetString("Createdneverclassified"); }
        }

        public static string Unclassified
        {
            get { return ResourceManager.GetString("Unclassified"); }
        }

        public static string Ground
        {
            get { return ResourceManager.GetString("Ground"); }
        }

        public static string LowVegetation
        {
            get { return ResourceManager.GetString("LowVegetation"); }
        }

        public static string MediumVegetation
        {
            get { return ResourceManager.GetString("MediumVegetation"); }
        }

        public static string HighVegetation
        {
            get { return ResourceManager.GetString("HighVegetation"); }
        }

        public static string Building
        {
            get { return ResourceManager.GetString("Building"); }
        }

        public static string LowPointnoise
        {
            get { return ResourceManager.GetString("LowPointnoise"); }
        }

        public static string ModelKeypointmasspoint
        {
            get { return ResourceManager.GetString("ModelKeypointmasspoint"); }
        }

        public static string Water
        {
            get { return ResourceManager.GetString("Water"); }
        }

        public static string Reserved
        {
            get { return ResourceManager.GetString("Reserved"); }
        }

        public static string OverlapPoints
        {
            get { return ResourceManager.GetString("OverlapPoints"); }
        }
    }
}
