namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// Holds the application's one ribbon palette set. It is created by the first RIBBON command
    /// and dropped again when the host destroys its window.
    /// </summary>
    public static class RibbonServices
    {
        static RibbonPaletteSet mRibbonPaletteSet;

        public static RibbonPaletteSet RibbonPaletteSet
        {
            get { return mRibbonPaletteSet; }
        }

        /// <summary>
        /// Creates and initializes the palette set once.
        /// </summary>
        public static void CreateRibbonPaletteSet()
        {
            if (mRibbonPaletteSet != null)
            {
                return;
            }

            mRibbonPaletteSet = new RibbonPaletteSet();
            mRibbonPaletteSet.Destroy += RibbonPaletteSet_Destroy;
            mRibbonPaletteSet.Initialize();
        }

        static void RibbonPaletteSet_Destroy(object sender, System.EventArgs e)
        {
            mRibbonPaletteSet.Destroy -= RibbonPaletteSet_Destroy;
            mRibbonPaletteSet = null;
        }
    }
}
