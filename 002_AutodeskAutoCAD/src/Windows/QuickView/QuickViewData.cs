using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// One thumbnail of a quick view list: its level, its place in the list, its name, its image
    /// and the images of its two buttons.
    /// </summary>
    internal class QuickViewData
    {
        public QuickViewData(int level, int index)
        {
            Level = level;
            Index = index;
        }

        public int Level { get; private set; }
        public int Index { get; private set; }
        public string ImageName { get; set; }
        public bool HasChild { get; set; }
        public bool IsImageNameEditable { get; set; }
        public BitmapSource Image { get; set; }
        public ImageSource LeftButtonImage { get; set; }
        public ImageSource RightButtonImage { get; set; }
    }
}
