using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ScanEngine
{
    /// <summary>
    /// Windows calls the program's dialogs make: the media control interface that plays the
    /// upload animation of the feedback form, and the resource calls that read bitmaps out of a
    /// resource library.
    /// </summary>
    public static partial class cWin32APIs
    {
        #region Media control interface

        /// <summary>
        /// Sends a command string to the media control interface; 0 on success, else an MCI error
        /// code that mciGetErrorString turns into text.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        public static extern int mciSendString(string lpstrCommand, StringBuilder lpstrReturnString, int uReturnLength, IntPtr hwndCallback);

        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool mciGetErrorString(int fdwError, StringBuilder lpszErrorText, int cchErrorText);

        #endregion

        #region Resource library

        /// <summary>
        /// Loads the library as data only: its resources can be read, none of its code runs.
        /// </summary>
        public const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hReservedNull, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindResource(IntPtr hModule, string lpName, string lpType);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32.dll")]
        public static extern IntPtr LockResource(IntPtr hResData);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

        #endregion
    }
}
