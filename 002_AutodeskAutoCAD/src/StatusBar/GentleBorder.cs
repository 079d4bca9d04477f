/*
 * A Border that holds its measured size steady for ResizeDelay milliseconds, then re-measures its
 * content, rounding the width up to a multiple of Step. MeasureOverride starts a one-shot
 * thread-pool timer whenever none is pending, and DelayedResize posts back to the UI thread to
 * force the next real measurement. The measure pass also records the content's unconstrained
 * width, which ArrangeOverride compares with the arranged width to enable a tooltip only when the
 * content is clipped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.StatusBar;

namespace Autodesk.AutoCAD.StatusBar
{
    class GentleBorder : Border
    {
        /// <summary>
        /// Width granularity for the measured size; zero or less turns rounding off.
        /// </summary>
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(GentleBorder), new PropertyMetadata(0.0));
        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// Delay in milliseconds before a real re-measure; zero or less measures normally on every
        /// pass.
        /// </summary>
        public static readonly DependencyProperty ResizeDelayProperty = DependencyProperty.Register("ResizeDelay", typeof(int), typeof(GentleBorder), new PropertyMetadata(0));
        public int ResizeDelay
        {
            get { return (int)GetValue(ResizeDelayProperty); }
            set { SetValue(ResizeDelayProperty, value); }
        }

        public GentleBorder()
        {
            // A non-null placeholder is needed for the tooltip service to raise ToolTipOpening;
            // the real text is filled in there.
            ToolTip = "";
            ToolTipOpening += GentleBorder_ToolTipOpening;
        }

        double mDesiredWidth;
        System.Threading.Timer mForceResizeTimer;
        bool mForceResize;

        /// <summary>
        /// Timer callback on a thread-pool thread, so the UI work is posted to the dispatcher at
        /// ApplicationIdle. Setting the flag before invalidating makes the coming pass a real
        /// measure, and clearing the timer lets that pass schedule the next one.
        /// </summary>
        void DelayedResize(Object stateInfo)
        {
            Dispatcher.BeginInvoke(
                (Action)
                (() =>
                {
                    mForceResize = true;
                    InvalidateMeasure();
                    mForceResizeTimer = null;
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            if (mForceResizeTimer == null && ResizeDelay > 0)
                mForceResizeTimer = new System.Threading.Timer(new System.Threading.TimerCallback(DelayedResize), null, ResizeDelay, System.Threading.Timeout.Infinite);

            if (mForceResize || ResizeDelay <= 0)
            {
                mForceResize = false;
                // Unconstrained measure gives the content's natural width for the clipping check
                // in ArrangeOverride.
                Size ds = base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
                mDesiredWidth = ds.Width;
                ds = base.MeasureOverride(constraint);
                // For example, Step 10 and width 23 give Math.Ceiling(2.3) * 10 = 30.
                if (Step > 0)
                    ds.Width = Math.Ceiling(ds.Width / Step) * Step;
                return ds;
            }
            else
            {
                // Between timer ticks the child is measured at the last size and that size is
                // kept.
                base.MeasureOverride(DesiredSize);
                return DesiredSize;
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            ToolTipService.SetIsEnabled(this, mDesiredWidth > finalSize.Width);
            return base.ArrangeOverride(finalSize);
        }

        void GentleBorder_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            TextBlock tb = Child as TextBlock;
            ToolTip = tb == null ? "" : tb.Text;
        }
    }
}
