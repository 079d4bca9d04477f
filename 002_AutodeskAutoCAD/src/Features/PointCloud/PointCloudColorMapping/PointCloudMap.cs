using System.Collections.Generic;

namespace Autodesk.AutoCAD.Features.PointCloud.PointCloudColorMapping
{
    /// <summary>
    /// What the colour mapping dialog edits: the scheme shown, the point cloud whose limits it
    /// uses, and the classification entries selected together (a change to one is copied to all).
    /// </summary>
    public class PointCloudMap
    {
        public static List<ClassificationRamp.Spec> Selected { get; } = new List<ClassificationRamp.Spec>();

        public Ramp DefaultScheme2 { get; set; }

        public PointCloud PC { get; set; }
    }
}
