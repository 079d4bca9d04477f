/*
 * Hosts one of two MText editing controls, chosen by TransientType, in a borderless, transparent
 * popup that does not take focus. Load realizes the window once so it can be rendered while
 * hidden, and GetWindowImage renders its content to a bitmap at device DPI. While the window is
 * alive, the Idle handler hides it once the pointer leaves. Destroy detaches that handler and
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.ViewModel.TextIPEControl
{
    /// <summary>
    /// Window transient mode
    /// </summary>
    internal class TextIPECtrlWindow : Window
    {
        #region Init
        /// <summary>
        /// Constructor
        /// </summary>
        public TextIPECtrlWindow(TransientType transientType = TransientType.AutoNumbering)
        {
            Background = null;
            ShowInTaskbar = false;
            // Showing the popup leaves keyboard focus with the window that already has it.
            ShowActivated = false;
            // WPF accepts AllowsTransparency only together with WindowStyle.None.
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;

            System.Windows.Controls.UserControl ctrl = null;
            switch (transientType)
            {
                case TransientType.AutoNumbering:
                    ctrl = new TextIPENumberingCtrl();
                    break;
                case TransientType.AutoStack:
                    ctrl = new TextIPEStackCtrl();
                    break;
            }

            // An unrecognized type leaves the window empty and never subscribes to Idle.
            if (ctrl != null)
            {
                Width = ctrl.Width;
                Height = ctrl.Height;
                Content = ctrl;
                Application.Idle += OnIdle;
            }
        }

        public void Load()
        {
            if (IsLoaded)
            { 
                return;
            }
 
            // Showing and then hiding the window makes it load and lay out without staying
            // visible, so ActualWidth and ActualHeight are real sizes. Later calls return early
            // because IsLoaded is already true.
            Show();
            Hide();
            UpdateLayout();
        }

        /// <summary>
        /// Get window content image
        /// </summary>
        /// <returns>Wnindow Image</returns>
        public BitmapSource GetWindowImage()
        {
            Load();
            PresentationSource source = PresentationSource.FromVisual(Content as Visual);
            // The base is 96 DPI, which the device transform scales, so a 1.5 factor in M11 gives
            // 144.
            double dpiFactorX = 96;
            double dpiFactorY = 96;
            if (source != null)
            {
                dpiFactorX = dpiFactorX * source.CompositionTarget.TransformToDevice.M11;
                dpiFactorY = dpiFactorY * source.CompositionTarget.TransformToDevice.M22;
            }

            // Converts the device-independent size into the whole-pixel size the bitmap needs.
            System.Drawing.Size bitmapSize = Autodesk.AutoCAD.ApplicationServices.Application.ToSystemDrawingSize(new Size(ActualWidth, ActualHeight));
            // Pbgra32 keeps an alpha channel, so transparent areas stay transparent in the image.
            RenderTargetBitmap ContentImage = new RenderTargetBitmap(bitmapSize.Width, bitmapSize.Height, dpiFactorX, dpiFactorY, PixelFormats.Pbgra32);
            ContentImage.Render(Content as System.Windows.Media.Visual);
            return ContentImage;
        }

        /// <summary>
        /// Destroy this window.
        /// </summary>
        public void Destroy()
        {
            // Removing the handler first stops the application's Idle event from keeping a
            // reference to the closed window.
            Application.Idle -= OnIdle;
            Close();
        }

        /// <summary>
        /// Idle event handler
        /// If mouse moved out of window, this Window will hide itself.
        /// </summary>
        /// <param name="sender">Event SenderObject</param>
        /// <param name="e">Event arguments</param>
        private void OnIdle(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible &&
                !IsMouseOver)
            {
                Hide();
            }
        }
        #endregion
    }
}
