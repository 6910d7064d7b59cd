/*
 * Runs the engine's scan passes over the file system, registry, running processes and cookie
 * folders, and also handles the non-scan commands for quarantine, ignore lists and signature
 * updates. Each pass first checks the shared m_AbortScan flag. The passes report status through
 * ExposeDelegateProperties, starting with an initializing message and ending with a completion
 * message that is skipped after an abort. Findings go to the shared result collections and
 * counters, which ResetAllResults clears. DisposeFileArrays releases the lookup tables. The
 * process pass reads each loaded module and checks it against the database. In a quick scan it
 * then rewrites CustomFilePathList so that the folders of those modules come first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using libyaraNET;
using Microsoft.Win32;
using ScanEngine.Constants;
using ScanEngine.RegistryUtils;
using ScanEngine.Updator;

namespace ScanEngine.Core
{
    using static cEnums;

    #region loading

    public partial class cScanEngine
    {
        #endregion

        #region Initializations and other protected/private functions

        /// <summary>
        /// Compiles the YARA rules, then walks m_CustomFilePathList, choosing per path between a
        /// folder walk and a single-file scan by m_ScanType. Afterwards it releases the rules and
        /// context, but only when cGlobal.bIsWindows7SP1OrAbove is set. The result is true on every
        /// path, including abort and logged exceptions.
        /// </summary>
        public bool InitializeFileSystemScan()
        {
#pragma warning disable CS0168
            try
            {
                bool IsWow64 = false;
                GC.Collect();

                try
                {
                    // Rule compilation and log deletion have their own try, so a failure here is
                    // logged and the path loop below still runs.
                    preCompileYARARules();

                    // The log is deleted only when the stored value is exactly "Yes"; any other
                    // value, including a null that Convert.ToString turns into an empty string,
                    // keeps it. File.Delete does not fail when the file is already gone.
                    if (Convert.ToString(cGlobal.GetUserAppDataRegistryValue(cRegistryEnums.REG_YARA_LOG_FILE, cRegistryEnums.NAME)) == "Yes")
                    {
                        File.Delete(cGlobal.YARA_LOG_FILE_PATH);
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile("Problem in Initialize File System Scan\n" + ex.Message);
                }

                if (m_AbortScan)
                {
                    /* if it finds the abort scan in this position then it should
                     * return true because the yara resources has to be disposed. if not
                     * it will cause memory leaks. 
                     * ex: 1. while trying to scan all drives during scan in all drive some JS files are
                     * being encountered. this JS files(H_DIR) list has N number of entries. So abort scan 
                     * will end the process if it found in between this loop.
                     * 2. scanning a 31 gbfile, at scan time UI thread will be in abort state. at this stage if the 
                     * memory consumption is 50mb. after yara rules are loaded it will raise up  to 900mb, at this stage 
                     * the scanning of file system is not yet started. if abort will end the process, yara resources will 
                     * not be disposed. it will keep on alive till application is closed.
                     */
                    return true;
                }

                ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.INITIALIZING), true, string.Empty, eScanArea.FileSystem, 0);

                for (int i = 0; i < m_CustomFilePathList.Length; i++)
                {

                    // The system folder path is fetched again for every entry, and both sides are
                    // lowercased, so "C:\WINDOWS\System32\x.dll" matches "c:\windows\system32". On
                    // a match, the result of DisableWin64FsRedirection is kept in IsWow64, which
                    // later decides whether EnableWin64FsRedirection is called.
                    string winPath = cWin32APIs.GetShFolderPath(CSIDL.CSIDL_SYSTEM).ToLower();

                    // First check original path
                    if (m_CustomFilePathList[i].ToLower().StartsWith(winPath))
                    {
                        IsWow64 = cWin32APIs.DisableWin64FsRedirection();
                    }

                    // Drops one trailing backslash except on a drive root: "D:\Data\" becomes
                    // "D:\Data", while "D:\" stays as it is. The trimmed value is written back
                    // into the shared array.
                    if (m_CustomFilePathList[i].EndsWith("\\") && !m_CustomFilePathList[i].EndsWith(":\\"))
                    {
                        m_CustomFilePathList[i] = m_CustomFilePathList[i].Substring(0, m_CustomFilePathList[i].Length - 1);
                    }


                    
                    // List.BinarySearch returns a negative index when the item is absent, so "<=
                    // -1" means "not ignored". It finds entries only if both lists are sorted with
                    // the default comparer and hold lowercase paths, because the lowercased path
                    // is what is searched for.
                    if (m_IgnoreDirectoryListfromDB.BinarySearch(m_CustomFilePathList[i].ToLower()) <= -1
                        && m_DefaultIgnoreDirectoryList.BinarySearch(m_CustomFilePathList[i].ToLower()) <= -1)
                    {
                        // CustomScan and ContextMenuScan first ask FindDirectoryInDatabase and
                        // skip the path when it returns true. They then check whether the path is
                        // a folder or a file. SingleFileScan always treats the path as a file, and
                        // every other scan type treats it as a folder.
                        if (m_ScanType == eScanType.CustomScan)
                        {
                            if (!FindDirectoryInDatabase(m_CustomFilePathList[i]))
                            {
                                if (oUtils.IsFolder(m_CustomFilePathList[i]))
                                {
                                    ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                                }
                                else
                                {
                                    // The third argument is true here, while
                                    // InitializeFileSystemScan_Win7SP1Lower passes false for the
                                    // same calls.
                                    ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty, true);
                                }
                            }
                        }
                        else if (m_ScanType == eScanType.SingleFileScan)
                        {
                            ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty, true);
                        }
                        else if (m_ScanType == eScanType.ContextMenuScan)
                        {
                            if (!FindDirectoryInDatabase(m_CustomFilePathList[i]))
                            {
                                if (oUtils.IsFolder(m_CustomFilePathList[i]))
                                {
                                    ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                                }
                                else
                                {
                                    ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty, true);
                                }
                                // After each context-menu path that is scanned, the global scan
                                // parameters are switched to CustomScan.
                                cGlobal.oScanParams.ScanType = eScanType.CustomScan;
                            }
                        }
                        else
                        {
                            // Any other scan type wraps the path in a DirectoryInfo without
                            // checking whether it is a folder.
                            ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                        }

                        winPath = null;

                        // Redirection is turned back on only for paths that passed the ignore-list
                        // check, and only when IsWow64 was set by an earlier entry under the
                        // system folder.
                        if (IsWow64)
                        {
                            cWin32APIs.EnableWin64FsRedirection();
                        }
                    }
                }
                // The completion message is sent only when the scan was not aborted, so an aborted
                // scan ends on the last progress message.
                if (!m_AbortScan)
                {
                    ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.SCAN_COMPLETED), false, string.Empty, eScanArea.FileSystem, 0);
                }
            }
            catch (Exception exp)
            {
                oUtils.WriteToFile("Problem in Initialize File System Scan\n" + exp.Message);
            }
            finally
            {
                // The rules and context are disposed only on Windows 7 SP1 or later. Both fields
                // are then set to null, so a second pass through this block does not dispose them
                // again.
                if (cGlobal.bIsWindows7SP1OrAbove)
                {
                    if (rules != null)
                    {
                        rules.Dispose();
                    }
                    if (ctx != null)
                    {
                        ctx.Dispose();
                    }
                    rules = null;
                    ctx = null;
                }
            }
