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

        /// <summary>The patterns of the host's pattern file, after the solid fill.</summary>
        public static string[] PatternNames
        {
            get { return new[] { "SOLID", "ANSI31", "ANSI32", "ANSI33", "ANSI34", "ANSI35", "ANSI36", "ANSI37", "ANSI38" }; }
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public enum ReservedStringEnumType
    {
        ByLayer,
        ByBlock,
        Model,
        LT_NEW_TAB
    }

    public static class Utilities
    {
        /// <summary>
        /// A reserved name in the language shown (localized) or as stored in the drawing; the
        /// stand-in shows the stored names. Model space and the model layout tab are "Model".
        /// </summary>
        public static string GetReservedString(ReservedStringEnumType type, bool localized)
        {
            switch (type)
            {
                case ReservedStringEnumType.ByLayer:
                    return "ByLayer";
                case ReservedStringEnumType.ByBlock:
                    return "ByBlock";
                default:
                    return "Model";
            }
        }
    }
}
