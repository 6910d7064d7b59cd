using System;
using System.Runtime.InteropServices;

namespace ScanEngine.Utils
{
    /// <summary>
    /// The user32 and shell32 calls cTaskbar makes to find the task bar.
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }

    public static class Shell32
    {
        [DllImport("shell32.dll")]
        public static extern IntPtr SHAppBarMessage(ABM dwMessage, ref APPBARDATA pData);
    }

    public enum ABM : uint
    {
        GetState = 0x00000004,
        GetTaskbarPos = 0x00000005
    }

    [Flags]
    public enum ABS
    {
        Autohide = 0x0000001,
        AlwaysOnTop = 0x0000002
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct APPBARDATA
    {
        public uint cbSize;
        public IntPtr hWnd;
        public uint uCallbackMessage;
        public uint uEdge;
        public RECT rc;
        public int lParam;
    }
}
