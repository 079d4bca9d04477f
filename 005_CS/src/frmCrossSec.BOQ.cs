/*
 * Adds bill-of-quantities rows for one chainage interval to the report's temporary table by the
 * average-end-area method: each side's cut and fill area at this chainage is averaged with the
 * matching prior area (PCAL, PCAR, PFAL, PFAR) and multiplied by the interval length.
 */
using System;
using System.Windows.Forms;

namespace CS
{
    public partial class frmCrossSec : Form
    {
        private static void AddtoBOQ(dstemp dsReport, double PCAL, double PCAR, double PFAL, double PFAR, double FromChainage, double ToChainage, dstemp.dtCutFillRow drChainage, double Dist) 

        {

            double a = 0;
            // For example, CutLeft 10, PCAL 6 and Dist 20 give (10 + 6) / 2 * 20 = 160.
            a = (drChainage.CutLeft + PCAL) / 2 * Dist;
            // Zero or negative volumes add no row, so a side with no cut or fill is left out of
            // the report.
            if (a > 0)
            dsReport.dtTemp.AdddtTempRow("Left side excavation @Ch: "+ FromChainage + " - "+ ToChainage, Convert.ToDecimal(Dist), Convert.ToDecimal((drChainage.CutLeft + PCAL)/2), 1, 1, 1, 1, 0, Convert.ToDecimal((drChainage.CutLeft + PCAL) / 2 * Dist), 0, 0, "");
            a =(drChainage.CutRight + PCAR) / 2  *  Dist;
            if (a > 0)
                dsReport.dtTemp.AdddtTempRow("Right side excavation @Ch: "+ FromChainage + " - "+ ToChainage, Convert.ToDecimal(Dist), Convert.ToDecimal((drChainage.CutRight + PCAR) / 2), 1, 1, 1, 1, 0, Convert.ToDecimal((drChainage.CutRight + PCAR) / 2  *  Dist), 0, 0, "");
            // Embankment volumes follow the same averaging as excavation, using the fill areas.
            a =(drChainage.FillLeft + PFAL) / 2  *  Dist;
            if (a > 0)
                dsReport.dtTemp.AdddtTempRow("Left side Embankment @Ch: "+ FromChainage + " - "+ ToChainage, Convert.ToDecimal(Dist), Convert.ToDecimal((drChainage.FillLeft + PFAL) / 2), 1, 1, 1, 1, 0, Convert.ToDecimal((drChainage.FillLeft + PFAL) / 2  *  Dist), 0, 0, "");
            a =(drChainage.FillRight + PFAR) / 2  *  Dist;
            if (a > 0)
            dsReport.dtTemp.AdddtTempRow("Right side Embankment @Ch: "+ FromChainage + " - "+ ToChainage, Convert.ToDecimal(Dist), Convert.ToDecimal((drChainage.FillRight + PFAR) / 2), 1, 1, 1, 1, 0, Convert.ToDecimal((drChainage.FillRight + PFAR) / 2 * Dist), 0, 0, "");

        }
    }
}
