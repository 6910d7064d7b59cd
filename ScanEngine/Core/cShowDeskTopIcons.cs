using System;
using System.Runtime.InteropServices;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Shows or hides the icons on the Windows desktop at once, as the desktop's own "Show desktop
    /// icons" command does, so that a repaired desktop setting takes effect without a new logon.
    /// There is no Windows desktop under Linux, so there it does nothing and logs that.
    /// </summary>
    public class cShowDeskTopIcons
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        private const uint WM_COMMAND = 0x0111;
        private const int TOGGLE_DESKTOP_ICONS = 0x7402;
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const uint SHCNF_IDLIST = 0x0000;

        private CUtils oUtils = new CUtils();

        /// <summary>
        /// Hides the desktop icons when bHide is true and shows them when it is false; icons that
        /// are already so are left alone. The desktop is then redrawn.
        /// </summary>
        public void ShowHideIcons(bool bHide)
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    oUtils.WriteToFile("ShowHideIcons() : no Windows desktop here, nothing to show or hide");
                    return;
                }
                IntPtr hDefView = GetDesktopView();
                if (hDefView == IntPtr.Zero)
                {
                    oUtils.WriteToFile("ShowHideIcons() : desktop window not found");
                    return;
                }
                IntPtr hIcons = FindWindowEx(hDefView, IntPtr.Zero, "SysListView32", null);
                bool bVisible = hIcons != IntPtr.Zero && IsWindowVisible(hIcons);
                // The desktop's command toggles, so it is sent only when the icons are not in the
                // wanted state yet.
                if (bVisible == bHide)
                {
                    SendMessage(hDefView, WM_COMMAND, new IntPtr(TOGGLE_DESKTOP_ICONS), IntPtr.Zero);
                }
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("ShowHideIcons() : " + ex.Message);
            }
        }

        /// <summary>
        /// The window that holds the desktop icons: under Progman, or, while a wallpaper slide
        /// show runs, under one of the WorkerW windows.
        /// </summary>
        private IntPtr GetDesktopView()
        {
            IntPtr hDefView = FindWindowEx(FindWindow("Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null);
            IntPtr hWorker = IntPtr.Zero;
            while (hDefView == IntPtr.Zero)
            {
                hWorker = FindWindowEx(IntPtr.Zero, hWorker, "WorkerW", null);
                if (hWorker == IntPtr.Zero)
                {
                    break;
                }
                hDefView = FindWindowEx(hWorker, IntPtr.Zero, "SHELLDLL_DefView", null);
            }
            return hDefView;
        }
    }
}
