/*
 * Builds one DataSet of eighteen tables that are saved and loaded as XML by table and column name.
 * Every table derives from SettingsTable, which creates its columns from alternating name/type
 * pairs, optionally sets a primary key that numbers itself from 1 when it is an int, and makes its
 * rows instances of a typed row class. Those row classes derive from SettingsRow and turn each
 * property into a read or write of the column with the same name. The AddXRow helpers go through
 * AddRow, which lines the given values up with the last columns and leaves a leading numbered key
 * to AutoIncrement.
 */
using System;
using System.Data;

namespace GARDENIA
{
    /// <summary>
    /// The drafting settings that the cut/fill commands and their dialogs read and write
    /// (AEC_CutFill_DimSettings.xml): a typed data set in its plainest form.
    /// </summary>
    public partial class DimSettings : DataSet
    {
        /// <summary>
        /// Builds the tables in a fixed order; the DataSetName and each table name become element
        /// names when the set is written with WriteXml, so changing one changes the XML that the
        /// settings file must hold.
        /// </summary>
        public DimSettings()
        {
            DataSetName = "DimSettings";
            // Add hands back the table it was given, so each line both registers the table in
            // Tables and keeps the typed reference that callers such as the dialogs bind their
            // grids to.
            Options = Add(new OptionsDataTable());
            DimNodes = Add(new DimNodesDataTable());
            TextSizes = Add(new TextSizesDataTable());
            DimLeaders_New = Add(new DimLeaders_NewDataTable());
            DimLeaders_SDL = Add(new DimLeaders_SDLDataTable());
            DimArrows = Add(new DimArrowsDataTable());
            DimCoOrdinates = Add(new DimCoOrdinatesDataTable());
            OGLs = Add(new OGLsDataTable());
            PvmtLayers = Add(new PvmtLayersDataTable());
            PvmtLayersChild = Add(new PvmtLayersChildDataTable());
            ExtraLabels = Add(new ExtraLabelsDataTable());
            Blocks = Add(new BlocksDataTable());
            DataLabels = Add(new DataLabelsDataTable());
            PavementLayers = Add(new PavementLayersDataTable());
            EntitySettings = Add(new EntitySettingsDataTable());
            SlopeProtection = Add(new SlopeProtectionDataTable());
            AutoCammandList = Add(new AutoCammandListDataTable());
            CustomLayers = Add(new CustomLayersDataTable());
        }

        public OptionsDataTable Options { get; private set; }
        public DimNodesDataTable DimNodes { get; private set; }
        public TextSizesDataTable TextSizes { get; private set; }
        public DimLeaders_NewDataTable DimLeaders_New { get; private set; }
        public DimLeaders_SDLDataTable DimLeaders_SDL { get; private set; }
        public DimArrowsDataTable DimArrows { get; private set; }
        public DimCoOrdinatesDataTable DimCoOrdinates { get; private set; }
        public OGLsDataTable OGLs { get; private set; }
        public PvmtLayersDataTable PvmtLayers { get; private set; }
        public PvmtLayersChildDataTable PvmtLayersChild { get; private set; }
        public ExtraLabelsDataTable ExtraLabels { get; private set; }
        public BlocksDataTable Blocks { get; private set; }
        public DataLabelsDataTable DataLabels { get; private set; }
        public PavementLayersDataTable PavementLayers { get; private set; }
        public EntitySettingsDataTable EntitySettings { get; private set; }
        public SlopeProtectionDataTable SlopeProtection { get; private set; }
        public AutoCammandListDataTable AutoCammandList { get; private set; }
        public CustomLayersDataTable CustomLayers { get; private set; }

        /// <summary>
        /// Tables.Add refuses a second table of the same name, so each table class must use a
        /// distinct name.
        /// </summary>
        T Add<T>(T table) where T : DataTable
        {
            Tables.Add(table);
            return table;
        }

        /// <summary>
        /// A table of typed rows. Columns are given as name/type pairs; the key column, when
        /// named, is the primary key, and an int key numbers itself from 1.
        /// </summary>
        public abstract class SettingsTable<TRow> : DataTable where TRow : DataRow
        {
            /// <summary>
            /// columns alternates a name and a Type and must have even length; for example
            /// ("Entity", typeof(string), "Color", typeof(int)) yields two columns, Entity as
            /// string and Color as int, in that order.
            /// </summary>
            protected SettingsTable(string name, string key, params object[] columns) : base(name)
            {
                for (int i = 0; i < columns.Length; i += 2)
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                // With a null key the table gets no primary key, and Find on it throws rather than
                // returning null.
                if (key != null)
                {
                    DataColumn keyColumn = Columns[key];
                    // Only an int key numbers itself; a string key, such as Entity in
                    // EntitySettings, must be given by the caller.
                    if (keyColumn.DataType == typeof(int))
                    {
                        keyColumn.AutoIncrement = true;
                        // Seed 1 with the default step of 1 numbers new rows 1, 2, 3 and so on.
                        keyColumn.AutoIncrementSeed = 1;
                    }
                    // A primary key column becomes unique and non-null, which lets Rows.Find look
                    // a row up by it and makes a duplicate key throw when the row is added.
                    PrimaryKey = new[] { keyColumn };
                }
            }