#pragma warning restore CS0168
            return true;
        }

        /// <summary>
        /// Runs the same path loop as InitializeFileSystemScan, but without compiling YARA rules,
        /// deleting the YARA log or disposing anything. It writes a marker line to the log first
        /// and passes false as the third ScanFile argument. It always returns true.
        /// </summary>
        public bool InitializeFileSystemScan_Win7SP1Lower()
        {
#pragma warning disable CS0168
            try
            {
                bool IsWow64 = false;
                GC.Collect();

                /* WIN XP Code */
                oUtils.WriteToFile("--- Without Yara Files XP Starts float ---");
                // The abort check comes before any status message, so an aborted call reports
                // nothing.
                if (m_AbortScan)
                {
                    return true;
                }

                ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.INITIALIZING), true, string.Empty, eScanArea.FileSystem, 0);

                for (int i = 0; i < m_CustomFilePathList.Length; i++)
                {

                    string winPath = cWin32APIs.GetShFolderPath(CSIDL.CSIDL_SYSTEM).ToLower();

                    // First check original path
                    if (m_CustomFilePathList[i].ToLower().StartsWith(winPath))
                    {
                        IsWow64 = cWin32APIs.DisableWin64FsRedirection();
                    }

                    if (m_CustomFilePathList[i].EndsWith("\\") && !m_CustomFilePathList[i].EndsWith(":\\"))
                    {
                        m_CustomFilePathList[i] = m_CustomFilePathList[i].Substring(0, m_CustomFilePathList[i].Length - 1);
                    }



                    // The same sorted, lowercase lookup as the YARA variant: both ignore lists
                    // must miss for the path to be scanned.
                    if (m_IgnoreDirectoryListfromDB.BinarySearch(m_CustomFilePathList[i].ToLower()) <= -1
                        && m_DefaultIgnoreDirectoryList.BinarySearch(m_CustomFilePathList[i].ToLower()) <= -1)
                    {
                        if (m_ScanType == eScanType.CustomScan)
                        {
                            if (!FindDirectoryInDatabase(m_CustomFilePathList[i]))
                            {
                                if (oUtils.IsFolder(m_CustomFilePathList[i]))
                                {
                                    ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                                }
                                else
                                {
                                    ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty,false);
                                }
                            }
                        }
                        else if (m_ScanType == eScanType.SingleFileScan)
                        {
                            ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty, false);
                        }
                        else if (m_ScanType == eScanType.ContextMenuScan)
                        {
                            if (!FindDirectoryInDatabase(m_CustomFilePathList[i]))
                            {
                                if (oUtils.IsFolder(m_CustomFilePathList[i]))
                                {
                                    ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                                }
                                else
                                {
                                    ScanFile(new FileInfo(m_CustomFilePathList[i]), string.Empty,false);
                                }
                                // As in the YARA variant, context-menu scans switch the global
                                // scan type to CustomScan once a path has been scanned.
                                cGlobal.oScanParams.ScanType = eScanType.CustomScan;
                            }
                        }
                        else
                        {
                            ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[i]), string.Empty);
                        }

                        winPath = null;

                        if (IsWow64)
                        {
                            cWin32APIs.EnableWin64FsRedirection();
                        }
                    }
                }

                if (!m_AbortScan)
                {
                    ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.SCAN_COMPLETED), false, string.Empty, eScanArea.FileSystem, 0);
                }
            }
            catch (Exception exp)
            {
                oUtils.WriteToFile("Problem in Initialize File System Scan\n" + exp.Message);
            }
