using System;
using System.Runtime.InteropServices;
using System.Text;
using Checksum;
using ScanDll;
using ScanEngine.Core;

namespace ScanEngine
{
    /// <summary>
    /// Windows calls and the small helpers around them that the engine and the programs share.
    /// </summary>
    public static partial class cWin32APIs
    {
        [DllImport("user32.dll")]
        public static extern bool AnimateWindow(IntPtr hWnd, int dwTime, cEnums.AnimateWindowFlags dwFlags);

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(int DestIP, int SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);

        [DllImport("sfc.dll", CharSet = CharSet.Unicode)]
        private static extern bool SfcIsFileProtected(IntPtr RpcHandle, string ProtFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(uint dwDesiredAccess, int bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool QueryFullProcessImageName(IntPtr hProcess, int dwFlags, StringBuilder lpExeName, ref int lpdwSize);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);

        [DllImport("psapi.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder lpBaseName, int nSize);

        [DllImport("psapi.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetProcessImageFileName(IntPtr hProcess, StringBuilder lpImageFileName, int nSize);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        public const int HWND_BROADCAST = 0xffff;

        /// <summary>
        /// The message a second start posts to ask the running copy to show itself; a private
        /// application message (WM_APP + 1).
        /// </summary>
        public const int WM_SHOWFIRSTINSTANCE = 0x8001;

        private static IntPtr m_Wow64OldValue = IntPtr.Zero;

        /// <summary>
        /// True for a file under Windows File Protection.
        /// </summary>
        public static bool isFileSystemProtected(string sFilePath)
        {
            return SfcIsFileProtected(IntPtr.Zero, sFilePath);
        }

        /// <summary>
        /// True for a UNC path or a path on a network drive.
        /// </summary>
        public static bool PathIsNetworkPath(string sPath)
        {
            if (sPath.StartsWith(@"\\") || sPath.StartsWith("//"))
            {
                return true;
            }

            string sRoot = System.IO.Path.GetPathRoot(sPath);
            return !string.IsNullOrEmpty(sRoot) && new System.IO.DriveInfo(sRoot).DriveType == System.IO.DriveType.Network;
        }

        public static void IniWriteValue(string Section, string Key, string Value, string sFilePath)
        {
            WritePrivateProfileString(Section, Key, Value, sFilePath);
        }

        /// <summary>
        /// Path of a shell folder, empty for a folder the system does not have. The framework's
        /// special folders carry the CSIDL numbers; where the framework knows no cookie folder, it
        /// is the one Windows keeps under the roaming application data.
        /// </summary>
        public static string GetShFolderPath(cEnums.CSIDL oFolder)
        {
            string sPath = Enum.IsDefined(typeof(Environment.SpecialFolder), (int)oFolder) ? Environment.GetFolderPath((Environment.SpecialFolder)(int)oFolder) : string.Empty;

            if (string.IsNullOrEmpty(sPath) && oFolder == cEnums.CSIDL.CSIDL_COOKIES)
            {
                sPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "Cookies");
            }

            return sPath;
        }

        public static cEnums.Platform GetPlatform()
        {
            return Environment.Is64BitOperatingSystem ? cEnums.Platform.X64 : default(cEnums.Platform);
        }

        /// <summary>
        /// Lets a 32-bit process see the real system folder of a 64-bit Windows until
        /// EnableWin64FsRedirection. A 64-bit process has no redirection to turn off.
        /// </summary>
        public static bool DisableWin64FsRedirection()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess && Wow64DisableWow64FsRedirection(ref m_Wow64OldValue);
        }

        public static bool EnableWin64FsRedirection()
        {
            return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess && Wow64RevertWow64FsRedirection(m_Wow64OldValue);
        }

        /// <summary>
        /// Replaces every occurrence of sOld in sInput and puts the result in sResult. Returns 1
        /// when something was replaced, and -1 when sOld is empty or absent and sResult is
        /// untouched.
        /// </summary>
        public static int Replace(string sInput, string sOld, string sNew, ref string sResult, StringComparison eComparison)
        {
            int nIndex = string.IsNullOrEmpty(sOld) ? -1 : sInput.IndexOf(sOld, eComparison);

            if (nIndex == -1)
            {
                return -1;
            }

            StringBuilder oResult = new StringBuilder();
            int nStart = 0;

            for (; nIndex != -1; nIndex = sInput.IndexOf(sOld, nStart, eComparison))
            {
                oResult.Append(sInput, nStart, nIndex - nStart).Append(sNew);
                nStart = nIndex + sOld.Length;
            }

            sResult = oResult.Append(sInput, nStart, sInput.Length - nStart).ToString();
            return 1;
        }

        /// <summary>
        /// CRC-64 of the first nLength characters of sInput, the key the signature sets are
        /// stored under.
        /// </summary>
        public static UInt64 GetStringHash(string sInput, UInt32 nLength)
        {
            return Crc64.Compute(0, Encoding.Default.GetBytes(sInput.Substring(0, (int)nLength)));
        }

        /// <summary>
        /// The code signature of the file named in sFilePath, as ScanDll computes it: the CRC-64
        /// of its code, or of its MD5 for an installer. Left empty for a file that is not a PE.
        /// </summary>
        public static void GetCRCSigNature(StringBuilder sFilePath, ref StringBuilder sSignature)
        {
            cScanFile oScanFile = new cScanFile { FileName = sFilePath.ToString() };

            if (oScanFile.ScanFile() == eScanResult.SignatureSuccess && oScanFile.SignatureType != eSignatureType.None)
            {
                sSignature.Append(oScanFile.SignatureType == eSignatureType.Md5 ? oScanFile.Md5Signature : oScanFile.Signature);
            }
        }
    }
}
