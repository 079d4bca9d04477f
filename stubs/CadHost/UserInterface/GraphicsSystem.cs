// Stand-in for the CAD host: the configuration of its graphics system (hardware acceleration and
// the effects it can draw). The console has no graphics card, so hardware acceleration is not
// available and the drawing is drawn by the software device; the settings are kept for the
// session.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.GraphicsSystem
{
    public enum EffectListType
    {
        CurrentUI,
        Hardware,
        Software,
        InitialSuggestion
    }

    /// <summary>One effect of the graphics system and its state.</summary>
    public class EffectStatus
    {
        bool enabled;

        public event EventHandler EffectOnChanged;

        public bool Available { get; set; }
        public string EffectName { get; set; }
        public string EffectUniqueString { get; set; }
        public int FeatureLevel { get; set; }
        public bool Recommended { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                if (EffectOnChanged != null)
                    EffectOnChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The state the dialog shows.</summary>
        public bool DisplayedEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
    }

    /// <summary>The graphics card as certified for the host; no card is known to the stand-in.</summary>
    public class CertificationData
    {
        public string CardName { get; set; }
        public string DriverVersion { get; set; }
        public string TuningDate { get; set; }
        public int CertificationStatus { get; set; }
        public string HardwareID { get; set; }
        public int HardwareFeatureLevel { get; set; }
        public int SoftwareFeatureLevel { get; set; }
        public string FailedDevices { get; set; }
        public string ProductDriverURL { get; set; }
    }

    public class Configuration : IDisposable
    {
        /// <summary>The effects: name, unique string, feature level; their on/off state is kept per session.</summary>
        static readonly string[][] effects =
        {
            new[] { "SmoothLineDisplay", "EFFECT_SMOOTH_LINE", "21" },
            new[] { "HighQualityGeometry", "EFFECT_HQ_GEOMETRY", "30" },
            new[] { "LineFadingOff", "EFFECT_LINE_FADING_OFF", "21" },
            new[] { "AdvancedMaterialEffects", "EFFECT_ADV_MATERIAL", "30" },
            new[] { "FullShadowDisplay", "EFFECT_FULL_SHADOWS", "30" },
            new[] { "PerPixelLighting", "EFFECT_PER_PIXEL_LIGHTING", "30" }
        };

        static readonly Dictionary<string, bool> enabledEffects = new Dictionary<string, bool>();
        static bool hardwareAcceleration;
        static bool adaptiveDegradation = true;

        public int FrameRate { get { return 5; } }

        public bool AdaptiveDegradation
        {
            get { return adaptiveDegradation; }
            set { adaptiveDegradation = value; }
        }

        public bool DiscardBackFaces { get { return true; } }
        public bool DynamicTessellation { get { return true; } }
        public bool GenerateVertexNormals { get { return true; } }
        public string Handedness { get { return "Right"; } }
        public int MaxLODs { get { return 8; } }
        public bool RedrawOnWindowExpose { get { return false; } }
        public double SurfaceTessellationTolerance { get { return 0.01; } }
        public bool Transparency { get { return true; } }

        public bool IsHardwareAccelerationAvailable()
        {
            return false;
        }

        public bool IsHardwareAccelerationRecommended()
        {
            return false;
        }

        public bool IsHardwareAccelerationEnabled()
        {
            return hardwareAcceleration && IsHardwareAccelerationAvailable();
        }

        public bool IsNoHardwareOverrideEnabled()
        {
            return false;
        }

        public string GetVirtualDeviceName()
        {
            return "SoftwareVirtualDevice";
        }

        public CertificationData GetCertificationData()
        {
            return new CertificationData { CardName = "", DriverVersion = "", TuningDate = "", HardwareID = "", FailedDevices = "", ProductDriverURL = "" };
        }

        /// <summary>The effects; with no graphics card only the 2D software effects are available.</summary>
        public List<EffectStatus> GetEffectList(EffectListType type)
        {
            List<EffectStatus> list = new List<EffectStatus>();
            foreach (string[] effect in effects)
            {
                int level = int.Parse(effect[2]);
                bool available = type == EffectListType.Hardware ? false : level <= 21;
                bool enabled;
                if (!enabledEffects.TryGetValue(effect[1], out enabled))
                    enabled = available;
                list.Add(new EffectStatus
                {
                    EffectName = effect[0],
                    EffectUniqueString = effect[1],
                    FeatureLevel = level,
                    Available = available,
                    Enabled = type == EffectListType.InitialSuggestion ? available : enabled && available,
                    Recommended = available
                });
            }
            return list;
        }

        public void setHardwareAcceleration(bool enable)
        {
            hardwareAcceleration = enable;
        }

        public void SetFeatureEnabled(string uniqueString, bool enable)
        {
            enabledEffects[uniqueString] = enable;
        }

        /// <summary>Applies the settings: the console draws nothing, so there is nothing to redraw.</summary>
        public void Configure()
        {
        }

        public void Dispose()
        {
        }
    }
}