            /// <summary>
            /// Returns the row at a position in Rows, cast to the typed row; a position outside the
            /// rows throws.
            /// </summary>
            public TRow this[int index] { get { return (TRow)Rows[index]; } }

            /// <summary>
            /// Together with NewRowFromBuilder this makes NewRow, and the rows built when the XML
            /// is read, instances of TRow, so the casts in the indexer, AddRow and Find succeed.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Tables declared on plain DataRow, TextSizes and CustomLayers, keep the base row
                // creation.
                if (typeof(TRow) == typeof(DataRow))
                    return base.NewRowFromBuilder(builder);
                // Calls the row class's public constructor that takes a DataRowBuilder; every
                // concrete row class in this set declares one, and a class without it would make
                // NewRow throw.
                return (TRow)Activator.CreateInstance(typeof(TRow), builder);
            }

            /// <summary>Adds a row from the values of the columns after the numbered key.</summary>
            protected TRow AddRow(params object[] values)
            {
                // NewRow gives a detached row holding each column's default, with an
                // auto-incrementing key already numbered.
                var row = (TRow)NewRow();
                var items = new object[Columns.Count];
                // The values fill the last columns: OGLs has six columns and AddOGLsRow passes
                // five, so offset is 1 and the OGLID slot stays null; as many values as columns
                // gives offset 0, and more values than columns makes Array.Copy throw.
                int offset = items.Length - values.Length;
                Array.Copy(values, 0, items, offset, values.Length);
                // A null entry in ItemArray leaves that column's value as it is, so the number
                // NewRow gave the key survives.
                row.ItemArray = items;
                // A key that is already present throws ConstraintException here, and the row is
                // not added.
                Rows.Add(row);
                return row;
            }

            protected TRow Find(object key)
            {
                // Rows.Find matches the primary key value; no match returns null, which the cast
                // lets through, so callers must test the result for null.
                return (TRow)Rows.Find(key);
            }
        }

        /// <summary>A row whose typed members read and write its columns by name.</summary>
        public abstract class SettingsRow : DataRow
        {
            protected SettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The cast unboxes the stored object: a DBNull value throws InvalidCastException, as
            /// does a column whose type differs from T, so callers test with the IsXNull methods
            /// first where a column may be null.
            /// </summary>
            protected T Get<T>(string column)
            {
                return (T)this[column];
            }

            protected void Set(string column, object value)
            {
                // Writes go through the DataRow indexer, which leaves the row marked as changed
                // until AcceptChanges, which SaveSettings calls before writing the file.
                this[column] = value;
            }
        }

        public class OptionsDataTable : SettingsTable<OptionsRow>
        {
            /// <summary>
            /// One bool column and no key, so the single value of AddOptionsRow lands at offset 0.
            /// </summary>
            public OptionsDataTable() : base("Options", null, "SeparateAreas", typeof(bool))
            {
            }

            public OptionsRow AddOptionsRow(bool SeparateAreas)
            {
                return AddRow(SeparateAreas);
            }
        }

        public class OptionsRow : SettingsRow
        {
            public OptionsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public bool SeparateAreas { get { return Get<bool>("SeparateAreas"); } set { Set("SeparateAreas", value); } }
        }

        public class DimNodesDataTable : SettingsTable<DimNodesRow>
        {
            /// <summary>
            /// Eleven columns keyed on DimID, numbered from 1; TextSizeID is stored as double and
            /// IsBothDir as string, and the row properties read them with those same types.
            /// </summary>
            public DimNodesDataTable() : base("DimNodes", "DimID", "DimID", typeof(int), "LaneName", typeof(string),
                "NodeFrom", typeof(int), "NodeTo", typeof(int), "Y_Ordinate", typeof(double), "IsRelative", typeof(bool),
                "IsBothDir", typeof(string), "TextSizeID", typeof(double), "DimStyleID", typeof(string),
                "textRotation", typeof(double), "TextStyle", typeof(string))
            {
            }
        }

        public class DimNodesRow : SettingsRow
        {
            public DimNodesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string LaneName { get { return Get<string>("LaneName"); } set { Set("LaneName", value); } }
            public int NodeFrom { get { return Get<int>("NodeFrom"); } set { Set("NodeFrom", value); } }
            public int NodeTo { get { return Get<int>("NodeTo"); } set { Set("NodeTo", value); } }
            public double Y_Ordinate { get { return Get<double>("Y_Ordinate"); } set { Set("Y_Ordinate", value); } }
            public bool IsRelative { get { return Get<bool>("IsRelative"); } set { Set("IsRelative", value); } }
            public string IsBothDir { get { return Get<string>("IsBothDir"); } set { Set("IsBothDir", value); } }
            public double TextSizeID { get { return Get<double>("TextSizeID"); } set { Set("TextSizeID", value); } }
            public string DimStyleID { get { return Get<string>("DimStyleID"); } set { Set("DimStyleID", value); } }
            public double textRotation { get { return Get<double>("textRotation"); } set { Set("textRotation", value); } }
            public string TextStyle { get { return Get<string>("TextStyle"); } set { Set("TextStyle", value); } }
            /// <summary>
            /// Test these columns for DBNull before reading them, since the typed getters throw on
            /// it.
            /// </summary>
            public bool IsIsRelativeNull() { return IsNull("IsRelative"); }
            public bool IsIsBothDirNull() { return IsNull("IsBothDir"); }
            public bool IsTextSizeIDNull() { return IsNull("TextSizeID"); }
            public bool IsDimStyleIDNull() { return IsNull("DimStyleID"); }
        }

