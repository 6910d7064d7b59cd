using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ScanEngine
{
    /// <summary>
    /// Windows calls the updater needs: reading the update INI, the free space on a drive and the
    /// state of the Internet connection.
    /// </summary>
    public static partial class cWin32APIs
    {
        #region Imports

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);

        #endregion

        /// <summary>
        /// Largest buffer IniReadValue grows to, in characters.
        /// </summary>
        private const uint INI_VALUE_MAX_LENGTH = 65536;

        /// <summary>
        /// Value of a key in an INI file, or "" when the file, the section or the key is missing.
        /// Section and key names match without regard to case, and quotes around the whole value
        /// are dropped, as GetPrivateProfileString does. A value longer than the first buffer is
        /// read again into a bigger one, so long download URLs come back whole.
        /// </summary>
        public static string IniReadValue(string Section, string Key, string sFilePath)
        {
            uint nSize = 1024;
            while (true)
            {
                StringBuilder sbValue = new StringBuilder((int)nSize);
                uint nLength = GetPrivateProfileString(Section, Key, string.Empty, sbValue, nSize, sFilePath);
                // A value that fills the buffer comes back as nSize - 1 characters, cut short.
                if (nLength < nSize - 1 || nSize >= INI_VALUE_MAX_LENGTH)
                    return sbValue.ToString();
                nSize *= 2;
            }
        }

        /// <summary>
        /// True when the drive holding sDriveRoot has at least cGlobal.MIN_DISK_REQUIREMENT MB
        /// free for this user.
        /// </summary>
        public static bool IsMinDiskAvalaible(string sDriveRoot)
        {
            return IsMinDiskAvalaible(sDriveRoot, cGlobal.MIN_DISK_REQUIREMENT);
        }

        /// <summary>
        /// True when the drive of the application data folder, where the updater downloads and
        /// the settings and logs are kept, has at least nSizeInMb MB free for this user.
        /// </summary>
        public static bool IsMinDiskAvalaible(ulong nSizeInMb)
        {
            return IsMinDiskAvalaible(Directory.GetDirectoryRoot(cGlobal.oUtils.getAppDataApplicationPath()), nSizeInMb);
        }

        /// <summary>
        /// True when the drive holding sDriveRoot has at least nSizeInMb MB (1 MB = 1024 × 1024
        /// bytes) free for this user, quotas included. A drive whose free space cannot be read
        /// (a missing drive or folder) counts as not having the space; the error is logged.
        /// </summary>
        public static bool IsMinDiskAvalaible(string sDriveRoot, ulong nSizeInMb)
        {
            ulong nFreeBytesAvailable, nTotalBytes, nTotalFreeBytes;
            if (!GetDiskFreeSpaceEx(sDriveRoot, out nFreeBytesAvailable, out nTotalBytes, out nTotalFreeBytes))
            {
                cGlobal.oUtils.WriteToFile(string.Format("IsMinDiskAvalaible: free space of '{0}' not read, error {1}", sDriveRoot, Marshal.GetLastWin32Error()));
                return false;
            }
            return nFreeBytesAvailable / (1024UL * 1024UL) >= nSizeInMb;
        }

        /// <summary>
        /// True when the machine has a working network connection (LAN, modem or proxy) through
        /// which the Internet may be reached. It says nothing about whether a given server
        /// answers.
        /// </summary>
        public static bool IsInternetConnected()
        {
            int nFlags;
            return InternetGetConnectedState(out nFlags, 0);
        }
    }
}
