/*
 * Draws onto a WinForms Graphics surface using world coordinates where y grows upward. Each GS
 * method maps world x to X/ScaleX + OX and world y to OY - Y/ScaleY, then calls the matching
 * Graphics draw or fill method. Origin sets OX and OY from the panel size and should be called
 * before drawing, since both start at zero. SetScale steps the zoom, and MousePointer maps a
 * screen point back to world space. The point-array methods overwrite the caller's array in place.
 */
using System.Drawing;

using System.Windows.Forms;

namespace ProESTPlus
{
	internal class DrawingFunctions
	{
	/// <summary>
	/// OX and OY are the screen pixel position of the world origin, set by Origin. ScaleX and
	/// ScaleY are world units per pixel, so larger values draw smaller.
	/// </summary>
	public         float OX,OY,ScaleX,ScaleY;
        public DrawingFunctions()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        /// <summary>
        /// Only ScaleX is tested. While it lies strictly between 0.07 and 10, EX and EY are added;
        /// otherwise they are subtracted, which steps the scale back toward the band. For example,
        /// ScaleX 1 with EX 0.5 gives 1.5, but ScaleX 10.2 with EX 0.5 gives 9.7.
        /// </summary>
        public void SetScale(float EX,float EY)
        {
            if((ScaleX < 10) && (ScaleX >0.07))
            {
	            ScaleX=ScaleX+EX;
	            ScaleY=ScaleY+EY;
            }//if
            else
            {
	            ScaleX=ScaleX-EX;
	            ScaleY=ScaleY-EY;
            }//else
        }//SetScale()

        /// <summary>
        /// Places the origin one eighth of the way across and two thirds of the way down. For an
        /// 800x600 panel this gives (100, 400).
        /// </summary>
        public PointF Origin(float PanelW,float PanelH)
        {
            OX = PanelW/8;
            OY = (float)(PanelH/1.5);
            return  new PointF(OX,OY);
        }//Origin()

        /// <summary>
        /// Inverse of the drawing mapping. With OX 100, OY 400 and both scales 2, the screen point
        /// (150, 300) maps to world (100, 200), and 100/2+100 = 150 and 400-200/2 = 300 map it
        /// back.
        /// </summary>
        public PointF MousePointer(float eX,float eY)
        {
        	
	        return new PointF((eX-OX)*ScaleX,(OY-eY)*ScaleY);
        }

        /// <summary>
        /// The mapped Y becomes the screen top edge, so the rectangle extends downward on screen,
        /// that is, below its world Y.
        /// </summary>
        public void GSRectangle(Graphics gr, Pen Pn ,float X,float Y, float W, float H)
        {
        	gr.DrawRectangle(Pn, OX+X/ScaleX, OY-Y/ScaleY, W/ScaleX, H/ScaleY);
        }//GSRectangle()

        public void GSLine(Graphics gr,Pen Pn, float X1,float Y1, float X2, float Y2)
        {
            gr.DrawLine(Pn,X1 / ScaleX + OX,OY - Y1 / ScaleY, X2 / ScaleX + OX, OY - Y2 / 
            ScaleY );   
        }

        /// <summary>
        /// The array is converted in place, so passing the same array again converts it twice.
        /// </summary>
        public void GSLines(Graphics gr,Pen Pn, PointF[] Points)
        {
	        for(int a =0;a <Points.Length;a++)
	        {
		        Points[a].X = Points[a].X /ScaleX + OX;
		        Points[a].Y = OY - Points[a].Y /ScaleY;
	        }//for
	        gr.DrawLines(Pn,Points);
        }//GSLines()

        public void GSPolygon(Graphics gr,Pen Pn,PointF[] Points)
        {
        for(int a=0;a<Points.Length;a++)
        {
            Points[a].X = Points[a].X/ScaleX + OX;
            Points[a].Y = OY - Points[a].Y/ScaleY;
        }

        gr.DrawPolygon(Pn,Points);
        }//GSPolygon()

        /// <summary>
        /// Draws at pnts as given, with no offset or scaling, so pnts must already be in screen
        /// pixels.
        /// </summary>
        public void GSString(Graphics gr, string str, Font fnt, Brush brush, PointF pnts)
        {
            gr.DrawString(str,fnt,brush,pnts);

    }//GSString()

        public void GSArc(Graphics gr,Pen Pn,float X,float Y,float W ,float H,
        float STA,float SWA)
        {
	        // Any exception from DrawArc is discarded, so the arc is simply not drawn.
	        try
	        {
	            gr.DrawArc(Pn,OX+X/ScaleX,OY-Y/ScaleY,W/ScaleX,H/ScaleY,STA,SWA);
	        }//try
	        catch
	        {
	        }

        }//GSArc()

        public void GSEllipse(Graphics gr, Pen Pn, float X,float Y, float W, float H)
        {
            gr.DrawEllipse(Pn, OX + X / ScaleX, OY - Y / ScaleY, W / ScaleX, 
            H / ScaleY);
        }//GSEllipse()

