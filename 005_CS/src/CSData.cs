/*
 * Holds one project's data in an ADO.NET DataSet of nineteen typed tables, filled and read through
 * typed row classes. Every table derives from the generic Table base, which builds columns from
 * alternating name/type pairs, makes rows of the table's own row class and offers add, key and
 * unique helpers. After the tables are added, the constructor joins eleven column pairs by
 * relation name, so typed rows can reach their parent and child rows. Add methods pass their
 * values in column order through AddRow, using null for an auto-increment key and DBNull for a
 * missing parent row. Typed getters cast the stored value, so they throw on DBNull unless the
 * caller checks first.
 */
using System;
using System.Data;

namespace CS
{
    /// <summary>
    /// The project data set: tables, typed rows and the members the program calls.
    /// </summary>
    public partial class CSData : DataSet
    {
        /// <summary>
        /// Tables must exist before any relation is made, because Relate reaches its tables through
        /// the accessor properties, which look each table up by name in Tables.
        /// </summary>
        public CSData()
        {
            DataSetName = "CSData";
            // Order in this array only sets the order of Tables. Each table's name comes from its
            // own constructor and must match the string its accessor property uses, or that
            // property returns null.
            Tables.AddRange(new DataTable[] { new ProjectDataTable(), new CoordsGroupDataTable(), new TopDefinitionDataTable(), new SlopeDefinitionDataTable(),
                new DrainDefinitionDataTable(), new ChinageDataTable(), new CoordsDataTable(), new CrustLayerDataTable(), new TDLDataTable(), new TDRDataTable(),
                new SDLDataTable(), new SDRDataTable(), new DDLDataTable(), new DDRDataTable(), new ShoulderDrainDataTable(), new RunOptionsDataTable(),
                new RecentProjectsDataTable(), new dtPrjInfoDataTable(), new dtDrainDataTable() });
            // Each relation name is the string that the row classes pass to GetParentRow and
            // GetChildRows, so renaming one here breaks those lookups with an ArgumentException.
            // Both columns of a pair share a type (double for Chainage/Ch_ID, int for the rest),
            // which DataRelation requires.
            Relate("FK_Chinage_Coords", Chinage, "Chainage", Coords, "Ch_ID");
            Relate("FK_CoordsGroup_Coords", CoordsGroup, "Type", Coords, "Type");
            Relate("FK_TopDefinition_Chinage", TopDefinition, "TID", Chinage, "TID");
            Relate("FK_SlopeDefinition_Chinage", SlopeDefinition, "SID", Chinage, "SID");
            Relate("FK_DrainDefinition_Chinage", DrainDefinition, "DID", Chinage, "DID");
            Relate("FK_TopDefinition_TDL", TopDefinition, "TID", TDL, "TID");
            Relate("FK_TopDefinition_TDR", TopDefinition, "TID", TDR, "TID");
            Relate("FK_SlopeDefinition_SDL", SlopeDefinition, "SID", SDL, "SID");
            Relate("FK_SlopeDefinition_SDR", SlopeDefinition, "SID", SDR, "SID");
            Relate("FK_DrainDefinition_DDL", DrainDefinition, "DID", DDL, "DID");
            Relate("FK_DrainDefinition_DDR", DrainDefinition, "DID", DDR, "DID");
        }

        /// <summary>
        /// Relations without foreign-key constraints: a project file carries its schema, and
        /// reading it back into this data set must not meet the same constraints twice.
        /// </summary>
        private void Relate(string name, DataTable parent, string parentColumn, DataTable child, string childColumn)
        {
            // With createConstraints false, a child row may hold a key that has no parent row;
            // GetParentRow then returns null. A second relation with a name already in use throws.
            Relations.Add(name, parent.Columns[parentColumn], child.Columns[childColumn], false);
        }

        /// <summary>
        /// Each property casts the table found by name. Renaming a table in its constructor without
        /// renaming it here makes the property return null.
        /// </summary>
        public ProjectDataTable Project { get { return (ProjectDataTable)Tables["Project"]; } }
        public ChinageDataTable Chinage { get { return (ChinageDataTable)Tables["Chinage"]; } }
        public CoordsDataTable Coords { get { return (CoordsDataTable)Tables["Coords"]; } }
        public CoordsGroupDataTable CoordsGroup { get { return (CoordsGroupDataTable)Tables["CoordsGroup"]; } }
        public CrustLayerDataTable CrustLayer { get { return (CrustLayerDataTable)Tables["CrustLayer"]; } }
        public TopDefinitionDataTable TopDefinition { get { return (TopDefinitionDataTable)Tables["TopDefinition"]; } }
        public TDLDataTable TDL { get { return (TDLDataTable)Tables["TDL"]; } }
        public TDRDataTable TDR { get { return (TDRDataTable)Tables["TDR"]; } }
        public SlopeDefinitionDataTable SlopeDefinition { get { return (SlopeDefinitionDataTable)Tables["SlopeDefinition"]; } }
        public SDLDataTable SDL { get { return (SDLDataTable)Tables["SDL"]; } }
        public SDRDataTable SDR { get { return (SDRDataTable)Tables["SDR"]; } }
        public DrainDefinitionDataTable DrainDefinition { get { return (DrainDefinitionDataTable)Tables["DrainDefinition"]; } }
        public DDLDataTable DDL { get { return (DDLDataTable)Tables["DDL"]; } }
        public DDRDataTable DDR { get { return (DDRDataTable)Tables["DDR"]; } }
        public ShoulderDrainDataTable ShoulderDrain { get { return (ShoulderDrainDataTable)Tables["ShoulderDrain"]; } }
        public RunOptionsDataTable RunOptions { get { return (RunOptionsDataTable)Tables["RunOptions"]; } }
        public RecentProjectsDataTable RecentProjects { get { return (RecentProjectsDataTable)Tables["RecentProjects"]; } }
        public dtPrjInfoDataTable dtPrjInfo { get { return (dtPrjInfoDataTable)Tables["dtPrjInfo"]; } }
        public dtDrainDataTable dtDrain { get { return (dtDrainDataTable)Tables["dtDrain"]; } }

