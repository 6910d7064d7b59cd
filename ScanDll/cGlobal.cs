/*
 * Holds process-wide static settings and shared state: the log folder and file name, one shared
 * logger, size limits, extraction and unpacker paths, lists of setup signatures and strings, and a
 * details switch. Static initializers run once, on the class's first use, and any caller can
 * change every value.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ScanDll
{
    /// <summary>
    /// Global settings used in this application
    /// </summary>
    public static class cGlobal
    {
        public static string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),@"MyLanViewer\ScanDllLogs");
        public static string LogFileName = @"Log.txt";
        /// <summary>
        /// The single logger instance that other classes write through, for example
        /// cDigitalCertificate when signature extraction fails.
        /// </summary>
        public static cLogger oLogger = new cLogger();

        public static long MaxLengthOfPatternForSetup = 256;        

        private static string m_ExtractionPath = string.Empty;
        public static string ExtractionPath
        {
            set { m_ExtractionPath = value; }
            get { return m_ExtractionPath; }
        }

        public static string UnpackerExePath = string.Empty;

        public static List<ulong> lsSetupSignatures = new List<ulong>();
        public static List<string> lsSetupStrings = new List<string>();

        /// <summary>
        /// 50 × 1024 × 1024 = 52428800 bytes.
        /// </summary>
        public static long nMaxFileSize = 52428800; // 50 MB

        private static bool m_GetAllDetails = false;
        public static bool GetAllDetails
        {
            get { return m_GetAllDetails; }
            set { m_GetAllDetails = value; }
        }
    }
}