        public class TextSizesDataTable : SettingsTable<DataRow>
        {
            /// <summary>
            /// Declares no columns and no key; its rows stay plain DataRow and are read by column
            /// name.
            /// </summary>
            public TextSizesDataTable() : base("TextSizes", null)
            {
            }
        }

        /// <summary>The columns that the leader, arrow and coordinate label settings share.</summary>
        public abstract class DimLabelRow : SettingsRow
        {
            protected DimLabelRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These read by column name, so each table whose rows derive from this class must
            /// declare all six columns, as LeaderColumns, DimArrows and DimCoOrdinates do; Heigth
            /// is the column's exact name.
            /// </summary>
            public int IsBothDirsID { get { return Get<int>("IsBothDirsID"); } set { Set("IsBothDirsID", value); } }
            public double Length { get { return Get<double>("Length"); } set { Set("Length", value); } }
            public double Heigth { get { return Get<double>("Heigth"); } set { Set("Heigth", value); } }
            public int StyleID { get { return Get<int>("StyleID"); } set { Set("StyleID", value); } }
            public string NodeVal { get { return Get<string>("NodeVal"); } set { Set("NodeVal", value); } }
            public string StyleVal { get { return Get<string>("StyleVal"); } set { Set("StyleVal", value); } }
        }

        /// <summary>A leader setting row: the shared label columns plus angle and rotation.</summary>
        public abstract class DimLeaderRow : DimLabelRow
        {
            protected DimLeaderRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Angle and Rotation are present in LeaderColumns and in DimCoOrdinates, the tables
            /// whose rows derive from this class.
            /// </summary>
            public double Angle { get { return Get<double>("Angle"); } set { Set("Angle", value); } }
            public double Rotation { get { return Get<double>("Rotation"); } set { Set("Rotation", value); } }
        }

        /// <summary>
        /// One column list for both leader tables, so DimLeaders_New and DimLeaders_SDL keep
        /// identical columns: ten in all, with DimID first.
        /// </summary>
        static readonly object[] LeaderColumns =
        {
            "DimID", typeof(int), "IsBothDirsID", typeof(int), "Length", typeof(double), "Angle", typeof(double),
            "Heigth", typeof(double), "Rotation", typeof(double), "StyleID", typeof(int), "NodeVal", typeof(string),
            "StyleVal", typeof(string), "Scale", typeof(double)
        };

        public class DimLeaders_NewDataTable : SettingsTable<DimLeaders_NewRow>
        {
            /// <summary>
            /// Passing the array itself as the params argument hands over all ten name/type pairs;
            /// DimID is the int key and so numbers itself.
            /// </summary>
            public DimLeaders_NewDataTable() : base("DimLeaders_New", "DimID", LeaderColumns)
            {
            }

            /// <summary>
            /// Takes DimID with the other nine, so ten values meet ten columns, the offset is 0 and
            /// the given DimID is stored in place of the automatic number.
            /// </summary>
            public DimLeaders_NewRow AddDimLeaders_NewRow(int DimID, int IsBothDirsID, double Length, double Angle, double Heigth,
                double Rotation, int StyleID, string NodeVal, string StyleVal, double Scale)
            {
                return AddRow(DimID, IsBothDirsID, Length, Angle, Heigth, Rotation, StyleID, NodeVal, StyleVal, Scale);
            }

            public DimLeaders_NewRow FindByDimID(int DimID)
            {
                // Null when no row has this DimID.
                return Find(DimID);
            }
        }

        public class DimLeaders_NewRow : DimLeaderRow
        {
            public DimLeaders_NewRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class DimLeaders_SDLDataTable : SettingsTable<DimLeaders_SDLRow>
        {
            /// <summary>
            /// Same columns and helpers as DimLeaders_New under another table name, so the two sets
            /// of leaders are stored and edited apart.
            /// </summary>
            public DimLeaders_SDLDataTable() : base("DimLeaders_SDL", "DimID", LeaderColumns)
            {
            }

            public DimLeaders_SDLRow AddDimLeaders_SDLRow(int DimID, int IsBothDirsID, double Length, double Angle, double Heigth,
                double Rotation, int StyleID, string NodeVal, string StyleVal, double Scale)
            {
                return AddRow(DimID, IsBothDirsID, Length, Angle, Heigth, Rotation, StyleID, NodeVal, StyleVal, Scale);
            }

            public DimLeaders_SDLRow FindByDimID(int DimID)
            {
                return Find(DimID);
            }
        }