        /// <summary>
        /// What every table here shares: its columns by name and type, typed rows, and an indexer.
        /// </summary>
        public abstract class Table<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Arguments alternate between a column name and its Type. For example ("TDL", "TID",
            /// typeof(int), "Length", typeof(double)) adds TID then Length, and that order is the
            /// position that AddRow values must follow.
            /// </summary>
            protected Table(string name, params object[] columns)
            {
                TableName = name;
                // Steps by two, so column i takes its name from position i and its type from
                // position i + 1.
                for (int i = 0; i < columns.Length; i += 2)
                {
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }
            }

            /// <summary>
            /// Casts the row at that position to the table's row class. An index outside 0..Count-1
            /// throws from Rows.
            /// </summary>
            public TRow this[int index] { get { return (TRow)Rows[index]; } }

            /// <summary>
            /// Counts every row in the collection, including any that are marked Deleted but not
            /// yet accepted.
            /// </summary>
            public int Count { get { return Rows.Count; } }

            /// <summary>
            /// DataTable calls this and NewRowFromBuilder to decide which class NewRow creates, so
            /// rows come back as TRow rather than plain DataRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            /// <summary>
            /// Looks up TRow's public constructor taking a DataRowBuilder at run time. Every row
            /// class here declares one; a row class without it would make NewRow throw.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return (DataRow)Activator.CreateInstance(typeof(TRow), builder);
            }

            /// <summary>
            /// Values go in column order. Passing more values than there are columns throws, and
            /// the row is not added.
            /// </summary>
            protected TRow AddRow(params object[] values)
            {
                TRow row = (TRow)NewRow();
                // A null value for an auto-increment column takes the next generated key. For
                // other columns it takes the column default, which is DBNull here since no
                // defaults are set.
                row.ItemArray = values;
                // Adding checks the table's constraints, so a duplicate key or unique value throws
                // ConstraintException at this point and the row stays out of the table.
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Only the seed is set, so the step keeps its default of 1: the first added row gets
            /// key 1, the next 2, and so on.
            /// </summary>
            protected void AutoKey(string column)
            {
                Columns[column].AutoIncrement = true;
                Columns[column].AutoIncrementSeed = 1;
                // Makes the auto column the primary key, which is what Rows.Find searches in the
                // FindBy methods.
                Key(column);
            }

            /// <summary>
            /// The key gets a name of its own table, so the schema written with a project file
            /// names each key once.
            /// </summary>
            protected void Key(string column)
            {
                // The true argument makes this constraint the table's primary key. Calling Key a
                // second time on the same table would add a second constraint with the same name
                // and throw.
                Constraints.Add(new UniqueConstraint(TableName + "Key", Columns[column], true));
            }

            /// <summary>
            /// Adds a unique constraint that is not the primary key, named table plus column, for
            /// example "TopDefinitionName".
            /// </summary>
            protected void Unique(string column)
            {
                Constraints.Add(new UniqueConstraint(TableName + column, Columns[column]));
            }
        }

        /// <summary>
        /// Converts a parent row into the key value a child row stores. Given a TopDefinition row
        /// with TID 3 and column "TID" it returns 3; given null it returns DBNull, leaving the
        /// child with no parent.
        /// </summary>
        private static object ParentKey(DataRow parent, string column)
        {
            return parent == null ? (object)DBNull.Value : parent[column];
        }

        /// <summary>
        /// Has no key, so rows can only be reached by position through the indexer.
        /// </summary>
        public class ProjectDataTable : Table<ProjectRow>
        {
            /// <summary>
            /// Twenty-eight columns; the getters on ProjectRow cast these, so a column left DBNull
            /// makes its getter throw InvalidCastException.
            /// </summary>
            public ProjectDataTable() : base("Project", "PrjID", typeof(int), "Name", typeof(string), "Loc", typeof(string), "PrjFolderLocation", typeof(string),
                "OpenFileLocation", typeof(string), "CamberTD", typeof(double), "SlopeDefinitionFill", typeof(double), "SlopeDefinitionCut", typeof(double),
                "BermFillW", typeof(double), "BermCutW", typeof(double), "BermConstraintFill", typeof(double), "BermConstraintCut", typeof(double),
                "BermSlopeFill", typeof(double), "BermSlopeCut", typeof(double), "AddBreakline", typeof(bool), "LeftBreaklineOffset", typeof(double),
                "RightBreakineOffset", typeof(double), "GenerateSubgrade", typeof(bool), "SubgradeThickness", typeof(double), "GLACI", typeof(int),
                "FLACI", typeof(int), "PLACI", typeof(int), "TXACI", typeof(int), "BDACI", typeof(int), "CAACI", typeof(int), "FAACI", typeof(int),
                "SGACI", typeof(int), "BKACI", typeof(int))
            {
            }
        }

