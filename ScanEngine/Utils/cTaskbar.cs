/*
 * Captures a one-time snapshot of the Windows taskbar's edge, bounds and always-on-top and
 * auto-hide flags, all filled in by the constructor through SHAppBarMessage and exposed read-only.
 */
using JOoSTcUQYrhd3hbI7F;
using lCDAsW5mfE1qB1o2W5;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ScanEngine.Utils
{
    public sealed class cTaskbar
    {
        private Rectangle _bounds = default;
        private TaskbarPosition _position = TaskbarPosition.Unknown;
        private bool _alwaysOnTop = default;
        private bool _autoHide = default;

        public Rectangle Bounds
        {
            get { return _bounds; }
            private set { _bounds = value; }
        }

        public TaskbarPosition Position
        {
            get { return _position; }
            private set { _position = value; }
        }

        public Point Location => Bounds.Location;

        public Size Size => Bounds.Size;

        public bool AlwaysOnTop
        {
            get { return _alwaysOnTop; }
            private set { _alwaysOnTop = value; }
        }

        public bool AutoHide
        {
            get { return _autoHide; }
            private set { _autoHide = value; }
        }

        public cTaskbar()
        {
            iehh7boeaNq3xAaFC6.wTR5kvHmia();
            // The window found by class name supplies the handle for both shell queries.
            IntPtr handle = User32.FindWindow(nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(851585045 ^ 851576435), null);
            APPBARDATA abd;
            abd = default;
            abd.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            abd.hWnd = handle;
            IntPtr result = Shell32.SHAppBarMessage(ABM.GetTaskbarPos, ref abd);
            // A zero result means the position query failed, so construction throws instead of
            // keeping Unknown.
            if (result == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
            Position = (TaskbarPosition)abd.uEdge;
            // The shell reports edge coordinates, e.g. left 0, top 1040, right 1920, bottom 1080
            // gives a 1920 by 40 rectangle.
            Bounds = Rectangle.FromLTRB(abd.rc.left, abd.rc.top, abd.rc.right, abd.rc.bottom);
            abd.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            result = Shell32.SHAppBarMessage(ABM.GetState, ref abd);
            // GetState returns a bit mask, so each flag is tested on its own.
            int state = result.ToInt32();
            AlwaysOnTop = ((state & (int)ABS.AlwaysOnTop) == (int)ABS.AlwaysOnTop);
            AutoHide = ((state & (int)ABS.Autohide) == (int)ABS.Autohide);
        }

        /// <summary>
        /// The values match the edges the shell reports, so the constructor casts uEdge directly.
        /// </summary>
        public enum TaskbarPosition : int
        {
            Unknown = -1,
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
        }
    }
}
