using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// File helpers of the startup manager: icon and target platform of a program file.
    /// </summary>
    public class cSMUtils
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// PE header Machine values.
        /// </summary>
        private const ushort IMAGE_FILE_MACHINE_I386 = 0x014C;
        private const ushort IMAGE_FILE_MACHINE_AMD64 = 0x8664;

        /// <summary>
        /// Icons extracted by GetFileIcon. Each holds a native icon handle until CloseConnection.
        /// </summary>
        private List<Icon> m_lsIcons;

        public cSMUtils()
        {
            m_lsIcons = new List<Icon>();
        }

        /// <summary>
        /// Returns the file's associated icon as a bitmap, or null when it cannot be read. The
        /// bitmap is the caller's; the icon it was drawn from is released by CloseConnection.
        /// </summary>
        public Image GetFileIcon(string sFilePath)
        {
            Image oImage = null;
            try
            {
                if (!string.IsNullOrEmpty(sFilePath) && File.Exists(sFilePath))
                {
                    Icon oIcon = Icon.ExtractAssociatedIcon(sFilePath);
                    if (oIcon != null)
                    {
                        m_lsIcons.Add(oIcon);
                        oImage = oIcon.ToBitmap();
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetFileIcon", ex.Message);
            }

            return oImage;
        }

        /// <summary>
        /// Releases the icons this instance extracted.
        /// </summary>
        public void CloseConnection()
        {
            foreach (Icon oIcon in m_lsIcons)
                oIcon.Dispose();

            m_lsIcons.Clear();
        }

        /// <summary>
        /// Reads the Machine field of the file's PE header: x86 or x64, Unknown for anything else
        /// or when the file is not a readable PE image.
        /// </summary>
        public cSMGlobal.eFilePlateform GetFilePlateformTarget(string sFilePath)
        {
            cSMGlobal.eFilePlateform nPlatform = cSMGlobal.eFilePlateform.Unknown;
            try
            {
                if (string.IsNullOrEmpty(sFilePath))
                    return nPlatform;

                string sPath = Environment.ExpandEnvironmentVariables(sFilePath.Trim().Trim('"'));
                if (!File.Exists(sPath))
                    return nPlatform;

                using (FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (BinaryReader oReader = new BinaryReader(oStream))
                {
                    // "MZ", then e_lfanew at 0x3C gives the offset of "PE\0\0", followed by Machine.
                    if (oStream.Length < 0x40 || oReader.ReadUInt16() != 0x5A4D)
                        return nPlatform;

                    oStream.Seek(0x3C, SeekOrigin.Begin);
                    int nPEOffset = oReader.ReadInt32();
                    if (nPEOffset <= 0 || nPEOffset > oStream.Length - 6)
                        return nPlatform;

                    oStream.Seek(nPEOffset, SeekOrigin.Begin);
                    if (oReader.ReadUInt32() != 0x00004550)
                        return nPlatform;

                    ushort nMachine = oReader.ReadUInt16();
                    if (nMachine == IMAGE_FILE_MACHINE_I386)
                        nPlatform = cSMGlobal.eFilePlateform.X86;
                    else if (nMachine == IMAGE_FILE_MACHINE_AMD64)
                        nPlatform = cSMGlobal.eFilePlateform.X64;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetFilePlateformTarget", ex.Message);
            }

            return nPlatform;
        }
    }
}
