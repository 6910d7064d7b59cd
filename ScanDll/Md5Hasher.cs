/*
 * Computes the MD5 hash of a file's bytes, opening the file through the Win32 CreateFile call and
 * wrapping the handle in a FileStream for MD5CryptoServiceProvider. Failures give an empty array
 * rather than an exception, and cScanFile.GenerateMd5 uses that empty result to skip setting a
 * signature.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using Checksum;
using ReadHeader;

namespace ScanDll
{
    public class Md5Hasher
    {
        #region Methods imported from kernel32

        /// <summary>
        /// The Win32 import takes its flag enums from PeFileReader, and SetLastError keeps the
        /// Win32 error code available after a failed open.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(
            string lpFileName, 
            PeFileReader.EFileAccess dwDesiredAccess,
            PeFileReader.EFileShare dwShareMode,
            IntPtr lpSecurityAttributes, 
            PeFileReader.ECreationDisposition dwCreationDisposition,
            PeFileReader.EFileAttributes dwFlagsAndAttributes, 
            IntPtr hTemplateFile
        );

        #endregion

        /// <summary>
        /// The constructor sets this up, but CalculateMd5 sends its errors to the shared
        /// cGlobal.oLogger instead.
        /// </summary>
        cLogger oLogger;

        private void FillLoggingDetails()
        {
            oLogger.ClassName = "cMd5";
            oLogger.Area = "Hunter";
            oLogger.Logging = true;
        }

        public Md5Hasher()
        {
            oLogger = new cLogger();
            FillLoggingDetails();
        }

        /// <summary>
        /// Generate Md5 signature from file
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public Byte[] CalculateMd5(String sFileName)
        {
            // The empty array is the failure result, returned as is when the handle cannot be
            // opened or when an exception occurs before hashing completes.
            Byte[] bytHashValue = new Byte[0];

            try
            {
                // The Read|Write share mode lets the file open even while another process has it
                // open for writing, and OpenExisting fails rather than creating a missing file.
                SafeFileHandle sfhFile = CreateFile(
                    sFileName,
                    PeFileReader.EFileAccess.GenericRead,
                    (PeFileReader.EFileShare.Read | PeFileReader.EFileShare.Write),
                    IntPtr.Zero,
                    PeFileReader.ECreationDisposition.OpenExisting,
                    0,
                    IntPtr.Zero
                );

                // A failed open shows up as an invalid handle, not as an exception.
                if ((sfhFile.IsClosed) || (sfhFile.IsInvalid))
                {
                    return bytHashValue;
                }

                FileStream fileStreamHandle = new FileStream(sfhFile, FileAccess.Read);

                MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();

                bytHashValue = md5CryptoServiceProvider.ComputeHash(fileStreamHandle);

                fileStreamHandle.Close();
                fileStreamHandle = null;
                sfhFile.Close();
                sfhFile.SetHandleAsInvalid();
            }
            catch (Exception e)
            {
                cGlobal.oLogger.WriteLog("CalculateMd5 for " + sFileName + " throws an exception " + e.Message);
            }

            return bytHashValue;
        }

        public void Dispose()
        {
            this.oLogger = null;
        }
    }
}
