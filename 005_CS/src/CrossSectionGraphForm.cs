/*
 * Draws a cross-section sketch on a black panel for one template, with the layout chosen by
 * TextValfrm. TOP and DRAIN draw left and right chains of sloped segments outward from a centre
 * line, each with stacked dimension arrows. SLOPE draws Cut and Fill lines fanning out from the
 * panel centre. The constructor only stores the selection; the Load handler maximizes the form and
 * draws, and the panel's Paint handler redraws with the same stored values, so Graph must be able
 * to run again and again. All rows come from tables of frmCrossSec.dsCSData filtered by the stored
 * ID, and the panel's current size sets the scale on each call.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// Form that hosts the drawing panel and a Close button; its inputs are fixed at construction
    /// and reused by every redraw.
    /// </summary>
    public class CrossSectionGraphForm : Form
    {
        /// <summary>
        /// Selects the branch in Graph: "TOP", "SLOPE" and "DRAIN" each draw a section, and any
        /// other value leaves only the axes.
        /// </summary>
        public string TextValfrm;
        /// <summary>
        /// Row id matched, as a quoted string in the row filter, against the TID, SID or DID column
        /// depending on the branch.
        /// </summary>
        public int IDValfrm;
        /// <summary>
        /// In the TOP branch, true draws the two median segments of widths txt1frm and txt2frm
        /// before the left and right slope chains.
        /// </summary>
        public bool CheckFlag;
        /// <summary>
        /// Median width left of centre in TOP, with txt2frm the width right of centre; both are
        /// added to the total width used for scaling even when CheckFlag is false.
        /// </summary>
        public System.Double txt1frm;
        public System.Double txt2frm;

        float OX;
        float OY;
        /// <summary>
        /// Graphics from the panel's CreateGraphics, kept between calls so Graph can dispose the
        /// previous one before taking a new one.
        /// </summary>
        Graphics gr;
        /// <summary>
        /// White brush used for every text label.
        /// </summary>
        SolidBrush Other = new SolidBrush(Color.White);
        private Font str = new Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
        private Font stringFont = new Font("Verdana", 7, FontStyle.Bold, GraphicsUnit.Point);
        private Font headFont = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
        
        /// <summary>
        /// Horizontal axis pen; Graph sets it to dotted on each call.
        /// </summary>
        Pen penlines=new Pen(Color.Orange);
        /// <summary>
        /// Centre line above the axis.
        /// </summary>
        Pen OtherPen=new Pen(Color.Yellow);
        /// <summary>
        /// Centre line below the axis.
        /// </summary>
        Pen penl = new Pen(Color.Red);

        /// <summary>
        /// Pixels per unit of row Length in TOP and DRAIN; in SLOPE, the pixel reach of each line
        /// and the base for its vertical offset.
        /// </summary>
        private double Scale;
        /// <summary>
        /// Rebuilt on each Graph call over the left table of the chosen branch, with dvRight over
        /// the matching right table.
        /// </summary>
        DataView dvLeft;
        DataView dvRight;

        private System.Windows.Forms.Panel pnlGrp;
        private System.Windows.Forms.Button btnClose;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores the arguments; nothing is drawn until Load.
        /// </summary>
        public CrossSectionGraphForm(string TextValSend, int IDValSend, bool flgChkSend, System.Double txt1Send, System.Double txt2Send)
        {
            InitializeComponent();

            TextValfrm = TextValSend;
            IDValfrm = IDValSend;
            CheckFlag = flgChkSend;
            txt1frm = txt1Send;
            txt2frm = txt2Send;
            
        }

        private void CrossSectionGraphForm_Load(object sender, EventArgs e)
        {
            // Maximize before drawing: the panel is anchored on all four sides, so it grows with
            // the form, and Graph reads its size at draw time.
            WindowState = FormWindowState.Maximized;

            Graph(pnlGrp, TextValfrm, IDValfrm, CheckFlag, txt1frm, txt2frm);
        }

        //Graph for all cross sections
        private void Graph(Panel pnlVal, string TextVal, int IDVal, System.Boolean flgChk, System.Double txt1, System.Double txt2)
        {
            // Any exception while drawing, such as a Slope text that Convert cannot parse, is
            // caught and ignored, so the panel keeps whatever was drawn up to that point.
            try
            {
                OX = pnlVal.Width / 2;
                OY = pnlVal.Height / 2;

                // Default only; each branch replaces it with its own scale.
                Scale = 25.0;

                // Dispose the Graphics from an earlier call (Load or a Paint) before taking a new
                // one, so only one is held.
                if (gr != null)
                    gr.Dispose();
                gr = pnlVal.CreateGraphics();

                // Clearing first matters because Graph redraws over the same panel on every Paint.
                gr.Clear(Color.Black);
                // Yellow centre line from two-thirds height up to the top edge; integer division,
                // so on a 262 by 225 panel it runs at x 131 from y 150 to 0.
                gr.DrawLine(OtherPen, Convert.ToInt32(pnlVal.Width / 2), Convert.ToInt32(pnlVal.Height * 2 / 3),
                                        Convert.ToInt32(pnlVal.Width / 2), 0);

                string SIGN = "";
                
                // --------X Axis----------

                float ColLine = pnlVal.Height * 2 / 3;
                
                // ColLine is the y of the horizontal axis and the starting height of every segment
                // chain: two thirds down for TOP and DRAIN, half way for SLOPE, where the SLOPE
                // lines also start.
                if (TextVal.ToString() == "TOP")
                {
                    ColLine = pnlVal.Height * 2 / 3;
                }
                else if (TextVal.ToString() == "SLOPE")
                {
                    ColLine = pnlVal.Height / 2;
                }
                else if (TextVal.ToString() == "DRAIN")
                {
                    ColLine = pnlVal.Height * 2 / 3;
                }

                penlines.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // Dotted axis from one hundredth of the panel width to the right edge.
                gr.DrawLine(penlines, Convert.ToInt32(pnlVal.Width / 100), Convert.ToInt32(ColLine),
                                        Convert.ToInt32(pnlVal.Width), Convert.ToInt32(ColLine));

                // Red centre line from the axis down to the bottom edge.
                gr.DrawLine(penl, Convert.ToInt32(pnlVal.Width / 2), Convert.ToInt32(ColLine), 
                                        Convert.ToInt32(pnlVal.Width / 2), Convert.ToInt32(pnlVal.Height));

                // Thick solid yellow for the section segments.
                Pen penl1 = new Pen(Color.Yellow);
                penl1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                penl1.Width = 3;
                
                // Dashed white line with arrows at both ends for dimension lines.
                Pen penlColor=new Pen(Color.White);
                penlColor.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
                penlColor.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor; 
                penlColor.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

                // Thick dark red for the median segments.
                Pen penlColor1 = new Pen(Color.DarkRed);
                penlColor1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                penlColor1.Width = 3;

                if (TextVal.ToString() == "TOP")
                {
                    // Longest Length on each side; Lengths are cumulative distances from the
                    // centre, so the maximum is that side's full width.
                    DataRow[] drLeft = frmCrossSec.dsCSData.TDL.Select("TID='" + IDVal + "'");
                    double wLeft = 0;
                    foreach (CSData.TDLRow dr in drLeft)
                    {
                        if (wLeft < dr.Length)
                            wLeft = dr.Length;
                    }
                    DataRow[] drRight = frmCrossSec.dsCSData.TDR.Select("TID='" + IDVal + "'");
                    double wRight = 0;
                    foreach (CSData.TDRRow dr in drRight)
                    {
                        if(wRight<dr.Length)
                            wRight = dr.Length;
                    }

                    float MAXLD;
                    // The total width gets a 10% margin plus both median widths, and Scale maps it
                    // onto the panel: left 10 and right 8 give 19.8, medians 2 and 2 bring it to
                    // 23.8, so a 1000-pixel panel gets about 42 pixels per unit.
                    MAXLD = (float)(wRight + wLeft + ((wRight + wLeft) * 10.0 / 100));

                    MAXLD += (float)(Convert.ToDouble(txt1) + Convert.ToDouble(txt2));


                    Scale = pnlVal.Width / MAXLD;

                    // These views are the form's own, so the Sort and RowFilter set here do not
                    // reach the main window's template grids.
                    dvLeft = new DataView(frmCrossSec.dsCSData.TDL);
                    dvRight = new DataView(frmCrossSec.dsCSData.TDR);

                    // Ascending Length is required: each segment's width is its Length minus the
                    // previous row's, which only holds with the rows in order.
                    dvLeft.Sort = "Length ASC";
                    dvRight.Sort = "Length ASC";
                    dvLeft.RowFilter = "TID='" + IDVal + "'";
                    dvRight.RowFilter = "TID='" + IDVal + "'";

                    // The left chain starts 2 pixels left of centre and the right chain 2 pixels
                    // right, leaving a gap around the red centre line.
                    int lastX = Convert.ToInt32(pnlVal.Width / 2) - 2;
                    int lastX1 = Convert.ToInt32(pnlVal.Width / 2) + 2;

                    // LASTH is the current y of the chain's end point and moves up as each segment
                    // rises.
                    float LASTH = ColLine;

                    // varLoop counts the dimension lines on this side; each is drawn 25 pixels
                    // higher than the last so they stack without overlapping.
                    int varLoop = 1;
                    // LASTWIDTH is the cumulative horizontal distance covered so far, in data
                    // units.
                    double LASTWIDTH = 0;
                    float W = 0;

                    int lPos = 0;
                    float X11 = 0;

                    // The median is drawn flat (W is still 0) outward from the centre, with its
                    // own dimension line labelled with txt1.
                    if (flgChk)
                    {
                        X11 = Convert.ToSingle(txt1);
                        gr.DrawLine(penlColor1, lastX, LASTH, Convert.ToInt32(lastX - X11 * Scale), LASTH - W);
                        gr.DrawString("Median", stringFont, Other, Convert.ToInt32(lastX - X11 * Scale), LASTH - 15);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        // lPos is the midpoint between centre and the segment end; the dimension
                        // line is drawn in two pieces, centre to lPos+20 and lPos-5 to the end,
                        // leaving room for the distance text at lPos-5.
                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                - 5 + Convert.ToInt32(lastX - X11 * Scale)) / 2;
                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos + 20, Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, lPos - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX - X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawString(SIGN, stringFont, Other, lPos - 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);

                        // The next segment starts 2 pixels further out, and a vertical tick joins
                        // the dimension line down to this end point.
                        lastX = Convert.ToInt32(lastX - X11 * Scale - 2);
                        gr.DrawLine(penlColor, lastX, Convert.ToInt32(LASTH - 25 * varLoop),
                                                       lastX, LASTH);
                        varLoop = varLoop + 1;
                    }

                    // Reset so row Lengths count from the median's edge rather than the centre;
                    // the row dimension labels therefore leave out the median width.
                    LASTWIDTH = 0;

                    foreach (DataRowView drv in dvLeft)
                    {
                        CSData.TDLRow dr = (CSData.TDLRow)drv.Row;
                        // The rise in pixels is the current screen y times the slope fraction,
                        // halved, not a function of segment length: at LASTH 150 a "2%" slope
                        // rises 1.5 pixels. The % sign is stripped before parsing.
                        W = (float)LASTH * (float)(Convert.ToDecimal(dr.Slope.Replace("%", "")) / 100) / 2;
                        // Segment width from cumulative lengths: Lengths 3 then 7 give widths 3
                        // and 4.
                        X11 = (float)dr.Length - (float)LASTWIDTH;


                        gr.DrawLine(penl1, lastX, LASTH, Convert.ToInt32(lastX - X11 * Scale), LASTH - W);
                        // Left slope text sits at the outer end of the segment.
                        gr.DrawString(dr.Slope, stringFont, Other, Convert.ToInt32(lastX - X11 * Scale), LASTH - W);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                - 5 + Convert.ToInt32(lastX - X11 * Scale)) / 2;
                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos + 20, Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, lPos - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX - X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));
                        // The label is the distance from the centre (or median edge) to this end,
                        // with two decimals.
                        gr.DrawString(SIGN, stringFont, Other, lPos - 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);

                        lastX = Convert.ToInt32(lastX - X11 * Scale - 2);
                        gr.DrawLine(penlColor, lastX, Convert.ToInt32(LASTH - 25 * varLoop),
                                                       lastX, LASTH);
                        varLoop = varLoop + 1;
                    }

                    varLoop = 1;
                    LASTH = ColLine;
                    LASTWIDTH = 0;
                    W = 0;

                    // The right median mirrors the left, growing in x, with its text gap between
                    // lPos-5 and lPos+10.
                    if (flgChk)
                    {
                        X11 = Convert.ToSingle(txt2);
                        gr.DrawLine(penlColor1, lastX1, LASTH, Convert.ToInt32(lastX1 + X11 * Scale), LASTH - W);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                + 5 + Convert.ToInt32(lastX1 + X11 * Scale)) / 2;
                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) + 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos - 5, Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, lPos + 10,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX1 + X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawString(SIGN, stringFont, Other, lPos - 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);


                        lastX1 = Convert.ToInt32(lastX1 + X11 * Scale + 2);
                        gr.DrawLine(penlColor, lastX1, Convert.ToInt32(LASTH - 25 * varLoop),
                                                       lastX1, LASTH);
                        varLoop = varLoop + 1;
                    }

                    LASTWIDTH = 0;

                    foreach (DataRowView drv in dvRight)
                    {
                        CSData.TDRRow dr = (CSData.TDRRow)drv.Row;
                        // Same rise rule as the left side.
                        W = (float)LASTH * (float)(Convert.ToDecimal(dr.Slope.Replace("%", "")) / 100) / 2;
                        X11 = (float)dr.Length - (float)LASTWIDTH;



                        gr.DrawLine(penl1, lastX1, LASTH, Convert.ToInt32(lastX1 + X11 * Scale), LASTH - W);
                        // Right slope text sits at the inner start of the segment, unlike the left
                        // side.
                        gr.DrawString(dr.Slope, stringFont, Other, Convert.ToInt32(lastX1), LASTH - W);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                + 5 + Convert.ToInt32(lastX1 + X11 * Scale)) / 2;
                        // The gap for the distance text here runs from lPos+5 to lPos+30.
                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) + 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos + 5, Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, lPos + 30,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX1 + X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawString(SIGN, stringFont, Other, lPos + 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);


                        lastX1 = Convert.ToInt32(lastX1 + X11 * Scale + 2);
                        gr.DrawLine(penlColor, lastX1, Convert.ToInt32(LASTH - 25 * varLoop), lastX1, LASTH);
                        varLoop = varLoop + 1;
                    }

                    Font font = new Font(
                   "Verdana",
                   10,
                   FontStyle.Bold,
                   GraphicsUnit.Point); 
                    // Side captions go 25 pixels below the axis.
                    gr.DrawString("Left", font, Other, pnlVal.Width / 4 - 5, ColLine + 25);
                    gr.DrawString("Right", font, Other, pnlVal.Width * 3 / 4 - 5, ColLine + 25);
                }
                else if (TextVal.ToString() == "SLOPE")
                {
                    float X1;
                    float Y1;
                    float LineX1;
                    float LineY1;
                    float LASTWIDTH;

                    // Integer division: a 1000-pixel panel gives 200, which is both the horizontal
                    // reach of each line and the pixel height of a 100% slope.
                    Scale = pnlVal.Width / 5;

                    dvLeft = new DataView(frmCrossSec.dsCSData.SDL);
                    dvRight = new DataView(frmCrossSec.dsCSData.SDR);
                    // Arrow head marks the outer end of each slope line.
                    penl1.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;


                    Font font = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);

                    if (TextVal != "")
                    {
                        dvLeft.RowFilter = "SID='" + IDVal + "'";
                        dvRight.RowFilter = "SID='" + IDVal + "'";

                        dvLeft.Sort = "Length ASC";
                        dvRight.Sort = "Length ASC";

                        // Every row's line starts from the panel centre, so several rows fan out
                        // from one point instead of chaining.
                        LASTWIDTH = 0;
                        Y1 = 0;
                        LineX1 = Convert.ToInt32(pnlVal.Width / 2);
                        LineY1 = Convert.ToInt32(pnlVal.Height / 2); ;

                        foreach (DataRowView drv in dvLeft)
                        {
                            // Scale * 100 / 100 equals Scale, so every left end point sits at
                            // centre minus Scale.
                            X1 = Convert.ToInt32(pnlVal.Width / 2 - Scale * 100 / 100);
                            CSData.SDLRow dr = (CSData.SDLRow)drv.Row;

                            // Vertical offset in pixels: Scale 200 with slope "50%" gives 100,
                            // drawn upward for Cut and downward for Fill.
                            LASTWIDTH = (float)(Scale * Convert.ToDouble(dr.Slope.Replace("%", "")) / 100);

                            // A SlopeType other than Cut or Fill keeps Y1 from the previous row,
                            // or 0 (the top edge) for the first row; the right loop carries Y1
                            // over from the left.
                            if (dr.SlopeType == "Cut")
                                Y1 = Convert.ToInt32(pnlVal.Height / 2 - LASTWIDTH);
                            else if (dr.SlopeType == "Fill")
                                Y1 = Convert.ToInt32(pnlVal.Height / 2 + LASTWIDTH);

                            gr.DrawLine(penl1,
                                Convert.ToInt32(LineX1 - 0), Convert.ToInt32(LineY1),
                                Convert.ToInt32(X1 - 0), Convert.ToInt32(Y1));

                            gr.DrawString(dr.SlopeType + " >> " + dr.Slope.ToString(), font, Other, 
                                Convert.ToInt32(X1 - 0), Convert.ToInt32(Y1));
                        }

                        LASTWIDTH = 0;
                        LineX1 = Convert.ToInt32(pnlVal.Width / 2);
                        LineY1 = Convert.ToInt32(pnlVal.Height / 2); ;
                        foreach (DataRowView drv in dvRight)
                        {
                            // Right end points mirror the left at centre plus Scale.
                            X1 = Convert.ToInt32(pnlVal.Width / 2 + Scale * 100 / 100);
                            CSData.SDRRow dr = (CSData.SDRRow)drv.Row;
                            LASTWIDTH = (float)(Scale * Convert.ToDouble(dr.Slope.Replace("%", "")) / 100);

                            if (dr.SlopeType == "Cut")
                                Y1 = Convert.ToInt32(pnlVal.Height / 2 - LASTWIDTH);
                            else if (dr.SlopeType == "Fill")
                                Y1 = Convert.ToInt32(pnlVal.Height / 2 + LASTWIDTH);

                            gr.DrawLine(penl1,
                                Convert.ToInt32(LineX1 + 0), Convert.ToInt32(LineY1),
                                Convert.ToInt32(X1 + 0), Convert.ToInt32(Y1));

                            gr.DrawString(dr.SlopeType + " >> " + dr.Slope.ToString(), font, Other,
                                Convert.ToInt32(X1 + 0), Convert.ToInt32(Y1) );
                        }
                        
                        // Captions sit 30 pixels above the bottom edge in this branch.
                        gr.DrawString("Left",font, Other, 
                            pnlVal.Width / 4 - 5, pnlVal.Height - 30);
                        gr.DrawString("Right", font, Other, 
                            pnlVal.Width * 3 / 4 - 5, pnlVal.Height - 30);
                    }
                }
                else if (TextVal.ToString() == "DRAIN")
                {
                    // DRAIN scales like TOP but without median widths: left 10 and right 8 give
                    // 19.8 units across the panel.
                    DataRow[] drLeft = frmCrossSec.dsCSData.DDL.Select("DID='" + IDVal + "'");
                    double wLeft = 0;
                    foreach (CSData.DDLRow dr in drLeft)
                    {
                        if (wLeft < dr.Length)
                            wLeft = dr.Length;
                    }
                    DataRow[] drRight = frmCrossSec.dsCSData.DDR.Select("DID='" + IDVal + "'");
                    double wRight = 0;
                    foreach (CSData.DDRRow dr in drRight)
                    {
                        if (wRight < dr.Length)
                            wRight = dr.Length;
                    }

                    float MAXLD;
                    MAXLD = (float)(wRight + wLeft + ((wRight + wLeft) * 10.0 / 100));
                    Scale = pnlVal.Width / MAXLD;

                    dvLeft = new DataView(frmCrossSec.dsCSData.DDL);
                    dvRight = new DataView(frmCrossSec.dsCSData.DDR);

                    dvLeft.Sort = "Length ASC";
                    dvRight.Sort = "Length ASC";

                    if (TextVal != "")
                    {
                        dvLeft.RowFilter = "DID='" + IDVal + "'";
                        dvRight.RowFilter = "DID='" + IDVal + "'";
                    }

                    int lastX = Convert.ToInt32(pnlVal.Width / 2) - 2;
                    int lastX1 = Convert.ToInt32(pnlVal.Width / 2) + 2;

                    float LASTH = ColLine;

                    int varLoop = 1;
                    double LASTWIDTH = 0;
                    float W = 0;

                    int lPos = 0;
                    float X11 = 0;

                    LASTWIDTH = 0;
                    foreach (DataRowView drv in dvLeft)
                    {
                        CSData.DDLRow dr = (CSData.DDLRow)drv.Row;
                        // The rise is divided by 20 instead of 2, so drain slopes draw ten times
                        // flatter than TOP: at LASTH 150 a "2%" slope rises 0.15 pixels.
                        W = (float)LASTH * (float)(Convert.ToDecimal(dr.Slope.Replace("%", "")) / 100) / 20;
                        X11 = (float)dr.Length - (float)LASTWIDTH;

                        gr.DrawLine(penl1, lastX, LASTH, Convert.ToInt32(lastX - X11 * Scale), LASTH - W);
                        gr.DrawString(dr.Slope, stringFont, Other, Convert.ToInt32(lastX - X11 * Scale), LASTH - W);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                - 5 + Convert.ToInt32(lastX - X11 * Scale)) / 2;

                        // Left dimension pieces run from lPos-5 outward and from the centre to
                        // lPos+22, leaving the gap for the label.
                        gr.DrawLine(penlColor, lPos - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX - X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) - 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos + 22, Convert.ToInt32(LASTH - 25 * varLoop));

                        gr.DrawString(SIGN, stringFont, Other, lPos - 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);


                        lastX = Convert.ToInt32(lastX - X11 * Scale - 2);
                        gr.DrawLine(penlColor, lastX, Convert.ToInt32(LASTH - 25 * varLoop),
                                                       lastX, LASTH);
                        varLoop = varLoop + 1;
                    }

                    //------------------------------------------------------------------
                    varLoop = 1;
                    // Reset so the right chain starts again at the axis with a fresh dimension
                    // stack.
                    LASTH = ColLine;
                    LASTWIDTH = 0;
                    W = 0;

                    LASTWIDTH = 0;
                    foreach (DataRowView drv in dvRight)
                    {
                        CSData.DDRRow dr = (CSData.DDRRow)drv.Row;
                        W = (float)LASTH * (float)(Convert.ToDecimal(dr.Slope.Replace("%", "")) / 100) / 20;
                        X11 = (float)dr.Length - (float)LASTWIDTH;

                        gr.DrawLine(penl1, lastX1, LASTH, Convert.ToInt32(lastX1 + X11 * Scale), LASTH - W);
                        // Right slope text sits at the inner start of the segment.
                        gr.DrawString(dr.Slope, stringFont, Other, Convert.ToInt32(lastX1), LASTH - W);

                        LASTH = LASTH - W;
                        LASTWIDTH = LASTWIDTH + X11;
                        SIGN = ((LASTWIDTH).ToString("0.00"));

                        lPos = (Convert.ToInt32(pnlVal.Width / 2)
                                                + 5 + Convert.ToInt32(lastX1 + X11 * Scale)) / 2;

                        gr.DrawLine(penlColor, Convert.ToInt32(pnlVal.Width / 2) + 5,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                lPos + 5, Convert.ToInt32(LASTH - 25 * varLoop));
                        gr.DrawLine(penlColor, lPos + 30,
                                                Convert.ToInt32(LASTH - 25 * varLoop),
                                                Convert.ToInt32(lastX1 + X11 * Scale), Convert.ToInt32(LASTH - 25 * varLoop));

                        gr.DrawString(SIGN, stringFont, Other, lPos + 5, Convert.ToInt32(LASTH - 25 * varLoop) - 7);


                        lastX1 = Convert.ToInt32(lastX1 + X11 * Scale + 2);
                        gr.DrawLine(penlColor, lastX1, Convert.ToInt32(LASTH - 25 * varLoop), lastX1, LASTH);
                        varLoop = varLoop + 1;
                    }


                    Font font = new Font(
                   "Verdana",
                   10,
                   FontStyle.Bold,
                   GraphicsUnit.Point);

                    // Captions sit 20 pixels above the bottom edge in this branch.
                    gr.DrawString("Left", font, Other, 
                        pnlVal.Width / 4 - 5, pnlVal.Height - 20);
                    gr.DrawString("Right", font, Other, 
                        pnlVal.Width * 3 / 4 - 5, pnlVal.Height - 20);
                }
            }    
            catch
            {

            }
        }

        /// <summary>
        /// Redraws the whole graph each time the panel paints, so it comes back after a resize or
        /// after being uncovered; it draws through its own Graphics rather than the event's.
        /// </summary>
        private void pnlGrp_Paint(object sender, PaintEventArgs e)
        {
            Graph(pnlGrp, TextValfrm, IDValfrm, CheckFlag, txt1frm, txt2frm);
        }

        /// <summary>
        /// Closes the form; disposal then runs through Dispose.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Releases designer-created components when disposing, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the panel is anchored on all sides and the Close button at bottom
        /// right, so both follow the maximized form.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlGrp = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlGrp
            // 
            this.pnlGrp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlGrp.BackColor = System.Drawing.Color.Black;
            this.pnlGrp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlGrp.Location = new System.Drawing.Point(10, 10);
            this.pnlGrp.Name = "pnlGrp";
            this.pnlGrp.Size = new System.Drawing.Size(262, 225);
            this.pnlGrp.TabIndex = 0;
            this.pnlGrp.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlGrp_Paint);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(197, 237);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // CrossSectionGraphForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pnlGrp);
            this.Name = "CrossSectionGraphForm";
            this.Text = "Graph";
            this.Load += new System.EventHandler(this.CrossSectionGraphForm_Load);
            this.ResumeLayout(false);
        }
    }
}