        public class DimLeaders_SDLRow : DimLeaderRow
        {
            public DimLeaders_SDLRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class DimArrowsDataTable : SettingsTable<DimArrowsRow>
        {
            /// <summary>
            /// Nine columns: the DimID key, the six shared label columns, Scale and SlopeFormat,
            /// with no Angle or Rotation.
            /// </summary>
            public DimArrowsDataTable() : base("DimArrows", "DimID", "DimID", typeof(int), "IsBothDirsID", typeof(int),
                "Length", typeof(double), "Heigth", typeof(double), "StyleID", typeof(int), "NodeVal", typeof(string),
                "StyleVal", typeof(string), "Scale", typeof(double), "SlopeFormat", typeof(string))
            {
            }

            public DimArrowsRow AddDimArrowsRow(int DimID, int IsBothDirsID, double Length, double Heigth, int StyleID,
                string NodeVal, string StyleVal, double Scale, string SlopeFormat)
            {
                // Nine values including DimID, so the offset is 0 and the given DimID is kept.
                return AddRow(DimID, IsBothDirsID, Length, Heigth, StyleID, NodeVal, StyleVal, Scale, SlopeFormat);
            }

            public DimArrowsRow FindByDimID(int DimID)
            {
                return Find(DimID);
            }
        }

        /// <summary>
        /// Derives from DimLabelRow, not DimLeaderRow, because this table lacks Angle and Rotation,
        /// whose getters would throw on a missing column.
        /// </summary>
        public class DimArrowsRow : DimLabelRow
        {
            public DimArrowsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SlopeFormat { get { return Get<string>("SlopeFormat"); } set { Set("SlopeFormat", value); } }
        }

        public class DimCoOrdinatesDataTable : SettingsTable<DimCoOrdinatesRow>
        {
            /// <summary>
            /// Eleven columns: the leader columns with Distance placed before Scale.
            /// </summary>
            public DimCoOrdinatesDataTable() : base("DimCoOrdinates", "DimID", "DimID", typeof(int), "IsBothDirsID", typeof(int),
                "Length", typeof(double), "Angle", typeof(double), "Heigth", typeof(double), "Rotation", typeof(double),
                "StyleID", typeof(int), "NodeVal", typeof(string), "StyleVal", typeof(string), "Distance", typeof(double),
                "Scale", typeof(double))
            {
            }

            public DimCoOrdinatesRow AddDimCoOrdinatesRow(int DimID, int IsBothDirsID, double Length, double Angle, double Heigth,
                double Rotation, int StyleID, string NodeVal, string StyleVal, double Distance, double Scale)
            {
                // Eleven values for eleven columns, DimID included, so the offset is 0.
                return AddRow(DimID, IsBothDirsID, Length, Angle, Heigth, Rotation, StyleID, NodeVal, StyleVal, Distance, Scale);
            }

            public DimCoOrdinatesRow FindByDimID(int DimID)
            {
                return Find(DimID);
            }
        }

        /// <summary>
        /// Derives from DimLeaderRow because the table has Angle and Rotation, and adds Distance.
        /// </summary>
        public class DimCoOrdinatesRow : DimLeaderRow
        {
            public DimCoOrdinatesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public double Distance { get { return Get<double>("Distance"); } set { Set("Distance", value); } }
        }

        public class OGLsDataTable : SettingsTable<OGLsRow>
        {
            /// <summary>
            /// Six columns keyed on OGLID, numbered from 1.
            /// </summary>
            public OGLsDataTable() : base("OGLs", "OGLID", "OGLID", typeof(int), "Y_OrdOff", typeof(double),
                "Y_OrdLvl", typeof(double), "TextHeight", typeof(double), "StyleID", typeof(int), "TextStyle", typeof(string))
            {
            }

            public OGLsRow AddOGLsRow(double Y_OrdOff, double Y_OrdLvl, double TextHeight, int StyleID, string TextStyle)
            {
                return AddRow(Y_OrdOff, Y_OrdLvl, TextHeight, StyleID, TextStyle);
            }

            public OGLsRow FindByOGLID(int OGLID)
            {
                return Find(OGLID);
            }
        }

        public class OGLsRow : SettingsRow
        {
            public OGLsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public double Y_OrdOff { get { return Get<double>("Y_OrdOff"); } set { Set("Y_OrdOff", value); } }
            public double Y_OrdLvl { get { return Get<double>("Y_OrdLvl"); } set { Set("Y_OrdLvl", value); } }
            public double TextHeight { get { return Get<double>("TextHeight"); } set { Set("TextHeight", value); } }
            public int StyleID { get { return Get<int>("StyleID"); } set { Set("StyleID", value); } }
            public string TextStyle { get { return Get<string>("TextStyle"); } set { Set("TextStyle", value); } }
        }

