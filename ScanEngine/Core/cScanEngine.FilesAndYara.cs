/*
 * Scans cookie files, single files, shortcut targets and YARA rule matches, and records each hit
 * in the engine's found-item dictionaries while updating counters and raising listener events.
 * ScanFile filters a file by pause, abort, network, extension and archive rules, then asks
 * FindFileInDatabase for a match and passes any hit to AddFileScanResults. AddFileScanResults
 * fills in spyware details, drops items already covered by a folder hit, and files the rest by
 * match type. A new folder hit also removes earlier file hits beneath it from the path, MD5 and
 * signature dictionaries. YARA rules come from an encrypted blob that is Base64-decoded,
 * AES-decrypted and compiled while the shared rules field is null, then reused by
 * CheckFileByYaraRulesSet. Most methods catch their errors and log them through
 * oUtils.WriteToFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ScanEngine.Utils;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using Xceed.FileSystem;
using Xceed.Compression;
using libyaraNET;
using System.Security.Permissions;
using System.Text.RegularExpressions;

using System.Runtime.ExceptionServices;

using Crc64New = Checksum.Crc64;
namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region ScanCookiesRecursive
        /// <summary>
        /// Walks a cookie folder depth-first: its files first, then each subfolder through a
        /// recursive call. Files whose lowercase name contains sIndexof are skipped. An exception
        /// anywhere stops the rest of this folder, including its subfolders, and is only logged.
        /// </summary>
        private void ScanCookiesRecursive(DirectoryInfo oCookieDirectory, String sIndexof)
        {
            try
            {
                foreach (FileInfo oCookieFiles in oCookieDirectory.GetFiles())
                {
                    if (m_AbortScan) return;
                    // sIndexof is matched against the lowercased name, so it must itself be
                    // lowercase to exclude anything.
                    if (oCookieFiles.Name.ToLower().IndexOf(sIndexof) != -1) continue;
                    String sCookieFile = oCookieFiles.Name;
                    int iFirstAtTheRate = sCookieFile.LastIndexOf('@');
                    int iSecondLastAtTheRate = sCookieFile.LastIndexOf('/');
                    sCookieFile = sCookieFile.Replace("txt", string.Empty);
                    if (iFirstAtTheRate != -1 && iSecondLastAtTheRate != -1)
                        sCookieFile = sCookieFile.Substring(iFirstAtTheRate + 1, iSecondLastAtTheRate - (iFirstAtTheRate + 1));
                    else if (iFirstAtTheRate != -1)
                        sCookieFile = sCookieFile.Substring(iFirstAtTheRate + 1);
                    else if (iSecondLastAtTheRate != -1)
                        sCookieFile = sCookieFile.Substring(0, iSecondLastAtTheRate + 1);
                    cMalwareInfo<String> oFoundMalwareInfo;
                    // hsCookies is searched by the reduced name; when several entries match, the
                    // last one wins.
                    oFoundMalwareInfo = SearchInGenericCollection<String>(sCookieFile, ref hsCookies);
                    if (oFoundMalwareInfo != null)
                    {
                        cFoundItems oFoundItems = new cFoundItems();
                        oFoundItems.FoundType = cEnums.eDbType.Cookies;
                        oFoundItems.FoundArea = cEnums.eScanArea.Cookies;
                        oFoundItems.Value_1 = oCookieFiles.FullName;
                        // Value_2 holds oUtils.getMD5 of the full path string as passed.
                        oFoundItems.Value_2 = oUtils.getMD5(oCookieFiles.FullName);
                        // The encrypted cookie name, not the path, is the key used in
                        // dCookiesFoundItems and the value passed to the listener.
                        String sFoundCookieFile = oUtils.EncryptString(sCookieFile);
                        // GetSpywareDetails fills the item from the matched NId, including
                        // ActionPerformed, which is tested next.
                        GetSpywareDetails(oFoundMalwareInfo.NId, ref oFoundItems);
                        // Counters and the m_CookieFoundEventArgs listener fire only when the item
                        // was not skipped and is new to dCookiesFoundItems.
                        if (oFoundItems.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<String>(ref dCookiesFoundItems, sFoundCookieFile, oFoundItems))
                        {
                            //Update the counters
                            m_TotalItemsFound++;
                            m_CookiesInfectionCount++;
                            if (this.m_CookieFoundEventArgs != null) m_CookieFoundEventArgs(this.m_CookiesInfectionCount, ref oFoundItems, sFoundCookieFile);
                        }
                        oFoundItems = null;
                    }
                    // Every file that passed the name filter counts as scanned, whether or not it
                    // matched.
                    m_FileScanCount++;
                    oScanProgressClass.Progress++;
                    // Progress is reported on every second file; GetFiles is called again here to
                    // supply the folder's file count.
                    if ((oScanProgressClass.Progress % 2) == 0) ExposeDelegateProperties(oCookieFiles.FullName, false, oCookieFiles.FullName, cEnums.eScanArea.Cookies, oCookieDirectory.GetFiles().Length);
                    sCookieFile = null;
                    iFirstAtTheRate = iSecondLastAtTheRate = 0;
                }
                foreach (DirectoryInfo oCookieDir in oCookieDirectory.GetDirectories())
                {
                    ScanCookiesRecursive(oCookieDir, sIndexof);
                }
                oCookieDirectory = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("ScanCookiesRecursive" + ex.Message);
            }
        }
        #endregion

        #region SearchInGenericCollection
        /// <summary>
        /// Returns the last element whose Value_1 equals sCookie under
        /// oUtils.CompareGenericValueType. It returns null when nothing matches or when the search
        /// throws, for example on a null collection; in that case the error is logged. The ref
        /// parameter is only read and is never replaced.
        /// </summary>
        public cMalwareInfo<T> SearchInGenericCollection<T>(T sCookie, ref ICollection<cMalwareInfo<T>> oCollectionToSearch)
        {
            cMalwareInfo<T> oFoundMalwareInfo = null;
            try
            {
                oFoundMalwareInfo = oCollectionToSearch.LastOrDefault((cMalwareInfo<T> p) => (oUtils.CompareGenericValueType(p.Value_1, sCookie)));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("SearchInGenericCollection" + ex.Message);
            }
            return oFoundMalwareInfo;
        }
        #endregion

        #region AddFileScanResults
        /// <summary>
        /// Completes and files one match. It returns the folder item that already covers this file,
        /// or null in every other case, including when the item is added, skipped or filtered out.
        /// Types other than Md5, FilePaths, FileSignature, Folders and YARARuleSet are completed
        /// but never stored or counted.
        /// </summary>
        private cFoundItems AddFileScanResults<T>(cFoundItems oFoundItems, UInt64 outCrc64, cEnums.eDbType oFindItemType, cEnums.eScanArea oScanArea, cMalwareInfo<T> oFoundMalwareInfo)
        {
            bool bValueAdded = false;
            oFoundItems.FoundArea = oScanArea;
            cFoundItems oDuplicatItem = null;
            if (oFoundItems.FoundType != cEnums.eDbType.YARARuleSet)
            {
                // A positive SpywareId already on the item wins; otherwise the database entry's
                // NId is used, so oFoundMalwareInfo must be non-null whenever SpywareId is zero or
                // less.
                Int32 SpywareId = (oFoundItems.SpywareId <= 0) ? oFoundMalwareInfo.NId : oFoundItems.SpywareId;
                GetSpywareDetails(SpywareId, ref oFoundItems);
            }
            else
            {
                // YARA items carry no database id, so their details come from the rule-set lookup
                // instead.
                GetSpywareDetails_YARA(ref oFoundItems);
            }
            #region return
            // Items that the details lookup marked Skipped are dropped before any dictionary or
            // counter is touched.
            if (oFoundItems.ActionPerformed == cEnums.eActionType.Skipped) return oDuplicatItem;
            #endregion
            if (cGlobal.CLEAN_OPTIONAL_ITEMS)
            {
                // With optional cleaning on, an item is dropped when any key of
                // dFilesFixFoundItems contains its Value_1, compared in lower case.
                if (dFilesFixFoundItems != null && dFilesFixFoundItems.Count((KeyValuePair<String, List<cFoundItems>> p) => p.Key.ToLower().Contains(oFoundItems.Value_1.ToLower())) > 0) return oDuplicatItem;
            }
            #region return 2
            // False here means the file lies inside a folder that was already found; that folder
            // item is returned so ScanFile can reuse its values for a shortcut.
            if (!CheckDuplicateFileInFolderResults(oFoundItems, outCrc64, oFindItemType, out oDuplicatItem)) return oDuplicatItem;
            #endregion
            if (oFindItemType.Equals(cEnums.eDbType.Md5))
            {
                bValueAdded = this.AddFoundItemsInGenericArray<UInt64>(ref dFileMd5FoundItems, outCrc64, oFoundItems);
            }
            else if (oFindItemType.Equals(cEnums.eDbType.FilePaths))
            {
                bValueAdded = this.AddFoundItemsInGenericArray<UInt64>(ref dFilePathFoundItems, outCrc64, oFoundItems);
            }
            else if (oFindItemType.Equals(cEnums.eDbType.FileSignature))
            {
                bValueAdded = this.AddFoundItemsInGenericArray<UInt64>(ref dFileSignatureFoundItems, outCrc64, oFoundItems);
            }
            else if (oFindItemType.Equals(cEnums.eDbType.Folders))
            {
                bValueAdded = this.AddFoundItemsInGenericArray<UInt64>(ref dFoldersFoundItems, outCrc64, oFoundItems);
                // Adding a folder removes earlier file hits beneath it. That step always reports
                // true, so a newly added folder is still counted.
                if (bValueAdded)
                {
                    bValueAdded = RemoveDuplicateFile_While_FolderResults(oFoundItems, outCrc64);
                }
            }
            if (oFindItemType.Equals(cEnums.eDbType.YARARuleSet))
            {
                // YARA matches share the MD5 dictionary and are keyed by the CRC passed in.
                bValueAdded = this.AddFoundItemsInGenericArray<UInt64>(ref dFileMd5FoundItems, outCrc64, oFoundItems);
            }
            // Counters and events fire only when AddFoundItemsInGenericArray accepted the item as
            // new. Areas other than Memory and FileSystem raise only the total count.
            if (bValueAdded)
            {
                m_TotalItemsFound++;
                if (oScanArea == cEnums.eScanArea.Memory)
                {
                    m_MemoryInfectionCount++;
                    if (this.m_MemoryFoundEventArgs != null) m_MemoryFoundEventArgs(this.m_MemoryInfectionCount, ref oFoundItems, outCrc64);
                }
                else if (oScanArea == cEnums.eScanArea.FileSystem)
                {
                    m_FileInfectionCount++;
                    if (this.m_FileFoundEventArgs != null) m_FileFoundEventArgs(this.m_FileInfectionCount, ref oFoundItems, outCrc64);
                }
            }
            return oDuplicatItem;
        }
        #endregion

        #region CheckDuplicateFileInFolderResults
        /// <summary>
        /// Rebuilds the file-path, MD5 and signature dictionaries without the items whose Value_1
        /// contains the folder's Value_1, compared in lower case. Example: folder "C:\Bad" removes
        /// "C:\Bad\x.exe". Keys stay even when their list becomes empty. Each field is replaced by
        /// a new dictionary, so any other holder of the old instance keeps the old contents. The
        /// method returns true in every case.
        /// </summary>
        public Boolean RemoveDuplicateFile_While_FolderResults(cFoundItems oFoundItems, UInt64 outCrc64)
        {
            Boolean bAddedInList = true;
            try
            {
                Func<String, String, Boolean> RemoveMatchedFileWithFolder = (p1, p2) => p1.ToLower().Contains(p2.ToLower());
                if (dFilePathFoundItems != null) dFilePathFoundItems = dFilePathFoundItems.ToDictionary(p => p.Key, p => p.Value.Where(p1 => !RemoveMatchedFileWithFolder(p1.Value_1, oFoundItems.Value_1)).ToList());
                if (dFileMd5FoundItems != null) dFileMd5FoundItems = dFileMd5FoundItems.ToDictionary(p => p.Key, p => p.Value.Where(p1 => !RemoveMatchedFileWithFolder(p1.Value_1, oFoundItems.Value_1)).ToList());
                if (dFileSignatureFoundItems != null) dFileSignatureFoundItems = dFileSignatureFoundItems.ToDictionary(p => p.Key, p => p.Value.Where(p1 => !RemoveMatchedFileWithFolder(p1.Value_1, oFoundItems.Value_1)).ToList());
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("RemoveDuplicateFile_While_FolderResults" + ex.Message);
            }
            return bAddedInList;
        }


        /// <summary>
        /// Returns true when the file is not covered by a folder hit. It returns false, with the
        /// covering folder item in oAlreadyAddedItem, when it is. Only Md5, FilePaths and
        /// FileSignature matches are tested; any other type, a null folder dictionary or a thrown
        /// exception yields true.
        /// </summary>
        public Boolean CheckDuplicateFileInFolderResults(cFoundItems oFoundItems, UInt64 outCrc64, cEnums.eDbType oFindItemTpe, out cFoundItems oAlreadyAddedItem)
        {
            Boolean bValueNotAdded = true;
            oAlreadyAddedItem = null;
            try
            {
                switch (oFindItemTpe)
                {
                    case cEnums.eDbType.Md5:
                    case cEnums.eDbType.FilePaths:
                    case cEnums.eDbType.FileSignature:
                        if (dFoldersFoundItems != null)
                        {
                            // The test is whether this file's Value_1 contains a folder item's
                            // Value_1, compared in lower case.
                            oAlreadyAddedItem = dFoldersFoundItems.Values.SelectMany(p => p).FirstOrDefault(p => (oFoundItems.Value_1.ToLower().Contains(p.Value_1.ToLower())));
                            // Example: file "C:\Bad\x.exe" tested against folder "c:\bad" matches,
                            // so false is returned.
                            bValueNotAdded = (oAlreadyAddedItem == null);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("CheckDuplicateFileInFolderResults" + ex.Message);
            }
            return bValueNotAdded;
        }
        #endregion

        #region ScanFile
        /// <summary>
        /// Scans one file. An archive is first handed to ScanCompressedFiles, and the archive
        /// itself is still looked up afterwards. PathIfFileIsCompressed, when set, is the path
        /// reported instead of the file's own. When the direct lookup of a shortcut fails, its
        /// target is looked up instead, and a hit there is recorded under the shortcut's own path.
        /// </summary>
        public void ScanFile(FileInfo sFile, String PathIfFileIsCompressed, Boolean bPerformYaraScan = false)
        {
            try
            {
                #region loop
                // Pausing blocks the calling thread, which polls every 200 ms until PauseScan
                // clears.
                while (PauseScan)
                {
                    System.Threading.Thread.Sleep(200);
                }
                #endregion
                #region return
                if (m_AbortScan) return;
                #endregion
                cParamList paramsList = cGlobal.CURRENT_PARAM_LIST;
                #region try-catch
                try
                {
                    // Network paths are skipped unless a context-menu path is set. A failure of
                    // this check also skips the file.
                    if (cGlobal.ASP_CONTEXTMENU_PATH.Length == 0 && cWin32APIs.PathIsNetworkPath(Path.Combine(sFile.DirectoryName, sFile.Name))) return;
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(String.Format("{0}: cWin32APIs.PathIsNetworkPath({1}.DirectoryName, {1}.Name): {2}", this, ex.Message, sFile));
                    return;
                }
                #endregion
                #region return - 2
                // m_ExtentionIncluded and m_ExtentionExcluded are regular expressions tested
                // case-insensitively against the file name only. An empty pattern disables its
                // filter.
                if (!String.IsNullOrEmpty(m_ExtentionIncluded))
                    if (!Regex.IsMatch(sFile.Name, m_ExtentionIncluded, RegexOptions.IgnoreCase)) return;
                #endregion
                #region return - 3
                if (!String.IsNullOrEmpty(m_ExtentionExcluded))
                    if (Regex.IsMatch(sFile.Name, m_ExtentionExcluded, RegexOptions.IgnoreCase)) return;
                #endregion
                #region return - 4
                // Archives are opened when compressed scanning is allowed or the scan is a
                // context-menu scan. When PathIfFileIsCompressed is empty, the archive's own path
                // serves as its display path.
                if (this.AllowScanCompressedFiles || cGlobal.oScanParams.ScanType == cEnums.eScanType.ContextMenuScan)
                {
                    if (Regex.IsMatch(sFile.Name, cGlobal.COMPRESSED_FILE_EXT, RegexOptions.IgnoreCase))
                    {
                        if (String.IsNullOrEmpty(PathIfFileIsCompressed))
                        {
                            ScanCompressedFiles(sFile.FullName, sFile.FullName);
                        }
                        else
                        {
                            ScanCompressedFiles(sFile.FullName, PathIfFileIsCompressed);
                        }
                    }
                }
                #endregion
                // The count is taken after the filters, so filtered files never reach the progress
                // and collection thresholds below.
                m_FileScanCount++;
                UInt64 Crc64 = 0;
                cFoundItems oFoundItems = new cFoundItems();
                cMalwareInfo<UInt64> oFoundMalwareInfo = null;
                if (sFile.Exists)
                {
                    cEnums.eDbType oFindType;
                    // FindFileInDatabase fills oFoundItems, the CRC key and the match type used to
                    // file the item.
                    if (this.FindFileInDatabase(sFile.FullName, ref oFoundItems, out Crc64, out oFindType, PathIfFileIsCompressed, out oFoundMalwareInfo, bPerformYaraScan))
                    {
                        this.AddFileScanResults<UInt64>(oFoundItems, Crc64, oFindType, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                    }
                    else if (oUtils.isShortcutFile(sFile.FullName))
                    {
                        // A shortcut whose target is empty, missing or on the network ends the
                        // call early, so the progress step below is skipped for it.
                        String sShortcutTargetPath = oUtils.GetShortcutTargetFile(sFile.FullName);
                        if (!String.IsNullOrEmpty(sShortcutTargetPath))
                        {
                            if (!File.Exists(sShortcutTargetPath)) return;
                            #region return - 5
                            //Exclude Network Drives.
                            if (cWin32APIs.PathIsNetworkPath(sShortcutTargetPath)) return;
                            #endregion
                            UInt64 oFoundCrc64 = 0;
                            cFoundItems oShortcutFoundItems = new cFoundItems();
                            cEnums.eDbType oShortcutFindType;
                            cMalwareInfo<UInt64> oShortcutMalwareInfo = null;
                            if (FindFileInDatabase(sShortcutTargetPath, ref oShortcutFoundItems, out oFoundCrc64, out oShortcutFindType, PathIfFileIsCompressed, out oShortcutMalwareInfo, bPerformYaraScan))
                            {
                                cFoundItems oDuplicateFileInFolder = null;
                                oDuplicateFileInFolder = this.AddFileScanResults<UInt64>(oShortcutFoundItems, oFoundCrc64, oShortcutFindType, cEnums.eScanArea.FileSystem, oShortcutMalwareInfo);
                                // A non-null result means the target lies inside a folder that was
                                // already found. The shortcut is then recorded with that folder
                                // item's values, and its key is rebuilt from the folder item.
                                if (oDuplicateFileInFolder != null)
                                {
                                    oFoundItems = new cFoundItems(sFile.FullName, oDuplicateFileInFolder.Value_2, oDuplicateFileInFolder.Value_3, sFile.FullName, oDuplicateFileInFolder.FoundType, cEnums.ePackedType.NotPacked);
                                    oFoundItems.Value_4 = oDuplicateFileInFolder.Value_4;
                                    oFoundItems.SpywareId = oDuplicateFileInFolder.SpywareId;
                                    switch (oFoundItems.FoundType)
                                    {
                                        case cEnums.eDbType.FilePaths:
                                            // Path matches are keyed by the 64-bit CRC of the
                                            // lowercased path after ValidateFilePath, computed
                                            // over Encoding.Default bytes with seed 0.
                                            String FoundValue = oFoundItems.Value_1.ToLower();
                                            oFileCacheManager.ValidateFilePath(ref FoundValue);
                                            Byte[] ba = Encoding.Default.GetBytes(FoundValue); oFoundCrc64 = Crc64New.Compute(0, ba); ba = null;
                                            break;
                                        case cEnums.eDbType.Md5:
                                            // MD5 and signature matches take their key by
                                            // converting Value_2 or Value_3 with Convert.ToUInt64.
                                            // A value that cannot convert throws and is logged by
                                            // the outer catch.
                                            oFoundCrc64 = Convert.ToUInt64(oDuplicateFileInFolder.Value_2);
                                            break;
                                        case cEnums.eDbType.FileSignature: oFoundCrc64 = Convert.ToUInt64(oDuplicateFileInFolder.Value_3);
                                            break;
                                    }
                                    this.AddFileScanResults<UInt64>(oFoundItems, oFoundCrc64, oShortcutFoundItems.FoundType, cEnums.eScanArea.FileSystem, oShortcutMalwareInfo);
                                }
                                else
                                {
                                    // Otherwise the shortcut path is paired with the target's
                                    // values and reuses the target's CRC key.
                                    oFoundItems = new cFoundItems(sFile.FullName, oShortcutFoundItems.Value_2, oShortcutFoundItems.Value_3, sFile.FullName, oShortcutFoundItems.FoundType, cEnums.ePackedType.NotPacked);
                                    oFoundItems.Value_4 = oShortcutFoundItems.Value_4;
                                    this.AddFileScanResults<UInt64>(oFoundItems, oFoundCrc64, oShortcutFoundItems.FoundType, cEnums.eScanArea.FileSystem, oShortcutMalwareInfo);
                                }
                            }
                        }
                    }
                }
                // Example: the 250th counted file reports progress, and the 500th both reports and
                // forces a garbage collection. The message shows the archive path for files taken
                // from archives.
                if (m_FileScanCount % 125 == 0)
                {
                    if (m_ShowScanProgress != null)
                    {
                        if (this.oScanProgressClass == null) this.oScanProgressClass = new cProgressArgs();
                        this.oScanProgressClass.CustomMessage = String.IsNullOrEmpty(PathIfFileIsCompressed) ? sFile.FullName : PathIfFileIsCompressed;
                        this.oScanProgressClass.PrintOnNewLine = false;
                        this.oScanProgressClass.ScanItem = String.IsNullOrEmpty(PathIfFileIsCompressed) ? sFile.FullName : PathIfFileIsCompressed;
                        oScanProgressClass.ScanArea = cEnums.eScanArea.FileSystem;
                        m_ShowScanProgress(this.oScanProgressClass);
                    }
                }
                if (m_FileScanCount % 500 == 0)
                {
                    System.GC.Collect();
                }
                oFoundItems = null;
            }
            catch (UnauthorizedAccessException)
            {
                // On access denial, attributes are reset to Normal and the lookup is tried once
                // more. The original attributes are put back afterwards and errors here are logged.
                try
                {
                    FileAttributes oOriginalAttributes = File.GetAttributes(sFile.FullName);
                    File.SetAttributes(sFile.FullName, FileAttributes.Normal);
                    // The retry runs only when the attributes read back as exactly Normal.
                    if (File.GetAttributes(sFile.FullName) == FileAttributes.Normal)
                    {
                        UInt64 oFoundCrc64 = 0;
                        cFoundItems oFoundItems1 = new cFoundItems();
                        cEnums.eDbType oFindType;
                        cMalwareInfo<UInt64> oFoundMalwareInfo1 = null;
                        if (FindFileInDatabase(sFile.FullName, ref oFoundItems1, out oFoundCrc64, out oFindType, PathIfFileIsCompressed, out oFoundMalwareInfo1, bPerformYaraScan))
                            this.AddFileScanResults<UInt64>(oFoundItems1, oFoundCrc64, oFindType, cEnums.eScanArea.FileSystem,oFoundMalwareInfo1);
                    }
                    File.SetAttributes(sFile.FullName, oOriginalAttributes);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(String.Format(" Method:ScanFile | Source: {0} | Error: {1} | File: {2}", this, ex.Message, sFile.Name));
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format(" Method:ScanFile | Source: {0} | Error: {1} | File: {2}", this, ex.Message, sFile.Name));
            }
        }
        #endregion

        /// <summary>
        /// Compiles every file in the yara_rules folder beside the entry assembly into one rule
        /// set. Any error, such as the folder being absent, is logged and null is returned.
        /// </summary>
        private object loadYaraRules()
        {
            object rules = null;
            try
            {
                Compiler compiler = new Compiler();
                String rulesDir = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "yara_rules");
                if (!Directory.Exists(rulesDir))
                    oUtils.WriteToFile(String.Format(@" YARA: {0} // {1}", this, "There is no directory for YARA rules!"));
                String[] fileNames = Directory.GetFiles(rulesDir);
                if (fileNames == null)
                    oUtils.WriteToFile(String.Format(@" YARA: {0} // {1}", this, "There are no YARA rules loaded!"));
                foreach (String ruleFile in fileNames)
                {
                    compiler.AddRuleFile(ruleFile);
                }
                rules = compiler.GetRules();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format(@" YARA: {0} // Exception @ loadYaraRules(): {1}", this, ex.Message));
            }
            return rules;
        }

        #region ScanYARAFile
        /// <summary>
        /// Returns s with its characters in reverse order. A null s is logged and yields an empty
        /// string.
        /// </summary>
        public string Reverse(string s)
        {
            try
            {
                char[] charArray = s.ToCharArray();
                Array.Reverse(charArray);
                return new string(charArray);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("Reverse()" + ex.Message);
            }
            return String.Empty;
        }

        /// <summary>
        /// Decodes cipherText from Base64 and AES-decrypts it, using the UTF-8 bytes of the
        /// reversed cGlobal.sYaraDecryptionKey as the key, then reads the plaintext as text. Any
        /// failure, such as bad Base64, a key that is not 16, 24 or 32 bytes long, or bad padding,
        /// is logged and yields an empty string.
        /// </summary>
        public string DecryptString(String cipherText)
        {
            try
            {
                byte[] dummyByteArry = new byte[16];
                byte[] bytesBuff = System.Convert.FromBase64String(cipherText);
                // Create an Aes object 
                // with the specified key and IV. 
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Encoding.UTF8.GetBytes(Reverse(cGlobal.sYaraDecryptionKey));
                    aesAlg.IV = dummyByteArry;

                    // Create a decrytor to perform the stream transform.
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(bytesBuff))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {

                                // Read the decrypted bytes from the decrypting stream 
                                // and place them in a string.
                                return srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("DecryptString()" + ex.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// Builds the rule set from the encrypted blob. Its bytes are read as UTF-8 Base64 text,
        /// decrypted, and compiled from a string. The method returns null when no blob file exists
        /// or when any step throws.
        /// </summary>
        private object loadYaraRulesFromFile()
        {
            object rules = null;
            try
            {
                Compiler compiler = new Compiler();
                new ScanEngine.Updator.cUpdator();
                
                byte[] blobYARA = GetYARABlobData();
                if (blobYARA != null)
                {
                    String encryptedContents = Encoding.UTF8.GetString(blobYARA, 0,  blobYARA.Length);
                    compiler.AddRuleString(DecryptString(encryptedContents));
                    rules = compiler.GetRules();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format(@" YARA: {0} // Exception @ loadYaraRules(): {1}", this, ex.Message));
            }
            return rules;
        }

        #region GetYARABlobData
        /// <summary>
        /// Reads the whole rule file at cGlobal.sYaraRulesFilePath in one call. It returns null
        /// when the file is absent or the read throws.
        /// </summary>
        public byte[] GetYARABlobData()
        {
            try
            {
                if (File.Exists(cGlobal.sYaraRulesFilePath))
                {
                    FileStream fs = new FileStream(cGlobal.sYaraRulesFilePath, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(fs);
                    byte[] bytes = br.ReadBytes((Int32)fs.Length);
                    br.Close();
                    fs.Close();
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format(@" YARA: {0} // Exception @ getYARABlobData(): {1}", this, ex.Message));
            }
            return null;
        }
        #endregion

        #region preCompileYARARules
        /// <summary>
        /// Does nothing unless cGlobal.bIsWindows7SP1OrAbove is set. Each call replaces ctx with a
        /// new YaraContext. Rules are loaded only while the field is still null, so rules compiled
        /// earlier are kept.
        /// </summary>
        private void preCompileYARARules()
        {
            try
            {
                if (!cGlobal.bIsWindows7SP1OrAbove) return;
                ctx = new YaraContext();
                if (rules == null) rules = loadYaraRulesFromFile();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format(@" YARA: {0} // Exception @ preCompileYARARules(): {1}", this, ex.Message));
            }
        }
        #endregion

        #region CheckFileByYaraRulesSet
        /// <summary>
        /// The attribute lets the catch below receive an AccessViolationException raised in native
        /// YARA code, which .NET Framework otherwise does not deliver to managed handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private Boolean CheckFileByYaraRulesSet(String sFileName, ref cFoundItems oFoundItems, string PathIfFileIsCompressed, String AddPathForDisplay)
        {
            // Returns true when the scan produced any result. On a hit, the first matching rule
            // fills the item: its name or the display path, its first tag plus " variant", type
            // YARARuleSet, and the file's MD5 in Value_4.
            Boolean bValueFound = false;
            List<ScanResult> scan_results = null;
            #region try-catch
            try
            {
                if (!cGlobal.bIsWindows7SP1OrAbove) return false;
                #region try-catch 2
                try
                {
                    Scanner scan = new Scanner();
                    List<YRuleMatched> ruleMatchedTags = new List<YRuleMatched>();
                    Rules rules1 = (Rules)rules;
                    // Rules are compiled lazily if the shared field is still null, for example
                    // after an earlier load failed.
                    if (rules1 == null) //Load it again.
                    {
                        preCompileYARARules();
                        rules1 = (Rules)rules;
                    }
                    scan_results = scan.ScanFile(sFileName, rules1, ScanFlags.Fast);
                    if (scan_results != null && scan_results.Count > 0)
                    {
                        foreach (ScanResult malware in scan_results)
                        {
                            if (malware != null)
                                ruleMatchedTags.Add(new YRuleMatched() { RuleName = malware.MatchingRule.Identifier, RuleTag = malware.MatchingRule.Tags });
                        }
                        Int32 bAddItem = 1;
                        // Any non-empty result list marks the file as found, even before the item
                        // fields are filled.
                        bValueFound = true;
                        if (bAddItem != 0 && ruleMatchedTags != null && ruleMatchedTags.Count > 0)
                        {
                            // For items from a zip archive, Value_1 is the archive path and
                            // DisplayValue is the display path. Otherwise they are the file name
                            // and the first rule's identifier.
                            oFoundItems.Value_1 = oFoundItems.PackedType == cEnums.ePackedType.CompressedZip ? PathIfFileIsCompressed : sFileName;
                            oFoundItems.Value_2 = @"";
                            oFoundItems.Value_3 = @"";
                            oFoundItems.DisplayValue = oFoundItems.PackedType == cEnums.ePackedType.CompressedZip ? AddPathForDisplay : ruleMatchedTags[0].RuleName;
                            // Only the first matched rule and its first tag name the finding;
                            // later matches are collected but not used.
                            oFoundItems.SpywareName = ruleMatchedTags[0].RuleTag[0] + " variant";
                            oFoundItems.FoundType = cEnums.eDbType.YARARuleSet;
                            oFoundItems.Value_4 = oUtils.getMD5(sFileName);
                            // The alert line is written only while the user registry value
                            // ShowYARAAlerts reads "1", which is also its default.
                            if (Convert.ToString(cGlobal.GetUserAppDataRegistryValue("ShowYARAAlerts", "1")) == "1")
                            {
                                oUtils.WriteToYARAFile(String.Format("YARA Rule match:Malware:{0} // Variant - {1} - Alert - {2}", sFileName, ruleMatchedTags[0].RuleTag[0], ruleMatchedTags[0].RuleName));
                            }
                            System.GC.Collect();
                        }
                    }
                }
                catch (AccessViolationException oAccessVoilation)
                {
                    oUtils.WriteToFile("CheckFileByYaraRulesSet()::" + oAccessVoilation.Message);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(" YARA : Error Scanning file: " + ex.Message);
                }
                finally
                {
                    // The result list is cleared in every outcome so its entries are released.
                    if (scan_results != null)
                        scan_results.Clear();
                    scan_results = null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(" YARA : Error Scanning file: " + ex.Message);
            }
            return bValueFound;
            #endregion
        }
        #endregion

        #region CheckForScanPath
        /// <summary>
        /// Returns true when sPath names one of cGlobal.sLstYaraScanPaths, compared
        /// case-insensitively on full paths. It also returns true when its full path starts with
        /// one of cGlobal.sLstYaraScanPaths_Recursive. It returns false otherwise, and errors are
        /// logged and give false.
        /// </summary>
        public Boolean CheckIfScannedPathIsYARAPath(String sPath)
        {
            Boolean bValueFound = false;
            try
            {
                if (!String.IsNullOrEmpty(sPath) && cGlobal.sLstYaraScanPaths != null && cGlobal.sLstYaraScanPaths.Count > 0)
                {
                    sPath = sPath.ToLower();
                    foreach (String sValue in cGlobal.sLstYaraScanPaths)
                    {
                        DirectoryInfo oDirectoryInfo = new DirectoryInfo(sValue);
                        DirectoryInfo oPath = new DirectoryInfo(sPath);
                        if (oDirectoryInfo != null && oPath != null)
                        {
                            if (String.Compare(oDirectoryInfo.FullName, oPath.FullName, true) == 0)
                            {
                                bValueFound = false;
                                return true;
                            }
                            else
                            {
                                bValueFound = false;
                            }
                        }
                        oDirectoryInfo = null;
                        oPath = null;
                    }

                }
                if (!bValueFound && !String.IsNullOrEmpty(sPath) && cGlobal.sLstYaraScanPaths_Recursive != null && cGlobal.sLstYaraScanPaths_Recursive.Count > 0)
                {
                    sPath = sPath.ToLower();
                    foreach (String sValue in cGlobal.sLstYaraScanPaths_Recursive)
                    {
                        DirectoryInfo oDirectoryInfo = new DirectoryInfo(sValue);
                        DirectoryInfo oPath = new DirectoryInfo(sPath);
                        if (oDirectoryInfo != null && oPath != null)
                        {
                            // The prefix test compares the lowercased path with the entry's full
                            // name as given. Example: entry "c:\rules" with path "c:\rules\sub"
                            // returns true.
                            if (oPath.FullName.StartsWith(oDirectoryInfo.FullName)) return true;
                        }
                        oDirectoryInfo = null;
                        oPath = null;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("CheckPathInYARALookupPaths" + ex.Message);
            }
            return bValueFound;
        }
        #endregion
        #endregion

    }
}
