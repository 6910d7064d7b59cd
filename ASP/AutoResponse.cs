using System;
using System.Runtime.InteropServices;
using ScanEngine.Utils;

namespace ASP
{
    /// <summary>
    /// Clears the notification area of the task bar from icons that programs left there when
    /// they ended without removing them (an earlier copy of this program that was stopped, for
    /// one): Windows drops such an icon as soon as the mouse moves over it, so a mouse move is
    /// sent over every point of the area's icon bars.
    /// </summary>
    internal static class AutoResponse
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        private const int WM_MOUSEMOVE = 0x0200;

        /// <summary>
        /// Icons are at least this many pixels apart, so a move every few pixels touches each.
        /// </summary>
        private const int STEP = 5;

        /// <summary>
        /// Refreshes the icon bar beside the clock and the bar of hidden icons. Where there is no
        /// such task bar nothing changes.
        /// </summary>
        internal static void RefreshTaskbarNotificationArea()
        {
            try
            {
                IntPtr hTray = FindWindow("Shell_TrayWnd", null);
                IntPtr hNotify = FindWindowEx(hTray, IntPtr.Zero, "TrayNotifyWnd", null);
                IntPtr hPager = FindWindowEx(hNotify, IntPtr.Zero, "SysPager", null);
                RefreshIconBar(FindWindowEx(hPager, IntPtr.Zero, "ToolbarWindow32", null));
                RefreshIconBar(FindWindowEx(FindWindow("NotifyIconOverflowWindow", null), IntPtr.Zero, "ToolbarWindow32", null));
            }
            catch (Exception ex)
            {
                CUtils.WriteStaticToFile("AutoResponse.RefreshTaskbarNotificationArea : " + ex.Message);
            }
        }

        private static void RefreshIconBar(IntPtr hIconBar)
        {
            RECT oArea;
            if (hIconBar == IntPtr.Zero || !GetClientRect(hIconBar, out oArea))
            {
                return;
            }
            for (int x = 0; x < oArea.Right; x += STEP)
            {
                for (int y = 0; y < oArea.Bottom; y += STEP)
                {
                    SendMessage(hIconBar, WM_MOUSEMOVE, IntPtr.Zero, (IntPtr)((y << 16) + x));
                }
            }
        }
    }
}
