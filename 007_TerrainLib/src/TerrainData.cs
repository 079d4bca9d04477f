/*
 * Builds a DataSet of five typed tables, all built on one generic base. TypedTable takes its
 * columns as name/type pairs plus a factory for its row subclass. It overrides GetRowType and
 * NewRowFromBuilder so that NewRow returns that subclass. Each row type reads and writes its
 * columns by name through the indexer, while AddRow fills a row by position. So the order of a
 * table's column pairs is the order its Add methods must pass their values in.
 */
using System;
using System.Data;

namespace TerrainLib
{
    /// <summary>
    /// The terrain's boundaries, breaklines, cross-sections, foundations and profiles, as typed
    /// tables.
    /// </summary>
    public class TerrainData : DataSet
    {
        public TerrainData()
        {
            // Each table is stored in its property as it is added, so the properties and Tables
            // refer to the same instances.
            DataSetName = "TerrainData";
            Tables.Add(Boundary = new BoundaryDataTable());
            Tables.Add(BreakLines = new BreakLinesDataTable());
            Tables.Add(CrossSection = new CrossSectionDataTable());
            Tables.Add(FoundationBoundary = new FoundationBoundaryDataTable());
            Tables.Add(ProfilesBoundary = new ProfilesBoundaryDataTable());
        }

        public BoundaryDataTable Boundary { get; private set; }
        public BreakLinesDataTable BreakLines { get; private set; }
        public CrossSectionDataTable CrossSection { get; private set; }
        public FoundationBoundaryDataTable FoundationBoundary { get; private set; }
        public ProfilesBoundaryDataTable ProfilesBoundary { get; private set; }

        /// <summary>A table whose rows are of type TRow, with the named columns.</summary>
        public class TypedTable<TRow> : DataTable where TRow : DataRow
        {
            /// <summary>
            /// NewRowFromBuilder calls this to build each row as the subclass.
            /// </summary>
            readonly Func<DataRowBuilder, TRow> make;

            protected TypedTable(string name, Func<DataRowBuilder, TRow> make, params object[] columns) : base(name)
            {
                this.make = make;
                // The list must alternate string names and Type values. An odd count throws on
                // columns[i + 1], and a wrong kind of item fails a cast.
                for (int i = 0; i < columns.Length; i += 2)
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }

            /// <summary>
            /// DataTable uses this to learn which row class it holds.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // This runs inside NewRow, which is why the cast in AddRow succeeds.
                return make(builder);
            }

            protected TRow AddRow(params object[] values)
            {
                var row = (TRow)NewRow();
                // Values go in by position, so they must follow the column order given to the base
                // constructor. Assigning ItemArray throws if a value cannot convert to its
                // column's type.
                row.ItemArray = values;
                // The row joins the table only after all its values are set.
                Rows.Add(row);
                return row;
            }
        }

        public class BoundaryDataTable : TypedTable<BoundaryRow>
        {
            /// <summary>
            /// Eight columns: two strings, then six doubles. AddBoundaryRow passes its arguments in
            /// this same order.
            /// </summary>
            public BoundaryDataTable() : base("Boundary", b => new BoundaryRow(b),
                "Boundary", typeof(string), "H", typeof(string), "MinLevel", typeof(double), "MaxLevel", typeof(double),
                "Level", typeof(double), "Cut", typeof(double), "Fill", typeof(double), "Area", typeof(double))
            {
            }

            public BoundaryRow AddBoundaryRow(string Boundary, string H, double MinLevel, double MaxLevel, double Level, double Cut, double Fill, double Area)
            {
                return AddRow(Boundary, H, MinLevel, MaxLevel, Level, Cut, Fill, Area);
            }
        }

        public class BoundaryRow : DataRow
        {
            internal BoundaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the stored value, so a cell holding DBNull throws
            /// InvalidCastException rather than returning null or 0.
            /// </summary>
            public string Boundary { get { return (string)this["Boundary"]; } set { this["Boundary"] = value; } }
            public string H { get { return (string)this["H"]; } set { this["H"] = value; } }
            public double MinLevel { get { return (double)this["MinLevel"]; } set { this["MinLevel"] = value; } }
            public double MaxLevel { get { return (double)this["MaxLevel"]; } set { this["MaxLevel"] = value; } }
            public double Level { get { return (double)this["Level"]; } set { this["Level"] = value; } }
            public double Cut { get { return (double)this["Cut"]; } set { this["Cut"] = value; } }
            public double Fill { get { return (double)this["Fill"]; } set { this["Fill"] = value; } }
            public double Area { get { return (double)this["Area"]; } set { this["Area"] = value; } }
        }

