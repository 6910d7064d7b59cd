/*
 * Matches files against in-memory threat databases, then gathers the stored scan results into one
 * final dictionary and passes it to quarantine or delete handling. FindFileInDatabase first drops
 * ignored paths. It then lets cScanFile choose an MD5 or file-signature lookup, falls back to a
 * CRC64 of the lowercase path, and can also try YARA rules. On a match it fills the caller's
 * cFoundItems and out parameters. After scanning, LoadResults merges each stored result set and
 * the Windows-settings findings into dFinalResultList and removes FileFix entries, and
 * RemoveSpywares then acts on that dictionary. The lookup sets, the sorted ignore and signer lists
 * and the result dictionaries are shared instance state.
 */
using Microsoft.Win32;
using ScanDll;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

using Crc64New = Checksum.Crc64;
namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region MethodForSearchingFilesIn_DataBase

        /// <summary>
        /// Returns true only when the file matched a database entry and was not excluded by an
        /// ignore list or a known signer key; on true, uMactchedCrc, enumMatchedType and
        /// oFoundMalwareInfo describe the match and oFoundItems holds the record to report.
        /// Shortcut targets of path matches are added to the results directly through
        /// AddFileScanResults rather than returned.
        /// </summary>
        private bool FindFileInDatabase(string sFile, ref cFoundItems oFoundItems, out ulong uMactchedCrc, out cEnums.eDbType enumMatchedType, string PathIfFileIsCompressed, out cMalwareInfo<UInt64> oFoundMalwareInfo, bool bPerformYaraScan=false)
        {
            // C# requires every out parameter to be assigned before any return, and the early
            // ignore-list returns rely on these no-match values.
            oFoundMalwareInfo = null;
            uMactchedCrc = 0;
            enumMatchedType = cEnums.eDbType.None;

            try
            {
                // Lowercased copies of both paths are compared with the ignore lists, which hold
                // lower-case entries; the file is read and reported under its own path.
                string sLowerFile = sFile.ToLower();
                string sLowerCompressedPath = PathIfFileIsCompressed.ToLower();
                // The display value stays the plain path unless the file was extracted from an
                // archive, in which case it is rebuilt below.
                String sDisplayValue = sFile;

                // For an archive member the archive's own path is checked against the database
                // ignore list, so excluding one archive path also excludes everything extracted
                // from it.
                if (!String.IsNullOrEmpty(PathIfFileIsCompressed))
                {
                    // BinarySearch gives correct answers only if m_IgnoreFileListfromDB is sorted
                    // ascending with the default string comparer; a non-negative index means the
                    // path is listed.
                    if (m_IgnoreFileListfromDB.BinarySearch(sLowerCompressedPath) > -1)
                    {
                        return false;
                    }

                    // The default ignore list is searched linearly with Count, so unlike the
                    // database list it does not need to be sorted.
                    if (m_DefaultIgnoreFileList.Count(x => x == sLowerFile) > 0)
                    {
                        return false;
                    }


                    // Example: archive path C:\a\x.zip with extracted file C:\Temp\q\m.exe gives
                    // "C:\a\x.zip -> m.exe (Extracted in Temp)". If sFile has no backslash,
                    // LastIndexOf returns -1 and +1 makes Substring keep the whole name.
                    sDisplayValue = PathIfFileIsCompressed + " -> " + sFile.Substring(sFile.LastIndexOf(@"\") + 1) + " (Extracted in Temp)";
                    // Setting CompressedZip here makes every later Value_1 use the archive path
                    // and stops the Packed and Setup checks from overwriting the packed type.
                    oFoundItems.PackedType = cEnums.ePackedType.CompressedZip;
                }

                // The extracted or plain file's own path is checked against both ignore lists as
                // well, whether or not it came from an archive.
                if (m_IgnoreFileListfromDB.BinarySearch(sLowerFile) > -1)
                {
                    return false;
                }

                if (m_DefaultIgnoreFileList.Count(x => x == sLowerFile) > 0)
                {
                    return false;
                }


                // The result stays eUnknown only if ScanFile never returns; in that case the inner
                // catch handles the failure.
                var eFileScanResult = eScanResult.eUnknown;
                try
                {
                    var oFileScan = new cScanFile();
                    oFileScan.FileName = sFile;

                    // The scan result steers the rest of the method: eScanSuccess allows a hash or
                    // signature lookup, and any result other than eSearchInDb, including a success
                    // with no hit, goes on to the path-CRC lookup below.
                    eFileScanResult = oFileScan.ScanFile();

                    if (eFileScanResult == eScanResult.eScanSuccess)
                    {
                        if (oFileScan.SignatureType == eSignatureType.Md5)
                        {
                            // hsMd5 is keyed by the 64-bit Md5Signature value; a null result means
                            // no database entry.
                            oFoundMalwareInfo = SearchInGenericCollection(oFileScan.Md5Signature, ref hsMd5);
                            if (oFoundMalwareInfo != null)
                            {
                                // The digital signature is verified only after a database hit, so
                                // files with no hit skip this work.
                                oFileScan.VerifyDigitalSignature();

                                if (oFileScan.IsDigitallySigned)
                                {
                                    // A signing public key found in lsDigitalSignature cancels the
                                    // detection; that list must also be sorted for BinarySearch to
                                    // be correct.
                                    if(lsDigitalSignature.BinarySearch(oFileScan.PublicKey)>-1)
                                    {
                                        oFileScan = null;
                                        return false;
                                    }
                                }

                                // In this MD5 branch the reported CRC is still
                                // oFileScan.Signature, not the MD5 key that produced the match.
                                uMactchedCrc = oFileScan.Signature;
                                // Value_1 holds the archive path for an extracted member and the
                                // file's own path otherwise.
                                oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                                oFoundItems.Value_2 = oFileScan.Md5Signature.ToString();
                                oFoundItems.Value_3 = oFileScan.Signature.ToString();
                                // Value_4 is a separate MD5 string computed by oUtils.getMD5,
                                // which reads the file again.
                                oFoundItems.Value_4 = oUtils.getMD5(sFile);
                                // Key and signer subject are joined with the "$:;" separator; a
                                // key of 1234 and subject S give "1234$:;S".
                                oFoundItems.Value_5 = string.Format("{0}$:;{1}", oFileScan.PublicKey.ToString(), oFileScan.DigSignSubject);
                                oFoundItems.DisplayValue = sDisplayValue;
                                oFoundItems.FoundType = cEnums.eDbType.Md5;
                                enumMatchedType = cEnums.eDbType.Md5;

                                // The archive marking wins over the scan flags, and Packed is
                                // tested before Setup, so a file flagged as both is reported as
                                // Packed.
                                if(oFoundItems.PackedType!= cEnums.ePackedType.CompressedZip)
                                {
                                    if(oFileScan.Packed)
                                    {
                                        oFoundItems.PackedType =  cEnums.ePackedType.Packed;
                                    }
                                    else if(oFileScan.Setup)
                                    {
                                        oFoundItems.PackedType = cEnums.ePackedType.Setup;
                                    }
                                }

                                oFileScan = null;
                                return true;
                            }
                        }
                        else if (oFileScan.SignatureType == eSignatureType.FileSignature)
                        {
                            // For file-signature scans the lookup key is oFileScan.Signature in
                            // hsFileSigntaure; the record filled below matches the MD5 branch
                            // apart from the match type.
                            oFoundMalwareInfo = SearchInGenericCollection(oFileScan.Signature, ref hsFileSigntaure);
                            if (oFoundMalwareInfo != null)
                            {
                                oFileScan.VerifyDigitalSignature();

                                if (oFileScan.IsDigitallySigned)
                                {
                                    if (lsDigitalSignature.BinarySearch(oFileScan.PublicKey) > -1)
                                    {
                                        oFileScan = null;
                                        return false;
                                    }
                                }

                                uMactchedCrc = oFileScan.Signature;
                                oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                                oFoundItems.Value_2 = oFileScan.Md5Signature.ToString();
                                oFoundItems.Value_3 = oFileScan.Signature.ToString();
                                oFoundItems.DisplayValue = sDisplayValue;
                                oFoundItems.FoundType = cEnums.eDbType.FileSignature;
                                oFoundItems.Value_4 = oUtils.getMD5(sFile);
                                oFoundItems.Value_5 = string.Format("{0}$:;{1}", oFileScan.PublicKey.ToString(), oFileScan.DigSignSubject);

                                enumMatchedType = cEnums.eDbType.FileSignature;

                                if (oFoundItems.PackedType != cEnums.ePackedType.CompressedZip)
                                {
                                    if (oFileScan.Packed)
                                    {
                                        oFoundItems.PackedType = cEnums.ePackedType.Packed;
                                    }
                                    else if (oFileScan.Setup)
                                    {
                                        oFoundItems.PackedType = cEnums.ePackedType.Setup;
                                    }
                                }

                                oFileScan = null;
                                return true;
                            }
                        }
                        else if(cGlobal.bIsWindows7SP1OrAbove& bPerformYaraScan)
                        {
                            // CheckFileByYaraRulesSet fills oFoundItems itself, so only the match
                            // type is set here and uMactchedCrc stays 0.
                            if (CheckFileByYaraRulesSet(sFile, ref oFoundItems, PathIfFileIsCompressed, sDisplayValue))
                            {
                                enumMatchedType = cEnums.eDbType.YARARuleSet;
                                oFileScan = null;
                                return true;
                            }
                        }
                    }

                    // eSearchInDb is the only scan result that skips the path lookup; every other
                    // result, including eUnknown and an unmatched success, reaches it.
                    if (eFileScanResult != eScanResult.eSearchInDb)
                    {
                        UInt64 uCrc = 0;

                        var sTemp = sFile.ToLower();

                        // The path is passed by ref so the cache manager can replace it before
                        // hashing; the CRC is computed from whatever comes back.
                        oFileCacheManager.ValidateFilePath(ref sTemp);

                        // Encoding.Default is the system ANSI code page on .NET Framework, so
                        // database path entries only match if they were hashed from the same
                        // lowercase text and encoding.
                        var arr = Encoding.Default.GetBytes(sTemp);
                        // The CRC64 starts from seed 0 over the path bytes, and the result is the
                        // key into hsFileSystem.
                        uCrc = Crc64New.Compute(0, arr);
                        arr = null;

                        // If ValidateFilePath left the path empty, the lookup is skipped and the
                        // computed CRC goes unused.
                        if (!string.IsNullOrEmpty(sTemp))
                        {
                            
                            oFoundMalwareInfo = SearchInGenericCollection(uCrc, ref hsFileSystem);
                            if (oFoundMalwareInfo != null)
                            {
                                // The same cFoundItems fields are filled from oFileScan here, so
                                // the signer-key exclusion also applies to path matches.
                                oFileScan.VerifyDigitalSignature();

                                if (oFileScan.IsDigitallySigned)
                                {
                                    if (lsDigitalSignature.BinarySearch(oFileScan.PublicKey) > -1)
                                    {
                                        oFileScan = null;
                                        return false;
                                    }
                                }

                                // For a path match the reported CRC is the path hash, not a file
                                // hash.
                                uMactchedCrc = uCrc;
                                oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                                oFoundItems.Value_2 = oFileScan.Md5Signature.ToString();
                                oFoundItems.Value_3 = oFileScan.Signature.ToString();
                                oFoundItems.Value_4 = oUtils.getMD5(sFile);
                                oFoundItems.Value_5 = string.Format("{0}$:;{1}", oFileScan.PublicKey.ToString(), oFileScan.DigSignSubject);
                                oFoundItems.DisplayValue = sDisplayValue;
                                oFoundItems.FoundType = cEnums.eDbType.FilePaths;
                                enumMatchedType = cEnums.eDbType.FilePaths;

                                //check if file is shortcut
                                if (oUtils.isShortcutFile(sFile))
                                {
                                    // The target is resolved only for shortcut files; an empty
                                    // result means no usable target.
                                    string sShortCutFile = oUtils.GetShortcutTargetFile(sFile);

                                    if (!string.IsNullOrEmpty(sShortCutFile))
                                    {
                                        // Network targets are skipped, so remote paths are never
                                        // opened or reported from here.
                                        if (!cWin32APIs.PathIsNetworkPath(sShortCutFile))
                                        {
                                            if (File.Exists(sShortCutFile))
                                            {
                                                // The target is keyed with the shortcut's own path
                                                // CRC and the same malware info, so it is reported
                                                // under the same database entry as the shortcut.
                                                var uTargetFileCrc = uCrc;
                                                var oTargetFoundItems = new cFoundItems();
                                                oTargetFoundItems.Value_1 = sShortCutFile;
                                                oTargetFoundItems.Value_2 = oUtils.getMD5(sShortCutFile);
                                                // Value_3 is left empty because no file signature is
                                                // computed for the target.
                                                oTargetFoundItems.Value_3 = String.Empty;
                                                oTargetFoundItems.DisplayValue = sShortCutFile;
                                                oTargetFoundItems.FoundType = cEnums.eDbType.FilePaths;
                                                var eTargeDbType = cEnums.eDbType.FilePaths;

                                                // The target goes straight into the file-system
                                                // results, while the shortcut itself is returned
                                                // through oFoundItems.
                                                AddFileScanResults(oTargetFoundItems, uTargetFileCrc, eTargeDbType, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                                            }
                                        }
                                    }


                                }

                                oFileScan = null;
                                return true;
                            }
                            else
                            {
                                // After a path miss, YARA is the last check, under the same OS and
                                // caller conditions as above.
                                if (cGlobal.bIsWindows7SP1OrAbove & bPerformYaraScan)
                                {
                                    // A YARA failure returns false from this inner try without
                                    // being written to the log file.
                                    try
                                    {
                                        if (CheckFileByYaraRulesSet(sFile, ref oFoundItems, PathIfFileIsCompressed, sDisplayValue))
                                        {
                                            enumMatchedType = cEnums.eDbType.YARARuleSet;
                                            oFileScan = null;
                                            return true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    oFileScan = null;
                }
                catch (Exception ex)
                {
                    // Failures while scanning or looking up are logged with the engine object and
                    // the message, and the file counts as not found.
                    oUtils.WriteToFile(string.Format("{0} -> {1}", this, ex.Message));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers the lowercasing, ignore-list and display-value steps
                // before the scan starts.
                oUtils.WriteToFile(string.Format("{0} -> {1}", this, ex.Message));
                return false;
            }

            // Reached when no lookup matched, or when the only hit was excused by a known signer
            // key.
            return false;
        }

        /// <summary>
        /// Computes the hashes itself through oUtils instead of cScanFile, has no signer-key
        /// exclusion and no YARA step, and lowercases sFile in place, so the reported paths are
        /// lowercase.
        /// </summary>
        private bool FindFileInDatabase_old(string sFile, ref cFoundItems oFoundItems, out ulong uMactchedCrc, out cEnums.eDbType enumMatchedType, string PathIfFileIsCompressed, out cMalwareInfo<UInt64> oFoundMalwareInfo)
        {
            oFoundMalwareInfo = null;
            uMactchedCrc = 0;
            enumMatchedType = cEnums.eDbType.None;
            try
            {
                // Reassigning sFile means the lowercase path is the one read, hashed and stored in
                // Value_1 and DisplayValue.
                sFile = sFile.ToLower();
                PathIfFileIsCompressed = PathIfFileIsCompressed.ToLower();
                String sDisplayValue = sFile;

                if (!String.IsNullOrEmpty(PathIfFileIsCompressed))
                {
                    if (m_IgnoreFileListfromDB.BinarySearch(PathIfFileIsCompressed) > -1)
                    {
                        return false;
                    }

                    if (m_DefaultIgnoreFileList.Count(x => x == sFile) > 0)
                    {
                        return false;
                    }


                    sDisplayValue = PathIfFileIsCompressed + " -> " + sFile.Substring(sFile.LastIndexOf(@"\") + 1) + " (Extracted in Temp)";
                    oFoundItems.PackedType = cEnums.ePackedType.CompressedZip;
                }

                if (m_IgnoreFileListfromDB.BinarySearch(sFile) > -1)
                {
                    return false;
                }

                if (m_DefaultIgnoreFileList.Count(x => x == sFile) > 0)
                {
                    return false;
                }


                UInt64 uMd5Crc = 0, uSignatureCrc = 0;
                String sMd5 = String.Empty, sSignature = String.Empty;
                Int64 lFileSize = 0;

                // isFilePE classifies the file and returns its size through lFileSize, and both
                // limit the hash lookups below.
                cEnums.eFileType eFile = oUtils.isFilePE(sFile, out lFileSize);

                // Only files classed as something other than NONPE and smaller than
                // cGlobal.nMaxFileSize get hash lookups; all other files go straight to the path
                // lookup.
                if (!eFile.Equals(cEnums.eFileType.NONPE) && lFileSize < cGlobal.nMaxFileSize)
                {
                    // Files the OS reports as system-protected are never reported by this method.
                    if (cWin32APIs.isFileSystemProtected(sFile))
                    {
                        return false;
                    }

                    sMd5 = oUtils.getMD5(sFile);

                    if (!string.IsNullOrEmpty(sMd5))
                    {
                        // The MD5 string is reduced to a 64-bit key by getUnmanagedFileCrc to
                        // match the keys in hsMd5.
                        uMd5Crc = oUtils.getUnmanagedFileCrc(sMd5);
                        oFoundMalwareInfo = SearchInGenericCollection(uMd5Crc, ref hsMd5);
                        if (oFoundMalwareInfo != null)
                        {
                            uMactchedCrc = uMd5Crc;
                            oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                            oFoundItems.Value_2 = sMd5;
                            oFoundItems.Value_3 = oUtils.getFileSign(sFile);
                            oFoundItems.DisplayValue = sDisplayValue;
                            oFoundItems.FoundType = cEnums.eDbType.Md5;
                            enumMatchedType = cEnums.eDbType.Md5;
                            
                            return true;
                        }
                    }

                    // The signature lookup runs only for files classed PE, and only if the MD5
                    // step produced a value.
                    if (eFile.Equals(cEnums.eFileType.PE) && !string.IsNullOrEmpty(sMd5))
                    {
                        sSignature = oUtils.getFileSign(sFile);
                        if (!string.IsNullOrEmpty(sSignature))
                        {
                            uSignatureCrc = oUtils.getUnmanagedFileCrc(sSignature);
                            oFoundMalwareInfo = SearchInGenericCollection(uSignatureCrc, ref hsFileSigntaure);
                            if (oFoundMalwareInfo != null)
                            {
                                uMactchedCrc = uSignatureCrc;
                                oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                                oFoundItems.Value_2 = sMd5;
                                oFoundItems.Value_3 = sSignature;
                                oFoundItems.DisplayValue = sDisplayValue;
                                oFoundItems.FoundType = cEnums.eDbType.FileSignature;
                                enumMatchedType = cEnums.eDbType.FileSignature;
                                
                                return true;
                            }
                        }
                    }

                }

                UInt64 uCrc = 0;

                var sTemp = sFile.ToLower();

                oFileCacheManager.ValidateFilePath(ref sTemp);

                // The path key here comes from getUnmanagedFileCrc rather than the Crc64 used by
                // FindFileInDatabase.
                uCrc = oUtils.getUnmanagedFileCrc(sTemp);

                if (!string.IsNullOrEmpty(sTemp))
                {
                    oFoundMalwareInfo = SearchInGenericCollection(uCrc, ref hsFileSystem);
                    if (oFoundMalwareInfo != null)
                    {
                        uMactchedCrc = uCrc;
                        oFoundItems.Value_1 = (oFoundItems.PackedType == cEnums.ePackedType.CompressedZip) ? PathIfFileIsCompressed : sFile;
                        // sMd5 and sSignature stay empty when the file skipped the hash steps, so
                        // a path match can carry empty Value_2 and Value_3.
                        oFoundItems.Value_2 = sMd5;
                        oFoundItems.Value_3 = sSignature;
                        oFoundItems.DisplayValue = sDisplayValue;
                        oFoundItems.FoundType = cEnums.eDbType.FilePaths;
                        enumMatchedType = cEnums.eDbType.FilePaths;

                        //check if file is shortcut
                        if (oUtils.isShortcutFile(sFile))
                        {
                            string sShortCutFile = oUtils.GetShortcutTargetFile(sFile);

                            if (!string.IsNullOrEmpty(sShortCutFile))
                            {
                                if (!cWin32APIs.PathIsNetworkPath(sShortCutFile))
                                {
                                    if (File.Exists(sShortCutFile))
                                    {
                                        // As in FindFileInDatabase, the shortcut target is
                                        // recorded under the shortcut's path CRC and malware info.
                                        var uTargetFileCrc = uCrc;
                                        var oTargetFoundItems = new cFoundItems();
                                        oTargetFoundItems.Value_1 = sShortCutFile;
                                        oTargetFoundItems.Value_2 = oUtils.getMD5(sShortCutFile);
                                        oTargetFoundItems.Value_3 = String.Empty;
                                        oTargetFoundItems.DisplayValue = sShortCutFile;
                                        oTargetFoundItems.FoundType = cEnums.eDbType.FilePaths;
                                        var eTargeDbType = cEnums.eDbType.FilePaths;

                                        AddFileScanResults(oTargetFoundItems, uTargetFileCrc, eTargeDbType, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                                    }
                                }
                            }


                        }

                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} -> {1}", this, ex.Message));
                return false;
            }

            return false;
        }
        #endregion

        #region MethodsUsedInScanProcess
        /// <summary>
        /// The runtime type must be exactly List&lt;ulong&gt; or HashSet&lt;ulong&gt;; derived or
        /// other collection types always return false. A List is searched with BinarySearch, so it
        /// must be sorted ascending.
        /// </summary>
        public bool SearchInICollection(ref ICollection<ulong> oCollection, ulong SearchValue)
        {
            if(oCollection.GetType().Equals(typeof(List<ulong>)))
            {
                return ((oCollection as List<UInt64>).BinarySearch(SearchValue)) > -1;
            }
            else if(oCollection.GetType().Equals(typeof(HashSet<ulong>)))
            {
                return oCollection.Contains(SearchValue);
            }

            return false;
        }        
        
        /// <summary>
        /// Must run after scanning. It loads each stored result set, merges them and the
        /// Windows-settings findings into dFinalResultList, removes FileFix entries, then raises
        /// the completion event with m_TotalItemsFound.
        /// </summary>
        public void LoadResults()
        {
            try
            {
                // With no scan selected there is nothing to load, and no events are raised.
                if (m_ScanType == cEnums.eScanType.NoScanSelected)
                {
                    return;
                }

                // The progress object is created lazily and then reused for later progress
                // messages.
                if (oScanProgressClass == null)
                {
                    oScanProgressClass = new cProgressArgs();
                }

                if (m_ShowScanProgress != null)
                {
                    oScanProgressClass.PrintOnNewLine = true;
                    oScanProgressClass.CustomMessage = cResourceManager.LoadString("strLoadingScanResultMessage");
                    m_ShowScanProgress(oScanProgressClass);
                }

                oLoadDatabase.oShowResultProgress += new cLoadDatabase.delLoadResultProgress(oLoadDatabase_oShowresultProgress);
                
                // Each category is loaded into its own dictionary, with the database type telling
                // the loader which stored set to read.
                oLoadDatabase.LoadResultSetArray(ref dCookiesFoundItems, cEnums.eDbType.Cookies);
                oLoadDatabase.LoadResultSetArray(ref dFilesFixFoundItems, cEnums.eDbType.FilePathFIX);
                oLoadDatabase.LoadResultSetArray(ref dFileMd5FoundItems, cEnums.eDbType.Md5);
                oLoadDatabase.LoadResultSetArray(ref dFilePathFoundItems, cEnums.eDbType.FilePaths);
                oLoadDatabase.LoadResultSetArray(ref dFoldersFoundItems, cEnums.eDbType.Folders);
                oLoadDatabase.LoadResultSetArray(ref dFileSignatureFoundItems, cEnums.eDbType.FileSignature);
                oLoadDatabase.LoadResultSetArray(ref dRegistryFoundItems, cEnums.eDbType.Registry);

                if (m_InitializeScanResultEvent != null)
                {
                    string strResultLoadInitializedMessage = string.Format("Processing Scan Results ({0})...", DateTime.Now);
                    m_InitializeScanResultEvent(strResultLoadInitializedMessage);
                }

                // The categories are merged in a fixed order: cookies, file fixes, MD5, paths,
                // folders, signatures, then registry.
                oLoadDatabase.CreateFinalList(dCookiesFoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dFilesFixFoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dFileMd5FoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dFilePathFoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dFoldersFoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dFileSignatureFoundItems, ref dFinalResultList);
                oLoadDatabase.CreateFinalList(dRegistryFoundItems, ref dFinalResultList);
                // Windows-settings findings are added after the database categories, under a
                // single key.
                Merge_WindowsSettings_ResultIn_FinalList(ref dFinalResultList);
                // The per-category dictionaries are emptied once merged, so only dFinalResultList
                // keeps the results.
                dCookiesFoundItems.Clear();
                dFileMd5FoundItems.Clear();
                dFilePathFoundItems.Clear();
                dFilesFixFoundItems.Clear();
                dFoldersFoundItems.Clear();
                dFileSignatureFoundItems.Clear();
                dRegistryFoundItems.Clear();

                // Only the first item of each list decides whether the whole key counts as a
                // FileFix entry.
                var dFileFixResult = dFinalResultList.Where(x => x.Value[0].FoundArea == cEnums.eScanArea.FileFix)
                    .ToDictionary(x => x.Key, x => x.Value);

                // Except compares key-value pairs, and the pairs taken from this same dictionary
                // hold the same list references, so exactly the FileFix keys are removed. The
                // result is a new dictionary assigned to dFinalResultList.
                dFinalResultList = dFinalResultList.Except(dFileFixResult)
                    .ToDictionary(x => x.Key, x => x.Value);

                dFileFixResult = null;


                // A full collection is forced once the intermediate dictionaries have been
                // dropped.
                GC.Collect();

                if (m_ScanResultLoadCompleteEvent != null)
                {
                    // strEndMessage is formatted with the total item count, then the current date
                    // and time.
                    m_ScanResultLoadCompleteEvent(string.Format(cResourceManager.LoadString("strEndMessage"), m_TotalItemsFound, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception -> {0}",ex.Message));
            }
        }

        /// <summary>
        /// Converts each entry of cRegistrySections.lstErrorRegDetails into a cFoundItems under one
        /// key named cRegistrySections.MalwareName_For_WindowsSettings. Returns true only when at
        /// least one entry was added.
        /// </summary>
        public bool Merge_WindowsSettings_ResultIn_FinalList(ref Dictionary<string,List<cFoundItems>> dFinalResultList)
        {
            var bResult = false;
            try
            {
                // The count is reset on each call and counts only the entries built in that call.
                WindowsSettingInfectionCount = 0;
                if (cRegistrySections.lstErrorRegDetails.Count > 0)
                {
                    // The list capacity is preset to the number of registry details.
                    var oFoundItems = new List<cFoundItems>(cRegistrySections.lstErrorRegDetails.Count);
                    foreach (var oRegDetails in cRegistrySections.lstErrorRegDetails)
                    {
                        var oWindowsSettingInfection = new cFoundItems();

                        oWindowsSettingInfection.Value_1 = oRegDetails.RootKey;
                        oWindowsSettingInfection.Value_2 = oRegDetails.RegKey;
                        oWindowsSettingInfection.Value_3 = oRegDetails.RegValueName;
                        oWindowsSettingInfection.Value_5 = oRegDetails.RegDefaultValueData;
                        oWindowsSettingInfection.WindowsSettingSection = oRegDetails.Section;
                        oWindowsSettingInfection.FoundArea = cEnums.eScanArea.WindowsSettings;
                        oWindowsSettingInfection.FoundType = cEnums.eDbType.Registry;
                        oWindowsSettingInfection.ActionPerformed = oRegDetails.Action;
                        oWindowsSettingInfection.ActionToPerform = oRegDetails.ActionToPerform;
                        // Every Windows-settings item gets the same fixed ThreatLevel and Category
                        // and is marked as a parent item.
                        oWindowsSettingInfection.ThreatLevel = 5;
                        oWindowsSettingInfection.IsParentId = true;
                        oWindowsSettingInfection.RebootType = oRegDetails.RebootType;
                        oWindowsSettingInfection.ScanIn64View = oRegDetails.ScanIn64View;
                        oWindowsSettingInfection.Category = 33;
                        oWindowsSettingInfection.SpywareName = cRegistrySections.MalwareName_For_WindowsSettings;

                        WindowsSettingInfectionCount++;
                        oFoundItems.Add(oWindowsSettingInfection);
                    }

                    // Dictionary.Add throws if this key is already present, for example on a
                    // second merge into the same dictionary; the exception is logged, bResult
                    // stays false and WindowsSettingInfectionCount keeps its increments.
                    dFinalResultList.Add(cRegistrySections.MalwareName_For_WindowsSettings, oFoundItems);

                    bResult = true;
                }
                


                
            }
            catch(Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception -> {0}", ex.Message));
            }


            return bResult;
        }

        /// <summary>
        /// Adds oFoundItems to the list under the converted key and returns true, creating the
        /// dictionary when it is null, which is why it is passed by ref. It returns false when the
        /// list already contains the item by its Equals.
        /// </summary>
        public bool AddFoundItemsInGenericArray<TKey>(ref Dictionary<TKey, List<cFoundItems>> oResultDict, object oKeyItem, cFoundItems oFoundItems)
        {
            var bFlag = false;
            if (oResultDict == null)
            {
                oResultDict = new Dictionary<TKey, List<cFoundItems>>();
            }

            // Convert.ChangeType turns the object key into TKey, for example ulong 42 into "42"
            // when TKey is string; an impossible conversion throws and is not caught here.
            TKey TypeItem = (TKey)Convert.ChangeType(oKeyItem, typeof(TKey));

            if (!oResultDict.ContainsKey(TypeItem))
            {
                List<cFoundItems> oFoundInfo = new List<cFoundItems>();
                oFoundInfo.Add(oFoundItems);
                oResultDict.Add(TypeItem, oFoundInfo);
                
                bFlag = true;
            }
            else if(!oResultDict[TypeItem].Contains(oFoundItems))
            {
                oResultDict[TypeItem].Add(oFoundItems);                
                
                bFlag = true;
            }

            return bFlag;
        }


        /// <summary>
        /// Quarantine takes precedence when both m_Quarantine and m_Delete are set. nShowConfirm is
        /// only used by the delete path, and only when a confirmation handler is attached.
        /// </summary>
        public void RemoveSpywares(bool nShowConfirm=true)
        {
            try
            {
                if (m_Quarantine)
                {
                    if (dFinalResultList.Count > 0)
                    {
                        bool bFlag = false;
                        // With no confirmation handler attached, quarantine goes ahead without
                        // asking.
                        if (m_AskForConfirmationEvent != null)
                        {
                            bFlag = m_AskForConfirmationEvent(cResourceManager.LoadString("strQuarantineConfirmation"));
                        }
                        else
                        {
                            bFlag = true;
                        }

                        if (bFlag)
                        {
                            // The abort flag is cleared so that an abort from an earlier run does
                            // not stop this one.
                            if (oQuarantineSpyware.AbortQuarantine)
                            {
                                oQuarantineSpyware.AbortQuarantine = false;
                            }

                            string sFinal = Path.Combine(oUtils.GetCompanyName(), oUtils.GetProductName());
                            // Quarantined items are placed in QuarantineFolderName under the
                            // application data path.
                            oQuarantineSpyware.QuarantineLocation = Path.Combine(oUtils.getAppDataApplicationPath(), QuarantineFolderName);
                            m_CurrentAction = cEnums.eCurrentAction.Quarantine_In_Progress;
                            // The total item count is passed along with the result dictionary to
                            // the quarantine step.
                            oQuarantineSpyware.QuarantineItem(ref dFinalResultList, m_TotalItemsFound, true);
                        }
                        else
                        {
                            Console.WriteLine(cResourceManager.LoadString("strQuarantineAborted"));
                        }

                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString("strQuarantineNoItemsFound"));
                    }
                }
                else if (m_Delete)
                {
                    if (dFinalResultList.Count > 0)
                    {
                        bool bFlag = false;
                        if (m_AskForConfirmationEvent != null)
                        {
                            if (nShowConfirm)
                            {
                                bFlag = m_AskForConfirmationEvent(cResourceManager.LoadString("strDeleteConfirmation"));
                            }
                            else
                            {
                                bFlag = true;
                            }
                        }
                        else
                        {
                            // Without a handler the prompt goes to the console, and only an answer
                            // of y or Y confirms the delete.
                            Console.WriteLine(cResourceManager.LoadString("strDeleteConfirmation"));
                            bFlag = Console.ReadLine().ToLower().Equals("y");
                        }

                        if (bFlag)
                        {
                            if (oDeleteSpyware.AbortDelete)
                            {
                                oDeleteSpyware.AbortDelete = false;
                            }

                            String sFinal = Path.Combine(oUtils.GetCompanyName(), oUtils.GetProductName());
                            // The handlers are attached before DeleteItem, so prompts and progress
                            // raised during deletion reach this engine.
                            oDeleteSpyware.oAskForConfirmationEvent += new cDeleteSpyware.delDeleteAskForConfirmation(oDeleteSpyware_oAskForConfirmationEvent);
                            oDeleteSpyware.oShowDeleteProgressEvent += new cDeleteSpyware.delShowDeleteProgress(oDeleteSpyware_oShowDeleteProgressEvent);
                            oDeleteSpyware.oShowDeleteProgressFinishedEvent += new cDeleteSpyware.delShowDeleteProgressFinished(oDeleteSpyware_oShowDeleteProgressFinishedEvent);
                            m_CurrentAction = cEnums.eCurrentAction.Delete_In_Progress;
                            // DeleteItem receives the final dictionary by ref together with the
                            // total item count.
                            oDeleteSpyware.DeleteItem(ref dFinalResultList, m_TotalItemsFound);
                        }
                        else
                        {
                            Console.WriteLine(cResourceManager.LoadString("strDeleteAborted"));
                        }

                    }
                    else
                    {
                        Console.WriteLine(cResourceManager.LoadString("strDeleteNoItemsFound"));
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception -> {0}", ex.Message));
            }
        }

        #endregion
    }
}
