using System;
using System.Windows.Threading;

namespace Autodesk.AutoCAD.LivePreview
{
    internal class PreviewMeasuringEventArgs<T> : EventArgs where T : class
    {
        public PreviewMeasuringEventArgs(T measurable)
        {
            Measurable = measurable;
        }

        public T Measurable { get; private set; }
    }

    /// <summary>
    /// Raises OnTime once for the last measurable, after it has not been reset for the given time.
    /// </summary>
    internal class PreviewMeasuringTimer<T> where T : class
    {
        private readonly DispatcherTimer mTimer;

        public event EventHandler<PreviewMeasuringEventArgs<T>> OnTime;

        public PreviewMeasuringTimer()
        {
            mTimer = new DispatcherTimer();
            mTimer.Tick += Timer_Tick;
        }

        public T Measurable { get; private set; }

        /// <summary>
        /// Starts the wait again for this measurable; the time is in 100-nanosecond ticks.
        /// </summary>
        public void ResetTimer(T measurable, long ticks)
        {
            mTimer.Stop();
            Measurable = measurable;
            mTimer.Interval = new TimeSpan(ticks);
            mTimer.Start();
        }

        public void ClearTimer()
        {
            mTimer.Stop();
            Measurable = null;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            mTimer.Stop();
            if (OnTime != null)
            {
                OnTime(this, new PreviewMeasuringEventArgs<T>(Measurable));
            }
        }
    }
}
