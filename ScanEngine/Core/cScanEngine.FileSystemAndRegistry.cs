/*
 * Searches a directory tree and registry paths from the signature collections for detections, and
 * reports each one through the engine's counters, result collections and events. ScanFileSystem
 * walks folders and hands files to ScanFile. It first gives each subfolder to
 * FindDirectoryInDatabase. When a folder's CRC64 path checksum is found in hsFolders, the whole
 * subtree is recorded through ScanFolderRecursive instead of the normal descent.
 * ScanCompressedFiles extracts an archive to a temporary folder and feeds it back through
 * ScanFileSystem. ScanWindowsRegistry checks every path of every hsRegistry entry in the normal
 * view and in the 64-bit HKLM view, expanding found keys with GetRegistryTree and
 * GetRegistryValueTree. All of the registry methods share lsCheckRegistryDuplicate, which exists
 * only while ScanWindowsRegistry runs.
 */
using Microsoft.Win32;
using ScanDll;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Threading;

#pragma warning disable IDE0290

using Crc64New = Checksum.Crc64;
namespace ScanEngine.Core
{
    /// <summary>
    /// Class scanner
    /// </summary>
    public partial class cScanEngine
    {
        #region Scan Methods

        /// <summary>
        /// Recursive walk of sBaseDir. PathIfFileIsCompressed is passed unchanged to every ScanFile
        /// call and every nested call, so files extracted from an archive stay tied to that
        /// archive. Every failure is logged, and the method returns normally instead of throwing to
        /// the caller.
        /// </summary>
        public void ScanFileSystem(DirectoryInfo sBaseDir, string PathIfFileIsCompressed)
        {
            try
            {
                #region variables for Win64 on Win32
                bool bRedirectionHandle = false;
                // The system folder path is lowercased so that the prefix test below ignores case,
                // just as the lowercased base path does.
                string sSystemDir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                #endregion

                // Prefix test: a base of "c:\windows\system32\drivers" starts with
                // "c:\windows\system32", so the subfolders of the system folder also take this
                // branch.
                if (sBaseDir.FullName.ToLower().StartsWith(sSystemDir))
                {
                    // Turns off WOW64 file system redirection so that a 32-bit process lists the
                    // real system folder. The returned flag records whether it was turned off
                    // here, so only this call level turns it back on.
                    bRedirectionHandle = cWin32APIs.DisableWin64FsRedirection();
                }

                bool bcheckIfTrustedPath = false;
                // Worked out once per folder and passed to every ScanFile call below as its third
                // argument.
                bcheckIfTrustedPath = this.CheckIfScannedPathIsYARAPath(sBaseDir.FullName);

                //Scan Folders
                try
                {
                    // Files are scanned before subfolders. The loop has its own try, so an
                    // access-denied error on GetFiles is logged and the subfolders are still
                    // visited. An exception from ScanFile also ends the file loop for this folder.
                    foreach (System.IO.FileInfo oFileInfo in sBaseDir.GetFiles())
                    {
                        this.ScanFile(oFileInfo, PathIfFileIsCompressed, bcheckIfTrustedPath);
                    }
                }
                catch (System.UnauthorizedAccessException unAuthEx)
                {

                    oUtils.WriteToFile("Scanner:ScanFileSystem:AccessDenied" + unAuthEx.Message);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile("Scanner:ScanFileSystem" + ex.Message);
                }

                //Scan Directories
                foreach (System.IO.DirectoryInfo sSubDirectory in sBaseDir.GetDirectories())
                {
                    // Each subfolder has its own try, so one failing subfolder does not stop its
                    // siblings. A failure of GetDirectories itself reaches the outer catch.
                    try
                    {
                        var ignorepath = sSubDirectory.FullName.ToLower();

                        // Pausing polls every 200 ms and holds this thread inside the loop until
                        // PauseScan clears.
                        while (this.PauseScan)
                        {
                            Thread.Sleep(200);
                        }

                        // The abort returns from this level only. Each parent level reaches the
                        // same check at its next subfolder, so the whole recursion unwinds.
                        if (this.m_AbortScan)
                        {
                            return;
                        }

                        // BinarySearch needs the list sorted under the default string comparer and
                        // finds only lowercase entries, because the probe is lowercased. A result
                        // of 0 or more means found; a miss gives a negative value.
                        if (m_IgnoreDirectoryListfromDB.BinarySearch(ignorepath) > -1)
                        {
                            continue;
                        }

                        //Validate if sub-directory is not a system directory so that we don't scan them
                        if (m_DefaultIgnoreDirectoryList.BinarySearch(ignorepath) > -1)
                        {
                            continue;
                        }


                        // Skips a directory when its lowercased path is itself an entry in the
                        // default ignored-file list.
                        var iscontains = System.Linq.Enumerable.Count(m_DefaultIgnoreFileList, file => file.Equals(ignorepath));
                        if (iscontains > 0)
                        {
                            continue;
                        }

                        // When the folder's checksum is a known entry, FindDirectoryInDatabase has
                        // already recorded the folder and its full contents, so the normal descent
                        // is skipped.
                        if (FindDirectoryInDatabase(sSubDirectory.FullName) == false) //Identify directory using CRC64 and then scan recursively
                        {
                            //Check for Reparse point and ignore them
                            if ((sSubDirectory.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                            {
                                // Junctions and symbolic links are not followed, because one that
                                // points back to an ancestor would make this descent endless.
                                ScanFileSystem(sSubDirectory, PathIfFileIsCompressed);
                            }
                        }

                        ignorepath = null;
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("Scanner:ScanFileSystem:DirectoryScanning" + ex.Message);
                    }
                }

                sSystemDir = null;

                // Turns redirection back on only when this call level turned it off, so each
                // disable is paired with one enable at the same level.
                if (bRedirectionHandle)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("Scanner:ScanFileSystem" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the folder's path checksum is found in hsFolders and the folder
        /// is not ignored. In that case the folder and everything under it are added as results. It
        /// returns false on abort, when SCAN_FOLDER_PATHS is off, on no match, or on an ignored
        /// path.
        /// </summary>
        public Boolean FindDirectoryInDatabase(string sDircetoryPath)
        {
            if (this.m_AbortScan)
            {
                return false;
            }

            if (cGlobal.SCAN_FOLDER_PATHS == true)
            {
                UInt64 ulChecksum = 0;
                string sLowerDirectoryPath = sDircetoryPath.ToLower();

                // ValidateFilePath may rewrite the path by ref. The checksum is taken from the
                // rewritten form, so database entries must have been hashed from the same
                // normalised, lowercased text.
                oFileCacheManager.ValidateFilePath(ref sLowerDirectoryPath);

                // The path bytes come from Encoding.Default. Changing the encoding, the case or
                // the CRC seed of 0 below would change every checksum and stop all folder matches.
                var bts = System.Text.Encoding.Default.GetBytes(sLowerDirectoryPath);

                ulChecksum = Crc64New.Compute(0, bts);

                bts = null;

                cMalwareInfo<UInt64> oFoundMalwareInfo = null;

                // A null result means no folder entry has this checksum.
                oFoundMalwareInfo = this.SearchInGenericCollection(ulChecksum, ref hsFolders);

                if (oFoundMalwareInfo != null)
                {
                    // The ignore lists are checked only after a hit. They use the raw lowercased
                    // path, not the normalised one used for the checksum.
                    if (m_IgnoreDirectoryListfromDB.Count > 0 && m_IgnoreDirectoryListfromDB.BinarySearch(sDircetoryPath.ToLower()) > -1)
                    {
                        return false;
                    }

                    //Validate if sub-directory is not a system directory so that we don't scan them
                    if (m_DefaultIgnoreDirectoryList.Count > 0 && m_DefaultIgnoreDirectoryList.BinarySearch(sDircetoryPath.ToLower()) > -1)
                    {
                        return false;
                    }

                    // The matched folder itself becomes a Folders result, with its full path as
                    // both value and display text.
                    cFoundItems oFolderInfo = new cFoundItems();
                    oFolderInfo.Value_1 = sDircetoryPath;
                    oFolderInfo.FoundType = cEnums.eDbType.Folders;
                    oFolderInfo.DisplayValue = sDircetoryPath;

                    //Display scan count only
                    m_FileScanCount++;

                    // Records the folder under its checksum and the malware entry that matched.
                    // ScanFolderRecursive then adds every file and subfolder beneath it to that
                    // same entry.
                    this.AddFileScanResults<UInt64>(oFolderInfo, ulChecksum, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                    this.ScanFolderRecursive<UInt64>(sDircetoryPath, ulChecksum, oFoundMalwareInfo);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extracts an archive into a fresh temporary folder, scans it like a normal folder with
        /// baseZipPath as the compressed-file origin, and then deletes the folder. Any failure is
        /// logged with the archive name.
        /// </summary>
        private void ScanCompressedFiles(string sCompressedFileName, string baseZipPath)
        {
            #region Extract the compressed file to its temporary folder and then check all the files inside it in recursive manner

            try
            {
                // Each archive gets its own random temporary folder, so nested or consecutive
                // extractions do not mix their contents.
                String ExtractPath = oUtils.GetTempExtPathWithRandID(true);

                // The extractor is chosen by file extension, ignoring case. ".rar" goes to oUnrar
                // and every other extension goes to oXceedZip.
                if (sCompressedFileName.ToLower().EndsWith(".rar"))
                {
                    // The progress handler is removed before being added, so the extractor
                    // event holds a single subscriber across archives.
                    this.oUnrar.oShowProgress -= new cUnrarWrapper.delShowProgress(oUnrar_oShowProgress);
                    this.oUnrar.oShowProgress += new cUnrarWrapper.delShowProgress(oUnrar_oShowProgress);
                    // The extracted tree is scanned only when extraction reports success.
                    if (this.oUnrar.ExtractArchive(sCompressedFileName, ExtractPath, string.Empty))
                    {
                        ScanFileSystem(new DirectoryInfo(ExtractPath), baseZipPath);
                    }

                    // Deletion runs whether or not extraction succeeded. If the folder was never
                    // created, the exception is caught and logged below.
                    Directory.Delete(ExtractPath, true);
                }
                else
                {
                    // Removing the handler before adding it keeps a single subscriber on the zip
                    // extractor across archives, as with the rar handler above.
                    this.oXceedZip.ZipProgress -= new cXceedZip.delZipProgress(oXceedZip_ZipProgress);
                    this.oXceedZip.ZipProgress += new cXceedZip.delZipProgress(oXceedZip_ZipProgress);
                    if (this.oXceedZip.ExtractArchive(sCompressedFileName, ExtractPath, string.Empty, string.Empty))
                    {
                        ScanFileSystem(new DirectoryInfo(ExtractPath), baseZipPath);
                    }

                    Directory.Delete(ExtractPath, true);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("CScanFileSystem:ScanCompressedFile:{0}:{1}", sCompressedFileName, ex.Message));
            }

            #endregion
        }

        /// <summary>
        /// Forwards zip extraction progress to the engine's scan-progress subscriber, if there is
        /// one.
        /// </summary>
        void oXceedZip_ZipProgress(object sender, cProgressArgs oProgressEventArg)
        {
            if (this.m_ShowScanProgress != null)
            {
                m_ShowScanProgress(oProgressEventArg);
            }
        }

        /// <summary>
        /// Forwards rar extraction progress to the same scan-progress subscriber.
        /// </summary>
        public void oUnrar_oShowProgress(cProgressArgs oProgress)
        {
            if (this.m_ShowScanProgress != null)
            {
                m_ShowScanProgress(oProgress);
            }
        }

        /// <summary>
        /// Records every file and subfolder under sBaseDir as a result of one known-bad folder,
        /// whether or not a file is infected itself. T only types the malware entry. oKeyItem is
        /// the folder's CRC64 checksum, and it is reused as the key for items that are not
        /// infected.
        /// </summary>
        public void ScanFolderRecursive<T>(string sBaseDir, UInt64 oKeyItem, cMalwareInfo<T> oFoundMalwareInfo)
        {
            try
            {
                foreach (string sFilePath in Directory.GetFiles(sBaseDir))
                {

                    try
                    {
                        // Ignored files are matched by their lowercased full path against both
                        // sorted ignore lists.
                        if (m_IgnoreFileListfromDB.BinarySearch(sFilePath.ToLower()) > -1 ||
                            m_DefaultIgnoreFileList.BinarySearch(sFilePath.ToLower()) > -1) //If file matches with ignore list then scan next file
                        {
                            continue;
                        }

                        // The include pattern is applied to the full path, and a null or empty
                        // pattern turns the filter off. With the pattern "\.exe$", "c:\x\a.exe" is
                        // kept and "c:\x\a.txt" is skipped.
                        if (!string.IsNullOrEmpty(m_ExtentionIncluded))
                        {
                            if (!Regex.IsMatch(sFilePath, m_ExtentionIncluded))
                            {
                                continue;
                            }
                        }

                        // The exclude pattern is applied after the include pattern, so a path that
                        // passes the include filter can still be dropped here.
                        if (!string.IsNullOrEmpty(m_ExtentionExcluded))
                        {
                            if (Regex.IsMatch(sFilePath, m_ExtentionExcluded))
                            {
                                continue;
                            }
                        }

                        // Each file is scanned on its own by ScanDll. The result only decides how
                        // the item is labelled, not whether it is recorded.
                        ScanDll.cScanFile oScanFile = new ScanDll.cScanFile();
                        oScanFile.FileName = sFilePath;
                        ScanDll.eScanResult eScanResult_VB_C = oScanFile.ScanFile();

                        cFoundItems oFoundItems_VB_C = new cFoundItems();
                        ulong oKeyItem_VB_C = oKeyItem;
                        oFoundItems_VB_C.Value_1 = sFilePath;
                        oFoundItems_VB_C.DisplayValue = sFilePath;
                        // On INFECTED_AND_CC, the two signatures are stored as text and the item
                        // type follows the signature type. A CHECKSUM signature gives Checksum64
                        // and any other type gives Md5.
                        if (eScanResult_VB_C == ScanDll.eScanResult.INFECTED_AND_CC)
                        {
                            oFoundItems_VB_C.Value_2 = oScanFile.Md5Signature.ToString();
                            oFoundItems_VB_C.Value_3 = oScanFile.Signature.ToString();
                            oFoundItems_VB_C.FoundType = oScanFile.SignatureType == ScanDll.eSignatureType.CHECKSUM ? cEnums.eDbType.Checksum64 : cEnums.eDbType.Md5;
                            // The result key changes from the folder checksum to a file signature.
                            // Md5Signature is used when the type is CHECKSUM, and Signature
                            // otherwise.
                            oKeyItem_VB_C = oScanFile.SignatureType == ScanDll.eSignatureType.CHECKSUM ? oScanFile.Md5Signature : oScanFile.Signature;
                        }
                        else
                        {
                            // A clean file is still listed, as a plain file path under the
                            // folder's detection.
                            oFoundItems_VB_C.FoundType = cEnums.eDbType.FilePaths;
                        }
                        // The file's MD5 is stored on every recorded item, infected or not.
                        oFoundItems_VB_C.Value_4 = oUtils.getMD5(sFilePath);
                        oFoundItems_VB_C.IsParentId = false;
                        m_FileScanCount++;
                        // The db type passed is Folders for every file, so all of these items are
                        // grouped under the folder detection.
                        this.AddFileScanResults<T>(oFoundItems_VB_C, oKeyItem_VB_C, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                        oFoundItems_VB_C = null;
                    }

                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("oProcessProgress:ScanFolderRecursive{0}:{1}:{2}", this, ex.Message, sFilePath));
                    }
                }

                foreach (string sSubDirectoryPath in Directory.GetDirectories(sBaseDir))
                {
                    //Validate if sub-directory is not a system directory so that we don't scan them
                    if (m_IgnoreDirectoryListfromDB.BinarySearch(sSubDirectoryPath.ToLower()) > -1 ||
                        m_DefaultIgnoreDirectoryList.BinarySearch(sSubDirectoryPath.ToLower()) > -1)
                    {
                        return;
                    }

                    // Each subfolder becomes its own Folders child item, under the same key and
                    // malware entry as its parent, before it is descended into.
                    cFoundItems oFolderInfo_VB_C = new cFoundItems();
                    oFolderInfo_VB_C.Value_1 = sSubDirectoryPath;
                    oFolderInfo_VB_C.FoundType = cEnums.eDbType.Folders;
                    oFolderInfo_VB_C.IsParentId = false;
                    this.AddFileScanResults<T>(oFolderInfo_VB_C, oKeyItem, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);

                    oFolderInfo_VB_C = null;

                    ScanFolderRecursive<T>(sSubDirectoryPath, oKeyItem, oFoundMalwareInfo);
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("CScanFileSystem:ScanFolderRecursive" + ex.Message);
            }
        }

        #region Scan Registry
        /// <summary>
        /// Scans windows registry
        /// </summary>
        public void ScanWindowsRegistry()
        {
            // The duplicate list is created for the length of the registry scan. The finally block
            // clears it and sets it to null, so the Find methods and tree walkers below work only
            // while this method is running.
            if (this.lsCheckRegistryDuplicate == null)
            {
                this.lsCheckRegistryDuplicate = new List<cFoundItems>();
            }

            try
            {
                #region Scan
                // Forces a collection before the long walk, and again every 5000 paths below.
                GC.Collect();

                // Each entry of hsRegistry is one malware record. Its NSpyware holds the registry
                // path strings to look up.
                IEnumerator<cMalwareInfo<String>> oEnumerator = this.hsRegistry.GetEnumerator();

                while (oEnumerator.MoveNext())
                {
                    try
                    {
                        #region Wait Or Pause Required
                        while (this.PauseScan)
                        {
                            Thread.Sleep(200);
                        }

                        if (this.m_AbortScan)
                        {
                            return;
                        }
                        #endregion

                        // Pause and abort are checked again for every path, so a large entry can
                        // be paused or stopped part way through.
                        foreach (string spyware in oEnumerator.Current.NSpyware)
                        {
                            while (this.PauseScan)
                            {
                                Thread.Sleep(200);
                            }

                            if (this.m_AbortScan)
                            {
                                return;
                            }

                            // Both counters rise once per path checked, whether or not the path
                            // exists.
                            m_RegistryScanCount++;
                            m_FileScanCount++;

                            // Progress is shown on every 125th path. The counter continues from
                            // its current value, not from zero for this call.
                            if (m_RegistryScanCount % 125 == 0)
                            {
                                // The "software" segment after the hkcu and hklm prefixes is
                                // capitalised only for display. "hklm\software\foo" is shown as
                                // "hklm\Software\foo".
                                var t = spyware.Replace(@"hkcu\software", @"hkcu\Software").Replace(@"hklm\software", @"hklm\Software");
                                this.ExposeDelegateProperties(t, false, t, cEnums.eScanArea.Registry, 0);
                                t = null;
                            }

                            if (m_RegistryScanCount % 5000 == 0)
                            {
                                GC.Collect();
                            }

                            // Each path is checked twice: once through the normal registry view
                            // and once in the 64-bit HKLM view. The second check returns at once
                            // for any other hive.
                            this.FindRegistryInDatabase<String>(spyware, oEnumerator.Current);
                            this.FindRegistryInDatabase_HKLM_64Bit<String>(spyware, oEnumerator.Current);
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("CScanFileSystem:ScanRegistry" + ex.Message);
                    }
                }


                #endregion
                // The finally block below still runs here and on the abort returns, so the
                // duplicate list is always released.
                return;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("oProcessProgress:ScanRegistry" + ex.Message);
            }
            finally
            {
                if (this.lsCheckRegistryDuplicate != null)
                {
                    this.lsCheckRegistryDuplicate.Clear();
                    this.lsCheckRegistryDuplicate = null;
                }
            }
        }

        /// <summary>
        /// Parses one registry path, checks whether the key or value exists, and records a hit.
        /// Returns RegistryValue or RegistryValueData for value hits, and None for key-level hits,
        /// skipped duplicates and anything not found.
        /// </summary>
        cEnums.eDetectedRegistryType FindRegistryInDatabase<T>(string sFullRegistry, cMalwareInfo<T> oMalwareInfoIfFound)
        {
            cEnums.eDetectedRegistryType oFoundRegistryType = cEnums.eDetectedRegistryType.None;

            String[] sSplitRegistry = null;
            RegistryKey oRegistry = null;

            String sRegistrypHive = String.Empty;
            String sRegistryPath = String.Empty;
            String sRegistryValueName = String.Empty;
            String sRegistryValueNameForCompare = String.Empty;
            String sRegistryValueDataName = String.Empty;

            try
            {
                // The lowercased path is split on backslashes, and the number of parts decides the
                // shape. Only the second part becomes the key path. "hkcu\abc\xyz" gives hive
                // "hkcu", key "abc" and value name "xyz".
                sSplitRegistry = Regex.Split(sFullRegistry.ToLower(), @"\\");
                bool bIsWritable = false;


                if (sSplitRegistry.Length == 4)
                {
                    // With four parts, the fourth part is not used, so this reads the same as the
                    // three-part shape.
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                    sRegistryValueName = sSplitRegistry[2];
                }
                else if (sSplitRegistry.Length == 3)
                {
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                    sRegistryValueName = sSplitRegistry[2];
                }
                else if (sSplitRegistry.Length == 2)
                {
                    // With two parts there is no value name, so the lookup below is a key-level
                    // check.
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                }
                else if (sSplitRegistry.Length == 6)
                {
                    // A six-part path is read only when it ends in "data", checked on the
                    // original-case text. The parts are hive, key, value name, a compare name, and
                    // the expected data. bIsWritable marks this data-match mode.
                    if (sFullRegistry.EndsWith(@"data"))
                    {
                        bIsWritable = true;
                        sRegistrypHive = sSplitRegistry[0];
                        sRegistryPath = sSplitRegistry[1];
                        sRegistryValueName = sSplitRegistry[2];
                        sRegistryValueNameForCompare = sSplitRegistry[3];
                        sRegistryValueDataName = sSplitRegistry[4];
                    }
                }

                // Any other part count leaves the hive empty, so the path returns None without
                // touching the registry.
                if (String.IsNullOrEmpty(sRegistrypHive))
                {
                    return oFoundRegistryType;
                }
                // Key paths longer than 255 characters return None without an open attempt.
                if (sRegistryPath.Length > 255)
                {
                    return oFoundRegistryType;
                }
                try
                {
                    // The key is opened for reading only. If the open fails, it is logged and
                    // oRegistry stays null, so nothing is recorded.
                    oRegistry = oUtils.GetRegistryHive(sRegistrypHive).OpenSubKey(sRegistryPath, RegistryKeyPermissionCheck.ReadSubTree);
                }
                catch (Exception e)
                {
                    oUtils.WriteToFile(string.Format("CscanEngine : FindRegistryInDatabase() : {0}", e.Message));
                }

                if (oRegistry != null)
                {
                    // An empty value name means the key itself is the detection.
                    if (String.IsNullOrEmpty(sRegistryValueName))
                    {
                        cFoundItems oFoundItems = new cFoundItems();
                        oFoundItems.Value_1 = sRegistrypHive;
                        oFoundItems.Value_2 = sRegistryPath;
                        oFoundItems.Value_3 = sRegistryValueName;
                        oFoundItems.FoundType = cEnums.eDbType.Registry;
                        oFoundItems.FoundArea = cEnums.eScanArea.Registry;
                        oFoundItems.IsParentId = true;

                        //Dont add Duplicates
                        if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                        {
                            oFoundItems = null;
                            return oFoundRegistryType;
                        }

                        // The encrypted full path is the key under which this item and all its
                        // child items are stored in dRegistryFoundItems.
                        String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                        // GetSpywareDetails fills in the entry's details by its NId and can mark
                        // the item Skipped. A skipped key is neither recorded nor expanded.
                        this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                        if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            if (this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                            {
                                m_TotalItemsFound++;
                                m_RegistryInfectionCount++;

                                if (this.m_RegistryFoundEventArgs != null)
                                {
                                    m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);
                                }

                                lsCheckRegistryDuplicate.Add(oFoundItems);
                            }

                            // Expands the found key into child items for all its subkeys and
                            // values. GetRegistryTree closes oRegistry when it finishes.
                            GetRegistryTree(oRegistry, sEncryptValue, ref oFoundItems);
                        }
                        oFoundItems = null;
                        sEncryptValue = null;
                    }
                    else if (oRegistry.GetValue(sRegistryValueName) != null && !bIsWritable)
                    {
                        // Value hit: the named value exists and the path is not in data-match
                        // mode. The duplicate check runs before GetSpywareDetails, so it compares
                        // only the hive, key and value fields set here.
                        cFoundItems oFoundItems = new cFoundItems();
                        oFoundItems.Value_1 = sRegistrypHive;
                        oFoundItems.Value_2 = sRegistryPath;
                        oFoundItems.Value_3 = sRegistryValueName;
                        oFoundItems.FoundType = cEnums.eDbType.Registry;
                        oFoundItems.FoundArea = cEnums.eScanArea.Registry;
                        oFoundItems.IsParentId = true;
                        String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                        if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                        {
                            oFoundItems = null;
                            return oFoundRegistryType;
                        }

                        this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                        if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                        {
                            m_TotalItemsFound++;
                            m_RegistryInfectionCount++;

                            if (this.m_RegistryFoundEventArgs != null)
                            {
                                m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);
                            }

                            lsCheckRegistryDuplicate.Add(oFoundItems);
                        }
                        oFoundItems = null;
                        // RegistryValue is returned even when the item was Skipped or was not
                        // added.
                        oFoundRegistryType = cEnums.eDetectedRegistryType.RegistryValue;
                    }
                    else if (oRegistry.GetValue(sRegistryValueName) != null & bIsWritable && Convert.ToString(oRegistry.GetValue(sRegistryValueName, string.Empty)).ToLower().Equals(sRegistryValueDataName))
                    {
                        // Data hit: the value's text form, lowercased, must equal the expected
                        // data part. A DWORD value of 1 gives "1", which matches an expected part
                        // of "1".
                        cFoundItems oFoundItems = new cFoundItems();
                        oFoundItems.Value_1 = sRegistrypHive;
                        oFoundItems.Value_2 = sRegistryPath;
                        oFoundItems.Value_3 = sRegistryValueName;
                        oFoundItems.Value_4 = sRegistryValueDataName;
                        oFoundItems.Value_5 = sRegistryValueNameForCompare;
                        oFoundItems.FoundType = cEnums.eDbType.Registry;
                        oFoundItems.FoundArea = cEnums.eScanArea.RegistryValueData;
                        oFoundItems.IsParentId = true;
                        String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                        if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                        {
                            oFoundItems = null;
                            return oFoundRegistryType;
                        }

                        this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                        if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                        {
                            m_TotalItemsFound++;
                            m_RegistryInfectionCount++;

                            if (this.m_RegistryFoundEventArgs != null)
                            {

                                m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);

                            }

                            lsCheckRegistryDuplicate.Add(oFoundItems);
                        }
                        oFoundItems = null;
                        oFoundRegistryType = cEnums.eDetectedRegistryType.RegistryValueData;
                    }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("CScanEngine : FindRegistryInDatabase() : {0}", Ex.Message));
            }
            finally
            {
                // The opened key is always closed here, even after an early return from the try
                // block.
                if (oRegistry != null)
                {
                    oRegistry.Close();
                    oRegistry = null;
                }
                if (sSplitRegistry != null)
                {
                    sSplitRegistry = null;
                }
                sRegistrypHive = null;
                sRegistryPath = null;
                sRegistryValueName = null;
                sRegistryValueNameForCompare = null;
                sRegistryValueDataName = null;
            }

            return oFoundRegistryType;
        }

        /// <summary>
        /// Same parsing and recording as FindRegistryInDatabase, but limited to HKLM and read
        /// through the 64-bit registry view. A key-level hit here is not expanded into child items.
        /// </summary>
        cEnums.eDetectedRegistryType FindRegistryInDatabase_HKLM_64Bit<T>(string sFullRegistry, cMalwareInfo<T> oMalwareInfoIfFound)
        {
            cEnums.eDetectedRegistryType oFoundRegistryType = cEnums.eDetectedRegistryType.None;

            String[] sSplitRegistry = null;
            RegistryKey oRegistry = null;

            String sRegistrypHive = String.Empty;
            String sRegistryPath = String.Empty;
            String sRegistryValueName = String.Empty;
            String sRegistryValueNameForCompare = String.Empty;
            String sRegistryValueDataName = String.Empty;

            try
            {
                sSplitRegistry = Regex.Split(sFullRegistry.ToLower(), @"\\");
                bool bIsWritable = false;


                if (sSplitRegistry.Length == 4)
                {
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                    sRegistryValueName = sSplitRegistry[2];
                }
                else if (sSplitRegistry.Length == 3)
                {
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                    sRegistryValueName = sSplitRegistry[2];
                }
                else if (sSplitRegistry.Length == 2)
                {
                    sRegistrypHive = sSplitRegistry[0];
                    sRegistryPath = sSplitRegistry[1];
                }
                else if (sSplitRegistry.Length == 6)
                {
                    if (sFullRegistry.EndsWith(@"data"))
                    {
                        bIsWritable = true;
                        sRegistrypHive = sSplitRegistry[0];
                        sRegistryPath = sSplitRegistry[1];
                        sRegistryValueName = sSplitRegistry[2];
                        sRegistryValueNameForCompare = sSplitRegistry[3];
                        sRegistryValueDataName = sSplitRegistry[4];
                    }
                }

                if (String.IsNullOrEmpty(sRegistrypHive))
                {
                    return oFoundRegistryType;
                }
                if (sRegistryPath.Length > 255)
                {
                    return oFoundRegistryType;
                }

                // hKey is used only as an existence flag. It stays 0 unless RegOpenKeyEx opens the
                // key.
                int hKey = 0;
                try
                {
                    // Any hive other than HKLM returns None, because only that hive has a separate
                    // 64-bit view.
                    if (oUtils.GetRegistryHive(sRegistrypHive) != Registry.LocalMachine)
                    {
                        return oFoundRegistryType;
                    }
                    // The key is opened with Key64 access to test whether it exists in the 64-bit
                    // view. The handle is closed right away, and the values are read by path
                    // below.
                    RegistryWOW6432.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, sRegistryPath, 0, (int)(RegSAM.QueryValue | RegSAM.Key64), out hKey);
                    if (hKey != 0)
                    {
                        RegistryWOW6432.RegCloseKey(hKey);
                    }
                }
                catch (Exception e)
                {
                    oUtils.WriteToFile(string.Format("CscanEngine : FindRegistryInDatabase_HKLM_64Bit() : {0}", e.Message));
                }

                if (hKey != 0)
                {
                    if (String.IsNullOrEmpty(sRegistryValueName))
                    {
                        cFoundItems oFoundItems = new cFoundItems();
                        oFoundItems.Value_1 = sRegistrypHive;
                        oFoundItems.Value_2 = sRegistryPath;
                        oFoundItems.Value_3 = sRegistryValueName;
                        oFoundItems.FoundType = cEnums.eDbType.Registry;
                        oFoundItems.FoundArea = cEnums.eScanArea.Registry;
                        oFoundItems.IsParentId = true;

                        //Dont add Duplicates
                        if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                        {
                            oFoundItems = null;
                            return oFoundRegistryType;
                        }

                        String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                        this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                        if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            if (this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                            {
                                TotalItemsFound++;
                                m_RegistryInfectionCount++;

                                if (this.m_RegistryFoundEventArgs != null)
                                {
                                    m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);
                                }

                                lsCheckRegistryDuplicate.Add(oFoundItems);
                            }
                        }
                        oFoundItems = null;
                        sEncryptValue = null;
                    }
                    else
                    {
                        // Values are read as strings through the 64-bit view. A null or empty
                        // string counts as missing, so a value whose data is empty text is never
                        // reported.
                        string sRegistryValue = RegistryWOW6432.GetRegKey64(RegHive.HKEY_LOCAL_MACHINE, sRegistryPath, sRegistryValueName);

                        if (!String.IsNullOrEmpty(sRegistryValue) && !bIsWritable)
                        {
                            cFoundItems oFoundItems = new cFoundItems();
                            oFoundItems.Value_1 = sRegistrypHive;
                            oFoundItems.Value_2 = sRegistryPath;
                            oFoundItems.Value_3 = sRegistryValueName;
                            oFoundItems.FoundType = cEnums.eDbType.Registry;
                            oFoundItems.FoundArea = cEnums.eScanArea.Registry;
                            oFoundItems.IsParentId = true;
                            String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                            if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                            {
                                oFoundItems = null;
                                return oFoundRegistryType;
                            }

                            this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                            if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                            {
                                TotalItemsFound++;
                                m_RegistryInfectionCount++;

                                if (this.m_RegistryFoundEventArgs != null)
                                {
                                    m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);
                                }

                                lsCheckRegistryDuplicate.Add(oFoundItems);
                            }
                            oFoundItems = null;
                            oFoundRegistryType = cEnums.eDetectedRegistryType.RegistryValue;
                        }
                        else if (!String.IsNullOrEmpty(sRegistryValue) & bIsWritable && Convert.ToString(sRegistryValue).ToLower().Equals(sRegistryValueDataName))
                        {
                            // In data-match mode, the 64-bit value string is compared with the
                            // expected data after lowercasing, as in the 32-bit method.
                            cFoundItems oFoundItems = new cFoundItems();
                            oFoundItems.Value_1 = sRegistrypHive;
                            oFoundItems.Value_2 = sRegistryPath;
                            oFoundItems.Value_3 = sRegistryValueName;
                            oFoundItems.Value_4 = sRegistryValueDataName;
                            oFoundItems.Value_5 = sRegistryValueNameForCompare;
                            oFoundItems.FoundType = cEnums.eDbType.Registry;
                            oFoundItems.FoundArea = cEnums.eScanArea.RegistryValueData;
                            oFoundItems.IsParentId = true;
                            String sEncryptValue = oUtils.EncryptString(sFullRegistry);

                            if (lsCheckRegistryDuplicate.Contains(oFoundItems))
                            {
                                oFoundItems = null;
                                return oFoundRegistryType;
                            }

                            this.GetSpywareDetails(oMalwareInfoIfFound.NId, ref oFoundItems);

                            if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, sEncryptValue, oFoundItems))
                            {
                                TotalItemsFound++;
                                m_RegistryInfectionCount++;

                                if (this.m_RegistryFoundEventArgs != null)
                                {

                                    m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItems, sEncryptValue);

                                }

                                lsCheckRegistryDuplicate.Add(oFoundItems);
                            }
                            oFoundItems = null;
                            oFoundRegistryType = cEnums.eDetectedRegistryType.RegistryValueData;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("CScanEngine : FindRegistryInDatabase_HKLM_64Bit() : {0}", Ex.Message));
            }
            finally
            {
                if (oRegistry != null)
                {
                    oRegistry.Close();
                    oRegistry = null;
                }
                if (sSplitRegistry != null)
                {
                    sSplitRegistry = null;
                }
                sRegistrypHive = null;
                sRegistryPath = null;
                sRegistryValueName = null;
                sRegistryValueNameForCompare = null;
                sRegistryValueDataName = null;
            }

            return oFoundRegistryType;
        }


        public void SetPermission()
        {
            string sIdentity = Environment.UserDomainName + "\\" + Environment.UserName;
            RegistrySecurity oRegistrySecurity = new RegistrySecurity();


            RegistryAccessRule oRegistryAccessRule = new RegistryAccessRule(
                    sIdentity,
                    RegistryRights.FullControl,
                    InheritanceFlags.ContainerInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow
                    );
            oRegistrySecurity.AddAccessRule(oRegistryAccessRule);

            oRegistryAccessRule = new RegistryAccessRule(sIdentity,
                    RegistryRights.FullControl,
                    InheritanceFlags.ContainerInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);
            oRegistrySecurity.RemoveAccessRule(oRegistryAccessRule);
            oRegistrySecurity.AddAccessRule(oRegistryAccessRule);
        }

        /// <summary>
        /// Recursively records every subkey and value under a found key as child items. The child
        /// items inherit the threat level, spyware name and category from the base item and are
        /// stored under FullKey. The finally block closes oRegistry, so the key passed in must not
        /// be used after this call.
        /// </summary>
        public void GetRegistryTree(RegistryKey oRegistry, String FullKey, ref cFoundItems oBaseFoundItem)
        {
            try
            {
                // An empty subkey name makes GetRegistryValueTree list the values of oRegistry
                // itself before its subkeys are processed.
                this.GetRegistryValueTree(oRegistry, String.Empty, FullKey, ref oBaseFoundItem);
                foreach (String Name in oRegistry.GetSubKeyNames())
                {
                    String KeyName = Path.Combine(oRegistry.Name, Name);

                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.FoundType = cEnums.eDbType.Registry;
                    oFoundItem.FoundArea = cEnums.eScanArea.Registry;
                    // Value_1 is the hive part before the first backslash, lowercased, and Value_2
                    // is the rest. With Name "HKEY_LOCAL_MACHINE\SOFTWARE\Foo" and subkey "Bar",
                    // this gives "hkey_local_machine" and "SOFTWARE\Foo\Bar".
                    oFoundItem.Value_1 = KeyName.Substring(0, KeyName.IndexOf(@"\")).ToLower();
                    oFoundItem.Value_2 = KeyName.Substring(KeyName.IndexOf(@"\") + 1);
                    oFoundItem.Value_3 = string.Empty;
                    oFoundItem.IsParentId = false;
                    oFoundItem.ThreatLevel = oBaseFoundItem.ThreatLevel;
                    oFoundItem.SpywareName = oBaseFoundItem.SpywareName;
                    oFoundItem.Category = oBaseFoundItem.Category;

                    //Dont add Duplicates
                    if (lsCheckRegistryDuplicate.Contains(oFoundItem))
                    {
                        oFoundItem = null;
                        continue;
                    }

                    // All child items share the parent's encrypted key, FullKey. The found count
                    // and event fire only when the item was newly added.
                    if (this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, FullKey, oFoundItem))
                    {
                        m_TotalItemsFound++;
                        m_RegistryInfectionCount++;

                        if (this.m_RegistryFoundEventArgs != null)
                        {
                            m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItem, FullKey);
                        }

                        lsCheckRegistryDuplicate.Add(oFoundItem);
                    }

                    // The subkey's values are listed, then its own subtree is walked. The
                    // recursive call closes the subkey it is given.
                    this.GetRegistryValueTree(oRegistry, Name, FullKey, ref oBaseFoundItem);
                    oFoundItem = null;
                    RegistryKey oNewRegistry = oRegistry.OpenSubKey(Name);
                    this.GetRegistryTree(oNewRegistry, FullKey, ref oBaseFoundItem);
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("CScanEngine : GetRegistryTree FullKey: {0} Message : {1}", FullKey, Ex.Message));
            }
            finally
            {
                oRegistry.Close();
            }
        }

        /// <summary>
        /// Records each named value of a key, or of one of its subkeys, as a child item of the base
        /// detection. The unnamed default value is skipped.
        /// </summary>
        public void GetRegistryValueTree(RegistryKey oRegistry, String SubKeyToGetValues, String FullKey, ref cFoundItems oBaseFoundItem)
        {
            try
            {
                // When a subkey name is given, the parameter is replaced by that opened subkey. If
                // the subkey cannot be opened, no values are listed.
                if (!string.IsNullOrEmpty(SubKeyToGetValues))
                {
                    oRegistry = oRegistry.OpenSubKey(SubKeyToGetValues);
                }
                if (oRegistry != null)
                {
                    foreach (String Name in oRegistry.GetValueNames())
                    {
                        if (!String.IsNullOrEmpty(Name))
                        {
                            String Key = oRegistry.Name.ToLower();
                            cFoundItems oFoundItem = new cFoundItems();
                            oFoundItem.FoundType = cEnums.eDbType.Registry;
                            oFoundItem.FoundArea = cEnums.eScanArea.Registry;
                            // The key name is split at its first backslash into the hive and the
                            // rest. "hkey_current_user\software\foo" with value "Run" gives
                            // "hkey_current_user", "software\foo" and "run". A key name with no
                            // backslash makes Substring throw, which is caught and logged below.
                            oFoundItem.Value_1 = Key.Substring(0, Key.IndexOf(@"\"));
                            oFoundItem.Value_2 = Key.Substring(Key.IndexOf(@"\") + 1);
                            oFoundItem.Value_3 = Name.ToLower();
                            oFoundItem.IsParentId = false;
                            oFoundItem.ThreatLevel = oBaseFoundItem.ThreatLevel;
                            oFoundItem.SpywareName = oBaseFoundItem.SpywareName;
                            oFoundItem.Category = oBaseFoundItem.Category;

                            //Dont add Duplicates
                            if (lsCheckRegistryDuplicate.Contains(oFoundItem))
                            {
                                oFoundItem = null;
                                continue;
                            }

                            if (this.AddFoundItemsInGenericArray<String>(ref dRegistryFoundItems, FullKey, oFoundItem))
                            {
                                m_TotalItemsFound++;
                                m_RegistryInfectionCount++;

                                if (this.m_RegistryFoundEventArgs != null)
                                {
                                    m_RegistryFoundEventArgs(m_RegistryInfectionCount, ref oFoundItem, FullKey);
                                }

                                lsCheckRegistryDuplicate.Add(oFoundItem);
                            }
                            oFoundItem = null;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("CScanEngine : GetRegistryValueTree FullKey: {0} Message : {1}", FullKey, Ex.Message));
            }
        }
        #endregion

        #endregion
    }
}
