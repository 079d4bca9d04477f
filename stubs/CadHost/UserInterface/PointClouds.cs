// Stand-in for the CAD host: point clouds as the ribbon's point cloud controls see them (their
// colour map of schemes, their per-point properties and stylization). The in-memory drawing holds
// no point clouds, so there is no colour map and nothing to regenerate.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PointCloudProperty
    {
        Normal,
        Intensity,
        Classification
    }

    public enum PointCloudState
    {
        kUndefined,
        kDefined
    }

    /// <summary>How a point cloud is coloured, and which colour ramp kind a scheme belongs to.</summary>
    public enum PointCloudStylizationType
    {
        DisplayAsObjects,
        DisplayAsRGB,
        DisplayAsIntensity,
        DisplayAsElevation,
        DisplayAsClassification,
        DisplayAsAdaptiveRGB,
        ElevationRamp,
        IntensityRamp,
        ClassificationRamp
    }

    public class PointCloud : Entity
    {
        public override string DxfName { get { return "ACDBPOINTCLOUD"; } }

        public override IEnumerable<Geometry.Point3d> ListPoints()
        {
            yield break;
        }

        /// <summary>Redraws the point clouds: there are none in the stand-in's drawing.</summary>
        public static void RegenPointClouds()
        {
        }
    }

    public class PointCloudEx : Entity
    {
        readonly Dictionary<PointCloudProperty, PointCloudState> properties = new Dictionary<PointCloudProperty, PointCloudState>();

        public override string DxfName { get { return "ACDBPOINTCLOUDEX"; } }

        public override IEnumerable<Geometry.Point3d> ListPoints()
        {
            yield break;
        }

        public PointCloudState HasProperty(PointCloudProperty property)
        {
            PointCloudState state;
            return properties.TryGetValue(property, out state) ? state : PointCloudState.kUndefined;
        }
    }

    public class PointCloudColorRamp
    {
        public string Name { get; set; }
    }

    public class PointCloudClassificationColorRamp
    {
        public string Name { get; set; }
    }

    /// <summary>The drawing's colour schemes of point clouds, by GUID.</summary>
    public class PointCloudColorMap : DBObject
    {
        readonly Dictionary<string, PointCloudColorRamp> colorSchemes = new Dictionary<string, PointCloudColorRamp>();
        readonly Dictionary<string, PointCloudClassificationColorRamp> classificationSchemes = new Dictionary<string, PointCloudClassificationColorRamp>();

        /// <summary>The map of the drawing; null when the drawing has none (it has no point clouds).</summary>
        public static ObjectId GetColorMapId(Database db)
        {
            return ObjectId.Null;
        }

        public IEnumerable<string> ColorSchemeGUIDs { get { return colorSchemes.Keys; } }
        public IEnumerable<string> ClassificationSchemeGUIDs { get { return classificationSchemes.Keys; } }

        public void ColorScheme(string guid, out PointCloudColorRamp scheme)
        {
            colorSchemes.TryGetValue(guid, out scheme);
        }

        public void ClassificationScheme(string guid, out PointCloudClassificationColorRamp scheme)
        {
            classificationSchemes.TryGetValue(guid, out scheme);
        }
    }
}