#pragma warning restore CS0168
            return true;
        }

        /// <summary>
        /// Initializes Registry Scan
        /// </summary>
        public bool InitializeRegistryScan()
        {
            // Returns false only when the registry table can be neither deserialized nor loaded
            // from the database. It returns true after a scan and also on an early abort.
            GC.Collect();
            if (m_AbortScan)
            {
                return true;
            }
            ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.INITIALIZING), true, string.Empty, eScanArea.Registry, 0);

            // Tries the serialized copy first, with m_isDatabaseNew passed along. If that fails,
            // it loads from the database and serializes the result for the next call. If the load
            // fails as well, it returns false before any registry key is read.
            if (!oSerializer.DeserializeData<cMalwareInfo<string>>(ref hsRegistry, eDbType.Registry, m_isDatabaseNew))
            {
                if (oLoadDatabase.LoadData<string>(ref hsRegistry, eDbType.Registry))
                {
                    oSerializer.SerializeData<cMalwareInfo<string>>(ref hsRegistry, eDbType.Registry);
                }
                else
                {
                    return false;
                }
            }

            ScanWindowsRegistry();

            if (!m_AbortScan)
            {
                // Unlike the other passes, this one sends DONE with the flag set to true instead
                // of SCAN_COMPLETED with false.
                ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.DONE), true, string.Empty, eScanArea.Registry, 0);
            }
            // The table is cleared and dropped after every registry scan, so it is held only for
            // the duration of one pass.
            hsRegistry.Clear();
            hsRegistry = null;

            GC.Collect();

            return true;
        }

        /// <summary>
        /// Free up resource 
        /// </summary>
        public void DisposeFileArrays()
        {
            // Each collection is cleared only when present and then set to null, so later code
            // that uses these tables must create them again. This includes the process folder list
            // in cGlobal and the setup lists in ScanDll.cGlobal.
            if (hsFileSystem != null)
                hsFileSystem.Clear();
            if (hsMd5 != null)
                hsMd5.Clear();
            if (hsFileSigntaure != null)
                hsFileSigntaure.Clear();
            if (hsFolders != null)
                hsFolders.Clear();

            // The chained assignment sets all three fields to null in a single statement.
            hsFileSystem = hsMd5 = hsFileSigntaure = null;
            hsFolders = null;

            if (lsDigitalSignature != null)
                lsDigitalSignature.Clear();

            if (lsSetupSignature != null)
                lsSetupSignature.Clear();
            if (lsStrSetupSignature != null)
                lsStrSetupSignature.Clear();

            lsDigitalSignature = lsSetupSignature = null;
            lsStrSetupSignature = null;

            if (cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS != null)
                cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.Clear();

            cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS = null;

            // ScanDll.cGlobal is a separate class from the cGlobal used above. Its two setup lists
            // are cleared and set to null here as well.
            if (ScanDll.cGlobal.lsSetupSignatures != null)
                ScanDll.cGlobal.lsSetupSignatures.Clear();
            if (ScanDll.cGlobal.lsSetupStrings != null)
                ScanDll.cGlobal.lsSetupStrings.Clear();
            ScanDll.cGlobal.lsSetupStrings = null;
            ScanDll.cGlobal.lsSetupSignatures = null;

            GC.Collect();
        }

        /// <summary>
        /// Resets all Results
        /// </summary>
        public void ResetAllResults()
        {
            try
            {
                // Each result dictionary is cleared and then set to null, so anything that adds
                // results afterwards must create them again.
                if (dFileMd5FoundItems != null)
                    dFileMd5FoundItems.Clear();
                if (dFilePathFoundItems != null)
                    dFilePathFoundItems.Clear();
                if (dFileSignatureFoundItems != null)
                    dFileSignatureFoundItems.Clear();
                if (dFoldersFoundItems != null)
                    dFoldersFoundItems.Clear();
                if (dCookiesFoundItems != null)
                    dCookiesFoundItems.Clear();
                if (dRegistryFoundItems != null)
                    dRegistryFoundItems.Clear();
                if (DFinalResultList != null)
                    DFinalResultList.Clear();
                // The two registry detail lists are cleared but not set to null, unlike the
                // dictionaries above.
                if (cRegistrySections.lstRegDetails != null)
                    cRegistrySections.lstRegDetails.Clear();
                if (cRegistrySections.lstErrorRegDetails != null)
                    cRegistrySections.lstErrorRegDetails.Clear();

                dFileMd5FoundItems = dFilePathFoundItems = dFileSignatureFoundItems = dFoldersFoundItems = null;
                dCookiesFoundItems = dRegistryFoundItems = null;
                DFinalResultList = null;

                // All found, scanned and infection counters go back to zero, so the next scan's
                // totals start fresh.
                m_TotalItemsFound = 0;

                m_FileScanCount = 0;
                m_RegistryScanCount = 0;

                m_FileInfectionCount = 0;
                m_MemoryInfectionCount = 0;
                m_RegistryInfectionCount = 0;
                m_CookiesInfectionCount = 0;
                m_WindowsSettingInfectionCount = 0;
            }
            catch (Exception ex)
            {
                // A failure partway through is logged. Everything reset before the failing line
                // stays reset, and the collection in finally still runs.
                oUtils.WriteToFile("Problem while Reset\n" + ex.Message);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Initialize Others Scan
        /// </summary>
        private bool InitializeOtherOptions()
        {
            // Carries out at most one command: the first flag set, in the order of this else-if
            // chain, wins. For example, with both m_UpdateDefinitions and m_QuarantineList set,
            // only the update runs. bSuccess becomes false only when the update or restore reports
            // failure, or when an exception is caught.
            bool bSuccess = true;
            try
            {
                if (m_UpdateDefinitions)
                {
                    // m_CurrentAction brackets the update, so other code can read the in-progress
                    // state while UpdateSignatures runs.
                    m_CurrentAction = eCurrentAction.Update_In_Progress;
                    bSuccess = UpdateSignatures();
                    m_CurrentAction = eCurrentAction.Update_Finished;
                }
                else if (m_QuarantineList)
                {
                    List<cFoundItems> quarantinelst = oQuarantineSpyware.GetQuarantineList();

                    if (OnQuarantineListReceived != null)
                        OnQuarantineListReceived(quarantinelst);
                    // The list is cleared right after the handlers return. A subscriber that keeps
                    // the reference will later see it empty and must copy the items it needs.
                    quarantinelst.Clear();

                    quarantinelst = null;
                }
                else if (m_QuarantineRestore)
                {
                    bSuccess = QuarantineRestoreSpyware(string.Empty);
                }
                else if (m_QuarantineDelete)
                {
                    m_CurrentAction = eCurrentAction.QuarantineDelete_In_Progress;
                    oQuarantineSpyware.QuarantineDeleteItems(m_QuarantineDeleteItemName);
                    m_CurrentAction = eCurrentAction.QuarantineDelete_In_Finished;
                }
                else if (m_AddIgnoreFileList)
                {
                    bool haveItemAdded = false;
                    // Whether anything was added is read into haveItemAdded and then not used.
                    AddToIgnoreList(m_IgnoreFileList, eIgnoreListType.Files, true, out haveItemAdded);
                }
                else if (m_AddIgnoreFolderList)
                {
                    bool haveItemAdded = false;
                    AddToIgnoreList(m_IgnoreDirectoryList, eIgnoreListType.Folder, true, out haveItemAdded);
                }
                else if (m_RemoveIgnoreDirectoryList)
                {
                    RemoveFromIgnoreList(m_RemoveIgnoreDirectoryListfromDB, eIgnoreListType.Folder);
                }
                else if (m_RemoveIgnoreFileList)
                {
                    RemoveFromIgnoreList(m_RemoveIgnoreFileListfromDB, eIgnoreListType.Files);
                }
                else if (m_ShowFileIgnoreList)
                {
                    // The ignore list is fetched only when someone has subscribed to the event.
                    if (OnIgnoreFileListReceived != null)
                        OnIgnoreFileListReceived(GetFromIgnoreList(eIgnoreListType.Files));
                }
                else if (m_ShowDirectoryIgnoreList)
                {
                    if (OnIgnoreDirectoryListReceived != null)
                        OnIgnoreDirectoryListReceived(GetFromIgnoreList(eIgnoreListType.Folder));
                }
            }
            catch (Exception exp)
            {
                oUtils.WriteToFile("Problem while Initialize Others\n" + exp.Message);
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Restores Quarantine spyware.
        /// </summary>
        /// <param name="sSpywareName"></param>
        public bool QuarantineRestoreSpyware(string sSpywareName)
        {
            // An empty or null name keeps the item name stored by an earlier call, so a call with
            // string.Empty restores whatever m_QuarantineRestoreItemName already holds.
            m_CurrentAction = eCurrentAction.QuarantineRestore_In_Progess;
            if (!string.IsNullOrEmpty(sSpywareName))
            {
                m_QuarantineRestoreItemName = sSpywareName;
            }
            bool isRestoreSuccessfull = oQuarantineSpyware.QuarantineRestoreItems(m_QuarantineRestoreItemName);
            m_CurrentAction = eCurrentAction.QuarantineRestore_Finished;

            return isRestoreSuccessfull;
        }

        /// <summary>
        /// Deletes Quarantine spyware.
        /// </summary>
        /// <param name="sSpywareName"></param>
        public void QuarantineDeleteSpyware(string sSpywareName)
        {
            // As with restore, an empty name reuses the item name stored in
            // m_QuarantineDeleteItemName. The in-progress and finished states bracket the delete.
            m_CurrentAction = eCurrentAction.QuarantineDelete_In_Progress;
            if (!string.IsNullOrEmpty(sSpywareName))
            {
                m_QuarantineDeleteItemName = sSpywareName;
            }
            oQuarantineSpyware.QuarantineDeleteItems(m_QuarantineDeleteItemName);
            m_CurrentAction = eCurrentAction.QuarantineDelete_In_Finished;
        }

        /// <summary>
        /// Raises event for Quarantine list.
        /// </summary>
        public void RaiseQuarantineListEvent()
        {
            // Fetches the quarantine list and hands it to the subscribers, then clears it.
            // Subscribers must copy the items during the call.
            List<cFoundItems> quarantinelst = oQuarantineSpyware.GetQuarantineList();

            if (OnQuarantineListReceived != null)
                OnQuarantineListReceived(quarantinelst);
            quarantinelst.Clear();

            quarantinelst = null;
        }

        /// <summary>
        /// Gets grouped Quarantined List
        /// </summary>
        /// <returns></returns>
        public DataSet GetGroupedQuarantineList()
        {
            return oQuarantineSpyware.GetGroupedQuarantineList();
        }

        /// <summary>
        /// Initialize automated updates
        /// </summary>
        public bool UpdateSignatures()
        {
            // Returns true for every status except ConnectionError, including when no update is
            // available. When an update is available, the download runs before this method
            // returns.
            bool isCommandExecuSuccess = false;

            try
            {
                cUpdator oUpdator = new cUpdator();
                // The progress handler is attached before CheckForUpdate, so progress from both
                // the check and the download reaches oUpdator_oShowUpdateProgress.
                oUpdator.oShowUpdateProgress += new cUpdator.delUpdateProgress(oUpdator_oShowUpdateProgress);
                eUpdateStatus eStatus = oUpdator.CheckForUpdate();
                if (eStatus == eUpdateStatus.NewUpdateAvailable)
                {
                    oUpdator.StartDownloadUpdates();
                }
                // A server that cannot be reached fails the update, as an error does.
                if (eStatus == eUpdateStatus.ConnectionError)
                {
                    // The exception is caught just below, which turns a connection error into a
                    // false result.
                    throw new Exception(cResourceManager.LoadString("MSG_CONNECTION_ERROR_OCCURED"));
                }
                isCommandExecuSuccess = true;
            }
            catch (Exception e)
            {
                // Update failures go to standard error, not to the oUtils log file used elsewhere
                // in this class.
                Console.Error.WriteLine("Problem in Update Sign:" + e.Message);
                isCommandExecuSuccess = false;
            }

            return isCommandExecuSuccess;
        }

        /// <summary>
        /// Function to get the executable path for the specified process
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="pc"></param>
        /// <param name="sMainModuleName"></param>
        /// <returns></returns>
        public bool GetExecutablePath(IntPtr hwnd, Process pc, out string sMainModuleName)
        {
            // These are the Win32 process access rights for querying information and reading
            // process memory.
            const uint PROCESS_QUERY_INFORMATION = 0x0400;
            const uint PROCESS_VM_READ = 0x0010;

            // One 1024-character buffer serves all three lookups in turn, and later lookups
            // overwrite what earlier ones left in it.
            StringBuilder fileName = new StringBuilder(1024);
            sMainModuleName = string.Empty;

#pragma warning disable CS0168
            try
            {
                // Major version 6 or higher means Windows Vista or later, where
                // QueryFullProcessImageName is tried first with query and read rights.
                if (Environment.OSVersion.Version.Major >= 6) // Windows Vista
                {
                    // Get the handle via OpenProcess
                    IntPtr handle = cWin32APIs.OpenProcess(PROCESS_QUERY_INFORMATION | PROCESS_VM_READ, 0, (uint)pc.Id);
                    if (handle != IntPtr.Zero)
                    {
                        try
                        {
                            int capacity = fileName.Capacity;
                            // capacity goes in as the buffer size in characters and comes back as
                            // the length written.
                            if (cWin32APIs.QueryFullProcessImageName(handle, 0, fileName, ref capacity))
                            {
                                sMainModuleName = fileName.ToString();
                                return true;
                            }
                        }
                        finally
                        {
                            // The handle is closed in finally, so it is released even when the
                            // method returns true from inside the try.
                            cWin32APIs.CloseHandle(handle);
                            handle = IntPtr.Zero;
                        }
                    }
                }

                // Second attempt: GetModuleFileNameEx with a null module handle returns the path
                // of the process's main executable.
                IntPtr hprocess = cWin32APIs.OpenProcess(PROCESS_QUERY_INFORMATION | PROCESS_VM_READ, 0, (uint)pc.Id);
                if (hprocess != IntPtr.Zero)
                {
                    try
                    {
                        if (cWin32APIs.GetModuleFileNameEx(hprocess, IntPtr.Zero, fileName, fileName.Capacity) > 0)
                        {
                            sMainModuleName = fileName.ToString();
                            return true;
                        }
                    }
                    finally
                    {
                        cWin32APIs.CloseHandle(hprocess);
                        hprocess = IntPtr.Zero;
                    }
                }

                // Last attempt, opened with query rights only. GetProcessImageFileName returns a
                // device path such as "\Device\HarddiskVolume2\Tools\app.exe", which has to be
                // mapped back to a drive letter.
                IntPtr hprocess2 = cWin32APIs.OpenProcess(PROCESS_QUERY_INFORMATION, 0, (uint)pc.Id);
                if (hprocess2 != IntPtr.Zero)
                {
                    try
                    {
                        if (cWin32APIs.GetProcessImageFileName(hprocess2, fileName, fileName.Capacity) > 0)
                        {
                            string strName = fileName.ToString();

                            string curPath = Path.GetPathRoot(strName);

                            string[] drivePaths = Environment.GetLogicalDrives();
                            foreach (string sDrivePath in drivePaths)
                            {
                                // QueryDosDevice on "C:" returns that drive's device name, for
                                // example "\Device\HarddiskVolume2". When the image path starts
                                // with it, that prefix is removed and "C:" is put in its place,
                                // giving "C:\Tools\app.exe". strName keeps a copy because the
                                // buffer is overwritten for each drive.
                                if (cWin32APIs.QueryDosDevice(sDrivePath.TrimEnd(new char[] { '\\' }), fileName, fileName.Capacity) > 0)
                                {
                                    if (strName.StartsWith(fileName.ToString()))
                                    {
                                        strName = strName.Remove(0, fileName.Length);

                                        sMainModuleName = sDrivePath.TrimEnd(new char[] { '\\' }) + strName;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        fileName = null;
                        cWin32APIs.CloseHandle(hprocess2);
                        hprocess2 = IntPtr.Zero;
                    }
                }
            }
            catch (Exception exp)
            {
            }
            finally
            {
                fileName = null;
            }
#pragma warning restore CS0168
            // Reached when all three lookups fail or any of them throws. The exception is
            // swallowed and sMainModuleName stays empty.
            return false;
        }

        /// <summary>
        /// To scan running process
        /// </summary>
        public void ScanSystemMemory()
        {
            #region Memory Scan
            // Collects the module paths of all running processes, then looks each path up with
            // FindFileInDatabase and records hits as Memory results. In a quick scan, it then adds
            // the module folders to the path list for the file-system pass.
            ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.PLEASE_WAIT), true, string.Empty, eScanArea.Memory, 0);

            // The shared process folder list starts empty on every memory scan.
            // GenerateQuickScanDirListFromProcessScan depends on it not being null.
            if (cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS == null)
            {
                cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS = new List<string>();
            }
            else
            {
                cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.Clear();
            }
#pragma warning disable CS0168
            List<string> sProcessFileList = null;
            try
            {
                // GetProcessModules also advances m_FileScanCount and Progress, once per process.
                // Progress is reset to zero afterwards, so the file loop counts from zero, while
                // m_FileScanCount keeps both counts.
                sProcessFileList = GetProcessModules();

                if (oScanProgressClass == null)
                    oScanProgressClass = new cProgressArgs();
                oScanProgressClass.Progress = 0;

                foreach (string sProcessFile in sProcessFileList)
                {
                    // A paused scan polls every 200 ms and checks for an abort only after the
                    // pause ends.
                    while (PauseScan)
                    {
                        Thread.Sleep(200);
                    }

                    // An abort at the top of the loop breaks out, so the quick-scan list is still
                    // built. The return below leaves at once, which skips both the list and the
                    // completion message, though the finally block still runs.
                    if (m_AbortScan)
                        break;

                    if (!string.IsNullOrEmpty(sProcessFile))
                    {
                        if (m_AbortScan)
                            return;

                        m_FileScanCount++;
                        oScanProgressClass.Progress += 1;

                        // Only every second file is reported. With five files, messages go out at
                        // counts 2 and 4, and each carries the total list size.
                        if (oScanProgressClass.Progress % 2 == 0)
                        {
                            ExposeDelegateProperties(sProcessFile, false, sProcessFile, eScanArea.Memory, sProcessFileList.Count);
                        }

                        ulong memory_md5_unique = 0;

                        cFoundItems oFoundItems = new cFoundItems();
                        eDbType eWhichDbFoundStatus;

                        cMalwareInfo<ulong> oMalwareInfo = null;
                        // On a hit, FindFileInDatabase fills oFoundItems, the MD5 value, which
                        // database matched and the malware info. All of these are passed on to
                        // AddFileScanResults under the Memory area.
                        if (FindFileInDatabase(sProcessFile, ref oFoundItems, out memory_md5_unique, out eWhichDbFoundStatus, string.Empty, out oMalwareInfo, false))
                        {
                            AddFileScanResults<ulong>(oFoundItems, memory_md5_unique, eWhichDbFoundStatus, eScanArea.Memory, oMalwareInfo);
                        }
                        oFoundItems = null;
                    }
                }

                if (cGlobal.ADD_QUICK_SCAN_PROCESS_LIST)
                {
                    GenerateQuickScanDirListFromProcessScan(sProcessFileList);
                }

                if (!m_AbortScan)
                {
                    ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.SCAN_COMPLETED), true, string.Empty, eScanArea.Memory, 0);
                }
            }
            catch (Exception exp)
            {
                oUtils.WriteToFile("Problem while Searching Process Files : " + exp.Message);
            }
            finally
            {
                if (sProcessFileList != null)
                {
                    sProcessFileList.Clear();
                }
                sProcessFileList = null;
            }
            #endregion Memory Scan
#pragma warning restore CS0168
        }

        /// <summary>
        /// Does anything only in a quick scan. It collects the folders of the given module files,
        /// then appends the existing CustomFilePathList and stores the combined array back into
        /// CustomFilePathList, so process folders come first.
        /// </summary>
        public void GenerateQuickScanDirListFromProcessScan(List<string> sProcFileLs)
        {
            if (cGlobal.oScanParams.ScanType == eScanType.QuickScan)
            {
                foreach (string sProcessFile in sProcFileLs)
                {
                    string sFileDir = Path.GetDirectoryName(sProcessFile);
                    string sLowerFileDir = sFileDir.ToLower();
                    // The match is made on a lowercased copy, so "C:\Windows\System32\x.dll" is
                    // dropped and "C:\Program Files\App\app.exe" keeps "C:\Program Files\App". A
                    // third path fragment is filtered the same way.
                    if (!sLowerFileDir.Contains("\\windows\\") && !sLowerFileDir.Contains("\\microsoft\\")
                    && !sLowerFileDir.Contains("\\dell\\")
                        )
                    {
                        // Duplicates are checked on the original casing, so the same folder
                        // written in two casings is added twice.
                        if (!cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.Contains(sFileDir))
                            cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.Add(sFileDir);
                    }
                }
                // The existing custom paths are appended without a duplicate check, so one that is
                // also a process folder appears twice.
                cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.AddRange(CustomFilePathList);
                CustomFilePathList = cGlobal.QUICK_SCAN_DIR_LIST_FROM_PROCESS.ToArray();
            }
        }

        /// <summary>
        /// Gives a List of loaded processes
        /// </summary>
        /// <returns></returns>
        public List<string> GetProcessModules()
        {
            // Lists the file of every module loaded in every running process, without duplicates,
            // for the memory scan. Each process visited adds one to m_FileScanCount and to
            // Progress. oScanProgressClass must already exist, because Progress is incremented
            // here.
            Process[] pc = null;
            List<string> sModuleFileNames = null;
#pragma warning disable CS0168,CS0219
            try
            {
                pc = Process.GetProcesses();

                sModuleFileNames = new List<string>();

                foreach (Process p in pc)
                {
                    while (PauseScan)
                    {
                        Thread.Sleep(200);
                    }

                    if (m_AbortScan)
                        break;

                    m_FileScanCount++;
                    oScanProgressClass.Progress += 1;

                    if (oScanProgressClass.Progress % 2 == 0)
                    {
                        ExposeDelegateProperties(p.ProcessName, false, p.ProcessName, eScanArea.Memory, pc.Length);
                    }

                    try
                    {
                        try
                        {
                            // Each module path is added only if it is not already listed, using a
                            // case-sensitive linear search.
                            foreach (ProcessModule mod in p.Modules)
                            {
                                string sProcMod = mod.FileName;
                                if (!sModuleFileNames.Contains(sProcMod))
                                {
                                    sModuleFileNames.Add(sProcMod);
                                }
                            }
                        }
                        catch (System.ComponentModel.Win32Exception) // Habllim like exception in VISTA system processes
                        {
                            // When the module list cannot be read, only the process's main
                            // executable is recovered through GetExecutablePath. It is added
                            // without a duplicate check.
                            string sFp = string.Empty;
                            if (GetExecutablePath(p.Handle, p, out sFp))
                            {
                                sModuleFileNames.Add(sFp);
                            }
                            sFp = null;
                        }
                    }
                    catch (Exception exp)
                    {
                        // Any other error is logged with the process name, and the loop moves on
                        // to the next process.
                        oUtils.WriteToFile("Problem while scanning module: " + exp.Message + " : " + p.ProcessName);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Problem while returing running processes \n{0}", ex.Message));
            }
            finally
            {
                if (pc != null)
                {
                    pc = null;
                }
            }
#pragma warning restore CS0168,CS0219
            // When an exception stops the walk, the list gathered so far is returned. It is null
            // only if the failure came before the list was created.
            return sModuleFileNames;
        }

        /// <summary>
        /// Scans the cookies.
        /// </summary>
        private void ScanCookies()
        {
#pragma warning disable CS0168
            try
            {
                // Scans the user's cookie folder first, then version-specific folders, passing the
                // folder and a reference path to ScanCookiesRecursive. A single try covers the
                // whole pass, so one error skips every remaining folder.
                string sUserCookiePath = cWin32APIs.GetShFolderPath(CSIDL.CSIDL_COOKIES);

                string curDirectory = cGlobal.sAppPath;

                DirectoryInfo di = new DirectoryInfo(sUserCookiePath);
                // The folder's attributes are set to Normal before its files are listed.
                di.Attributes = FileAttributes.Normal;
                // GetFiles is not recursive, so the total reported at start counts only the
                // top-level files of the cookie folder.
                ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.INITIALIZING), true, string.Empty, eScanArea.Cookies, di.GetFiles().Length);
                ScanCookiesRecursive(di, curDirectory);

                // Version 6.2 and 6.3 are Windows 8 and 8.1. For those, two Low folders under
                // local application data are also scanned, with IE_VISTA_COOKIE_PATH as the
                // reference path.
                if (Environment.OSVersion.Version.Major == 6)
                {
                    if (Environment.OSVersion.Version.Minor == 2 || Environment.OSVersion.Version.Minor == 3)
                    {
                        curDirectory = cGlobal.IE_VISTA_COOKIE_PATH;
                        List<string> DirectoryList = new List<string>();

                        DirectoryList.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft\\Windows\\History\\Low"));
                        DirectoryList.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft\\Windows\\Temporary Internet Files\\Low\\Content.IE5\\"));

                        foreach (string sDir in DirectoryList)
                        {
                            di = new DirectoryInfo(sDir);
                            ScanCookiesRecursive(di, curDirectory);
                        }
                    }
                }

                // On major version 10, the folders returned by oUtils.Get_EDGE_CookiePath are
                // scanned with IE_WINXP_COOKIE_PATH as the reference path.
                if (Environment.OSVersion.Version.Major == 10)
                {
                    curDirectory = cGlobal.IE_WINXP_COOKIE_PATH;
                    List<string> DirectoryList = oUtils.Get_EDGE_CookiePath();
                    foreach (string sDir in DirectoryList)
                    {
                        di = new DirectoryInfo(sDir);
                        ScanCookiesRecursive(di, curDirectory);
                    }
                }

                // As in the other passes, the completion message is skipped after an abort.
                if (!m_AbortScan)
                {
                    ExposeDelegateProperties(cResourceManager.LoadString(UIConstants.SCAN_COMPLETED), false, string.Empty, eScanArea.Cookies, 0);
                }
            }
            catch (Exception exp)
            {
                oUtils.WriteToFile("Problem in Cookies Scan\n" + exp.Message);
            }
#pragma warning restore CS0168
        }

        #endregion Initializations and other protected/private functions
    }
}
