using System;
using System.Runtime.InteropServices;

namespace RalvoNia.Torritix.Launcher
{
    /// <summary>
    /// The user32 calls by which a second copy raises the first one's window.
    /// </summary>
    internal static class Win32API
    {
        [DllImport("user32.dll")]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetActiveWindow(IntPtr hWnd);
    }
}
