// Stand-in for the CAD host: text styles and the text members the macro recorder keeps of an
// edited text (style, justification, line spacing, columns, background), the class id of an
// entity, the colour names and the colour converter.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AttachmentPoint
    {
        TopLeft = 1,
        BaseLeft = 10
    }

    public enum LineSpacingStyle
    {
        AtLeast = 1,
        Exactly = 2
    }

    public enum FlowDirection
    {
        LeftToRight = 1,
        ByStyle = 5
    }

    public enum AnnotativeStates
    {
        NotApplicable = 0,
        False = 1,
        True = 2
    }

    public enum ColumnType
    {
        NoColumns = 0,
        StaticColumns = 1,
        DynamicColumns = 2
    }

    public partial class TextStyleTable : SymbolTable
    {
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
    }

    public partial class Database
    {
        /// <summary>The text style table, with its Standard style, made the first time it is asked for.</summary>
        public ObjectId TextStyleTableId
        {
            get
            {
                var table = Objects.OfType<TextStyleTable>().FirstOrDefault();
                if (table == null)
                {
                    table = Register(new TextStyleTable());
                    table.Add(new TextStyleTableRecord { Name = "Standard" });
                }
                return table.ObjectId;
            }
        }

        /// <summary>The current text style.</summary>
        public ObjectId Textstyle
        {
            // The current text style is always Standard in this stub, whereas the host returns
            // whichever style is set as current in the drawing.
            get { return ((TextStyleTable)TextStyleTableId.Target)["Standard"]; }
        }
    }

    public abstract partial class Entity
    {
        /// <summary>The id of the entity's class, the same for every entity of a kind.</summary>
        public Guid ClassID
        {
            get
            {
                // The class id is derived here from a hash of the DXF name, whereas the host
                // returns the id registered for the entity's class.
                using (var md5 = MD5.Create())
                    return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(DxfName)));
            }
        }
    }

    public partial class DBText
    {
        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;

        public ObjectId TextStyleId
        {
            get { return ((TextStyleTable)Database.TextStyleTableId.Target)[TextStyleName]; }
            set { TextStyleName = ((TextStyleTableRecord)value.Target).Name; }
        }

        /// <summary>The console's texts hold no fields: the text as it is.</summary>
        public string getTextWithFieldCodes()
        {
            return TextString;
        }
    }

    public partial class MText
    {
        public string TextStyleName { get; set; } = "Standard";
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public double LineSpaceDistance { get; set; }
        public double LineSpacingFactor { get; set; } = 1.0;
        public LineSpacingStyle LineSpacingStyle { get; set; } = LineSpacingStyle.AtLeast;
        public FlowDirection FlowDirection { get; set; } = FlowDirection.LeftToRight;
        public AnnotativeStates Annotative { get; set; } = AnnotativeStates.False;
        public ColumnType ColumnType { get; set; } = ColumnType.NoColumns;
        public int ColumnCount { get; set; } = 1;
        public bool ColumnFlowReversed { get; set; }
        public double ColumnGutterWidth { get; set; }
        public double ColumnWidth { get; set; }
        public double Height { get; set; }
        public bool BackgroundFill { get; set; }
        public bool UseBackgroundColor { get; set; }
        public double BackgroundScaleFactor { get; set; } = 1.5;
        public Color BackgroundFillColor { get; set; }

        public ObjectId TextStyleId
        {
            get { return ((TextStyleTable)Database.TextStyleTableId.Target)[TextStyleName]; }
            set { TextStyleName = ((TextStyleTableRecord)value.Target).Name; }
        }

        public string getMTextWithFieldCodes()
        {
            // Contents comes back as it is, with no field codes, unlike the host, which puts field
            // codes in place of field values.
            return Contents;
        }
    }

    public partial class Transaction
    {
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            // openErased and forceOpenOnLockedLayer are ignored in this stub; the host uses them
            // to allow opening an erased object or one on a locked layer.
            return GetObject(id, mode);
        }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public partial class Color
    {
        /// <summary>A colour of a colour book has a name; the console's colours have none.</summary>
        public string ColorName { get; private set; }
        public string BookName { get; private set; }
        public bool HasColorName { get { return ColorName != null; } }
    }

    /// <summary>Reads a colour as typed: an index, "r,g,b", BYLAYER or BYBLOCK.</summary>
    public partial class ColorConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            text = text.Trim();
            if (text.Equals("BYLAYER", StringComparison.OrdinalIgnoreCase))
                return Color.FromColorIndex(ColorMethod.ByLayer, 256);
            if (text.Equals("BYBLOCK", StringComparison.OrdinalIgnoreCase))
                return Color.FromColorIndex(ColorMethod.ByBlock, 0);
            var parts = text.Split(',');
            if (parts.Length == 3)
                return Color.FromRgb(byte.Parse(parts[0], CultureInfo.InvariantCulture), byte.Parse(parts[1], CultureInfo.InvariantCulture), byte.Parse(parts[2], CultureInfo.InvariantCulture));
            return Color.FromColorIndex(ColorMethod.ByAci, short.Parse(text, CultureInfo.InvariantCulture));
        }
    }
}