        public class BreakLinesDataTable : TypedTable<BreakLinesRow>
        {
            /// <summary>
            /// Rows are added through the DataTable API, such as NewRow and Rows.Add. Coords is
            /// held as a single string.
            /// </summary>
            public BreakLinesDataTable() : base("BreakLines", b => new BreakLinesRow(b),
                "Boundary", typeof(string), "Coords", typeof(string), "Ignore", typeof(bool))
            {
            }
        }

        public class BreakLinesRow : DataRow
        {
            internal BreakLinesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Boundary { get { return (string)this["Boundary"]; } set { this["Boundary"] = value; } }
            public string Coords { get { return (string)this["Coords"]; } set { this["Coords"] = value; } }
            public bool Ignore { get { return (bool)this["Ignore"]; } set { this["Ignore"] = value; } }
        }

        public class CrossSectionDataTable : TypedTable<CrossSectionRow>
        {
            /// <summary>
            /// All four columns are strings, including the two area columns.
            /// </summary>
            public CrossSectionDataTable() : base("CrossSection", b => new CrossSectionRow(b),
                "Boundary", typeof(string), "CS", typeof(string), "CutArea", typeof(string), "FillArea", typeof(string))
            {
            }

            /// <summary>A cross-section of the boundary row given.</summary>
            public CrossSectionRow AddCrossSectionRow(BoundaryRow parentBoundaryRow, string CS, string CutArea, string FillArea)
            {
                // Only the parent's Boundary value is copied in. The parent row itself is not
                // kept, so the link to it is by name alone.
                return AddRow(parentBoundaryRow.Boundary, CS, CutArea, FillArea);
            }
        }

        /// <summary>
        /// This row type has no typed properties, so its four columns are read through the indexer
        /// by name.
        /// </summary>
        public class CrossSectionRow : DataRow
        {
            internal CrossSectionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class FoundationBoundaryDataTable : TypedTable<FoundationBoundaryRow>
        {
            /// <summary>
            /// Six columns. Vol appears only in this table, and it has no MaxLevel or Fill.
            /// </summary>
            public FoundationBoundaryDataTable() : base("FoundationBoundary", b => new FoundationBoundaryRow(b),
                "Boundary", typeof(string), "H", typeof(string), "MinLevel", typeof(double), "Level", typeof(double),
                "Cut", typeof(double), "Vol", typeof(double))
            {
            }
        }

        public class FoundationBoundaryRow : DataRow
        {
            internal FoundationBoundaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Boundary { get { return (string)this["Boundary"]; } set { this["Boundary"] = value; } }
            public string H { get { return (string)this["H"]; } set { this["H"] = value; } }
            public double MinLevel { get { return (double)this["MinLevel"]; } set { this["MinLevel"] = value; } }
            public double Level { get { return (double)this["Level"]; } set { this["Level"] = value; } }
            public double Cut { get { return (double)this["Cut"]; } set { this["Cut"] = value; } }
            public double Vol { get { return (double)this["Vol"]; } set { this["Vol"] = value; } }
        }

        public class ProfilesBoundaryDataTable : TypedTable<ProfilesBoundaryRow>
        {
            /// <summary>
            /// Seven columns: I, SC, VM and SF are doubles, while Boundary, H and PMode are
            /// strings.
            /// </summary>
            public ProfilesBoundaryDataTable() : base("ProfilesBoundary", b => new ProfilesBoundaryRow(b),
                "Boundary", typeof(string), "H", typeof(string), "I", typeof(double), "SC", typeof(double),
                "VM", typeof(double), "SF", typeof(double), "PMode", typeof(string))
            {
            }
        }

        public class ProfilesBoundaryRow : DataRow
        {
            internal ProfilesBoundaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Boundary { get { return (string)this["Boundary"]; } set { this["Boundary"] = value; } }
            public string H { get { return (string)this["H"]; } set { this["H"] = value; } }
            public double I { get { return (double)this["I"]; } set { this["I"] = value; } }
            public double SC { get { return (double)this["SC"]; } set { this["SC"] = value; } }
            public double VM { get { return (double)this["VM"]; } set { this["VM"] = value; } }
            public double SF { get { return (double)this["SF"]; } set { this["SF"] = value; } }
            public string PMode { get { return (string)this["PMode"]; } set { this["PMode"] = value; } }
        }
    }
}