        public void GSPie(Graphics gr,Pen Pn,float X,float Y,float W ,float H,
        float STA,float SWA)
        {
	        gr.DrawPie(Pn,OX+X/ScaleX,OY-Y/ScaleY,W/ScaleX,H/ScaleY,STA,SWA);
        }//GSPie()

    /// <summary>
    /// The PointF arguments are copies, so unlike the array overloads the caller's points stay
    /// unchanged.
    /// </summary>
    public void GSBezier(Graphics gr,Pen Pn,PointF Point1,PointF Point2,
    PointF Point3,PointF Point4)
    {
	        Point1.X = Point1.X/ScaleX + OX;
	        Point1.Y = OY - Point1.Y/ScaleY;
	        Point2.X = Point2.X/ScaleX + OX;
	        Point2.Y = OY - Point2.Y/ScaleY;
	        Point3.X = Point3.X/ScaleX + OX;
	        Point3.Y = OY - Point3.Y/ScaleY;
	        Point4.X = Point4.X/ScaleX + OX;
	        Point4.Y = OY - Point4.Y/ScaleY;

	        gr.DrawBezier(Pn,Point1,Point2,Point3,Point4);
       }//GSBezier()

        public void GSBezier(Graphics gr, Pen Pn, float X1, float Y1, float X2, float Y2, 
        float X3, float Y3, float X4, float Y4)
        {
	        gr.DrawBezier(Pn,OX + X1/ScaleX,OY - Y1/ScaleY,OX+X2/ScaleX,OY-Y2/ScaleY,
	        OX+X3/ScaleX,OY-Y3/ScaleY,OX+X4/ScaleX,OY-Y4/ScaleY);	
        }//GSBezier()


        public void GSCurve(Graphics gr,Pen Pn,PointF[] Points)
        {

	        for(int a =0;a <Points.Length;a++)
	        {
		        Points[a].X = Points[a].X /ScaleX + OX;
		        Points[a].Y = OY - Points[a].Y /ScaleY;
	        }//for
	        gr.DrawCurve(Pn,Points);
        }//GSCurve()

        public void GSClosedCurve(Graphics gr,Pen Pn,PointF[] Points)
        {
	        for(int a =0;a <Points.Length;a++)
	        {
		        Points[a].X = Points[a].X /ScaleX + OX;
		        Points[a].Y = OY - Points[a].Y /ScaleY;
	        }//for
	        gr.DrawClosedCurve(Pn,Points);
        }//GSClosedCurve()

        public void GSRectangleFill(Graphics gr, Brush Br, float X, float Y, float W, float H)
        {
        gr.FillRectangle(Br, OX + X / ScaleX, OY - Y / ScaleY, W / ScaleX, H / ScaleY);
        }

        /// <summary>
        /// Maps only the position. The font size is not scaled, so text keeps its size when
        /// zooming.
        /// </summary>
        public void GSString(Graphics gr,string str,Brush Br,Font fontType, float X, float Y)
        {
        gr.DrawString(str, fontType, Br, OX + X / ScaleX, OY - Y / ScaleY);
        }

        public void GSPolygonFill(Graphics gr,Brush Br,PointF[] Points)
        {
	        for(int a=0;a<Points.Length;a++)
	        {
	          Points[a].X = Points[a].X/ScaleX + OX;
	          Points[a].Y = OY - Points[a].Y/ScaleY;      
	        }//for

        gr.FillPolygon(Br,Points);
        }//GSPolygonFill()

        public void GSEllipseFill(Graphics gr, Brush Br, float X,float Y, float W, float H)
        {
        gr.FillEllipse(Br, OX + X / ScaleX, OY - Y / ScaleY, W / ScaleX, H / ScaleY);
        }//GSEllipseFill()

        public void GSPieFill(Graphics gr,Brush Br,float X,float Y,float W ,float H,
        float STA,float SWA)
        {
	        gr.FillPie(Br,OX+X/ScaleX,OY-Y/ScaleY,W/ScaleX,H/ScaleY,STA,SWA);
        }//GSPieFill()
        public void GSClosedCurveFill(Graphics gr, Brush Br, PointF[] Points)
        {
	        for(int a =0;a <Points.Length;a++)
	        {
		        Points[a].X = Points[a].X /ScaleX + OX;
		        Points[a].Y = OY - Points[a].Y /ScaleY;
	        }//for
	        gr.FillClosedCurve(Br,Points);
        }//GSClosedCurveFill()

        /// <summary>
        /// Sets ScaleX directly with no range check, so it can place the scale outside the band
        /// that SetScale tests.
        /// </summary>
        public float PScaleX
        {
	        get
	        {
		        return ScaleX;
	        }//get
	        set
	        {
		        ScaleX = value;
	        }//set
        }//PScaleX()

        public float PScaleY
        {
	        get
	        {
		        return ScaleY;
	        }//get
	        set
	        {
		        ScaleY = value;
	        }//set
        }//PScaleY()
	}
}