        public class PvmtLayersDataTable : SettingsTable<PvmtLayersRow>
        {
            /// <summary>
            /// Five columns keyed on PvmtID; AddPvmtLayersRow passes the other four, so rows are
            /// numbered 1, 2 and onwards.
            /// </summary>
            public PvmtLayersDataTable() : base("PvmtLayers", "PvmtID", "PvmtID", typeof(int), "NodeInterval", typeof(double),
                "TextHeight", typeof(double), "StyleID", typeof(int), "TextStyle", typeof(string))
            {
            }

            public PvmtLayersRow AddPvmtLayersRow(double NodeInterval, double TextHeight, int StyleID, string TextStyle)
            {
                return AddRow(NodeInterval, TextHeight, StyleID, TextStyle);
            }

            public PvmtLayersRow FindByPvmtID(int PvmtID)
            {
                return Find(PvmtID);
            }
        }

        public class PvmtLayersRow : SettingsRow
        {
            public PvmtLayersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public double NodeInterval { get { return Get<double>("NodeInterval"); } set { Set("NodeInterval", value); } }
            public double TextHeight { get { return Get<double>("TextHeight"); } set { Set("TextHeight", value); } }
            public int StyleID { get { return Get<int>("StyleID"); } set { Set("StyleID", value); } }
            public string TextStyle { get { return Get<string>("TextStyle"); } set { Set("TextStyle", value); } }
        }

        public class PvmtLayersChildDataTable : SettingsTable<PvmtLayersChildRow>
        {
            /// <summary>
            /// Has its own PvmtID key numbered from 1, counted apart from PvmtLayers;
            /// AddPvmtLayersChildRow passes the three columns after it.
            /// </summary>
            public PvmtLayersChildDataTable() : base("PvmtLayersChild", "PvmtID", "PvmtID", typeof(int), "PvmtName", typeof(string),
                "YOrd", typeof(double), "IsReqd", typeof(bool))
            {
            }

            public PvmtLayersChildRow AddPvmtLayersChildRow(string PvmtName, double YOrd, bool IsReqd)
            {
                return AddRow(PvmtName, YOrd, IsReqd);
            }
        }

        public class PvmtLayersChildRow : SettingsRow
        {
            public PvmtLayersChildRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string PvmtName { get { return Get<string>("PvmtName"); } set { Set("PvmtName", value); } }
            public double YOrd { get { return Get<double>("YOrd"); } set { Set("YOrd", value); } }
            public bool IsReqd { get { return Get<bool>("IsReqd"); } set { Set("IsReqd", value); } }
        }

        public class ExtraLabelsDataTable : SettingsTable<ExtraLabelsRow>
        {
            /// <summary>
            /// Ten columns keyed on LabelID; AddExtraLabelsRow passes the nine after it, so the
            /// label is numbered.
            /// </summary>
            public ExtraLabelsDataTable() : base("ExtraLabels", "LabelID", "LabelID", typeof(int), "TextString", typeof(string),
                "TextHeight", typeof(double), "TextSizeID", typeof(int), "TextStyle", typeof(string), "TextRotation", typeof(double),
                "X_Ord", typeof(double), "Y_Ord", typeof(double), "Seed", typeof(int), "Increment", typeof(int))
            {
            }

            public ExtraLabelsRow AddExtraLabelsRow(string TextString, double TextHeight, int TextSizeID, string TextStyle,
                double TextRotation, double X_Ord, double Y_Ord, int Seed, int Increment)
            {
                return AddRow(TextString, TextHeight, TextSizeID, TextStyle, TextRotation, X_Ord, Y_Ord, Seed, Increment);
            }
        }

        public class ExtraLabelsRow : SettingsRow
        {
            public ExtraLabelsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TextString { get { return Get<string>("TextString"); } set { Set("TextString", value); } }
            public double TextHeight { get { return Get<double>("TextHeight"); } set { Set("TextHeight", value); } }
            public string TextStyle { get { return Get<string>("TextStyle"); } set { Set("TextStyle", value); } }
            public double TextRotation { get { return Get<double>("TextRotation"); } set { Set("TextRotation", value); } }
            public double X_Ord { get { return Get<double>("X_Ord"); } set { Set("X_Ord", value); } }
            public double Y_Ord { get { return Get<double>("Y_Ord"); } set { Set("Y_Ord", value); } }
            public int Seed { get { return Get<int>("Seed"); } set { Set("Seed", value); } }
            public int Increment { get { return Get<int>("Increment"); } set { Set("Increment", value); } }
            /// <summary>
            /// Seed and Increment may hold DBNull; test them before reading the int getters, which
            /// would throw on it.
            /// </summary>
            public bool IsSeedNull() { return IsNull("Seed"); }
            public bool IsIncrementNull() { return IsNull("Increment"); }
        }

        public class BlocksDataTable : SettingsTable<BlocksRow>
        {
            /// <summary>
            /// No key, so rows can repeat and Find throws on this table; with no add helper, rows
            /// come in through NewRow or the XML.
            /// </summary>
            public BlocksDataTable() : base("Blocks", null, "BlockRef", typeof(string), "X_Ord", typeof(double),
                "Y_Ord", typeof(double), "Option", typeof(string), "ScaleX", typeof(double), "ScaleY", typeof(double),
                "ScaleZ", typeof(double), "RotationAngle", typeof(double), "Nodes", typeof(string), "Offset", typeof(double))
            {
            }
        }

