// Stand-in for the CAD host: transparency values of layers and objects, the kinds of hatch
// pattern names, and the reserved names (ByLayer, ByBlock) as the host shows them.
using System;

namespace Autodesk.AutoCAD.Colors
{
    public enum TransparencyMethod
    {
        ByLayer,
        ByBlock,
        ByAlpha
    }

    /// <summary>ByLayer, ByBlock, or an alpha from 0 (clear) to 255 (opaque).</summary>
    public struct Transparency
    {
        readonly TransparencyMethod method;
        readonly byte alpha;

        public Transparency(TransparencyMethod method)
        {
            this.method = method;
            alpha = 255;
        }

        public Transparency(byte alpha)
        {
            method = TransparencyMethod.ByAlpha;
            this.alpha = alpha;
        }

        public bool IsByLayer { get { return method == TransparencyMethod.ByLayer; } }
        public bool IsByBlock { get { return method == TransparencyMethod.ByBlock; } }
        public bool IsByAlpha { get { return method == TransparencyMethod.ByAlpha; } }
        public byte Alpha { get { return alpha; } }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LayerTableRecord
    {
        /// <summary>New layers are opaque.</summary>
        public Colors.Transparency Transparency { get; set; } = new Colors.Transparency((byte)255);
    }

    public enum PatPatternCategory
    {
        InvalidPatternName,
        SolidFill,
        CustomDefined,
        Predefined
    }

    public static class HatchPatterns
    {
        /// <summary>SOLID fills, _USER is a user-defined pattern, any other name a predefined one.</summary>
        public static PatPatternCategory ValidPatternName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return PatPatternCategory.InvalidPatternName;
            if (string.Equals(name, "SOLID", StringComparison.OrdinalIgnoreCase))
                return PatPatternCategory.SolidFill;
            if (string.Equals(name, "_USER", StringComparison.OrdinalIgnoreCase))
                return PatPatternCategory.CustomDefined;
            return PatPatternCategory.Predefined;
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public enum ReservedStringEnumType
    {
        ByLayer,
        ByBlock
    }

    public static class Utilities
    {
        /// <summary>The name as the host shows it ("ByLayer"), or upper case as typed ("BYLAYER").</summary>
        public static string GetReservedString(ReservedStringEnumType type, bool upperCase)
        {
            string name = type == ReservedStringEnumType.ByLayer ? "ByLayer" : "ByBlock";
            return upperCase ? name.ToUpperInvariant() : name;
        }
    }
}
