/*
 * Wraps the Xceed zip library to pack a file or a whole folder into a zip archive, and to unpack
 * an archive or single root-level entries of one onto disk. Paths, password, compression level and
 * the delete-after-compression flag are kept in fields. The parameterless overloads read those
 * fields, while the fuller overloads take the values as arguments. During extraction the library's
 * byte-progress events go through one handler, which re-raises them as ZipProgress and checks the
 * Abort flag. Each public operation catches its errors, writes them through oUtils and returns
 * false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Reflection;
using Xceed.FileSystem;
// Standard name for a System.IO.FileSystem provider
using Xceed.Compression;
// Compressed Streams
using Xceed.Zip;
using ScanEngine.Core;

namespace ScanEngine.Utils
{
    public partial class cXceedZip
    {
        /// <summary>
        /// Signature of ZipProgress; handlers receive this instance as sender and a cProgressArgs
        /// filled from the library's byte counts.
        /// </summary>
        public delegate void delZipProgress(object sender, cProgressArgs oProgressEventArg);

        private bool m_Recursive;
        private string m_SourceFileName;
        private string m_ArchiveFileName;
        /// <summary>
        /// Empty by default. CreateArchive always passes it to the library as the encryption
        /// password, whereas the extract methods apply a decryption password only when it is
        /// non-empty.
        /// </summary>
        private string m_Password;

        /// <summary>
        /// Set through the property or the three-argument CreateArchive overload; the value stays
        /// in effect for later calls on the same instance.
        /// </summary>
        private bool m_DeleteAfterCompression;

        /// <summary>
        /// Read by the byte-progress handler; once true, the next progress callback throws, so the
        /// running extraction stops.
        /// </summary>
        public bool m_Abort;

        /// <summary>
        /// Starts as Normal and is used by every CreateArchive overload that takes no level
        /// argument.
        /// </summary>
        private CompressionLevel m_Compressionlevel;

        public bool Abort
        {
            get { return m_Abort; }
            set { m_Abort = value; }
        }

        /// <summary>
        /// Raised only while extracting, since only the extract methods attach the byte-progress
        /// handler.
        /// </summary>
        public event delZipProgress ZipProgress;

        public CUtils oUtils;

        public cXceedZip()
        {
            m_SourceFileName = string.Empty;
            m_ArchiveFileName = string.Empty;
            m_Password = string.Empty;
            m_Compressionlevel = CompressionLevel.Normal;
            oUtils = new CUtils();

            try
            {
                // The library licence is set before any archive object is built; a failure here is
                // only logged, and the constructor still completes.
                Licenser.LicenseKey = "XCEED-LICENSE-KEY-PLACEHOLDER";
                m_Compressionlevel = Xceed.Compression.CompressionLevel.Normal;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error: starting Xceed lib: {0}", ex.Message));
            }
        }

        public bool Recursive
        {
            get
            {
                return m_Recursive;
            }
            set
            {
                m_Recursive = value;
            }
        }
        public string SourceFileName
        {
            get
            {
                return m_SourceFileName;
            }
            set
            {
                m_SourceFileName = value;
            }
        }
        public string ArchiveFileName
        {
            get
            {
                return m_ArchiveFileName;
            }
            set
            {
                m_ArchiveFileName = value;
            }
        }
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        public CompressionLevel Compressionlevel
        {
            get
            {
                return m_Compressionlevel;
            }
            set
            {
                m_Compressionlevel = value;
            }
        }

        public bool DeleteAfterCompression
        {
            get
            {
                return m_DeleteAfterCompression;
            }
            set
            {
                m_DeleteAfterCompression = value;
            }

        }

        /// <summary>
        /// Uses the stored ArchiveFileName, SourceFileName, compression level and password.
        /// </summary>
        public bool CreateArchive()
        {
            return CreateArchive(this.m_ArchiveFileName, m_SourceFileName, m_Compressionlevel, m_Password);
        }
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName)
        {
            return CreateArchive(strArchiveFileName, strSourceFileName, m_Compressionlevel, m_Password);
        }

        /// <summary>
        /// Changes the instance's DeleteAfterCompression setting, not just the setting for this
        /// call.
        /// </summary>
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName, bool DeleteAfterCompression)
        {
            this.m_DeleteAfterCompression = DeleteAfterCompression;
            return CreateArchive(strArchiveFileName, strSourceFileName, m_Compressionlevel, m_Password);
        }

        public bool CreateArchive(string strArchiveFileName, string strSourceFileName, string sEncryptionPassword)
        {
            return CreateArchive(strArchiveFileName, strSourceFileName, m_Compressionlevel, sEncryptionPassword);
        }
        public bool CreateArchive(string strArchiveFileName, string strSourceFileName, CompressionLevel DefaultCompressionLevel)
        {
            return CreateArchive(strArchiveFileName, strSourceFileName, DefaultCompressionLevel, m_Password);
        }

        /// <summary>
        /// Compresses sSourceFileName into sArchiveFileName. Returns true when the copy and any
        /// deletion step finish without an exception reaching the outer catch. The source is
        /// treated as a file if such a file exists; otherwise it is taken as a folder.
        /// </summary>
        public bool CreateArchive(string sArchiveFileName, string sSourceFileName, CompressionLevel DefaultCompressionLevel, string sEncryptionPassword)
        {
            bool bRetVal = false;
            try
            {
                DiskFile file = new DiskFile(sArchiveFileName);
                ZipArchive zipArchit = new ZipArchive(file);

                ZipEvents oEvents = new ZipEvents();

                // The library stages its work in a folder named oZipTemp under the path from
                // CUtils.GetApplicationExecutablePath. That folder is created on demand and is not
                // removed here.
                string sTempFolder = System.IO.Path.Combine(CUtils.GetApplicationExecutablePath(), "oZipTemp");

                if (!Directory.Exists(sTempFolder))
                {
                    Directory.CreateDirectory(sTempFolder);
                }

                DiskFolder oFolder = new DiskFolder(sTempFolder);
                zipArchit.TempFolder = oFolder;

                zipArchit.DefaultCompressionLevel = DefaultCompressionLevel;
                zipArchit.DefaultEncryptionPassword = sEncryptionPassword;

                string sSourceDir = string.Empty;
                string sFileMask = string.Empty;
                bool bRecursive = false;

                // Example: an existing "C:\data\a.log" gives mask "a.log", folder "C:\data" and no
                // recursion, so only that file is added. Any other path is zipped with mask *.*
                // including its subfolders.
                if (System.IO.File.Exists(sSourceFileName))
                {
                    sFileMask = Path.GetFileName(sSourceFileName);
                    sSourceDir = Path.GetDirectoryName(sSourceFileName);
                }
                else
                {
                    sFileMask = "*.*";
                    sSourceDir = sSourceFileName;
                    bRecursive = true;
                }

                // This folder is the copy source; CopyFilesTo below puts the matching files into
                // the archive and descends into subfolders only in the folder case.
                DiskFolder oDiskFolder = new DiskFolder(sSourceDir);
                // Create a File and a DiskFolder to work with folders

                oDiskFolder.CopyFilesTo(oEvents, 0, zipArchit, bRecursive, true, sFileMask);

                if (oDiskFolder != null)
                {
                    oDiskFolder = null;
                }

                if (file != null) { file = null; }
                if (zipArchit != null) { zipArchit = null; }
                if (oEvents != null) { oEvents = null; }
                if (oFolder != null) { oFolder = null; }

                // sSourceDir is the folder from the branch above. For a single-file source only
                // that file is deleted; for a folder source the whole folder is deleted here.
                if (m_DeleteAfterCompression)
                {
                    if (!bRecursive)
                    {
                        try
                        {
                            // Attributes are reset first so a read-only file can be deleted. If
                            // deletion still throws, the path is passed to
                            // cWin32APIs.MoveFileExForRebootClean instead.
                            System.IO.File.SetAttributes(sSourceFileName, FileAttributes.Normal);
                            System.IO.File.Delete(sSourceFileName);
                        }
                        catch (Exception)
                        {
                            cWin32APIs.MoveFileExForRebootClean(sSourceFileName);
                        }
                    }
                    else if (Directory.Exists(sSourceDir))
                    {
                        try
                        {
                            DirectoryInfo info = new DirectoryInfo(sSourceDir);
                            info.Attributes = FileAttributes.Normal;

                            // Deletes the folder with all its contents. If that throws, the catch
                            // passes only the top-level files to MoveFileExForRebootClean, because
                            // GetFiles is not recursive; files in subfolders are not passed on.
                            info.Delete(true);

                        }
                        catch (Exception ex)
                        {                            
                            DirectoryInfo info = new DirectoryInfo(sSourceDir);
                            info.Attributes = FileAttributes.Normal;

                            foreach (System.IO.FileInfo oFileInfo in info.GetFiles())
                            {
                                cWin32APIs.MoveFileExForRebootClean(oFileInfo.FullName);
                            }                            
                        }
                    }
                }
                // Also reached after a deletion fallback completes, so true means the archive was
                // written, not that the source is gone.
                bRetVal = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error creating Archive: {0}, Error: {1}", sSourceFileName, ex.Message));                
            }
            return bRetVal;
        }

        /// <summary>
        /// Turns the library's byte progress into ZipProgress. Byte totals across all files become
        /// MaxCount and Progress, and the message shows the current entry's full path and the
        /// overall percent. A failure while building or raising the event is logged and ignored.
        /// </summary>
        private void oEvents_ByteProgression(object sender, ByteProgressionEventArgs e)
        {
            try
            {
                if (ZipProgress != null)
                {
                    cProgressArgs oProg = new cProgressArgs();

                    oProg.MaxCount = (int) e.AllFilesBytes.Total;
                    oProg.Progress = (int) e.AllFilesBytes.Processed;

                    oProg.ScanArea = cEnums.eScanArea.FileSystem;
                    oProg.ScanItem = e.CurrentItem.Name;
                    oProg.CustomMessage = string.Format(cResourceManager.LoadString("strExtractingDatabaseCompleteProgress"), e.CurrentItem.HostedFullName, e.AllFilesBytes.Percent);

                    ZipProgress(this, oProg);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error extracting database: {0}", ex.Message));
            }
            // Checked outside the try, so the abort exception leaves this handler instead of being
            // logged and swallowed here.
            if (m_Abort)
            {
                throw new ApplicationException("cXceedZip::ExtractArchive");
            }
        }

        /// <summary>
        /// SourceFileName is read as the zip file and ArchiveFileName as the destination folder,
        /// and every entry (*.*) is extracted.
        /// </summary>
        public bool ExtractArchive()
        {
            return ExtractArchive(this.m_SourceFileName, this.m_ArchiveFileName, "*.*", m_Password);
        }

        /// <summary>
        /// Extracts the entries matching fileMask into destFolder with the recursion flag set.
        /// Returns false only after logging a failure; a TargetException from the copy counts as
        /// success.
        /// </summary>
        public bool ExtractArchive(string zipFilename, string destFolder, string fileMask, string sDecryptionPassword)
        {
            bool bRetVal = false;
            try
            {
                DiskFile file = new DiskFile(zipFilename);
                ZipArchive zipArchit = new ZipArchive(file);

                if (!string.IsNullOrEmpty(sDecryptionPassword))
                {
                    zipArchit.DefaultDecryptionPassword = sDecryptionPassword;
                }

                DiskFolder folder = new DiskFolder(destFolder);

                ZipEvents events = new ZipEvents();
                // Both handlers are attached before copying, so progress reports and Abort apply
                // to this extraction.
                events.DiskRequired += new DiskRequiredEventHandler(oEvents_DiskRequired);
                events.ByteProgression += new ByteProgressionEventHandler(oEvents_ByteProgression);
                try
                {
                    zipArchit.CopyFilesTo(events, 0, folder, true, true, fileMask);
                    bRetVal = true;
                }
                catch (TargetException ex)
                {
                    //maybe archive is already unzipped
                    bRetVal = true;
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(String.Format("Error unzipping: file: {0}, Error: {1}", zipFilename, ex.Message));
                    bRetVal = false;
                }

                if (file != null) { file = null; }
                if (zipArchit != null) { zipArchit = null; }
                if (folder != null) { folder = null; }
                if (events != null) { events = null; }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error unzipping archive: {0}, Error: {1}", zipFilename, ex.Message));
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Defaults: the archive is kept even when it becomes empty, and the entry is moved out of
        /// the archive rather than copied.
        /// </summary>
        public bool ExtractArchiveFiles(string zipFilename, string destFolder, string DestFileName, string FileToExtract, string sDecryptionPassword)
        {
            return ExtractArchiveFiles(zipFilename, destFolder, DestFileName, FileToExtract, sDecryptionPassword,false,true);
        }

        /// <summary>
        /// Extracts one named entry, optionally under a new file name. Only entries at the archive
        /// root are handled; for an entry in a subfolder nothing is extracted and the method still
        /// returns true.
        /// </summary>
        public bool ExtractArchiveFiles(string zipFilename, string destFolder, string DestFileName, string FileToExtract, string sDecryptionPassword, bool delEmptyZIp, bool bMoveFile)
        {
            bool bRetVal = false;
            try
            {
                DiskFile file = new DiskFile(zipFilename);
                ZipArchive zipArchit = new ZipArchive(file);

                if (!string.IsNullOrEmpty(sDecryptionPassword))
                {
                    zipArchit.DefaultDecryptionPassword = sDecryptionPassword;
                }

                ZipEvents events = new ZipEvents();
                events.DiskRequired += new DiskRequiredEventHandler(oEvents_DiskRequired);
                events.ByteProgression += new ByteProgressionEventHandler(oEvents_ByteProgression);

                AbstractFile oAbstractFile = zipArchit.GetFile(FileToExtract);

                if (oAbstractFile.ParentFolder.IsRoot)
                {

                    // Example: destFolder "C:\out" with an empty DestFileName extracts entry
                    // "a.db" to "C:\out\a.db"; with DestFileName "b.db" the target is the file
                    // "C:\out\b.db".
                    if (string.IsNullOrEmpty(DestFileName)) //just normal extract file into a folder
                    {
                        DiskFolder folder = new DiskFolder(destFolder + "\\");

                        // Moving removes the entry from the archive; copying leaves the entry in
                        // place.
                        if (bMoveFile)
                        {
                            oAbstractFile.MoveTo(events, null, folder, true);
                        //File will be deleted after this, so no need to delete next again
                        }
                        else
                        {
                            oAbstractFile.CopyTo(events, null, folder, true);
                        }

                        if (folder != null) { folder = null; }
                        
                    }
                    else //rename file on extraction
                    {                        
                        DiskFile folder = new DiskFile(Path.Combine(destFolder, DestFileName));

                        if (bMoveFile)
                        {
                            oAbstractFile.MoveTo(events, null, folder, true);
                            //File will be deleted after this, so no need to delete next again
                        }
                        else
                        {
                            oAbstractFile.CopyTo(events, null, folder, true);
                        }

                        if (folder != null) { folder = null; }
                    }

                    //if no files remained in archive (or folders) the delete complete archive, saves space
                    if (delEmptyZIp)
                    {
                        // GetFiles(true) counts files in every folder of the archive. The zip on
                        // disk is therefore deleted only when no file entry remains, such as after
                        // a move took the last one.
                        if (zipArchit.GetFiles(true).Length == 0)
                        {
                            file.Delete();
                        }
                    }
                }

                if (file != null) { file = null; }
                if (zipArchit != null) { zipArchit = null; }
                if (events != null) { events = null; }
                bRetVal = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error extracting from archive: file: {0}, Error: {1}", zipFilename, ex.Message));
                bRetVal = false;
            }
            return bRetVal;
        }

        private void oEvents_ItemProgression(object sender, ItemProgressionEventArgs e)
        {
        }

        /// <summary>
        /// Attached by both extract methods for disk requests and takes no action.
        /// </summary>
        private void oEvents_DiskRequired(object sender, DiskRequiredEventArgs e)
        {
        }

    }
}
