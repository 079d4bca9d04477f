/*
 * Declares Win32 imports for reading icons from files and strings from module resources.
 * CharSet.Unicode binds the wide-character entry points. Handles these functions return belong to
 * the caller, who releases them with the matching destroy or free call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// The shell and module functions the application menu uses for file icons and resource
    /// strings.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The returned icon handle is released with DestroyIcon once it is no longer drawn.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr ExtractIcon(IntPtr hInst, string exeFileName, int iconIndex);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int ExtractIconEx(string fileName, int iconIndex, IntPtr[] largeIcons, IntPtr[] smallIcons, int icons);

        [DllImport("user32.dll")]
        internal static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The module stays loaded until FreeLibrary is called on the returned handle, so each
        /// successful load needs one free.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll")]
        internal static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// bufferMax counts characters, not bytes; the result is the number of characters copied,
        /// or zero when the module has no string with that id.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int LoadString(IntPtr hInstance, int id, StringBuilder buffer, int bufferMax);
    }
}
