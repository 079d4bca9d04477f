/*
 * A TextBox that keeps the mouse captured while being edited, so it sees clicks outside its
 * bounds. Such a click ends editing, releases capture and re-raises the mouse-down through the
 * input manager as a global click that takes focus away and commits the text. Losing capture
 * pushes the current text to the binding source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Autodesk.AutoCAD.UserControls
{
    public class CapturableTextBox : TextBox
    {
        /// <summary>
        /// True while the box is being edited; it decides whether leaving the box keeps capture.
        /// </summary>
        bool m_isInput = false;

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            m_isInput = true;
            Mouse.Capture(this);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            m_isInput = false;
            Mouse.Capture(null);
            base.OnLostFocus(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            m_isInput = true;
            Mouse.Capture(this);
            base.OnMouseDoubleClick(e);
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Assumes Text is data-bound, since GetBindingExpression returns null otherwise.
            GetBindingExpression(TextBox.TextProperty).UpdateSource(); //update binding source after losing focus/ release capture
            base.OnLostMouseCapture(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (m_isInput)
            {
                // Capture is taken back asynchronously at Send, the highest dispatcher priority,
                // so editing keeps receiving outside clicks.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    Mouse.Capture(this);
                }), DispatcherPriority.Send);
            }
            else
            {
                ReleaseMouseCapture();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// While captured, positions outside the box are reported here. Coordinates of zero count
        /// as outside, so (0, 10) or (-5, 10) ends editing.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // mouse event location 
            Point position = e.GetPosition(this);

            // if mouse location is outside of textBox hit area then raise global mouse click event
            // Global click is used to unfocus (commit) textBox
            if ((position.X > ActualWidth || position.Y > ActualHeight) || // location is beyond bounds
                (position.X <= 0 || position.Y <= 0))
            {
                m_isInput = false;
                Mouse.Capture(null);
                MouseButtonEventArgs newEventArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton);
                newEventArgs.RoutedEvent = Mouse.MouseDownEvent;
                // Raised as a plain MouseDown from the device so elements under the pointer can
                // take focus.
                InputManager.Current.ProcessInput(newEventArgs);
            }
            else
            {
                m_isInput = true;
                Mouse.Capture(this);
            }

            base.OnPreviewMouseDown(e);
        }
    }
}