        /// <summary>
        /// Every property reads and writes the column of the same name; the setter stores the value
        /// as given, and the getter casts it back to the declared type.
        /// </summary>
        public class ProjectRow : DataRow
        {
            public ProjectRow(DataRowBuilder builder) : base(builder) { }
            public int PrjID { get { return (int)this["PrjID"]; } set { this["PrjID"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string Loc { get { return (string)this["Loc"]; } set { this["Loc"] = value; } }
            public string PrjFolderLocation { get { return (string)this["PrjFolderLocation"]; } set { this["PrjFolderLocation"] = value; } }
            public string OpenFileLocation { get { return (string)this["OpenFileLocation"]; } set { this["OpenFileLocation"] = value; } }
            public double CamberTD { get { return (double)this["CamberTD"]; } set { this["CamberTD"] = value; } }
            public double SlopeDefinitionFill { get { return (double)this["SlopeDefinitionFill"]; } set { this["SlopeDefinitionFill"] = value; } }
            public double SlopeDefinitionCut { get { return (double)this["SlopeDefinitionCut"]; } set { this["SlopeDefinitionCut"] = value; } }
            public double BermFillW { get { return (double)this["BermFillW"]; } set { this["BermFillW"] = value; } }
            public double BermCutW { get { return (double)this["BermCutW"]; } set { this["BermCutW"] = value; } }
            public double BermConstraintFill { get { return (double)this["BermConstraintFill"]; } set { this["BermConstraintFill"] = value; } }
            public double BermConstraintCut { get { return (double)this["BermConstraintCut"]; } set { this["BermConstraintCut"] = value; } }
            public double BermSlopeFill { get { return (double)this["BermSlopeFill"]; } set { this["BermSlopeFill"] = value; } }
            public double BermSlopeCut { get { return (double)this["BermSlopeCut"]; } set { this["BermSlopeCut"] = value; } }
            public bool AddBreakline { get { return (bool)this["AddBreakline"]; } set { this["AddBreakline"] = value; } }
            public double LeftBreaklineOffset { get { return (double)this["LeftBreaklineOffset"]; } set { this["LeftBreaklineOffset"] = value; } }
            public double RightBreakineOffset { get { return (double)this["RightBreakineOffset"]; } set { this["RightBreakineOffset"] = value; } }
            public bool GenerateSubgrade { get { return (bool)this["GenerateSubgrade"]; } set { this["GenerateSubgrade"] = value; } }
            public double SubgradeThickness { get { return (double)this["SubgradeThickness"]; } set { this["SubgradeThickness"] = value; } }
            public int GLACI { get { return (int)this["GLACI"]; } set { this["GLACI"] = value; } }
            public int FLACI { get { return (int)this["FLACI"]; } set { this["FLACI"] = value; } }
            public int PLACI { get { return (int)this["PLACI"]; } set { this["PLACI"] = value; } }
            public int TXACI { get { return (int)this["TXACI"]; } set { this["TXACI"] = value; } }
            public int BDACI { get { return (int)this["BDACI"]; } set { this["BDACI"] = value; } }
            public int CAACI { get { return (int)this["CAACI"]; } set { this["CAACI"] = value; } }
            public int FAACI { get { return (int)this["FAACI"]; } set { this["FAACI"] = value; } }
            public int SGACI { get { return (int)this["SGACI"]; } set { this["SGACI"] = value; } }
            public int BKACI { get { return (int)this["BKACI"]; } set { this["BKACI"] = value; } }
        }

        /// <summary>
        /// Keyed on the double column Chainage, which is also the parent side of FK_Chinage_Coords.
        /// </summary>
        public class ChinageDataTable : Table<ChinageRow>
        {
            public ChinageDataTable() : base("Chinage", "Chainage", typeof(double), "CLE", typeof(double), "CLN", typeof(double), "TID", typeof(int),
                "SID", typeof(int), "DID", typeof(int), "Cut", typeof(double), "Fill", typeof(double), "Subgrade", typeof(double),
                "LeftWidth", typeof(double), "RightWidth", typeof(double), "Datum", typeof(double), "LD", typeof(int), "RD", typeof(int))
            {
                // Two rows with the same chainage value cannot both be added; the second throws
                // ConstraintException.
                Key("Chainage");
            }

            /// <summary>
            /// Rows.Find compares the double key for an exact match, so 100.0 finds a row stored as
            /// 100.0 but not one stored as 100.0000001. Returns null when no row matches.
            /// </summary>
            public ChinageRow FindByChainage(double Chainage)
            {
                return (ChinageRow)Rows.Find(Chainage);
            }

            /// <summary>
            /// Parent rows are given rather than their keys: a null parent stores DBNull in TID,
            /// SID or DID, and no parent check is made because the relations carry no constraints.
            /// </summary>
            public ChinageRow AddChinageRow(double Chainage, double CLE, double CLN, TopDefinitionRow parentTopDefinitionRow, SlopeDefinitionRow parentSlopeDefinitionRow,
                DrainDefinitionRow parentDrainDefinitionRow, double Cut, double Fill, double Subgrade, double LeftWidth, double RightWidth, double Datum, int LD, int RD)
            {
                // The fourteen values follow the column order from the constructor, with the three
                // parent keys in positions four to six.
                return AddRow(Chainage, CLE, CLN, ParentKey(parentTopDefinitionRow, "TID"), ParentKey(parentSlopeDefinitionRow, "SID"), ParentKey(parentDrainDefinitionRow, "DID"),
                    Cut, Fill, Subgrade, LeftWidth, RightWidth, Datum, LD, RD);
            }
        }

        /// <summary>
        /// Only part of the table's columns have typed properties; the rest are reached through the
        /// row's string indexer.
        /// </summary>
        public class ChinageRow : DataRow
        {
            public ChinageRow(DataRowBuilder builder) : base(builder) { }
            public double Chainage { get { return (double)this["Chainage"]; } set { this["Chainage"] = value; } }
            public double CLE { get { return (double)this["CLE"]; } set { this["CLE"] = value; } }
            public double CLN { get { return (double)this["CLN"]; } set { this["CLN"] = value; } }
            /// <summary>
            /// Throws InvalidCastException when TID is DBNull, for instance after SetTIDNull or
            /// when AddChinageRow got a null top definition.
            /// </summary>
            public int TID { get { return (int)this["TID"]; } set { this["TID"] = value; } }
            public int SID { get { return (int)this["SID"]; } set { this["SID"] = value; } }
            public int DID { get { return (int)this["DID"]; } set { this["DID"] = value; } }
            public double Cut { get { return (double)this["Cut"]; } set { this["Cut"] = value; } }
            public double Fill { get { return (double)this["Fill"]; } set { this["Fill"] = value; } }
            public double Subgrade { get { return (double)this["Subgrade"]; } set { this["Subgrade"] = value; } }
            /// <summary>
            /// Clears the link to the top definition; after this TopDefinitionRow returns null and
            /// the TID getter throws.
            /// </summary>
            public void SetTIDNull() { this["TID"] = DBNull.Value; }
            /// <summary>
            /// Finds the TopDefinition row whose TID equals this row's TID, or null when TID is
            /// DBNull or matches no row. The slope and drain properties below work the same way
            /// through SID and DID.
            /// </summary>
            public TopDefinitionRow TopDefinitionRow { get { return (TopDefinitionRow)GetParentRow("FK_TopDefinition_Chinage"); } }
            public SlopeDefinitionRow SlopeDefinitionRow { get { return (SlopeDefinitionRow)GetParentRow("FK_SlopeDefinition_Chinage"); } }
            public DrainDefinitionRow DrainDefinitionRow { get { return (DrainDefinitionRow)GetParentRow("FK_DrainDefinition_Chinage"); } }
        }

        /// <summary>
        /// Has no key, so many points can share a chainage; rows are reached by position or through
        /// the relations.
        /// </summary>
        public class CoordsDataTable : Table<CoordsRow>
        {
            /// <summary>
            /// Ch_ID holds the parent chainage value and Type the parent group's Type, matching the
            /// two relations made in the data set constructor.
            /// </summary>
            public CoordsDataTable() : base("Coords", "Ch_ID", typeof(double), "Offset", typeof(double), "RL", typeof(double), "Type", typeof(int))
            {
            }

            /// <summary>
            /// A null chainage or group row leaves Ch_ID or Type as DBNull.
            /// </summary>
            public CoordsRow AddCoordsRow(ChinageRow parentChinageRowByFK_Chinage_Coords, double Offset, double RL, CoordsGroupRow parentCoordsGroupRow)
            {
                return AddRow(ParentKey(parentChinageRowByFK_Chinage_Coords, "Chainage"), Offset, RL, ParentKey(parentCoordsGroupRow, "Type"));
            }

            /// <summary>
            /// Rows.Remove takes the row out of the table at once, instead of marking it Deleted as
            /// DataRow.Delete would, so no pending deletion stays behind.
            /// </summary>
            public void RemoveCoordsRow(CoordsRow row)
            {
                Rows.Remove(row);
            }
        }

        /// <summary>
        /// Only RL is typed; Offset, Ch_ID and Type are read through the string indexer.
        /// </summary>
        public class CoordsRow : DataRow
        {
            public CoordsRow(DataRowBuilder builder) : base(builder) { }
            public double RL { get { return (double)this["RL"]; } set { this["RL"] = value; } }
        }

        /// <summary>
        /// Keyed on Type, which the Coords rows point to through FK_CoordsGroup_Coords.
        /// </summary>
        public class CoordsGroupDataTable : Table<CoordsGroupRow>
        {
            public CoordsGroupDataTable() : base("CoordsGroup", "GroupName", typeof(string), "Type", typeof(int))
            {
                Key("Type");
            }

            /// <summary>
            /// Column objects for callers that need a DataColumn, such as binding or sorting; both
            /// look the column up by name on each call.
            /// </summary>
            public DataColumn GroupNameColumn { get { return Columns["GroupName"]; } }
            public DataColumn TypeColumn { get { return Columns["Type"]; } }

            /// <summary>
            /// Returns null when no group has that Type.
            /// </summary>
            public CoordsGroupRow FindByType(int Type)
            {
                return (CoordsGroupRow)Rows.Find(Type);
            }

            /// <summary>
            /// Type is the key, so adding a second group with the same Type throws
            /// ConstraintException.
            /// </summary>
            public CoordsGroupRow AddCoordsGroupRow(string GroupName, int Type)
            {
                return AddRow(GroupName, Type);
            }
        }

        public class CoordsGroupRow : DataRow
        {
            public CoordsGroupRow(DataRowBuilder builder) : base(builder) { }
            public string GroupName { get { return (string)this["GroupName"]; } set { this["GroupName"] = value; } }
            public int Type { get { return (int)this["Type"]; } set { this["Type"] = value; } }
        }

        /// <summary>
        /// Has no key; OptionID is a plain int column and several rows may share a value.
        /// </summary>
        public class CrustLayerDataTable : Table<CrustLayerRow>
        {
            public CrustLayerDataTable() : base("CrustLayer", "OptionID", typeof(int), "Thk", typeof(double), "SOff", typeof(double), "EOff", typeof(double),
                "SS", typeof(double), "ES", typeof(double))
            {
            }
        }

        /// <summary>
        /// Its numeric columns may hold DBNull, and the typed getters would throw on it, so each
        /// has an Is...Null check to call first.
        /// </summary>
        public class CrustLayerRow : DataRow
        {
            public CrustLayerRow(DataRowBuilder builder) : base(builder) { }
            public int OptionID { get { return (int)this["OptionID"]; } set { this["OptionID"] = value; } }
            public double Thk { get { return (double)this["Thk"]; } set { this["Thk"] = value; } }
            public double SOff { get { return (double)this["SOff"]; } set { this["SOff"] = value; } }
            public double EOff { get { return (double)this["EOff"]; } set { this["EOff"] = value; } }
            public double SS { get { return (double)this["SS"]; } set { this["SS"] = value; } }
            public double ES { get { return (double)this["ES"]; } set { this["ES"] = value; } }
            /// <summary>
            /// IsNull compares the column value with DBNull, so a row built with fewer values than
            /// columns reports true for the columns left unset.
            /// </summary>
            public bool IsThkNull() { return IsNull("Thk"); }
            public bool IsSOffNull() { return IsNull("SOff"); }
            public bool IsEOffNull() { return IsNull("EOff"); }
            public bool IsSSNull() { return IsNull("SS"); }
            public bool IsESNull() { return IsNull("ES"); }
        }

        /// <summary>
        /// TID is generated and is the primary key; Name must also be unique. TDL, TDR and Chinage
        /// rows point to TID.
        /// </summary>
        public class TopDefinitionDataTable : Table<TopDefinitionRow>
        {
            public TopDefinitionDataTable() : base("TopDefinition", "TID", typeof(int), "Name", typeof(string))
            {
                // AutoKey must come before any row is added, so each new row gets the next TID
                // starting from 1.
                AutoKey("TID");
                // Names are unique case-insensitively by default for a DataTable, so "Standard"
                // and "standard" collide.
                Unique("Name");
            }

            public DataColumn TIDColumn { get { return Columns["TID"]; } }
            public DataColumn NameColumn { get { return Columns["Name"]; } }

            /// <summary>
            /// Returns null when no row has that TID.
            /// </summary>
            public TopDefinitionRow FindByTID(int TID)
            {
                return (TopDefinitionRow)Rows.Find(TID);
            }

            /// <summary>
            /// Passing null for TID lets the auto-increment supply it; a name already in use throws
            /// ConstraintException. The returned row carries the new TID for use as a parent.
            /// </summary>
            public TopDefinitionRow AddTopDefinitionRow(string Name)
            {
                return AddRow(null, Name);
            }
        }

        /// <summary>
        /// Each TopDefinition row is the parent of its TDL and TDR rows and of the Chinage rows
        /// sharing its TID.
        /// </summary>
        public class TopDefinitionRow : DataRow
        {
            public TopDefinitionRow(DataRowBuilder builder) : base(builder) { }
            public int TID { get { return (int)this["TID"]; } set { this["TID"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
        }

        /// <summary>
        /// Set up the same way as TopDefinition, with SID as the generated key and Name unique;
        /// SDL, SDR and Chinage rows point to SID.
        /// </summary>
        public class SlopeDefinitionDataTable : Table<SlopeDefinitionRow>
        {
            public SlopeDefinitionDataTable() : base("SlopeDefinition", "SID", typeof(int), "Name", typeof(string))
            {
                AutoKey("SID");
                Unique("Name");
            }

            public DataColumn SIDColumn { get { return Columns["SID"]; } }
            public DataColumn NameColumn { get { return Columns["Name"]; } }

            /// <summary>
            /// Returns null when no row has that SID.
            /// </summary>
            public SlopeDefinitionRow FindBySID(int SID)
            {
                return (SlopeDefinitionRow)Rows.Find(SID);
            }

            /// <summary>
            /// Null for SID lets the table generate it, starting at 1.
            /// </summary>
            public SlopeDefinitionRow AddSlopeDefinitionRow(string Name)
            {
                return AddRow(null, Name);
            }
        }

        public class SlopeDefinitionRow : DataRow
        {
            public SlopeDefinitionRow(DataRowBuilder builder) : base(builder) { }
            public int SID { get { return (int)this["SID"]; } set { this["SID"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }

            /// <summary>
            /// Gets the SDL rows whose SID equals this row's SID through FK_SlopeDefinition_SDL;
            /// with none, the result is an empty array.
            /// </summary>
            public SDLRow[] GetSDLRows()
            {
                // Array.ConvertAll copies into a typed array, so changes to the returned array do
                // not affect the table, while the rows in it are the table's own.
                return Array.ConvertAll(GetChildRows("FK_SlopeDefinition_SDL"), r => (SDLRow)r);
            }

            public SDRRow[] GetSDRRows()
            {
                return Array.ConvertAll(GetChildRows("FK_SlopeDefinition_SDR"), r => (SDRRow)r);
            }
        }

        /// <summary>
        /// Set up like TopDefinition and SlopeDefinition, with DID as the generated key and Name
        /// unique.
        /// </summary>
        public class DrainDefinitionDataTable : Table<DrainDefinitionRow>
        {
            public DrainDefinitionDataTable() : base("DrainDefinition", "DID", typeof(int), "Name", typeof(string))
            {
                AutoKey("DID");
                Unique("Name");
            }

            public DataColumn DIDColumn { get { return Columns["DID"]; } }
            public DataColumn NameColumn { get { return Columns["Name"]; } }

            public DrainDefinitionRow FindByDID(int DID)
            {
                return (DrainDefinitionRow)Rows.Find(DID);
            }

            /// <summary>
            /// Null for DID lets the auto-increment supply it; a name already in use throws
            /// ConstraintException.
            /// </summary>
            public DrainDefinitionRow AddDrainDefinitionRow(string Name)
            {
                return AddRow(null, Name);
            }
        }

        public class DrainDefinitionRow : DataRow
        {
            public DrainDefinitionRow(DataRowBuilder builder) : base(builder) { }
            public int DID { get { return (int)this["DID"]; } set { this["DID"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }

            /// <summary>
            /// Returns the DDL children matched on DID, or an empty array when there are none;
            /// GetDDRRows does the same through FK_DrainDefinition_DDR.
            /// </summary>
            public DDLRow[] GetDDLRows()
            {
                return Array.ConvertAll(GetChildRows("FK_DrainDefinition_DDL"), r => (DDLRow)r);
            }

            public DDRRow[] GetDDRRows()
            {
                return Array.ConvertAll(GetChildRows("FK_DrainDefinition_DDR"), r => (DDRRow)r);
            }
        }

        /// <summary>
        /// One segment of a template side: its key, its offset from the centre line, its slope
        /// text and a third text column (a name, or the slope type on the slope sides).
        /// </summary>
        public class SegmentRow : DataRow
        {
            /// <summary>
            /// Shared base for the TDL, TDR, SDL, SDR, DDL and DDR rows; its getters find Length
            /// and Slope by column name, so each of those tables must keep those two names.
            /// </summary>
            public SegmentRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Throws InvalidCastException when Length is DBNull.
            /// </summary>
            public double Length { get { return (double)this["Length"]; } set { this["Length"] = value; } }
            public string Slope { get { return (string)this["Slope"]; } set { this["Slope"] = value; } }
        }

        /// <summary>
        /// Has no key, so a template may hold any number of segments; their order is the order of
        /// the rows in the table.
        /// </summary>
        public class TDLDataTable : Table<TDLRow>
        {
            /// <summary>
            /// Columns follow the layout SegmentRow expects; the fourth column is Name here and
            /// SlopeType on the slope tables.
            /// </summary>
            public TDLDataTable() : base("TDL", "TID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "Name", typeof(string)) { }

            /// <summary>
            /// A null parent stores DBNull in TID, leaving a segment that no TopDefinition row
            /// lists among its children.
            /// </summary>
            public TDLRow AddTDLRow(TopDefinitionRow parentTopDefinitionRow, double Length, string Slope, string Name)
            {
                return AddRow(ParentKey(parentTopDefinitionRow, "TID"), Length, Slope, Name);
            }
        }

        public class TDLRow : SegmentRow
        {
            public TDLRow(DataRowBuilder builder) : base(builder) { }
        }

        public class TDRDataTable : Table<TDRRow>
        {
            public TDRDataTable() : base("TDR", "TID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "Name", typeof(string)) { }

            public TDRRow AddTDRRow(TopDefinitionRow parentTopDefinitionRow, double Length, string Slope, string Name)
            {
                return AddRow(ParentKey(parentTopDefinitionRow, "TID"), Length, Slope, Name);
            }
        }

        public class TDRRow : SegmentRow
        {
            public TDRRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Same layout as TDL, but keyed to a slope definition through SID, with SlopeType as the
        /// fourth column.
        /// </summary>
        public class SDLDataTable : Table<SDLRow>
        {
            public SDLDataTable() : base("SDL", "SID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "SlopeType", typeof(string)) { }

            public SDLRow AddSDLRow(SlopeDefinitionRow parentSlopeDefinitionRow, double Length, string Slope, string SlopeType)
            {
                return AddRow(ParentKey(parentSlopeDefinitionRow, "SID"), Length, Slope, SlopeType);
            }
        }

        public class SDLRow : SegmentRow
        {
            public SDLRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// SDLRow and SDRRow each declare this property, because SegmentRow has no typed access
            /// to the fourth column.
            /// </summary>
            public string SlopeType { get { return (string)this["SlopeType"]; } set { this["SlopeType"] = value; } }
        }

        public class SDRDataTable : Table<SDRRow>
        {
            public SDRDataTable() : base("SDR", "SID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "SlopeType", typeof(string)) { }

            public SDRRow AddSDRRow(SlopeDefinitionRow parentSlopeDefinitionRow, double Length, string Slope, string SlopeType)
            {
                return AddRow(ParentKey(parentSlopeDefinitionRow, "SID"), Length, Slope, SlopeType);
            }
        }

        public class SDRRow : SegmentRow
        {
            public SDRRow(DataRowBuilder builder) : base(builder) { }
            public string SlopeType { get { return (string)this["SlopeType"]; } set { this["SlopeType"] = value; } }
        }

        /// <summary>
        /// Has no add method; rows go in through the DataTable members such as NewRow and Rows.Add.
        /// </summary>
        public class DDLDataTable : Table<DDLRow>
        {
            public DDLDataTable() : base("DDL", "DID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "Name", typeof(string)) { }
        }

        public class DDLRow : SegmentRow
        {
            public DDLRow(DataRowBuilder builder) : base(builder) { }
        }

        public class DDRDataTable : Table<DDRRow>
        {
            public DDRDataTable() : base("DDR", "DID", typeof(int), "Length", typeof(double), "Slope", typeof(string), "Name", typeof(string)) { }
        }

        public class DDRRow : SegmentRow
        {
            public DDRRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Not a segment table: Slope here is a double, unlike the string Slope of SegmentRow, so
        /// its row class does not derive from SegmentRow.
        /// </summary>
        public class ShoulderDrainDataTable : Table<ShoulderDrainRow>
        {
            public ShoulderDrainDataTable() : base("ShoulderDrain", "Name", typeof(string), "Length", typeof(double), "Slope", typeof(double)) { }
        }

        public class ShoulderDrainRow : DataRow
        {
            public ShoulderDrainRow(DataRowBuilder builder) : base(builder) { }
            public double Length { get { return (double)this["Length"]; } set { this["Length"] = value; } }
            public double Slope { get { return (double)this["Slope"]; } set { this["Slope"] = value; } }
        }

        /// <summary>
        /// Has no key, so nothing stops more than one options row from being added.
        /// </summary>
        public class RunOptionsDataTable : Table<RunOptionsRow>
        {
            public RunOptionsDataTable() : base("RunOptions", "TDLFromCrust", typeof(bool), "ChainagesModeInKM", typeof(bool), "VerticleThickness", typeof(bool),
                "SBPRounding", typeof(bool), "AppendDrains", typeof(bool), "SmoothJoiningSubGrade", typeof(double), "ExTDLStartSegment", typeof(int),
                "ExTDLEndSegment", typeof(int), "OffsetSBPShoulder", typeof(double), "OffSetSBPSlope", typeof(double), "SDforCut", typeof(int),
                "SDforFill", typeof(int), "DefaultSlopeOnError", typeof(int))
            {
            }

            /// <summary>
            /// The thirteen parameters must stay in the same order as the constructor's columns,
            /// since AddRow assigns by position.
            /// </summary>
            public RunOptionsRow AddRunOptionsRow(bool TDLFromCrust, bool ChainagesModeInKM, bool VerticleThickness, bool SBPRounding, bool AppendDrains,
                double SmoothJoiningSubGrade, int ExTDLStartSegment, int ExTDLEndSegment, double OffsetSBPShoulder, double OffSetSBPSlope, int SDforCut,
                int SDforFill, int DefaultSlopeOnError)
            {
                return AddRow(TDLFromCrust, ChainagesModeInKM, VerticleThickness, SBPRounding, AppendDrains, SmoothJoiningSubGrade, ExTDLStartSegment,
                    ExTDLEndSegment, OffsetSBPShoulder, OffSetSBPSlope, SDforCut, SDforFill, DefaultSlopeOnError);
            }
        }

        /// <summary>
        /// Every getter throws InvalidCastException on a column left DBNull.
        /// </summary>
        public class RunOptionsRow : DataRow
        {
            public RunOptionsRow(DataRowBuilder builder) : base(builder) { }
            public bool TDLFromCrust { get { return (bool)this["TDLFromCrust"]; } set { this["TDLFromCrust"] = value; } }
            public bool ChainagesModeInKM { get { return (bool)this["ChainagesModeInKM"]; } set { this["ChainagesModeInKM"] = value; } }
            public bool VerticleThickness { get { return (bool)this["VerticleThickness"]; } set { this["VerticleThickness"] = value; } }
            public bool SBPRounding { get { return (bool)this["SBPRounding"]; } set { this["SBPRounding"] = value; } }
            public bool AppendDrains { get { return (bool)this["AppendDrains"]; } set { this["AppendDrains"] = value; } }
            public double SmoothJoiningSubGrade { get { return (double)this["SmoothJoiningSubGrade"]; } set { this["SmoothJoiningSubGrade"] = value; } }
            public int ExTDLStartSegment { get { return (int)this["ExTDLStartSegment"]; } set { this["ExTDLStartSegment"] = value; } }
            public int ExTDLEndSegment { get { return (int)this["ExTDLEndSegment"]; } set { this["ExTDLEndSegment"] = value; } }
            public double OffsetSBPShoulder { get { return (double)this["OffsetSBPShoulder"]; } set { this["OffsetSBPShoulder"] = value; } }
            public double OffSetSBPSlope { get { return (double)this["OffSetSBPSlope"]; } set { this["OffSetSBPSlope"] = value; } }
            public int SDforCut { get { return (int)this["SDforCut"]; } set { this["SDforCut"] = value; } }
            public int SDforFill { get { return (int)this["SDforFill"]; } set { this["SDforFill"] = value; } }
            public int DefaultSlopeOnError { get { return (int)this["DefaultSlopeOnError"]; } set { this["DefaultSlopeOnError"] = value; } }
        }

        /// <summary>
        /// PrjID is stored as a string here, unlike the int PrjID of the Project table, and there
        /// is no key, so the same project can be listed twice.
        /// </summary>
        public class RecentProjectsDataTable : Table<RecentProjectsRow>
        {
            public RecentProjectsDataTable() : base("RecentProjects", "PrjID", typeof(string), "ProjectName", typeof(string), "ProjectLocation", typeof(string)) { }

            public RecentProjectsRow AddRecentProjectsRow(string PrjID, string ProjectName, string ProjectLocation)
            {
                return AddRow(PrjID, ProjectName, ProjectLocation);
            }

            /// <summary>
            /// Takes the row out of the table at once rather than marking it Deleted.
            /// </summary>
            public void RemoveRecentProjectsRow(RecentProjectsRow row)
            {
                Rows.Remove(row);
            }
        }

        public class RecentProjectsRow : DataRow
        {
            public RecentProjectsRow(DataRowBuilder builder) : base(builder) { }
            public string ProjectName { get { return (string)this["ProjectName"]; } set { this["ProjectName"] = value; } }
            public string ProjectLocation { get { return (string)this["ProjectLocation"]; } set { this["ProjectLocation"] = value; } }
        }

        /// <summary>
        /// Keyed on PID, which the caller supplies; nothing here generates it.
        /// </summary>
        public class dtPrjInfoDataTable : Table<dtPrjInfoRow>
        {
            public dtPrjInfoDataTable() : base("dtPrjInfo", "PID", typeof(int), "ShowArea", typeof(bool), "UnitID", typeof(int), "Description", typeof(string))
            {
                Key("PID");
            }

            public dtPrjInfoRow FindByPID(int PID)
            {
                return (dtPrjInfoRow)Rows.Find(PID);
            }

            /// <summary>
            /// A PID that is already present throws ConstraintException and the row is not added.
            /// </summary>
            public dtPrjInfoRow AdddtPrjInfoRow(int PID, bool ShowArea, int UnitID, string Description)
            {
                return AddRow(PID, ShowArea, UnitID, Description);
            }
        }

        /// <summary>
        /// Only ShowArea is typed; the other columns are reached through the string indexer.
        /// </summary>
        public class dtPrjInfoRow : DataRow
        {
            public dtPrjInfoRow(DataRowBuilder builder) : base(builder) { }
            public bool ShowArea { get { return (bool)this["ShowArea"]; } set { this["ShowArea"] = value; } }
        }

        /// <summary>
        /// Has no key and no add method; rows are added through the DataTable members.
        /// </summary>
        public class dtDrainDataTable : Table<dtDrainRow>
        {
            public dtDrainDataTable() : base("dtDrain", "ID", typeof(int), "TextVal", typeof(string)) { }
        }

        public class dtDrainRow : DataRow
        {
            public dtDrainRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// These five EventArgs classes declare no members, so they carry no data about the row
        /// that changed.
        /// </summary>
        public class dtPrjInfoRowChangeEvent : EventArgs { }

        public class dtDrainRowChangeEvent : EventArgs { }

        public class TopDefinitionRowChangeEvent : EventArgs { }

        public class TDLRowChangeEvent : EventArgs { }

        public class TDRRowChangeEvent : EventArgs { }
    }
}
