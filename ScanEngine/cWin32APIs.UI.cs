using System;
using System.Runtime.InteropServices;

namespace ScanEngine
{
    /// <summary>
    /// Windows calls of the main window: dragging the borderless window by its title and bringing
    /// it to the front.
    /// </summary>
    public static partial class cWin32APIs
    {
        #region Imports

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion

        /// <summary>
        /// ShowWindow's command that shows a window in its normal place and size, restoring it
        /// when it is minimized.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Shows the window and makes it the foreground window, above the other programs'
        /// windows.
        /// </summary>
        public static void ShowToFront(IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_SHOWNORMAL);
            SetForegroundWindow(hWnd);
        }
    }
}
