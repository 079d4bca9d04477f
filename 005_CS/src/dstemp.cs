using System;
using System.Data;

namespace CS
{
    /// <summary>
    /// Working tables of a run: the chainage gaps to leave out, the cut and fill areas per
    /// chainage, and the quantity lines built from them.
    /// </summary>
    public class dstemp : DataSet
    {
        public dstemp()
        {
            DataSetName = "dstemp";
            Tables.Add(new dtGapsDataTable());
            Tables.Add(new dtCutFillDataTable());
            Tables.Add(new dtTempDataTable());
        }

        public dtGapsDataTable dtGaps { get { return (dtGapsDataTable)Tables["dtGaps"]; } }
        public dtCutFillDataTable dtCutFill { get { return (dtCutFillDataTable)Tables["dtCutFill"]; } }
        public dtTempDataTable dtTemp { get { return (dtTempDataTable)Tables["dtTemp"]; } }

        public class dtGapsDataTable : CSData.Table<dtGapsRow>
        {
            public dtGapsDataTable() : base("dtGaps", "From", typeof(double), "To", typeof(double)) { }
        }

        public class dtGapsRow : DataRow
        {
            public dtGapsRow(DataRowBuilder builder) : base(builder) { }
        }

        public class dtCutFillDataTable : CSData.Table<dtCutFillRow>
        {
            public dtCutFillDataTable() : base("dtCutFill", "Chainage", typeof(double), "CutLeft", typeof(double), "CutRight", typeof(double),
                "FillLeft", typeof(double), "FillRight", typeof(double))
            {
            }

            public dtCutFillRow AdddtCutFillRow(double Chainage, double CutLeft, double CutRight, double FillLeft, double FillRight)
            {
                return AddRow(Chainage, CutLeft, CutRight, FillLeft, FillRight);
            }
        }

        public class dtCutFillRow : DataRow
        {
            public dtCutFillRow(DataRowBuilder builder) : base(builder) { }
            public double CutLeft { get { return (double)this["CutLeft"]; } set { this["CutLeft"] = value; } }
            public double CutRight { get { return (double)this["CutRight"]; } set { this["CutRight"] = value; } }
            public double FillLeft { get { return (double)this["FillLeft"]; } set { this["FillLeft"] = value; } }
            public double FillRight { get { return (double)this["FillRight"]; } set { this["FillRight"] = value; } }
        }

        public class dtTempDataTable : CSData.Table<dtTempRow>
        {
            public dtTempDataTable() : base("dtTemp", "Description", typeof(string), "Length", typeof(decimal), "Area", typeof(decimal), "Nos", typeof(decimal),
                "Breadth", typeof(decimal), "Height", typeof(decimal), "Factor", typeof(decimal), "Deduction", typeof(decimal), "Quantity", typeof(decimal),
                "Rate", typeof(decimal), "Amount", typeof(decimal), "Remarks", typeof(string))
            {
            }

            public dtTempRow AdddtTempRow(string Description, decimal Length, decimal Area, decimal Nos, decimal Breadth, decimal Height, decimal Factor,
                decimal Deduction, decimal Quantity, decimal Rate, decimal Amount, string Remarks)
            {
                return AddRow(Description, Length, Area, Nos, Breadth, Height, Factor, Deduction, Quantity, Rate, Amount, Remarks);
            }
        }

        public class dtTempRow : DataRow
        {
            public dtTempRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}
