/*
 * Declares user32 calls for subclassing a window procedure, showing a window without activating
 * it, and posting messages.
 */
namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The window functions the ribbon palette set and the UI finder call.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// ShowWindow command: show in the current state without activating.
        /// </summary>
        internal const int SW_SHOWNA = 8;

        internal delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the previous procedure, which CallWindowProc needs. The delegate must stay
        /// referenced while installed, or the collector may free it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        internal static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, WndProc newProc);

        [DllImport("user32.dll")]
        internal static extern int CallWindowProc(IntPtr prevWndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Queues the message and returns without waiting.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
