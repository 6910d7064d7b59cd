using System;
using System.Runtime.InteropServices;

namespace ScanEngine
{
    /// <summary>
    /// Windows calls the quarantine and delete code needs for files that are in use: removal at
    /// the next start of Windows.
    /// </summary>
    public static partial class cWin32APIs
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;

        /// <summary>
        /// Has Windows delete the file at its next start, for a file that is in use now. Returns
        /// false when the request was not recorded (for example without the rights to record it);
        /// the error is logged.
        /// </summary>
        public static bool MoveFileExForRebootClean(string sFilePath)
        {
            if (MoveFileEx(sFilePath, null, MOVEFILE_DELAY_UNTIL_REBOOT))
            {
                return true;
            }
            cGlobal.oUtils.WriteToFile(string.Format("MoveFileExForRebootClean: '{0}' not set for removal at restart, error {1}", sFilePath, Marshal.GetLastWin32Error()));
            return false;
        }
    }
}
