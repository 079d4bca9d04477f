using System;
using System.Data;

namespace CS
{
    /// <summary>
    /// Slope definitions by soil type: the soil types, and for each one the cut and fill slopes
    /// that apply over a range of heights.
    /// </summary>
    public class SpecialSlope : DataSet
    {
        public SpecialSlope()
        {
            DataSetName = "SpecialSlope";
            Tables.Add(new SplSlopeDataTable());
            Tables.Add(new SplSlopeDefDataTable());
        }

        public SplSlopeDataTable SplSlope { get { return (SplSlopeDataTable)Tables["SplSlope"]; } }
        public SplSlopeDefDataTable SplSlopeDef { get { return (SplSlopeDefDataTable)Tables["SplSlopeDef"]; } }

        public class SplSlopeDataTable : CSData.Table<SplSlopeRow>
        {
            public SplSlopeDataTable() : base("SplSlope", "SoilTypeID", typeof(int), "SoilType", typeof(string))
            {
                AutoKey("SoilTypeID");
                Unique("SoilType");
            }

            public SplSlopeRow AddSplSlopeRow(string SoilType)
            {
                return AddRow(null, SoilType);
            }
        }

        public class SplSlopeRow : DataRow
        {
            public SplSlopeRow(DataRowBuilder builder) : base(builder) { }
            public int SoilTypeID { get { return (int)this["SoilTypeID"]; } set { this["SoilTypeID"] = value; } }
            public string SoilType { get { return (string)this["SoilType"]; } set { this["SoilType"] = value; } }
        }

        public class SplSlopeDefDataTable : CSData.Table<SplSlopeDefRow>
        {
            public SplSlopeDefDataTable() : base("SplSlopeDef", "SoilTypeID", typeof(int), "DF", typeof(double), "DT", typeof(double), "Slope", typeof(double),
                "X", typeof(double), "FollowTo", typeof(bool), "isFill", typeof(bool))
            {
                Columns["FollowTo"].DefaultValue = false;
            }

            public SplSlopeDefRow AddSplSlopeDefRow(int SoilTypeID, double DF, double DT, double Slope, double X, bool FollowTo, bool isFill)
            {
                return AddRow(SoilTypeID, DF, DT, Slope, X, FollowTo, isFill);
            }
        }

        public class SplSlopeDefRow : DataRow
        {
            public SplSlopeDefRow(DataRowBuilder builder) : base(builder) { }
            public double Slope { get { return (double)this["Slope"]; } set { this["Slope"] = value; } }
            public double X { get { return (double)this["X"]; } set { this["X"] = value; } }
            public bool FollowTo { get { return (bool)this["FollowTo"]; } set { this["FollowTo"] = value; } }
        }
    }
}