        public class BlocksRow : SettingsRow
        {
            public BlocksRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BlockRef { get { return Get<string>("BlockRef"); } set { Set("BlockRef", value); } }
            public string Option { get { return Get<string>("Option"); } set { Set("Option", value); } }
            public double ScaleX { get { return Get<double>("ScaleX"); } set { Set("ScaleX", value); } }
            public double ScaleY { get { return Get<double>("ScaleY"); } set { Set("ScaleY", value); } }
            public double ScaleZ { get { return Get<double>("ScaleZ"); } set { Set("ScaleZ", value); } }
            public double RotationAngle { get { return Get<double>("RotationAngle"); } set { Set("RotationAngle", value); } }
            public string Nodes { get { return Get<string>("Nodes"); } set { Set("Nodes", value); } }
            public double Offset { get { return Get<double>("Offset"); } set { Set("Offset", value); } }
            /// <summary>
            /// Null tests for the scale and rotation columns, to call before their double getters.
            /// </summary>
            public bool IsScaleXNull() { return IsNull("ScaleX"); }
            public bool IsScaleYNull() { return IsNull("ScaleY"); }
            public bool IsScaleZNull() { return IsNull("ScaleZ"); }
            public bool IsRotationAngleNull() { return IsNull("RotationAngle"); }
        }

        public class DataLabelsDataTable : SettingsTable<DataLabelsRow>
        {
            /// <summary>
            /// Eleven columns keyed on DataLabelID; AddDataLabelsRow passes the ten after it.
            /// </summary>
            public DataLabelsDataTable() : base("DataLabels", "DataLabelID", "DataLabelID", typeof(int), "TextString", typeof(string),
                "TextHeight", typeof(double), "TextStyle", typeof(string), "TextRotation", typeof(double), "X_Ord", typeof(double),
                "Y_Ord", typeof(double), "AddedValue", typeof(double), "LeftRightQty", typeof(bool), "X_OrdR", typeof(double),
                "Y_OrdR", typeof(double))
            {
            }

            public DataLabelsRow AddDataLabelsRow(string TextString, double TextHeight, string TextStyle, double TextRotation,
                double X_Ord, double Y_Ord, double AddedValue, bool LeftRightQty, double X_OrdR, double Y_OrdR)
            {
                return AddRow(TextString, TextHeight, TextStyle, TextRotation, X_Ord, Y_Ord, AddedValue, LeftRightQty, X_OrdR, Y_OrdR);
            }
        }

        public class DataLabelsRow : SettingsRow
        {
            public DataLabelsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TextString { get { return Get<string>("TextString"); } set { Set("TextString", value); } }
            public double TextHeight { get { return Get<double>("TextHeight"); } set { Set("TextHeight", value); } }
            public string TextStyle { get { return Get<string>("TextStyle"); } set { Set("TextStyle", value); } }
            public double TextRotation { get { return Get<double>("TextRotation"); } set { Set("TextRotation", value); } }
            public double X_Ord { get { return Get<double>("X_Ord"); } set { Set("X_Ord", value); } }
            public double Y_Ord { get { return Get<double>("Y_Ord"); } set { Set("Y_Ord", value); } }
            public double AddedValue { get { return Get<double>("AddedValue"); } set { Set("AddedValue", value); } }
            public bool LeftRightQty { get { return Get<bool>("LeftRightQty"); } set { Set("LeftRightQty", value); } }
            public double X_OrdR { get { return Get<double>("X_OrdR"); } set { Set("X_OrdR", value); } }
            public double Y_OrdR { get { return Get<double>("Y_OrdR"); } set { Set("Y_OrdR", value); } }
            /// <summary>
            /// Null tests for six of the columns, to call before their getters throw on DBNull.
            /// </summary>
            public bool IsTextHeightNull() { return IsNull("TextHeight"); }
            public bool IsTextStyleNull() { return IsNull("TextStyle"); }
            public bool IsTextRotationNull() { return IsNull("TextRotation"); }
            public bool IsAddedValueNull() { return IsNull("AddedValue"); }
            public bool IsX_OrdRNull() { return IsNull("X_OrdR"); }
            public bool IsY_OrdRNull() { return IsNull("Y_OrdR"); }
        }

        public class PavementLayersDataTable : SettingsTable<PavementLayersRow>
        {
            /// <summary>
            /// Four columns and no key; AddPavementLayersRow passes all four, so the offset is 0
            /// and duplicate rows are allowed.
            /// </summary>
            public PavementLayersDataTable() : base("PavementLayers", null, "Name", typeof(string), "Position", typeof(string),
                "Handle", typeof(string), "Area", typeof(double))
            {
            }

            public PavementLayersRow AddPavementLayersRow(string Name, string Position, string Handle, double Area)
            {
                return AddRow(Name, Position, Handle, Area);
            }
        }

