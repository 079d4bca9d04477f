/*
 * Carries a window event's type and window handle to event subscribers.
 */
using System;

namespace SylaLiaDr
{
	internal class WinEventHookArgs : EventArgs
	{
		public WinEventType eventType = 0;
		public IntPtr hwnd = IntPtr.Zero;
    }

}
