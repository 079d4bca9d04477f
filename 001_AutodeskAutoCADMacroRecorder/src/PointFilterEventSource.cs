using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal.Reactors;
using AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Tracks the pending coordinate state of point filter input so that later code can tell 2D
    /// from 3D point entry.
    /// </summary>
    class PointFilterEventSource : EventSource
    {
        public static PointHistoryBits PointBits = default(PointHistoryBits);
        public static bool Point2DActive = false;

        /// <summary>
        /// Handles the PointFilter event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_PointFilter(object sender, PointFilterEventArgs e)
        {
            // Determine if last point chosen was a 2d or 3d
            // point
            PointHistoryBits moreZ = PointHistoryBits.XPending | 
                PointHistoryBits.YPending;
            // The test uses the history from the previous event, since PointBits is updated only
            // afterwards; both X and Y pending counts as 2D.
            if ((PointBits & moreZ) == moreZ)
                Point2DActive = true;
            else
                Point2DActive = false;
                
            PointBits = e.Context.History;
        }

        // This may be over-ridden by derived classes
        public override void EnableLowLevelMonitor()
		{
            // Add event handler
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.PointFilter += new Autodesk.AutoCAD.EditorInput.PointFilterEventHandler(m_PointFilter);
        }

        // This may be over-ridden by derived classes
        public override void DisableLowLevelMonitor()
		{
            // Remove event handler
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.PointFilter -= new Autodesk.AutoCAD.EditorInput.PointFilterEventHandler(m_PointFilter);
        }
    }
}