        public class PavementLayersRow : SettingsRow
        {
            public PavementLayersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Handle { get { return Get<string>("Handle"); } set { Set("Handle", value); } }
        }

        public class EntitySettingsDataTable : SettingsTable<EntitySettingsRow>
        {
            /// <summary>
            /// Keyed on the string Entity, which must be given and unique: CTB looks each entity up
            /// with FindByEntity and adds its five values only when that returns null.
            /// </summary>
            public EntitySettingsDataTable() : base("EntitySettings", "Entity", "Entity", typeof(string), "Color", typeof(int),
                "LineType", typeof(string), "LineTypeScale", typeof(double), "LineWeight", typeof(string))
            {
            }

            public EntitySettingsRow FindByEntity(string Entity)
            {
                // Null when no row has this entity name.
                return Find(Entity);
            }
        }

        public class EntitySettingsRow : SettingsRow
        {
            public EntitySettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Color { get { return Get<int>("Color"); } set { Set("Color", value); } }
            public string LineType { get { return Get<string>("LineType"); } set { Set("LineType", value); } }
            public double LineTypeScale { get { return Get<double>("LineTypeScale"); } set { Set("LineTypeScale", value); } }
            public string LineWeight { get { return Get<string>("LineWeight"); } set { Set("LineWeight", value); } }
        }

        public class SlopeProtectionDataTable : SettingsTable<SlopeProtectionRow>
        {
            /// <summary>
            /// The column list comes from a static method because it must exist before the base
            /// constructor runs.
            /// </summary>
            public SlopeProtectionDataTable() : base("SlopeProtection", null, SlopeProtectionColumns())
            {
            }

            /// <summary>The four on/off switches, then each measure for the left side and its R twin.</summary>
            static object[] SlopeProtectionColumns()
            {
                // Four bool switches come first, then for each measure a left column and its R
                // twin: TopThickness, TopThicknessR, BottomHorizontalLeg and so on, giving 4 + 12
                // × 2 = 28 columns, with no key.
                var columns = new System.Collections.Generic.List<object>();
                foreach (var name in new[] { "ReqdLeft", "ReqdRight", "ReqdGabionLeft", "ReqdGabionRight" })
                    columns.AddRange(new object[] { name, typeof(bool) });
                foreach (var name in SlopeProtectionRow.Measures)
                    columns.AddRange(new object[] { name, typeof(double), name + "R", typeof(double) });
                return columns.ToArray();
            }
        }

        public class SlopeProtectionRow : SettingsRow
        {
            /// <summary>
            /// Sets the order of the paired measure columns; the getters below read the same names,
            /// so a name changed here must change there too.
            /// </summary>
            internal static readonly string[] Measures =
            {
                "TopThickness", "BottomHorizontalLeg", "InnerRoundingRadius", "Slope_Thickness", "CurtainWallDEPTH",
                "CurtainWallThickness", "GabionLength", "GabionThickness", "WeepHoleDia", "FirstWeepHoleOffset",
                "WeepHoleInterval", "GravelBackingRadius"
            };

            public SlopeProtectionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public bool ReqdLeft { get { return Get<bool>("ReqdLeft"); } set { Set("ReqdLeft", value); } }
            public bool ReqdRight { get { return Get<bool>("ReqdRight"); } set { Set("ReqdRight", value); } }
            public bool ReqdGabionLeft { get { return Get<bool>("ReqdGabionLeft"); } set { Set("ReqdGabionLeft", value); } }
            public bool ReqdGabionRight { get { return Get<bool>("ReqdGabionRight"); } set { Set("ReqdGabionRight", value); } }
            /// <summary>
            /// Read by column name like the switches above; the SlopeProtection dialog's grid edits
            /// these values through the table itself.
            /// </summary>
            public double TopThickness { get { return Get<double>("TopThickness"); } }
            public double TopThicknessR { get { return Get<double>("TopThicknessR"); } }
            public double BottomHorizontalLeg { get { return Get<double>("BottomHorizontalLeg"); } }
            public double BottomHorizontalLegR { get { return Get<double>("BottomHorizontalLegR"); } }
            public double InnerRoundingRadius { get { return Get<double>("InnerRoundingRadius"); } }
            public double InnerRoundingRadiusR { get { return Get<double>("InnerRoundingRadiusR"); } }
            public double Slope_Thickness { get { return Get<double>("Slope_Thickness"); } }
            public double Slope_ThicknessR { get { return Get<double>("Slope_ThicknessR"); } }
            public double CurtainWallDEPTH { get { return Get<double>("CurtainWallDEPTH"); } }
            public double CurtainWallDEPTHR { get { return Get<double>("CurtainWallDEPTHR"); } }
            public double CurtainWallThickness { get { return Get<double>("CurtainWallThickness"); } }
            public double CurtainWallThicknessR { get { return Get<double>("CurtainWallThicknessR"); } }
            public double GabionLength { get { return Get<double>("GabionLength"); } }
            public double GabionLengthR { get { return Get<double>("GabionLengthR"); } }
            public double GabionThickness { get { return Get<double>("GabionThickness"); } }
            public double GabionThicknessR { get { return Get<double>("GabionThicknessR"); } }
            public double WeepHoleDia { get { return Get<double>("WeepHoleDia"); } }
            public double WeepHoleDiaR { get { return Get<double>("WeepHoleDiaR"); } }
            public double FirstWeepHoleOffset { get { return Get<double>("FirstWeepHoleOffset"); } }
            public double FirstWeepHoleOffsetR { get { return Get<double>("FirstWeepHoleOffsetR"); } }
            public double WeepHoleInterval { get { return Get<double>("WeepHoleInterval"); } }
            public double WeepHoleIntervalR { get { return Get<double>("WeepHoleIntervalR"); } }
            public double GravelBackingRadius { get { return Get<double>("GravelBackingRadius"); } }
            public double GravelBackingRadiusR { get { return Get<double>("GravelBackingRadiusR"); } }
        }

