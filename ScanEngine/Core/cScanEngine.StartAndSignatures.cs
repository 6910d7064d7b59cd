using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using libyaraNET;
using ScanEngine.Data;
using ScanEngine.RegistryUtils;
using ScanEngine.Updator;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// The fields, constructor and members the other pieces of cScanEngine share: the signature
    /// sets, the found items, the helper objects, the events, the ignore lists, the run of a
    /// scan and the command line.
    /// </summary>
    public partial class cScanEngine
    {
        #region Helpers

        private CUtils oUtils;
        private cLoadDatabase oLoadDatabase;
        private cSerializer oSerializer;
        private cQuarantineSpyware oQuarantineSpyware;
        private cDeleteSpyware oDeleteSpyware;
        private cXceedZip oXceedZip;
        private cUnrarWrapper oUnrar;
        private cScanWindowsSettings oScanWindowsSettings;
        private cFileCacheManager oFileCacheManager;
        private cProgressArgs oScanProgressClass;
        private dynamic rules;
        private YaraContext ctx;

        #endregion

        #region Signature sets

        private ICollection<cMalwareInfo<ulong>> hsMd5;
        private ICollection<cMalwareInfo<ulong>> hsFileSigntaure;
        private ICollection<cMalwareInfo<ulong>> hsFileSystem;
        private ICollection<cMalwareInfo<ulong>> hsFolders;
        private ICollection<cMalwareInfo<string>> hsCookies;
        private ICollection<cMalwareInfo<string>> hsRegistry;

        /// <summary>
        /// Public keys of trusted signers (a match signed by one is dropped), and the setup
        /// signatures and strings ScanDll uses to tell installers; all kept sorted.
        /// </summary>
        private List<ulong> lsDigitalSignature;
        private List<ulong> lsSetupSignature;
        private List<string> lsStrSetupSignature;

        #endregion

        #region Found items

        private Dictionary<ulong, List<cFoundItems>> dFileMd5FoundItems;
        private Dictionary<ulong, List<cFoundItems>> dFilePathFoundItems;
        private Dictionary<ulong, List<cFoundItems>> dFileSignatureFoundItems;
        private Dictionary<ulong, List<cFoundItems>> dFoldersFoundItems;
        private Dictionary<string, List<cFoundItems>> dCookiesFoundItems;
        private Dictionary<string, List<cFoundItems>> dFilesFixFoundItems;
        private Dictionary<string, List<cFoundItems>> dRegistryFoundItems;
        private Dictionary<string, List<cFoundItems>> dFinalResultList;
        private List<cFoundItems> lsCheckRegistryDuplicate;

        /// <summary>
        /// Found path items counted by spyware name, so the results screen can skip or keep a
        /// name's single item.
        /// </summary>
        public Dictionary<string, cSkippedFilePath> oFoundItemsByName = new Dictionary<string, cSkippedFilePath>();

        /// <summary>
        /// Threat level of each found spyware, by name; 1 is the most severe.
        /// </summary>
        public Dictionary<string, short> DefaultThreatLevels = new Dictionary<string, short>();

        private int m_TotalItemsFound;
        private int m_FileScanCount;
        private int m_RegistryScanCount;
        private int m_FileInfectionCount;
        private int m_MemoryInfectionCount;
        private int m_RegistryInfectionCount;
        private int m_CookiesInfectionCount;
        private int m_WindowsSettingInfectionCount;

        #endregion

        #region Options

        private cEnums.eScanType m_ScanType = cEnums.eScanType.None;
        private cEnums.eCurrentAction m_CurrentAction;
        private string[] m_CustomFilePathList = new string[0];
        private string m_CustomFilePath = string.Empty;
        private List<string> m_QuickScanDirectoryList;
        private List<string> m_IgnoreFileListfromDB = new List<string>();
        private List<string> m_IgnoreDirectoryListfromDB = new List<string>();
        private List<string> m_DefaultIgnoreFileList = new List<string>();
        private List<string> m_DefaultIgnoreDirectoryList = new List<string>();
        private string m_IgnoreFileList = string.Empty;
        private string m_IgnoreDirectoryList = string.Empty;
        private string[] m_RemoveIgnoreFileListfromDB = new string[0];
        private string[] m_RemoveIgnoreDirectoryListfromDB = new string[0];
        private string m_ExtentionIncluded = string.Empty;
        private string m_ExtentionExcluded = string.Empty;
        private string m_LogFilePath = string.Empty;
        private string m_LogFilePathXML = string.Empty;
        private string m_JSONLogFilePath = string.Empty;
        private string m_QuarantineFolderName = string.Empty;
        private string m_QuarantineRestoreItemName = string.Empty;
        private string m_QuarantineDeleteItemName = string.Empty;
        private bool m_ScanFileSystem, m_ScanRegistry, m_ScanCookies, m_ScanMemory, m_ScanWindowsSettings, m_ScanFileFix, m_ScanCompressedFiles;
        private bool m_Quarantine, m_Delete, m_StoreLogInFile, m_StoreLogInFileXML, m_StoreLogInFileJSON, m_StoreALLInLogInFile;
        private bool m_AbortScan, m_PauseScan, m_isDatabaseNew, m_UpdateDefinitions, m_VerifyDigitalSignature;
        private bool m_QuarantineList, m_QuarantineRestore, m_QuarantineDelete;
        private bool m_AddIgnoreFileList, m_AddIgnoreFolderList, m_RemoveIgnoreFileList, m_RemoveIgnoreDirectoryList, m_ShowFileIgnoreList, m_ShowDirectoryIgnoreList;
        private bool m_ShowQuarantineOptions = true;

        #endregion

        #region Events

        private delScaningProgress m_ShowScanProgress;
        private delScanInitializeResultLoad m_InitializeScanResultEvent;
        private delScanResultLoadComplete m_ScanResultLoadCompleteEvent;
        private delAskForConfirmation m_AskForConfirmationEvent;
        private delShowQuarantineDeleteFinished m_ShowQuarantineDeleteFinishedEvent;
        private delShowDeleteProgress m_ShowDeleteProgressEvent;
        private delShowDeleteProgressFinished m_ShowDeleteProgressFinishedEvent;
        private delDeleteAskForConfirmation m_DeleteAskForConfirmationEvent;
        private delAskForCompressedDelConfirmation m_AskForCompressedDelConfirmationEvent;
        private delCookieInfectionFound m_CookieFoundEventArgs;
        private delFileInfectionFound m_FileFoundEventArgs;
        private delRegistryInfectionFound m_RegistryFoundEventArgs;
        private delMemoryInfectionFound m_MemoryFoundEventArgs;
        private delWinSettingInfectionFound m_WinSettingsFoundEventArgs;
        private delAddtoIgnoreList_Updating m_AddtoIgnoreList_UpdatingEvent;
        private delRemoveFromIgnoreList_Updating m_RemoveFromIgnoreList_UpdatingEvent;
        private delShowFileIgnoreList m_ShowFileIgnoreListEvent;
        private delShowDirectoryIgnoreList m_ShowDirectoryIgnoreListEvent;
        private delFixFilePathInfectionFound m_FixFilePathFoundEventArgs;

        public event delScaningProgress oShowScanProgress
        {
            add { m_ShowScanProgress += value; }
            remove { m_ShowScanProgress -= value; }
        }

        public event delScanInitializeResultLoad oInitializeScanResultEvent
        {
            add { m_InitializeScanResultEvent += value; }
            remove { m_InitializeScanResultEvent -= value; }
        }

        public event delScanResultLoadComplete oScanResultLoadCompleteEvent
        {
            add { m_ScanResultLoadCompleteEvent += value; }
            remove { m_ScanResultLoadCompleteEvent -= value; }
        }

        public event delAskForConfirmation oAskForConfirmationEvent
        {
            add { m_AskForConfirmationEvent += value; }
            remove { m_AskForConfirmationEvent -= value; }
        }

        public event delScanInitialized oShowScanInitializedEvent;
        public event delScanFinished oShowScanFinishedEvent;
        public event delScanResultProgress oShowScanResultProgressEvent;
        public event delUpdateProgress oShowUpdateProgress;
        public event delShowQuarantineList OnQuarantineListReceived;
        public event delShowQuarantineProgress oShowQuarantineProgressEvent;
        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent;
        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent;
        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent;
        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent;
        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent;
        public event delShowQuarantineDeleteProgress oShowQuarantineDeleteProgressEvent;

        /// <summary>
        /// The ignore lists asked for on the command line go to the same subscribers as the
        /// ignore-list events.
        /// </summary>
        private delShowFileIgnoreList OnIgnoreFileListReceived
        {
            get { return m_ShowFileIgnoreListEvent; }
        }

        private delShowDirectoryIgnoreList OnIgnoreDirectoryListReceived
        {
            get { return m_ShowDirectoryIgnoreListEvent; }
        }

        #endregion

        public partial class cSkippedFilePath
        {
            private bool m_IsbSkipped;

            /// <summary>
            /// How many path items of the spyware the last scan found.
            /// </summary>
            public int FoundCount { get; set; }
        }

        public cScanEngine()
        {
            oUtils = new CUtils();
            oLoadDatabase = new cLoadDatabase();
            oSerializer = new cSerializer();
            oDeleteSpyware = new cDeleteSpyware();
            oXceedZip = new cXceedZip();
            oUnrar = new cUnrarWrapper();
            oScanWindowsSettings = new cScanWindowsSettings();
            oFileCacheManager = new cFileCacheManager();
            oScanProgressClass = new cProgressArgs();

            oQuarantineSpyware = new cQuarantineSpyware();
            oQuarantineSpyware.oShowQuarantineProgressEvent += oProgress => { if (oShowQuarantineProgressEvent != null) oShowQuarantineProgressEvent(oProgress); };
            oQuarantineSpyware.oShowQuarantineProgressFinishedEvent += bFinished => { if (oShowQuarantineProgressFinishedEvent != null) oShowQuarantineProgressFinishedEvent(bFinished); };
            oQuarantineSpyware.oShowQuarantineRestoreInitEvent += sMessage => { if (oShowQuarantineRestoreInitEvent != null) oShowQuarantineRestoreInitEvent(sMessage); };
            oQuarantineSpyware.oShowQuarantineRestoreProgressEvent += oProgress => { if (oShowQuarantineRestoreProgressEvent != null) oShowQuarantineRestoreProgressEvent(oProgress); };
            oQuarantineSpyware.oShowQuarantineRestoreFinishedEvent += sMessage => { if (oShowQuarantineRestoreFinishedEvent != null) oShowQuarantineRestoreFinishedEvent(sMessage); };
            oQuarantineSpyware.oShowQuarantineDeleteInitEvent += sMessage => { if (oShowQuarantineDeleteInitEvent != null) oShowQuarantineDeleteInitEvent(sMessage); };
            oQuarantineSpyware.oShowQuarantineDeleteProgressEvent += oProgress => { if (oShowQuarantineDeleteProgressEvent != null) oShowQuarantineDeleteProgressEvent(oProgress); };
            oQuarantineSpyware.oShowQuarantineDeleteFinishedEvent += sMessage => { if (m_ShowQuarantineDeleteFinishedEvent != null) m_ShowQuarantineDeleteFinishedEvent(sMessage); };
            oQuarantineSpyware.oAskForConfirmationEvent += sQuestion => m_AskForConfirmationEvent == null || m_AskForConfirmationEvent(sQuestion);
            oQuarantineSpyware.oAskForCompressedDelConfirmationEvent += sQuestion => m_AskForCompressedDelConfirmationEvent == null || m_AskForCompressedDelConfirmationEvent(sQuestion);

            oScanWindowsSettings.oWindowsSettingFoundEvent += oDetails =>
            {
                m_WindowsSettingInfectionCount++;
                m_TotalItemsFound++;
                if (m_WinSettingsFoundEventArgs != null) m_WinSettingsFoundEventArgs(m_WindowsSettingInfectionCount, ref oDetails);
            };

            // Path items are counted by spyware name as they are found.
            m_FileFoundEventArgs += CountFoundItem;
            m_MemoryFoundEventArgs += CountFoundItem;

            m_QuickScanDirectoryList = new[] { cEnums.CSIDL.CSIDL_WINDOWS, cEnums.CSIDL.CSIDL_SYSTEM, cEnums.CSIDL.CSIDL_PROGRAM_FILES, cEnums.CSIDL.CSIDL_APPDATA, cEnums.CSIDL.CSIDL_LOCAL_APPDATA, cEnums.CSIDL.CSIDL_STARTUP, cEnums.CSIDL.CSIDL_DESKTOPDIRECTORY }
                .Select(oFolder => cWin32APIs.GetShFolderPath(oFolder))
                .Where(sFolder => !string.IsNullOrEmpty(sFolder) && Directory.Exists(sFolder))
                .Distinct()
                .ToList();

            // The program never reports its own folders.
            m_DefaultIgnoreDirectoryList.Add(Application.StartupPath.ToLower());
            m_DefaultIgnoreDirectoryList.Add(oUtils.getAppDataApplicationPath().ToLower());
            m_DefaultIgnoreDirectoryList.Sort();

            LoadIgnoreLists();
        }

        #region Properties read by the callers

        public Dictionary<string, List<cFoundItems>> DFinalResultList
        {
            get { return dFinalResultList; }
            set { dFinalResultList = value; }
        }

        public int TotalItemsFound
        {
            get { return m_TotalItemsFound; }
            set { m_TotalItemsFound = value; }
        }

        public int FileScanCount
        {
            get { return m_FileScanCount; }
            set { m_FileScanCount = value; }
        }

        public int WindowsSettingInfectionCount
        {
            get { return m_WindowsSettingInfectionCount; }
            set { m_WindowsSettingInfectionCount = value; }
        }

        #endregion

        /// <summary>
        /// Sets the progress object and hands it to the progress subscribers.
        /// </summary>
        private void ExposeDelegateProperties(string sMessage, bool bPrintOnNewLine, string sScanItem, cEnums.eScanArea oScanArea, int nMaxCount)
        {
            if (oScanProgressClass == null)
            {
                oScanProgressClass = new cProgressArgs();
            }

            oScanProgressClass.CustomMessage = sMessage;
            oScanProgressClass.PrintOnNewLine = bPrintOnNewLine;
            oScanProgressClass.ScanItem = sScanItem;
            oScanProgressClass.ScanArea = oScanArea;
            oScanProgressClass.MaxCount = nMaxCount;

            if (m_ShowScanProgress != null)
            {
                m_ShowScanProgress(oScanProgressClass);
            }
        }

        private void CountFoundItem(int nFound, ref cFoundItems oFoundItems, ulong uKey)
        {
            if (oFoundItems.FoundType != cEnums.eDbType.FilePaths || string.IsNullOrEmpty(oFoundItems.SpywareName))
            {
                return;
            }

            cSkippedFilePath oCount;
            if (!oFoundItemsByName.TryGetValue(oFoundItems.SpywareName, out oCount))
            {
                oCount = new cSkippedFilePath();
                oFoundItemsByName.Add(oFoundItems.SpywareName, oCount);
            }
            oCount.FoundCount++;
        }

        #region Spyware details

        /// <summary>
        /// Fills the spyware's id, name, category and threat level from the definitions.
        /// </summary>
        private void GetSpywareDetails(int nSpywareId, ref cFoundItems oFoundItems)
        {
            cSpywareDetails oDetails = oLoadDatabase.GetSpywareDetails(nSpywareId);

            oFoundItems.SpywareId = nSpywareId;

            if (oDetails != null)
            {
                oFoundItems.SpywareName = oDetails.SpywareName;
                oFoundItems.Category = oDetails.Category;
                oFoundItems.ThreatLevel = oDetails.ThreatLevel;
            }
            else if (string.IsNullOrEmpty(oFoundItems.SpywareName))
            {
                oFoundItems.SpywareName = cGlobal.UNKNOWN_MALWARE_NAME;
                oFoundItems.ThreatLevel = 4;
            }

            DefaultThreatLevels[oFoundItems.SpywareName] = oFoundItems.ThreatLevel;
        }

        /// <summary>
        /// An item found by a rule keeps the name the rule gave it; it gets the default level.
        /// </summary>
        private void GetSpywareDetails_YARA(ref cFoundItems oFoundItems)
        {
            short nLevel;
            oFoundItems.ThreatLevel = DefaultThreatLevels.TryGetValue(oFoundItems.SpywareName, out nLevel) ? nLevel : (short)4;
            DefaultThreatLevels[oFoundItems.SpywareName] = oFoundItems.ThreatLevel;
        }

        #endregion

        #region Running a scan

        /// <summary>
        /// Runs the scan the options select: memory, file system (the paths of a custom scan,
        /// the quick-scan folders, or all drives for a deep scan), registry, cookies and Windows
        /// settings, then gathers the results in DFinalResultList.
        /// </summary>
        public void StartScan()
        {
            m_AbortScan = false;
            oFoundItemsByName.Clear();
            DefaultThreatLevels.Clear();

            if (oShowScanInitializedEvent != null)
            {
                oShowScanInitializedEvent(true);
            }

            try
            {
                if (m_CustomFilePathList == null || m_CustomFilePathList.Length == 0)
                {
                    m_CustomFilePathList = m_ScanType == cEnums.eScanType.DeepScan ? Environment.GetLogicalDrives() : m_QuickScanDirectoryList.ToArray();
                }

                LoadSignatures();

                if (m_ScanMemory && !m_AbortScan)
                {
                    ScanSystemMemory();
                }

                if (m_ScanFileSystem && !m_AbortScan)
                {
                    if (cGlobal.bIsWindows7SP1OrAbove)
                    {
                        InitializeFileSystemScan();
                    }
                    else
                    {
                        InitializeFileSystemScan_Win7SP1Lower();
                    }
                }

                if (m_ScanRegistry && !m_AbortScan)
                {
                    InitializeRegistryScan();
                }

                if (m_ScanCookies && !m_AbortScan)
                {
                    ScanCookies();
                }

                if (m_ScanWindowsSettings && !m_AbortScan)
                {
                    oScanWindowsSettings.ScanWindowsSettings();
                }

                LoadResults();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.StartScan : {1}", this, ex.Message));
            }
            finally
            {
                DisposeFileArrays();

                if (oShowScanFinishedEvent != null)
                {
                    oShowScanFinishedEvent(!m_AbortScan);
                }
            }
        }

        /// <summary>
        /// Reads the signature sets the chosen areas need, from their cache files or else from
        /// the definitions database (then caching them), and the installer signatures ScanDll
        /// uses.
        /// </summary>
        private void LoadSignatures()
        {
            ExposeDelegateProperties(cResourceManager.LoadString(Constants.UIConstants.PLEASE_WAIT), true, string.Empty, cEnums.eScanArea.None, 0);
            // The names and levels are read again with the signatures, from the same database.
            oLoadDatabase.ResetSpywareDetails();

            if (m_ScanFileSystem || m_ScanMemory)
            {
                LoadSignatureSet<ulong>(ref hsMd5, cEnums.eDbType.Md5);
                LoadSignatureSet<ulong>(ref hsFileSigntaure, cEnums.eDbType.FileSignature);
                LoadSignatureSet<ulong>(ref hsFileSystem, cEnums.eDbType.FilePaths);
                LoadSignatureSet<ulong>(ref hsFolders, cEnums.eDbType.Folders);
            }

            if (m_ScanCookies)
            {
                LoadSignatureSet<string>(ref hsCookies, cEnums.eDbType.Cookies);
            }

            lsDigitalSignature = new List<ulong>();
            lsSetupSignature = new List<ulong>();
            lsStrSetupSignature = new List<string>();
            ScanDll.cGlobal.lsSetupSignatures = lsSetupSignature;
            ScanDll.cGlobal.lsSetupStrings = lsStrSetupSignature;
            ScanDll.cGlobal.ExtractionPath = oUtils.getTempExtractionPath();
        }

        /// <summary>
        /// Loads the signatures the chosen areas need, so that ScanFile works outside StartScan
        /// (the browser cleaner scans the files of the add-ons one by one).
        /// </summary>
        public void LoadScanSignatures()
        {
            LoadSignatures();
        }

        private void LoadSignatureSet<T>(ref ICollection<cMalwareInfo<T>> hsSet, cEnums.eDbType oDbType)
        {
            if (!oSerializer.DeserializeData<cMalwareInfo<T>>(ref hsSet, oDbType, m_isDatabaseNew))
            {
                if (oLoadDatabase.LoadData<T>(ref hsSet, oDbType))
                {
                    oSerializer.SerializeData<cMalwareInfo<T>>(ref hsSet, oDbType);
                }
                else
                {
                    hsSet = new List<cMalwareInfo<T>>();
                }
            }
        }

        /// <summary>
        /// Quarantines the optional items of the results (threat type Other) the way
        /// RemoveSpywares quarantines all of them.
        /// </summary>
        public void RemoveOptionalSpywares()
        {
            Dictionary<string, List<cFoundItems>> dOptional = (dFinalResultList ?? new Dictionary<string, List<cFoundItems>>())
                .Where(p => p.Value.Any(o => o.ThreatType == cEnums.eThreatType.Other))
                .ToDictionary(p => p.Key, p => p.Value.Where(o => o.ThreatType == cEnums.eThreatType.Other).ToList());

            if (m_Quarantine && dOptional.Count > 0)
            {
                oQuarantineSpyware.QuarantineLocation = Path.Combine(oUtils.getAppDataApplicationPath(), QuarantineFolderName);
                m_CurrentAction = cEnums.eCurrentAction.Quarantine_In_Progress;
                oQuarantineSpyware.QuarantineItem(ref dOptional, dOptional.Values.Sum(l => l.Count), true);
            }
        }

        private void oLoadDatabase_oShowresultProgress(cFoundItems oFoundItems)
        {
            if (oShowScanResultProgressEvent != null)
            {
                oShowScanResultProgressEvent(oFoundItems);
            }
        }

        private void oUpdator_oShowUpdateProgress(cProgressArgs oProgress)
        {
            if (oShowUpdateProgress != null)
            {
                oShowUpdateProgress(oProgress);
            }
        }

        private bool oDeleteSpyware_oAskForConfirmationEvent(string sQuestion)
        {
            return m_DeleteAskForConfirmationEvent == null || m_DeleteAskForConfirmationEvent(sQuestion);
        }

        private void oDeleteSpyware_oShowDeleteProgressEvent(cProgressArgs oProgress)
        {
            if (m_ShowDeleteProgressEvent != null)
            {
                m_ShowDeleteProgressEvent(oProgress);
            }
        }

        private void oDeleteSpyware_oShowDeleteProgressFinishedEvent(bool bFinished)
        {
            if (m_ShowDeleteProgressFinishedEvent != null)
            {
                m_ShowDeleteProgressFinishedEvent(bFinished);
            }
        }

        #endregion

        #region Ignore lists

        /// <summary>
        /// The excluded files and folders are kept in the settings database, in lower case; the
        /// scan searches sorted copies of them.
        /// </summary>
        private cSQliteFunction OpenIgnoreListTable()
        {
            cSQliteFunction oDbf = new cSQliteFunction();
            oDbf.CreateConnection(Path.Combine(cGlobal.DATABASE_PATH, "AppSettings.db"));

            if (!oDbf.doesTableExist("Tbl_IgnoreList"))
            {
                oDbf.deleteData("CREATE TABLE Tbl_IgnoreList([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Path] TEXT NOT NULL, [Type] INTEGER NOT NULL);");
            }

            return oDbf;
        }

        private void LoadIgnoreLists()
        {
            try
            {
                m_IgnoreFileListfromDB = GetFromIgnoreList(cEnums.eIgnoreListType.Files);
                m_IgnoreDirectoryListfromDB = GetFromIgnoreList(cEnums.eIgnoreListType.Folder);
                m_IgnoreFileListfromDB.Sort();
                m_IgnoreDirectoryListfromDB.Sort();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.LoadIgnoreLists : {1}", this, ex.Message));
            }
        }

        public List<string> GetFromIgnoreList(cEnums.eIgnoreListType oType)
        {
            bool bAll = oType == cEnums.eIgnoreListType.Any;
            DataSet ds = OpenIgnoreListTable().SelectData("SELECT Path FROM Tbl_IgnoreList", bAll ? string.Empty : "WHERE Type=@Type", bAll ? new string[0] : new[] { "Type" }, bAll ? new byte[0] : new byte[] { 2 }, bAll ? new string[0] : new[] { ((int)oType).ToString() });
            return ds.Tables[0].Rows.Cast<DataRow>().Select(oRow => Convert.ToString(oRow["Path"])).ToList();
        }

        /// <summary>
        /// Adds each path of a ';'-separated list; bError is true when one is already in the list.
        /// </summary>
        public void AddToIgnoreList(string sPaths, cEnums.eIgnoreListType oType, bool bShowMessage, out bool bError)
        {
            bError = false;
            cSQliteFunction oDbf = OpenIgnoreListTable();
            List<string> lsExisting = GetFromIgnoreList(cEnums.eIgnoreListType.Any);

            foreach (string sPath in sPaths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim().ToLower()))
            {
                if (lsExisting.Contains(sPath))
                {
                    bError = true;
                    continue;
                }

                oDbf.insertData("Tbl_IgnoreList", new[] { "Path", "Type" }, new byte[] { 1, 2 }, new[] { sPath, ((int)oType).ToString() });
                lsExisting.Add(sPath);

                if (bShowMessage && m_AddtoIgnoreList_UpdatingEvent != null)
                {
                    m_AddtoIgnoreList_UpdatingEvent(sPath);
                }
            }

            LoadIgnoreLists();
        }

        public void RemoveFromIgnoreList(string[] sPaths, cEnums.eIgnoreListType oType)
        {
            cSQliteFunction oDbf = OpenIgnoreListTable();

            foreach (string sPath in sPaths.Select(p => p.Trim().ToLower()))
            {
                if (oType == cEnums.eIgnoreListType.Any)
                {
                    oDbf.deleteData("Tbl_IgnoreList", "Path=@Path", new[] { "Path" }, new byte[] { 1 }, new[] { sPath });
                }
                else
                {
                    oDbf.deleteData("Tbl_IgnoreList", "Path=@Path AND Type=@Type", new[] { "Path", "Type" }, new byte[] { 1, 2 }, new[] { sPath, ((int)oType).ToString() });
                }

                if (m_RemoveFromIgnoreList_UpdatingEvent != null)
                {
                    m_RemoveFromIgnoreList_UpdatingEvent(sPath);
                }
            }

            LoadIgnoreLists();
        }

        #endregion

        #region Command line

        /// <summary>
        /// Runs a command line: every option is parsed, and one the parser does not take ends the
        /// run with the engine's message. Then the chosen scan runs (writing the logs the options
        /// ask for, and cleaning when quarantine or delete was chosen), or else the chosen other
        /// option (update, quarantine list/restore/delete, ignore-list add/show/remove).
        /// </summary>
        public bool RunCommandLine(string[] args)
        {
            List<string> lsArgs = args.ToList();
            cGlobal.CURRENT_PARAM_LIST = lsArgs;

            foreach (string sArg in lsArgs)
            {
                if (!InitializeParam(sArg, lsArgs))
                {
                    Console.Error.WriteLine(string.Format(cResourceManager.LoadString("strInvalidParam"), sArg));
                    return false;
                }
            }

            if (m_ScanType == cEnums.eScanType.None)
            {
                return InitializeOtherOptions();
            }

            StartScan();

            if (m_StoreLogInFileXML && dFinalResultList != null)
            {
                oSerializer.SerializeToXML(dFinalResultList, m_LogFilePathXML);
            }

            if (m_StoreLogInFileJSON && dFinalResultList != null)
            {
                File.WriteAllText(m_JSONLogFilePath, new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(dFinalResultList));
            }

            if ((m_Quarantine || m_Delete) && dFinalResultList != null)
            {
                RemoveSpywares();
            }

            return true;
        }

        /// <summary>
        /// True when the option is given in its long or its short form, alone or followed by a
        /// value.
        /// </summary>
        private bool IsValidParam(string sParam, string sOption, string sShortOption)
        {
            return sParam.StartsWith(sOption) || sParam.StartsWith(sShortOption);
        }

        #endregion
    }
}
