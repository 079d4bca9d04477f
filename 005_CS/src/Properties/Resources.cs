using System.Drawing;

namespace CS.Properties
{
    /// <summary>
    /// The program's images: blank placeholders for the decimal buttons.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap increaseDecimals
        {
            get { return new Bitmap(22, 22); }
        }

        internal static Bitmap decreaseDecimals
        {
            get { return new Bitmap(22, 22); }
        }
    }
}