        public class AutoCammandListDataTable : SettingsTable<AutoCammandListRow>
        {
            /// <summary>
            /// Columns come from Switches, one bool per entry of AutoCammandListRow.Steps, with no
            /// key.
            /// </summary>
            public AutoCammandListDataTable() : base("AutoCammandList", null, Switches())
            {
            }

            static object[] Switches()
            {
                // Two slots per step, name then typeof(bool): fifteen steps give a 30-item array
                // and fifteen columns in Steps order.
                var columns = new object[AutoCammandListRow.Steps.Length * 2];
                for (int i = 0; i < AutoCammandListRow.Steps.Length; i++)
                {
                    columns[2 * i] = AutoCammandListRow.Steps[i];
                    columns[2 * i + 1] = typeof(bool);
                }
                return columns;
            }

            public AutoCammandListRow AddAutoCammandListRow(bool Dimensions, bool TDLLeaders, bool SDLLeaders, bool Arrows,
                bool OGLs, bool Coords, bool PvmtLevels, bool PvmtQtys, bool ExtraLabels, bool SlopeProtection,
                bool StationsText, bool ToeToeMeasure, bool SGTopMeasure, bool PvmtQtysRev, bool CutFillQty)
            {
                // Fifteen values for fifteen columns, so the offset is 0; the argument order must
                // match Steps, since values go into columns by position.
                return AddRow(Dimensions, TDLLeaders, SDLLeaders, Arrows, OGLs, Coords, PvmtLevels, PvmtQtys, ExtraLabels,
                    SlopeProtection, StationsText, ToeToeMeasure, SGTopMeasure, PvmtQtysRev, CutFillQty);
            }
        }

        /// <summary>One switch per step of the automatic drafting run.</summary>
        public class AutoCammandListRow : SettingsRow
        {
            /// <summary>
            /// This order fixes the column order, which the arguments of AddAutoCammandListRow
            /// follow position by position.
            /// </summary>
            internal static readonly string[] Steps =
            {
                "Dimensions", "TDLLeaders", "SDLLeaders", "Arrows", "OGLs", "Coords", "PvmtLevels", "PvmtQtys",
                "ExtraLabels", "SlopeProtection", "StationsText", "ToeToeMeasure", "SGTopMeasure", "PvmtQtysRev", "CutFillQty"
            };

            public AutoCammandListRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter reads the column of the same name, so Steps and these names must agree.
            /// </summary>
            public bool Dimensions { get { return Get<bool>("Dimensions"); } }
            public bool TDLLeaders { get { return Get<bool>("TDLLeaders"); } }
            public bool SDLLeaders { get { return Get<bool>("SDLLeaders"); } }
            public bool Arrows { get { return Get<bool>("Arrows"); } }
            public bool OGLs { get { return Get<bool>("OGLs"); } }
            public bool Coords { get { return Get<bool>("Coords"); } }
            public bool PvmtLevels { get { return Get<bool>("PvmtLevels"); } }
            public bool PvmtQtys { get { return Get<bool>("PvmtQtys"); } }
            public bool ExtraLabels { get { return Get<bool>("ExtraLabels"); } }
            public bool StationsText { get { return Get<bool>("StationsText"); } }
            public bool ToeToeMeasure { get { return Get<bool>("ToeToeMeasure"); } }
            public bool SGTopMeasure { get { return Get<bool>("SGTopMeasure"); } }
            public bool PvmtQtysRev { get { return Get<bool>("PvmtQtysRev"); } }
            public bool CutFillQty { get { return Get<bool>("CutFillQty"); } }
        }

        public class CustomLayersDataTable : SettingsTable<DataRow>
        {
            /// <summary>
            /// Five columns and no key, with rows kept as plain DataRow.
            /// </summary>
            public CustomLayersDataTable() : base("CustomLayers", null, "All", typeof(bool), "Current", typeof(bool),
                "Range", typeof(bool), "From", typeof(double), "To", typeof(double))
            {
            }

            public DataRow AddCustomLayersRow(bool All, bool Current, bool Range, double From, double To)
            {
                // Five values for five columns, so the offset is 0; the row comes back as a plain
                // DataRow.
                return AddRow(All, Current, Range, From, To);
            }
        }
    }
}
