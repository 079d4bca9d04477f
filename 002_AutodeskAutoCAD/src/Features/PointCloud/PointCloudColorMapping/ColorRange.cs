using System.Windows.Media;

namespace Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping
{
    /// <summary>
    /// One colour of a colour ramp and the range of values it stands for.
    /// </summary>
    public struct ColorRange
    {
        public Color RangeColor { get; set; }
        public double RangeStart { get; set; }
        public double RangeEnd { get; set; }
    }
}
