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
    public static class cWin32APIs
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

        private static IntPtr m_Wow64OldValue = IntPtr.Zero;

        public static void IniWriteValue(string Section, string Key, string Value, string sFilePath)
        {
            WritePrivateProfileString(Section, Key, Value, sFilePath);
        }

        /// <summary>
        /// Path of a shell folder. The framework's special folders carry the CSIDL numbers.
        /// </summary>
        public static string GetShFolderPath(cEnums.CSIDL oFolder)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)(int)oFolder);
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
        /// Replaces every occurrence of sOld in sInput and puts the result in sResult. Returns
        /// the index of the first occurrence, or -1 when there is none and sResult is untouched.
        /// </summary>
        public static int Replace(string sInput, string sOld, string sNew, ref string sResult, StringComparison eComparison)
        {
            int nFirst = sInput.IndexOf(sOld, eComparison);

            if (nFirst == -1)
            {
                return -1;
            }

            StringBuilder oResult = new StringBuilder();
            int nStart = 0;

            for (int nIndex = nFirst; nIndex != -1; nIndex = sInput.IndexOf(sOld, nStart, eComparison))
            {
                oResult.Append(sInput, nStart, nIndex - nStart).Append(sNew);
                nStart = nIndex + sOld.Length;
            }

            sResult = oResult.Append(sInput, nStart, sInput.Length - nStart).ToString();
            return nFirst;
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
