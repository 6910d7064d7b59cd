/*
 * Extracts a RAR archive into a folder through cUnrar, reporting per-file progress through the
 * oShowProgress event. ExtractArchive opens the archive once in list mode to count entries, closes
 * it, then reopens it for extraction and walks each header in turn. Extraction stops early when
 * the Abort flag is set or when an entry would resolve outside the destination folder. Per-entry
 * errors are logged and skipped, while setup errors make the call return false. The cUnrar
 * instance is disposed and cleared after every call, so each call builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ScanEngine.Core;
using ScanEngine.Utils;

namespace ScanEngine.Utils
{
    public class cUnrarWrapper
    {
        #region Local Variables

        cProgressArgs                               oProgressArgsClass = null;
        public event delShowProgress                oShowProgress;
        CUtils                                      oUtils = null;
        cUnrar                                      oUnrar = null;
        /// <summary>
        /// Read before each entry, so setting it true stops extraction at the next header;
        /// ExtractArchive never resets it.
        /// </summary>
        public bool                                 m_bAbort = false;

        #endregion Local Variables

        public bool Abort
        {
            get { return this.m_bAbort; }
            set { this.m_bAbort = value; }
        }

        #region Constructor

        public cUnrarWrapper()
        {
            oUtils = new CUtils();
            oUnrar = new cUnrar();
        }

        #endregion Constructor

        #region Local Methods

        /// <summary>
        /// Returns true even after an abort, a stop on an outside entry, or failed entries; false
        /// only when an exception escapes the outer block. The password is applied only when
        /// non-empty.
        /// </summary>
        public bool ExtractArchive(string fileName, string directory, string password)
        {
            try
            {
                //Init vars.
                if (oUnrar == null) { oUnrar = new cUnrar(); }
                if (oProgressArgsClass == null) { oProgressArgsClass = new cProgressArgs(); }         

                //Set archive settings.
                oUnrar.ArchivePathName = fileName;
                oUnrar.DestinationPath = directory;
                if (!String.IsNullOrEmpty(password)) { oUnrar.Password = password; }

                //Attach handlers.
                AttachHandlers(oUnrar);
                
                //Get total files.
                oUnrar.Open(cUnrar.OpenMode.List);
                // The number of listed entries is the denominator for the progress percentage
                // below.
                string[] files = oUnrar.ListFiles();
                oUnrar.Close();

                //Extract archive.
                oUnrar.Open(fileName, cUnrar.OpenMode.Extract);

                // Doubles keep the division fractional instead of integer.
                double fCurrentFile = 0;
                double fProgress = 0;

                while (oUnrar.ReadHeader())
                {
                    try
                    {
                        if (this.m_bAbort) { break; } //User aborted scan, exit loop.

                        //Entry would be written outside the destination folder, stop extracting.
                        if (!IsInsideDirectory(directory, oUnrar.CurrentFile.FileName))
                        {
                            // The break skips every remaining entry, not just this one.
                            oUtils.WriteToFile("Extraction stopped, entry outside destination: " + oUnrar.CurrentFile.FileName);
                            break;
                        }

                        if (oProgressArgsClass != null)
                        {
                            //Send event on rar files.
                            if (!oUnrar.CurrentFile.IsDirectory)
                            {
                                fCurrentFile += 1;
                                // For example, the 3rd file of 8 listed entries gives 3 / 8 * 100
                                // = 37.5.
                                fProgress = Math.Round((fCurrentFile / files.Length) * 100, 1);

                                oProgressArgsClass.ScanArea = cEnums.eScanArea.FileSystem;
                                oProgressArgsClass.ScanItem = oUnrar.CurrentFile.FileName;
                                oProgressArgsClass.CustomMessage = String.Format(cResourceManager.LoadString("SCAN_EXTRACTING_ARCHIVE"), fileName, fProgress);

                                //Project onto UI.
                                if (oShowProgress != null)
                                {
                                    // The same cProgressArgs instance is reused for every entry,
                                    // so handlers see its fields overwritten on the next file.
                                    oShowProgress(oProgressArgsClass);
                                }
                            }
                        }

                        //Extract this file.
                        oUnrar.Extract();
                    }
                    catch (Exception e)
                    {
                        oUtils.WriteToFile("Extraction failed: " + e.Message);
                    }
                }
                //Close archive.
                oUnrar.Close();
                return true;
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("Archive extraction failed: " + e.Message);
                return false;
            }
            finally
            {
                // Runs on success, abort and failure alike, so handlers attached in this call are
                // dropped with the instance.
                if (this.oUnrar != null)
                {
                    this.oUnrar.Dispose();
                    this.oUnrar = null;
                }
            }
        }

        /// <summary>
        /// Resolves both paths to full form and checks that the entry path begins with the base
        /// folder, compared case-insensitively. The appended separator stops "C:\out" from matching
        /// "C:\outside\x". An entry such as "..\evil.dll" under "C:\out" resolves to "C:\evil.dll"
        /// and fails. A rooted entry name replaces the base in Path.Combine and also fails. An
        /// empty base means the current directory.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string entryName)
        {
            try
            {
                string sBase = Path.GetFullPath(String.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
                if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString())) { sBase += Path.DirectorySeparatorChar; }
                string sTarget = Path.GetFullPath(Path.Combine(sBase, entryName));
                return sTarget.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Any path error, such as invalid characters, counts as outside.
                return false;
            }
        }

        /// <summary>
        /// Called once per ExtractArchive on a newly created cUnrar, so subscriptions do not pile
        /// up across calls.
        /// </summary>
        private void AttachHandlers(cUnrar unrar)
        {
            unrar.ExtractionProgress += new ExtractionProgressHandler(unrar_ExtractionProgress);
            unrar.MissingVolume += new MissingVolumeHandler(unrar_MissingVolume);
            unrar.PasswordRequired += new PasswordRequiredHandler(unrar_PasswordRequired);
        }

        private void unrar_PasswordRequired(object sender, PasswordRequiredEventArgs e) { } //Do nothing.
        private void unrar_MissingVolume(object sender, MissingVolumeEventArgs e) { } //Do nothing.
        private void unrar_ExtractionProgress(object sender, ExtractionProgressEventArgs e){ } //Do nothing.

        #endregion Local Methods

        #region Delegates

        public delegate void delShowProgress(cProgressArgs oProgress);

        #endregion Delegates

    }
}
