/*
 * Checks a remote update service for new definition or application releases, downloads the listed
 * packages and installs them into the local SQLite signature databases. CheckForUpdate fetches an
 * INI-style reply, saves it and fills LsUpdates; StartDownloadUpdates then calls DownloadUpdates,
 * which downloads or reuses each package by SHA-1 and hands over to InstallDatabaseUpdates.
 * Installation either launches an application installer, unpacks a complete database, or merges an
 * incremental archive through the Remove and Insert helpers, which also record changed signatures
 * in the addition and deletion sets. UpdateBinFiles then rebuilds the cached .bin files from the
 * databases and empties those sets. Progress and results are reported through the events, which
 * share one cProgressArgs instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Data;
using ScanEngine.Utils;
using ScanEngine.Core;
using ScanEngine.Data;
using System.Diagnostics;
using System.Data.SQLite;
using System.Windows.Forms;

namespace ScanEngine.Updator
{

    public partial class cUpdator
    {

        //Delegates

        public delegate void delUpdateUI(int nNumber, cEnums.eDownloadStatus enumStatus);
        /// <summary>
        /// Raised by CheckForUpdate when a check starts, but only when a handler is attached and
        /// bRaiseEvents is true.
        /// </summary>
        public delegate void delUpdateInitalized(string sMessage, bool PrintInNewLine);
        public delegate void delUpdateProgress(cProgressArgs oProgress);
        public event delUpdateInitalized oShowUpdateInitializedEvent;
        /// <summary>
        /// Raised by DownloadFile through ExposeEventProperties before each chunk is written and
        /// once more when the stream ends, with sizes given in kilobytes.
        /// </summary>
        public event delUpdateProgress oShowUpdateProgress;

        public delegate void delUpdateTotalInitialized(cProgressArgs oProgress, bool PrintInNewLine);
        public delegate void delUpdateTotalProgress(cProgressArgs oProgress);
        /// <summary>
        /// Raised once by DownloadUpdates before the first package, with a maximum of 100 and a
        /// progress of 2.
        /// </summary>
        public event delUpdateTotalInitialized oShowUpdateTotalInitializedEvent;
        /// <summary>
        /// Raised after each package is handled, with the package count as the maximum and the
        /// number handled so far as the progress.
        /// </summary>
        public event delUpdateTotalProgress oShowUpdateTotalProgress;
        public delegate void delUpdateFinished(string sMessage, bool PrintInNewLine, bool bSuccess);
        /// <summary>
        /// bSuccess is false for a connection error, a failed download or install, or low disk
        /// space. It is true when the database is up to date. A stop seen by DownloadUpdates itself
        /// raises this event twice: first with true there, then with false from
        /// StartDownloadUpdates.
        /// </summary>
        public event delUpdateFinished oShowUpdateFinishedEvent;

        public delegate void delUpdateInstallStatus(string sMessage, bool PrintInNewLine);
        /// <summary>
        /// Carries install-step messages from InstallDatabaseUpdates, and cache-rebuild messages
        /// from UpdateBinFiles.
        /// </summary>
        public event delUpdateInstallStatus oShowUpdateInstallEvent;

        private delegate void EnableBtnDownloadCallback();
        private delegate void SetTextCallback(string text);
        private delegate void UpdateProgessCallback(int filesRead, int totalFiles);

        //MemberFields

        #region Member fields
        private string m_UpdateUrl;
        /// <summary>
        /// Query string appended to m_UpdateUrl. It is rebuilt from the current database version in
        /// the constructor and at each CheckForUpdate.
        /// </summary>
        private string m_UpdateParams;
        /// <summary>
        /// Highest version in the definition database. GetDatabaseVersionDetails refreshes it, and
        /// it is copied to cGlobal.DATABASE_VERSION after construction and after an install.
        /// </summary>
        private uint m_CurrentUpdateVersion;
        private string m_ProductName;
        private string m_ApplicationId;
        private string m_MachineID;
        private int m_DaysLeft;
        private string m_UpdateParamsAdvanced;
        /// <summary>
        /// Polled by DownloadUpdates before each package and by DownloadFile before each chunk.
        /// Once it is true, the current download returns DownloadAborted.
        /// </summary>
        private bool m_Stop;
        /// <summary>
        /// While this is true, DownloadFile sleeps in 200 ms steps, both before its request and
        /// between chunks. Another thread must clear it for the download to go on.
        /// </summary>
        private bool m_Pause;
        /// <summary>
        /// Folder for downloaded packages. CheckForUpdate creates it if it is missing and joins
        /// each package file name to it.
        /// </summary>
        private string m_LocalSavePath;
        private string m_CurrentVersionDate;
        private long m_totalBytes;
        private long m_totalReceived;
        /// <summary>
        /// Archive password passed to cUnrarWrapper.ExtractArchive, for both complete and
        /// incremental database archives.
        /// </summary>
        private string sPwd;
        private Thread downloadThread;
        private int totalFiles;
        /// <summary>
        /// Number of packages handled so far by DownloadUpdates. It is reset to zero before the
        /// loop and reported as the total progress.
        /// </summary>
        private int filesRead;
        private static int percentProgress;
        /// <summary>
        /// Packages listed by the last CheckForUpdate, in server order. It is cleared at the start
        /// of each check, and DownloadUpdates and InstallDatabaseUpdates read it afterwards.
        /// </summary>
        private List<cUpdateDetails> LsUpdates;
        private int nTotalUpdateCount;
        #endregion

        //Utility classes started from Here

        #region Utility classes
        public CUtils oUtils;
        /// <summary>
        /// Connection to the main spyware database, opened in the constructor.
        /// GetDatabaseVersionDetails, buildIndex and CreateIndexIfNotExists run their statements on
        /// it.
        /// </summary>
        public cSQliteFunction oSqlFunc;
        public cSerializer oSerializer;
        public cLoadDatabase oLoadDatabase;
        public cUnrarWrapper oUnRar;
        #endregion

        //Hash set are used in case of BEST_APPLICATION_PERFORMANCE, in case of BEST_SCAN_PERFORMANCE , generic list will be used

        private ICollection<ulong> Hs_Md5_DeletionList;
        /// <summary>
        /// RemoveSpywareDetails fills the deletion sets and InsertSpywareSignature fills the
        /// addition sets, each only when that type's .bin cache exists. ReCreateBinFile only checks
        /// whether they are non-empty, and UpdateBinFiles clears all twelve afterwards.
        /// </summary>
        private ICollection<ulong> Hs_FileSign_DeletionList;
        private ICollection<ulong> Hs_FilePaths_DeletionList;
        private ICollection<ulong> Hs_Folder_DeletionList;
        private ICollection<string> Hs_Cookies_DeletionList;
        private ICollection<string> Hs_Registry_DeletionList;

        //Added set -> Hash set or generic list
        private ICollection<ulong> Hs_Md5_AdditionList;
        private ICollection<ulong> Hs_FileSign_AdditionList;
        private ICollection<ulong> Hs_Folder_AdditionList;
        private ICollection<ulong> Hs_FilePath_AdditionList;
        private ICollection<string> Hs_Registry_AdditionList;
        private ICollection<string> Hs_Cookies_AdditionList;

        /// <summary>
        /// One progress object is reused for every event. Each Expose method overwrites its fields
        /// before raising, so a handler that keeps the reference will later see newer values.
        /// </summary>
        public cProgressArgs oUpdateProgressClass;
        
        /// <summary>
        /// Builds the helpers, picks the signature set type, opens the spyware database, reads its
        /// version and prepares the update request. The connection must be created before
        /// GetDatabaseVersionDetails runs, because that method queries through oSqlFunc.
        /// </summary>
        public cUpdator()
        {
            sPwd = string.Empty;
            LsUpdates = new List<cUpdateDetails>();

            oUtils = new CUtils();
            oSqlFunc = new cSQliteFunction();

            oSerializer = new cSerializer();
            oLoadDatabase = new cLoadDatabase();
            oUnRar = new cUnrarWrapper();
            
            // A HashSet drops duplicate signatures and gives fast lookups. A List keeps every
            // added value, duplicates included, in insertion order.
            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
            {
                Hs_Md5_DeletionList = new HashSet<ulong>();
                Hs_FileSign_DeletionList = new HashSet<ulong>();
                Hs_FilePaths_DeletionList = new HashSet<ulong>();
                Hs_Folder_DeletionList = new HashSet<ulong>();
                Hs_Cookies_DeletionList = new HashSet<string>();
                Hs_Registry_DeletionList = new HashSet<string>();
                Hs_Md5_AdditionList = new HashSet<ulong>();
                Hs_FileSign_AdditionList = new HashSet<ulong>();
                Hs_Folder_AdditionList = new HashSet<ulong>();
                Hs_FilePath_AdditionList = new HashSet<ulong>();
                Hs_Registry_AdditionList = new HashSet<string>();
                Hs_Cookies_AdditionList = new HashSet<string>();
            }
            else
            {
                Hs_Md5_DeletionList = new List<ulong>();
                Hs_FileSign_DeletionList = new List<ulong>();
                Hs_FilePaths_DeletionList = new List<ulong>();
                Hs_Folder_DeletionList = new List<ulong>();
                Hs_Cookies_DeletionList = new List<string>();
                Hs_Registry_DeletionList = new List<string>();
                Hs_Md5_AdditionList = new List<ulong>();
                Hs_FileSign_AdditionList = new List<ulong>();
                Hs_Folder_AdditionList = new List<ulong>();
                Hs_FilePath_AdditionList = new List<ulong>();
                Hs_Registry_AdditionList = new List<string>();
                Hs_Cookies_AdditionList = new List<string>();
            }

            oSqlFunc.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);

            m_ApplicationId = oUtils.GetApplicationVersion();
            m_ProductName = oUtils.GetShortProductName();
            
            m_UpdateUrl = oUtils.GetUpdateUrl();

            // The field itself is passed as the out argument. It therefore already holds the new
            // maximum when GetDatabaseVersionDetails builds its detail query from
            // m_CurrentUpdateVersion.
            GetDatabaseVersionDetails(out m_CurrentUpdateVersion, out m_CurrentVersionDate);
            //Sync with global object
            cGlobal.DATABASE_VERSION = m_CurrentUpdateVersion;
            cGlobal.DATABASE_DATE = m_CurrentVersionDate;
            
            // Needs m_CurrentUpdateVersion from the previous call, because the request carries the
            // installed database version.
            m_UpdateParams = oUtils.GetUpdateParamsBasic(m_ApplicationId, m_ProductName, m_CurrentUpdateVersion);

            m_LocalSavePath = oUtils.GetUpdatePath();
            
            sPwd = "ARCHIVE_PASSWORD_PLACEHOLDER";
            
            // Both flags start cleared, so the first download is neither paused nor aborted.
            m_Pause = false;
            m_Stop = false;
        }
        
        #region Properties
        
        public string CurrentVersionDate
        {
            get { return m_CurrentVersionDate; }
            set { m_CurrentVersionDate = value; }
        }

        public string LocalSavePath
        {
            get { return m_LocalSavePath; }
            set { m_LocalSavePath = value; }
        }
        public string UpdateUrl
        {
            get { return m_UpdateUrl; }
            set { m_UpdateUrl = value; }
        }

        public string UpdateParams
        {
            get { return m_UpdateParams; }
            set { m_UpdateParams = value; }
        }

        public uint CurrentUpdateVersion
        {
            get { return m_CurrentUpdateVersion; }
            set { m_CurrentUpdateVersion = value; }
        }

        public string ProductName
        {
            get { return m_ProductName; }
            set { m_ProductName = value; }
        }

        public string ApplicationId
        {
            get { return m_ApplicationId; }
            set { m_ApplicationId = value; }
        }

        public string MachineID
        {
            get { return m_MachineID; }
            set { m_MachineID = value; }
        }

        public int DaysLeft
        {
            get { return m_DaysLeft; }
            set { m_DaysLeft = value; }
        }

        public string UpdateParamsAdvanced
        {
            get { return m_UpdateParamsAdvanced; }
            set { m_UpdateParamsAdvanced = value; }
        }
        
        /// <summary>
        /// Setting this to true makes DownloadUpdates and DownloadFile return DownloadAborted at
        /// their next check.
        /// </summary>
        public bool Stop 
        {
            get {return m_Stop;}
            set {m_Stop = value;}
        }

        /// <summary>
        /// While true, DownloadFile waits. Packages already on disk with a matching SHA-1 are not
        /// downloaded, so they pass without waiting.
        /// </summary>
        public bool Pause
        {
            get { return m_Pause; }
            set { m_Pause = value; }
        }
        #endregion

        /// <summary>
        /// Reads the highest version number from the version table and, when it is above zero, that
        /// version's date. If the table is missing or any error occurs, the version stays 0 and the
        /// date keeps the localized default text.
        /// </summary>
        public bool GetDatabaseVersionDetails(out uint nVersion, out string sDatabasedate)
        {
            bool bSuccess = false;
            nVersion = 0;
            sDatabasedate = cResourceManager.LoadString(cStrings.Get(~-406009650 ^ 405262891));
            try
            {
                if (this.oSqlFunc.doesTableExist(cStrings.Get(315685432 << 5 ^ 1510641630)))
                {
                    nVersion = this.oSqlFunc.getMax(cStrings.Get(-74899006 ^ -73602788), cStrings.Get(1351717857 ^ -1850283884 ^ -1053642123));
                    if (nVersion > 0U)
                    {
                        // The query is built from m_CurrentUpdateVersion rather than nVersion. The
                        // shown callers pass that field as nVersion, so both hold the same value
                        // at this point.
                        DataSet dsDetails = this.oSqlFunc.SelectData(cStrings.Get(-800939950 ^ -1065404380 ^ 271077732) + this.m_CurrentUpdateVersion);
                        if (dsDetails.Tables.Count > 0 && dsDetails.Tables[0].Rows.Count > 0)
                            sDatabasedate = dsDetails.Tables[0].Rows[0][cStrings.Get(1469137680 ^ 1468302970)].ToString();
                        dsDetails.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format(cStrings.Get(448232737 >> 1 ^ 223246152), this, ex.Message));
            }
            return bSuccess;
        }

        /// <summary>
        /// Runs the same check with events enabled.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate()
        {
            return CheckForUpdate(true);
        }

        /// <summary>
        /// Asks the server for pending updates and fills LsUpdates. The reply is lowercased, saved
        /// as an INI file in the application data folder, then read back key by key. A value under
        /// the first key means an application update; otherwise a count gives numbered database
        /// packages. A count of zero, or text that is not a number, means UptoDate. A failed fetch
        /// or a size that is not a number gives ConnectionError.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate(bool bRaiseEvents)
        {
            try
            {
                // The non-short-circuit & evaluates both sides, which does no harm because both
                // are plain values. The handler runs only when one is attached and events are
                // wanted.
                if (this.oShowUpdateInitializedEvent != null & bRaiseEvents)
                    this.oShowUpdateInitializedEvent(cResourceManager.LoadString(cStrings.Get(-963896368 ^ -962997946)), true);
                this.LsUpdates.Clear();
                // The version is refreshed first so the request reports what is installed now, for
                // example after an earlier install in the same session.
                this.GetDatabaseVersionDetails(out this.m_CurrentUpdateVersion, out this.m_CurrentVersionDate);
                this.m_UpdateParams = this.oUtils.GetUpdateParamsBasic(this.m_ApplicationId, this.m_ProductName, this.m_CurrentUpdateVersion);
                string PageContent;
                if (!this.DownloadWebPage(this.m_UpdateUrl + this.m_UpdateParams, out PageContent))
                {
                    if (this.oShowUpdateFinishedEvent != null & bRaiseEvents)
                        this.oShowUpdateFinishedEvent(cResourceManager.LoadString(cStrings.Get(-1924692792 ^ -1923923504)), true, false);
                    return cEnums.eUpdateStatus.ConnectionError;
                }
                // The reply is written to disk because cWin32APIs.IniReadValue reads from a file
                // path.
                string localUpdateInifile = Path.Combine(this.oUtils.getAppDataApplicationPath(), cStrings.Get(-1379351339 ^ -1378021563));
                FileStream localFileStream = new FileStream(localUpdateInifile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                StreamWriter streamWriter = new StreamWriter(localFileStream);
                // Lowercasing makes every key, URL and SHA-1 lowercase, so the local file names
                // taken from the URLs are lowercase too. CheckDownloadedUpdate lowercases both
                // hashes before comparing them.
                streamWriter.Write(PageContent.ToLower());
                streamWriter.Close();
                localFileStream.Close();
                // A non-empty value here marks an application installer, which becomes the only
                // entry in the list.
                if (!string.IsNullOrEmpty(cWin32APIs.IniReadValue(cStrings.Get(~-465848045 ^ 466717698), cStrings.Get(-1352950523 ^ -1353820659), localUpdateInifile)))
                {
                    cUpdateDetails localUpdateDetails = new cUpdateDetails();
                    localUpdateDetails.UpdateUrl = cWin32APIs.IniReadValue(cStrings.Get(unchecked(-312449888 + -900324408) ^ -1214037370), cStrings.Get(-2111135409 ^ -2109773211), localUpdateInifile);
                    localUpdateDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue(cStrings.Get(182836389 ^ 183506507), cStrings.Get(315685432 << 5 ^ 1510640708), localUpdateInifile));
                    localUpdateDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue(cStrings.Get(279863657 - -544443777 ^ 825500676), cStrings.Get(-891862319 - -1749165027 ^ 856468764), localUpdateInifile));
                    // Type 2 marks an application installer. InstallDatabaseUpdates launches it
                    // instead of merging a database.
                    localUpdateDetails.UpdateType = 2;
                    localUpdateDetails.Secquence = 1;
                    // The local file name is the text after the last slash: ".../files/setup.exe"
                    // gives "setup.exe". A URL with no slash gives -1 + 1 = 0 and keeps the whole
                    // string.
                    string FilePath = localUpdateDetails.UpdateUrl.Substring(localUpdateDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                    if (!Directory.Exists(this.m_LocalSavePath))
                        Directory.CreateDirectory(this.m_LocalSavePath);
                    localUpdateDetails.LocalDownloadPath = Path.Combine(this.m_LocalSavePath, FilePath);
                    localUpdateDetails.UpdateName = FilePath;
                    this.LsUpdates.Add(localUpdateDetails);
                    localUpdateDetails = null;
                }
                else
                {
                    int ntotalUpdateCount;
                    // TryParse leaves 0 when the count is missing or not a number, which sends the
                    // check into the up-to-date branch.
                    int.TryParse(cWin32APIs.IniReadValue(cStrings.Get(1372376091 << 2 ^ 1193737148), cStrings.Get(959603897 ^ 958902109), localUpdateInifile), out ntotalUpdateCount);
                    if (ntotalUpdateCount > 0)
                    {
                        // Keys are numbered from 1: with a count of 3, entries 1, 2 and 3 are read
                        // and stored with Secquence 1 to 3 in that order.
                        for (int nIndex = 0; nIndex < ntotalUpdateCount; nIndex++)
                        {
                            int Secquence = nIndex + 1;
                            cUpdateDetails updateDetails = new cUpdateDetails();
                            // The URL uses the bare sequence number as its key, while the size,
                            // type and SHA-1 keys append the number to a fixed prefix.
                            updateDetails.UpdateUrl = cWin32APIs.IniReadValue(cStrings.Get(2143285323 ^ -2143530872 ^ -6919405), Secquence.ToString(), localUpdateInifile);
                            updateDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue(cStrings.Get(830180745 >> 2 ^ 206252210), cStrings.Get(912843024 ^ 914172654) + Secquence, localUpdateInifile));
                            // In InstallDatabaseUpdates, type 2 starts an installer, type 1
                            // installs a complete database, and any other value is merged as an
                            // incremental archive.
                            updateDetails.UpdateType = Convert.ToInt32(cWin32APIs.IniReadValue(cStrings.Get(-581462983 ^ -582852631), cStrings.Get(unchecked(-(397288941)) ^ -398191079) + Secquence, localUpdateInifile));
                            updateDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue(cStrings.Get(830180745 >> 2 ^ 206252210), cStrings.Get(-2145147904 ^ -2143916120) + Secquence, localUpdateInifile));
                            updateDetails.Secquence = Secquence;
                            string FilePath = string.Empty;
                            FilePath = updateDetails.UpdateUrl.Substring(updateDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                            if (!Directory.Exists(this.m_LocalSavePath))
                                Directory.CreateDirectory(this.m_LocalSavePath);
                            updateDetails.LocalDownloadPath = Path.Combine(this.m_LocalSavePath, FilePath);
                            updateDetails.UpdateName = FilePath;
                            this.LsUpdates.Add(updateDetails);
                            updateDetails = null;
                        }
                    }
                    else
                    {
                        if (this.oShowUpdateFinishedEvent != null & bRaiseEvents)
                            this.oShowUpdateFinishedEvent(cResourceManager.LoadString(cStrings.Get(-640795099 ^ -639960379)), true, true);
                        return cEnums.eUpdateStatus.UptoDate;
                    }
                }
                if (this.LsUpdates.Count > 0)
                {
                    // Only the first entry decides the result, so a list led by an installer
                    // reports an application update.
                    if (this.LsUpdates[0].UpdateType == 2)
                        return cEnums.eUpdateStatus.NewAppUpdateAvailable;
                    return cEnums.eUpdateStatus.NewUpdateAvailable;
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(1107626848 ^ 1108395854) + ex.Message);
                // Convert.ToInt32 on an empty or non-numeric size throws and ends up here, so a
                // malformed reply is reported as a connection error.
                return cEnums.eUpdateStatus.ConnectionError;
            }
            return cEnums.eUpdateStatus.ConnectionError;
        }

        /// <summary>
        /// Runs the whole download and install on the calling thread. It then raises
        /// oShowUpdateFinishedEvent once with the text for the resulting status, setting bSuccess
        /// only for DownloadSucessFull.
        /// </summary>
        public void StartDownloadUpdates()
        {
            // DownloadUpdates reads oUpdateProgressClass.CustomMessage when it is stopped, so the
            // object must exist before the call.
            if (this.oUpdateProgressClass == null)
                this.oUpdateProgressClass = new cProgressArgs();
            bool bSuccess = false;
            cEnums.eDownloadStatus downloadStatus = DownloadUpdates();
            if (this.oUpdateProgressClass == null)
                this.oUpdateProgressClass = new cProgressArgs();
            switch (downloadStatus)
            {
                case cEnums.eDownloadStatus.DownloadSucessFull:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(-427961085 ^ -429384997));
                    bSuccess = true;
                    break;
                case cEnums.eDownloadStatus.DownloadError:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(-556001399 ^ -557264239));
                    break;
                case cEnums.eDownloadStatus.PartialDownload:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(1364819831 << 4 ^ 360851316));
                    break;
                case cEnums.eDownloadStatus.DownloadAborted:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(830180745 >> 2 ^ 206254928));
                    break;
                case cEnums.eDownloadStatus.InstallError:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(-1315946862 >> 5 ^ -40283756));
                    break;
                case cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace:
                    this.oUpdateProgressClass.CustomMessage = cResourceManager.LoadString(cStrings.Get(unchecked(-1480107593 - -325000354) ^ -1154242865));
                    break;
            }
            // Every finished message is printed on a new line.
            this.oUpdateProgressClass.PrintOnNewLine = true;
            if (this.oShowUpdateFinishedEvent == null)
                return;
            this.oShowUpdateFinishedEvent(this.oUpdateProgressClass.CustomMessage, this.oUpdateProgressClass.PrintOnNewLine, bSuccess);
        }

        /// <summary>
        /// Handles LsUpdates in order. A package whose file already has the expected SHA-1 is
        /// reused; otherwise it is downloaded, then verified again, and its size is recorded. A
        /// stop or a failed download returns at once. A file that still fails the hash sets
        /// PartialDownload and leaves the loop without recording its size; installation still runs,
        /// and an install failure turns the result into InstallError. An empty list throws on the
        /// first index and is caught as DownloadError.
        /// </summary>
        private cEnums.eDownloadStatus DownloadUpdates()
        {
            cEnums.eDownloadStatus finalStatus = cEnums.eDownloadStatus.DownloadSucessFull;
            try
            {
                if (this.m_Stop)
                {
                    if (this.oShowUpdateFinishedEvent != null)
                        this.oShowUpdateFinishedEvent(this.oUpdateProgressClass.CustomMessage, true, true);
                    return cEnums.eDownloadStatus.DownloadAborted;
                }
                // Checks free space on the drive that holds the application data folder before
                // anything is written.
                if (!cWin32APIs.IsMinDiskAvalaible(Directory.GetDirectoryRoot(this.oUtils.getAppDataApplicationPath())))
                    return cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace;
                // Announces package 1 of the total. LsUpdates[0] throws when no check has filled
                // the list.
                this.ExposeTotalEventInitializeProperties(string.Format(cResourceManager.LoadString(cStrings.Get(1580304288 ^ 1579439406)), 1, this.LsUpdates.Count), this.LsUpdates[0].UpdateName, 100, 2, true);
                this.filesRead = 0;
                for (int nIndex = 0; nIndex < this.LsUpdates.Count; nIndex++)
                {
                    if (this.m_Stop)
                    {
                        if (this.oShowUpdateFinishedEvent != null)
                            this.oShowUpdateFinishedEvent(this.oUpdateProgressClass.CustomMessage, true, true);
                        return cEnums.eDownloadStatus.DownloadAborted;
                    }
                    this.filesRead++;
                    this.m_totalBytes = this.m_totalReceived = 0L;
                    cEnums.eDownloadStatus status = cEnums.eDownloadStatus.DownloadError;
                    string downloadFileName = this.LsUpdates[nIndex].UpdateUrl;
                    int DownloadedSize = 0;
                    // A package left by an earlier run that already matches its SHA-1 is not
                    // fetched again. DownloadedSize then takes the advertised TotalSize.
                    if (!this.CheckDownloadedUpdate(this.LsUpdates[nIndex]))
                    {
                        status = this.DownloadFile(downloadFileName, this.LsUpdates[nIndex].LocalDownloadPath, ref DownloadedSize, this.LsUpdates[nIndex].UpdateName, this.LsUpdates[nIndex]);
                    }
                    else
                    {
                        DownloadedSize = this.LsUpdates[nIndex].TotalSize;
                        status = cEnums.eDownloadStatus.DownloadSucessFull;
                    }
                    this.ExposeTotalEventProperties(string.Format(cResourceManager.LoadString(cStrings.Get(1179634503 ^ 1180309961)), this.filesRead, this.LsUpdates.Count), this.LsUpdates[nIndex].UpdateName, this.LsUpdates.Count, this.filesRead, true);
                    if (status.Equals(cEnums.eDownloadStatus.DownloadSucessFull))
                    {
                        // The hash is checked again after the download, because DownloadFile
                        // reports success once the stream ends without checking length or content.
                        if (this.CheckDownloadedUpdate(this.LsUpdates[nIndex]))
                        {
                            // InstallDatabaseUpdates compares this value with TotalSize and stops
                            // at the first package where the two differ.
                            this.LsUpdates[nIndex].DownloadedSize = DownloadedSize;
                            continue;
                        }
                        finalStatus = cEnums.eDownloadStatus.PartialDownload;
                        break;
                    }
                    // Any other status, such as DownloadError or DownloadAborted from
                    // DownloadFile, ends the run without installing.
                    return status;
                }
                // Reached after every package has been verified, or after a PartialDownload break.
                if (!this.InstallDatabaseUpdates())
                    return cEnums.eDownloadStatus.InstallError;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(-1932389170 + 495811087) ^ -1437966923) + ex.Message);
                return cEnums.eDownloadStatus.DownloadError;
            }
            return finalStatus;
        }

        /// <summary>
        /// True only when the file exists and its SHA-1 equals the expected one, compared
        /// case-insensitively through ToLower. A missing file, a null expected hash or a read error
        /// gives false.
        /// </summary>
        public bool CheckDownloadedUpdate(cUpdateDetails oCurrentUpdateFile)
        {
            bool isValidFile = false;
            try
            {
                if (File.Exists(oCurrentUpdateFile.LocalDownloadPath) && this.oUtils.getSha1(oCurrentUpdateFile.LocalDownloadPath).ToLower() == oCurrentUpdateFile.UpdateSha1.ToLower())
                    isValidFile = true;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(901660437 + 428825845) ^ 1331187610) + ex.Message);
            }
            return isValidFile;
        }

        /// <summary>
        /// Streams one URL into localFileName in 16 KB chunks, honoring Pause and Stop between
        /// chunks and reporting progress. The first request is used only for its Content-Length;
        /// the data is read over a second connection opened by WebClient, and both use the
        /// configured proxy. DownloadedSize is passed by reference and grows by each chunk, so the
        /// caller gets the byte count even though the return value is only a status.
        /// </summary>
        private cEnums.eDownloadStatus DownloadFile(string downloadFileName, string localFileName, ref int DownloadedSize, string UpdateName, cUpdateDetails oDetails)
        {
            while (this.Pause)
                Thread.Sleep(200);
            if (this.m_Stop)
                return cEnums.eDownloadStatus.DownloadAborted;
            Stream localStream = null;
            Stream fileStream = null;
            HttpWebResponse objResponse = null;
            using (WebClient webClient = new WebClient())
            {
                try
                {
                    HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(downloadFileName);
                    objRequest.Proxy = (IWebProxy)cGlobal.oScanSettings.LoadProxySettings();
                    objResponse = (HttpWebResponse)objRequest.GetResponse();
                    long ObjectSize = objResponse.ContentLength;
                    webClient.Proxy = (IWebProxy)cGlobal.oScanSettings.LoadProxySettings();
                    localStream = webClient.OpenRead(downloadFileName);
                    // FileMode.Create truncates any earlier partial file. An aborted download
                    // leaves its partial file behind, which then fails the SHA-1 check next time
                    // and is fetched again.
                    fileStream = new FileStream(localFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                    int chunkSize = 0;
                    double receivedBytes = 0.0;
                    double progressPercentage = 0.0;
                    byte[] byteBuffer = new byte[16384];
                    while ((chunkSize = localStream.Read(byteBuffer, 0, byteBuffer.Length)) > 0)
                    {
                        while (this.Pause)
                            Thread.Sleep(200);
                        if (this.m_Stop)
                            return cEnums.eDownloadStatus.DownloadAborted;
                        // The percentage uses the bytes written before this chunk, so the first
                        // report shows 0 and each report lags by one chunk. For a 32768-byte file,
                        // the second chunk reports 16384 * (100 / 32768) = 50.0.
                        if (receivedBytes > 0.0)
                            progressPercentage = Math.Round((double)DownloadedSize * (100.0 / (double)ObjectSize), 1);
                        // Type 2 picks the installer message and other types pick the database
                        // message. Sizes are shown in kilobytes, rounded to one decimal.
                        if (this.oShowUpdateProgress != null)
                            this.ExposeEventProperties(string.Format(cResourceManager.LoadString(oDetails.UpdateType == 2 ? cStrings.Get(unchecked(-1268799439 + 1728780656) ^ 461312607) : cStrings.Get(~1661095840 ^ -1662491749)), Math.Round(receivedBytes / 1024.0, 1), Math.Round((double)ObjectSize / 1024.0, 1), progressPercentage), downloadFileName, Convert.ToInt32(Math.Round((double)ObjectSize / 1024.0, 1)), Convert.ToInt32(Math.Round(receivedBytes / 1024.0, 1)), false);
                        fileStream.Write(byteBuffer, 0, chunkSize);
                        receivedBytes += (double)chunkSize;
                        DownloadedSize += chunkSize;
                    }
                    // Final report after the stream ends, now including the last chunk: 32768 of
                    // 32768 bytes gives 100.0.
                    if (this.oShowUpdateProgress != null)
                    {
                        progressPercentage = Math.Round((double)DownloadedSize * (100.0 / (double)ObjectSize), 1);
                        this.ExposeEventProperties(string.Format(cResourceManager.LoadString(cStrings.Get(~-2084618086 ^ 2085973153)), Math.Round(receivedBytes / 1024.0, 1), Math.Round((double)ObjectSize / 1024.0, 1), progressPercentage), downloadFileName, Convert.ToInt32(Math.Round((double)ObjectSize / 1024.0, 1)), Convert.ToInt32(Math.Round(receivedBytes / 1024.0, 1)), false);
                    }
                }
                catch (Exception ex)
                {
                    this.oUtils.WriteToFile(string.Format(cStrings.Get(unchecked(194546208 - 797401061) ^ -603652485), this, ex.Message));
                    // Network, file and proxy errors all become DownloadError, which makes
                    // DownloadUpdates end the run.
                    return cEnums.eDownloadStatus.DownloadError;
                }
                finally
                {
                    // The finally block also runs on the Stop and error returns, so the response
                    // and both streams are closed on every path.
                    if (objResponse != null)
                        objResponse.Close();
                    if (localStream != null)
                        localStream.Close();
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            return cEnums.eDownloadStatus.DownloadSucessFull;
        }

        /// <summary>
        /// Fetches a URL as text using the configured proxy. On failure it returns false, and
        /// PageContent holds the exception message instead of page text; that message is also
        /// logged with the URL.
        /// </summary>
        public bool DownloadWebPage(string Url, out string PageContent)
        {
            PageContent = string.Empty;
            try
            {
                HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(Url);
                objRequest.Proxy = (IWebProxy)cGlobal.oScanSettings.LoadProxySettings();
                WebResponse objResponse = objRequest.GetResponse();
                Stream stream = objResponse.GetResponseStream();
                StreamReader objStreamReader = new StreamReader(stream);
                PageContent = objStreamReader.ReadToEnd();
                objStreamReader.Close();
                stream.Close();
                objResponse.Close();
                return true;
            }
            catch (Exception ex)
            {
                PageContent = ex.Message;
                this.oUtils.WriteToFile(cStrings.Get(unchecked(-544522520 + -317584923) ^ -863462389) + Url + cStrings.Get(-434085253 ^ -432687487) + PageContent);
                return false;
            }
        }

        /// <summary>
        /// Installs the verified packages in list order, dispatching on UpdateType, then runs
        /// buildIndex, reloads the version and rebuilds the caches. A package whose DownloadedSize
        /// differs from TotalSize is logged and ends the loop, while the packages before it stay
        /// installed. CompleteDbUpdated keeps the outcome of the last database package handled and
        /// starts false, so a mismatch on the first package, or a list holding only an installer,
        /// returns false. A failed incremental extraction returns false at once.
        /// </summary>
        internal bool InstallDatabaseUpdates()
        {
            try
            {
                bool CompleteDbUpdated = false;
                foreach (cUpdateDetails oUpdateDetails in LsUpdates)
                {
                    if (oUpdateDetails.TotalSize != oUpdateDetails.DownloadedSize)
                    {
                        this.oUtils.WriteToFile(cStrings.Get(-1387254072 ^ -1387922488) + oUpdateDetails.UpdateName);
                        break;
                    }
                    if(oShowUpdateInstallEvent!=null)
                       oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString(oUpdateDetails.UpdateType == 2 ? cStrings.Get(813873532 ^ 815225894) : cStrings.Get(1605583368 ^ 1604757330)), oUpdateDetails.Secquence, this.LsUpdates.Count), true);
                    // The installer runs on a new thread while Application.Exit asks the Windows
                    // Forms message loops to close; this loop still goes on to any later package.
                    if (oUpdateDetails.UpdateType == 2)
                    {
                        Thread thThread = new Thread(this.InstallApplicationUpdate);
                        thThread.Start(oUpdateDetails);
                        Application.Exit();
                    }
                    else if (oUpdateDetails.UpdateType == 1)
                    {
                        CompleteDbUpdated = this.InstallCompleteDatabase(oUpdateDetails);
                    }
                    else
                    {
                        string saveDir = Path.GetDirectoryName(oUpdateDetails.LocalDownloadPath);
                        // The archive must contain a database named after the package:
                        // "defs_42.rar" expects "defs_42.db" in the same folder.
                        string extractFilename = Path.GetFileNameWithoutExtension(oUpdateDetails.UpdateName) + ".db";

                        // A leftover copy from an earlier run is removed, so the connection below
                        // opens the file just extracted.
                        if (File.Exists(Path.Combine(saveDir, extractFilename)))
                            File.Delete(Path.Combine(saveDir, extractFilename));

                        if (!this.oUnRar.ExtractArchive(oUpdateDetails.LocalDownloadPath, saveDir, sPwd))
                        {
                            CompleteDbUpdated = false;
                            return false;
                        }

                        cSQliteFunction oSqlTempDa = new cSQliteFunction();
                        oSqlTempDa.CreateConnection(saveDir, extractFilename, false, false);

                        // A non-empty deletion table in the update decides both whether removals
                        // run and whether the signature inserts wait until after them.
                        bool bDeleteList = oSqlTempDa.getCount(cStrings.Get(1364819831 << 4 ^ 360846076), "id > 0", cStrings.Get(unchecked(-816185914 - -1045275227) ^ 229788327)) > 0;

                        #region SpywareList

                        // Rows in the update's spyware list table are new entries to add to the
                        // main list.
                        if (oSqlTempDa.getCount(cStrings.Get(unchecked(-1932389170 + 495811087) ^ -1437963439), "id > 0", cStrings.Get(~-465848045 ^ 466723654)) > 0)
                        {
                            InsertSpywareList("id >= 0", cStrings.Get(unchecked(-(980053799)) ^ -981436697), cStrings.Get(~-2084618086 ^ 2085969693), saveDir, extractFilename);

                            // With a delete list, the signatures are inserted once, after its
                            // removals, in the DeleteList region below.
                            if (!bDeleteList)
                            {
                                InsertSpywareSignature("id >=0 ", cEnums.eDbType.Cookies, saveDir, extractFilename, ref this.Hs_Cookies_AdditionList);
                                InsertSpywareSignature("id >=0 ", cEnums.eDbType.FilePaths, saveDir, extractFilename, ref this.Hs_FilePath_AdditionList);
                                InsertSpywareSignature("id >=0 ", cEnums.eDbType.Md5, saveDir, extractFilename, ref this.Hs_Md5_AdditionList);
                                InsertSpywareSignature("id >= 0", cEnums.eDbType.Registry, saveDir, extractFilename, ref this.Hs_Registry_AdditionList);
                                InsertSpywareSignature("id >= 0", cEnums.eDbType.FileSignature, saveDir, extractFilename, ref this.Hs_FileSign_AdditionList);
                                InsertSpywareSignature("id >= 0", cEnums.eDbType.Folders, saveDir, extractFilename, ref this.Hs_Folder_AdditionList);
                            }
                            CompleteDbUpdated = true;
                        }

                        #endregion

                        #region DeleteList

                        // Removals run for every type before any insert. FilePaths entries match
                        // on hash_name; the other types match on id.
                        if (bDeleteList)
                        {

                            RemoveSpywareDetails("id >=0", cEnums.eDbType.Cookies, "id", saveDir, extractFilename, ref Hs_Cookies_DeletionList);
                            RemoveSpywareDetails("id >=0", cEnums.eDbType.FilePaths, "hash_name", saveDir, extractFilename, ref Hs_FilePaths_DeletionList);
                            RemoveSpywareDetails("id >=0", cEnums.eDbType.Md5, "id", saveDir, extractFilename, ref Hs_Md5_DeletionList);
                            RemoveSpywareDetails("id >=0", cEnums.eDbType.Registry, "id", saveDir, extractFilename, ref Hs_Registry_DeletionList);
                            RemoveSpywareDetails("id >=0", cEnums.eDbType.FileSignature, "id", saveDir, extractFilename, ref Hs_FileSign_DeletionList);
                            RemoveSpywareDetails("id >=0", cEnums.eDbType.Folders, "id", saveDir, extractFilename, ref Hs_Folder_DeletionList);

                            InsertSpywareSignature("id >=0 ", cEnums.eDbType.Cookies, saveDir, extractFilename, ref this.Hs_Cookies_AdditionList);
                            InsertSpywareSignature("id >= 0 ", cEnums.eDbType.FilePaths, saveDir, extractFilename, ref this.Hs_FilePath_AdditionList);
                            InsertSpywareSignature("id >= 0 ", cEnums.eDbType.Md5, saveDir, extractFilename, ref this.Hs_Md5_AdditionList);
                            InsertSpywareSignature("id >= 0 ", cEnums.eDbType.Registry, saveDir, extractFilename, ref this.Hs_Registry_AdditionList);
                            InsertSpywareSignature("id >= 0", cEnums.eDbType.FileSignature, saveDir, extractFilename, ref this.Hs_FileSign_AdditionList);
                            InsertSpywareSignature("id >= 0", cEnums.eDbType.Folders, saveDir, extractFilename, ref this.Hs_Folder_AdditionList);
                        }

                        #endregion

                        // The first row of this result names a table and a column in the main
                        // spyware database. The row whose column equals 'spyware.db' is deleted
                        // there.
                        DataSet oDs = oSqlTempDa.SelectData(cStrings.Get(2143285323 ^ -2143530872 ^ -6925407));
                        if (oDs.Tables[0].Rows.Count > 0)
                        {

                            // CreateConnection switches oSqlTempDa from the update file to the
                            // main spyware database before the delete.
                            oSqlTempDa.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);
                            oSqlTempDa.deleteData("DELETE FROM " + oDs.Tables[0].Rows[0][0].ToString() + " WHERE " + oDs.Tables[0].Rows[0][1].ToString() + " = 'spyware.db'");
                        }

                        // The extracted database is deleted after merging, but the downloaded
                        // archive is kept. A later run can therefore skip downloading it again
                        // while its SHA-1 still matches.
                        if (File.Exists(Path.Combine(saveDir, extractFilename)))
                            File.Delete(Path.Combine(saveDir, extractFilename));
                        oDs.Dispose();
                        CompleteDbUpdated = true;
                    }
                }
                // Runs even when the loop stopped early on a size mismatch.
                this.buildIndex();
                if (!CompleteDbUpdated)
                    return CompleteDbUpdated;
                //Installed now
                this.GetDatabaseVersionDetails(out m_CurrentUpdateVersion, out m_CurrentVersionDate);
                // The globals follow the fresh values, so other code sees the new version and
                // date.
                cGlobal.DATABASE_VERSION = m_CurrentUpdateVersion;
                cGlobal.DATABASE_DATE = m_CurrentVersionDate;
                // The install only counts as done when every cache rebuild also succeeds.
                return this.UpdateBinFiles();

            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(279863657 - -544443777) ^ 825506658) + ex.Message);
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Joins nine stored SQL fragments into one statement and runs it through deleteData on the
        /// main connection. An error is logged and not passed on, so installation continues.
        /// </summary>
        public void buildIndex()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(cStrings.Get(unchecked(-(2086545686)) ^ -2085354668));
                sb.Append(cStrings.Get(unchecked(-1174820424 + 2054141350) ^ 880577204));
                sb.Append(cStrings.Get(-932911704 ^ -932105460));
                sb.Append(cStrings.Get(30321408 ^ 31161404));
                sb.Append(cStrings.Get(~-1531089300 ^ 1532446323));
                sb.Append(cStrings.Get(unchecked(-(-720503418)) ^ 719837926));
                sb.Append(cStrings.Get(unchecked(-1289295330 - -1126342340) ^ -161721898));
                sb.Append(cStrings.Get(1469137680 ^ 1468308132));
                sb.Append(cStrings.Get(-1728296713 << 1 ^ 837635498));
                oSqlFunc.deleteData(sb.ToString());
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(-891862319 - -1749165027) ^ 856472282) + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same pattern as buildIndex, with its own nine stored fragments.
        /// </summary>
        public void CreateIndexIfNotExists()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(cStrings.Get(332004004 ^ 333197082));
                sb.Append(cStrings.Get(~-1897625975 ^ 1896785402));
                sb.Append(cStrings.Get(1518279876 ^ 1516945878));
                sb.Append(cStrings.Get(1469137680 ^ 1468309138));
                sb.Append(cStrings.Get(448232737 >> 1 ^ 223241066));
                sb.Append(cStrings.Get(unchecked(-(-2103645302)) ^ 2104937204));
                sb.Append(cStrings.Get(unchecked(-(2085439892)) ^ -2086180706));
                sb.Append(cStrings.Get(unchecked(790430833 - -2137326850) ^ -1365780959));
                sb.Append(cStrings.Get(1580304288 ^ 1579441124));
                oSqlFunc.deleteData(sb.ToString());
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(901660437 + 428825845) ^ 1331183716) + ex.Message);
            }
        }
       
        /// <summary>
        /// Thread entry point that takes the cUpdateDetails as an object, as Thread.Start(object)
        /// requires. It starts the downloaded file with passive, no-restart update switches.
        /// Because WaitForProcessToFinish is false, it returns as soon as the process has started.
        /// </summary>
        public void InstallApplicationUpdate(object oDetails)
        {
            try
            {
                cUpdateDetails currentUpdateDetails = (cUpdateDetails)oDetails;
                bool WaitForProcessToFinish = false;
                string ApplicationPath = string.Empty;
                string InstallArguments = string.Empty;

                ApplicationPath = currentUpdateDetails.LocalDownloadPath;
                InstallArguments = " /passive /norestart /doupdate";

                Process oInstallProcess = new Process();
                oInstallProcess.StartInfo.FileName = ApplicationPath;
                oInstallProcess.StartInfo.Arguments = InstallArguments;
                // A major version above 5 means Windows Vista or later; only then is the "open"
                // verb set.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    oInstallProcess.StartInfo.Verb = "open";
                }

                oInstallProcess.Start();
                if (WaitForProcessToFinish)
                {
                    oInstallProcess.WaitForExit();
                    oInstallProcess.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format(cStrings.Get(182836389 ^ 183501643), this, ex.Message));
            }
        }

        /// <summary>
        /// Unpacks a complete database archive into cGlobal.DATABASE_PATH, deletes every cached
        /// .bin file there and renames the extracted .tmp files. Removing the caches makes
        /// UpdateBinFiles take its no-cache branch and rebuild all of them from the new databases.
        /// Returns false when extraction fails or an unexpected error occurs. When the archive file
        /// is absent, nothing is done and the result is true.
        /// </summary>
        public bool InstallCompleteDatabase(cUpdateDetails oCompleteDbDetails)
        {
            
            //Complete database installations
            try
            {
                string ComplteDbFilePath = oCompleteDbDetails.LocalDownloadPath;
                string ComplteDbExtractPath = cGlobal.DATABASE_PATH;

                if (File.Exists(ComplteDbFilePath))
                {
                    if (oUnRar.ExtractArchive(ComplteDbFilePath, ComplteDbExtractPath, sPwd))
                    {
                        string[] files = Directory.GetFiles(ComplteDbExtractPath, "*.bin");
                        foreach (string file in files)
                            File.Delete(file);

                        files = Directory.GetFiles(ComplteDbExtractPath, "*.tmp");
                        foreach (string file in files)
                        {
                            try
                            {
                                // Files whose names start with "spyware" are left alone. Every
                                // other .tmp file is moved onto one fixed name, replacing any
                                // existing file, so with several such files the last one moved
                                // remains.
                                if (!Path.GetFileNameWithoutExtension(file).StartsWith("spyware"))
                                {
                                    string lastFileName = Path.Combine(ComplteDbExtractPath, cStrings.Get(~1661095840 ^ -1662496729));
                                    if (File.Exists(lastFileName))
                                        File.Delete(lastFileName);
                                    File.Move(file, lastFileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed move is only logged, and the loop goes on with the next
                                // .tmp file.
                                this.oUtils.WriteToFile(string.Format("cXUpdate.InstallCompleteDatabase ERROR: {0}", ex.Message));
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("CXSevenZip.InstallCompleteDatabase() ERROR : {0}", ex.Message));
                return false;
            }
            return true;
        }

        private void oSevenZip_oShowProgress(cProgressArgs oProgress)
        {
        }

        /// <summary>
        /// Rebuilds one type's cache from its database when this update added or removed any
        /// signatures of that type. When both sets are empty it reports success without doing any
        /// work. A null set throws, which is logged and reported as failure.
        /// </summary>
        internal bool ReCreateBinFile<T>(cEnums.eDbType oDbType, ref ICollection<T> hsDeleteItems, ref ICollection<T> hsAddItems,bool CreateFilesIfNotExists)
        {
            bool ReturnStatus = false;

            try
            {
                if (hsDeleteItems.Count > 0 || hsAddItems.Count > 0)
                {
                    // The scan caches each set as cMalwareInfo<T> entries (value and spyware id),
                    // which these lists of bare values cannot give; the definitions database
                    // already holds the added and lacks the removed signatures, so the cache is
                    // made again from it.
                    ReturnStatus = this.oSerializer.SerializeDataFromDB<T>(oDbType);
                }
                else
                    ReturnStatus = true;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("cXUpdator.reCreateBinFile ERR : {0}",ex.Message ));
                ReturnStatus = false;
            }
            return ReturnStatus;
        }

        /// <summary>
        /// Keeps the first occurrence of each value in the original order: [3, 1, 3, 2, 1] gives
        /// [3, 1, 2]. The dictionary serves only for key lookup, and a null element of a reference
        /// type throws because dictionary keys cannot be null.
        /// </summary>
        internal List<T> RemoveDuplicates<T>(List<T> input)
        {
            List<T> output = new List<T>(input.Count);

            Dictionary<T, object> hasht = new Dictionary<T, object>();

            foreach (T curValue in input)
            {
                if (!hasht.ContainsKey(curValue))
                {
                    output.Add(curValue);
                    hasht.Add(curValue,null);
                }
            }
            return output;
        }

        /// <summary>
        /// Reports a message only, with an empty item and zero counts.
        /// </summary>
        internal void ExposeEventProperties(string CustomMessage,  bool PrintOnNewLine)
        {
            this.ExposeEventProperties(CustomMessage, string.Empty, 0, 0, PrintOnNewLine);
        }

        /// <summary>
        /// Raises oShowUpdateProgress only when a handler is attached; otherwise the shared
        /// progress object is left untouched.
        /// </summary>
        internal void ExposeEventProperties(string CustomMessage,  string ScanItem, int TotalCount, int CurrentProgress ,bool PrintOnNewLine)
        {
            if (this.oShowUpdateProgress != null)
            {
                if (this.oUpdateProgressClass == null)
                    this.oUpdateProgressClass = new cProgressArgs();
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.MaxCount = TotalCount;
                this.oUpdateProgressClass.Progress = CurrentProgress;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                this.oUpdateProgressClass.StartTime = DateTime.Now;
                this.oShowUpdateProgress(this.oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Fills the shared object in the same way as ExposeEventProperties, but for the
        /// total-initialized event. That event always receives true as its print flag, while the
        /// object's PrintOnNewLine keeps the value passed in.
        /// </summary>
        internal void ExposeTotalEventInitializeProperties(string CustomMessage, string ScanItem, int TotalCount, int CurrentProgress, bool PrintOnNewLine)
        {
            if (this.oShowUpdateTotalInitializedEvent != null)
            {
                if (this.oUpdateProgressClass == null)
                    this.oUpdateProgressClass = new cProgressArgs();
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.MaxCount = TotalCount;
                this.oUpdateProgressClass.Progress = CurrentProgress;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                this.oUpdateProgressClass.StartTime = DateTime.Now;
                this.oShowUpdateTotalInitializedEvent(this.oUpdateProgressClass, true);
            }
        }

        /// <summary>
        /// Fills the shared object for per-package total progress, and only when a handler is
        /// attached.
        /// </summary>
        internal void ExposeTotalEventProperties(string CustomMessage, string ScanItem, int TotalCount, int CurrentProgress, bool PrintOnNewLine)
        {
            if (this.oShowUpdateTotalProgress != null)
            {
                if (this.oUpdateProgressClass == null)
                    this.oUpdateProgressClass = new cProgressArgs();
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.MaxCount = TotalCount;
                this.oUpdateProgressClass.Progress = CurrentProgress;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                this.oUpdateProgressClass.StartTime = DateTime.Now;
                this.oShowUpdateTotalProgress(this.oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Brings every .bin cache in line with the databases after an install. With no caches
        /// present, all six are built straight from the databases. Otherwise each existing cache
        /// whose base name matches a signature type goes to ReCreateBinFile, which rebuilds it only
        /// if its sets are non-empty. All twelve signature sets are then cleared, so the next
        /// install starts empty.
        /// </summary>
        internal bool UpdateBinFiles()
        {
            // False when any cache could not be made, so the update is not reported as done.
            bool bResult = true;
            try
            {
                
                //Check for disk availability before starting
                if (!cWin32APIs.IsMinDiskAvalaible(200UL))
                {
                    if (this.oShowUpdateFinishedEvent != null)
                        this.oShowUpdateFinishedEvent(cResourceManager.LoadString(cStrings.Get(unchecked(-1480107593 - -325000354) ^ -1154246777)), true, false);
                    return false;
                }

                DirectoryInfo oDir = new DirectoryInfo(cGlobal.DATABASE_PATH);
                var totalFiles = oDir.GetFiles("*.bin").Length;
                int progressCount = 0;
                // No caches exist, for example right after InstallCompleteDatabase deleted them,
                // so each type is serialized from its database. Because &= does not short-circuit,
                // the remaining types are still built after a failure.
                if (totalFiles == 0)
                {
                    if (oShowUpdateInstallEvent != null)
                        oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString(cStrings.Get(~-465848045 ^ 466727924))), false);
                    bResult &= oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Cookies);
                    bResult &= oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FilePaths);
                    bResult &= oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FileSignature);
                    bResult &= oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Folders);
                    bResult &= oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Md5);
                    if (oShowUpdateInstallEvent != null)
                        oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString(cStrings.Get(1165752086 ^ 1164837390))), false);
                    bResult &= oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Registry);
                }
                else
                {
                    foreach (var fi in oDir.GetFiles("*.bin"))
                    {
                        progressCount++;
                        if (oShowUpdateInstallEvent != null)
                            oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString(cStrings.Get(unchecked(-544522520 + -317584923) ^ -863453739)),progressCount ,totalFiles), false);

                        // Takes the base name before the first dot, lowercased: "Md5.bin" gives
                        // "md5", which matches eDbType.Md5 lowercased. A name without a dot is
                        // used unchanged, and names that match no type are skipped.
                        string fileName = (fi.Name.IndexOf(".") != -1) ? fi.Name.Remove(fi.Name.IndexOf(".")).ToLower() : fi.Name;

                        if (fileName.Equals(cEnums.eDbType.Md5.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<ulong>(cEnums.eDbType.Md5, ref Hs_Md5_DeletionList, ref Hs_Md5_AdditionList, true);

                        else if (fileName.Equals(cEnums.eDbType.Registry.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<string>(cEnums.eDbType.Registry, ref Hs_Registry_DeletionList, ref Hs_Registry_AdditionList, true);

                        else if (fileName.Equals(cEnums.eDbType.FilePaths.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<ulong>(cEnums.eDbType.FilePaths, ref Hs_FilePaths_DeletionList, ref Hs_FilePath_AdditionList, true);

                        else if (fileName.Equals(cEnums.eDbType.Folders.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<ulong>(cEnums.eDbType.Folders, ref Hs_Folder_DeletionList, ref Hs_Folder_AdditionList, true);

                        else if (fileName.Equals(cEnums.eDbType.FileSignature.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<ulong>(cEnums.eDbType.FileSignature, ref Hs_FileSign_DeletionList, ref Hs_FileSign_AdditionList, true);

                        else if (fileName.Equals(cEnums.eDbType.Cookies.ToString().ToLower()))
                            bResult &= this.ReCreateBinFile<string>(cEnums.eDbType.Cookies, ref Hs_Cookies_DeletionList, ref Hs_Cookies_AdditionList, true);
                    }
                }

                #region Clear Delete and Additon List

                if (Hs_Cookies_AdditionList != null)        { Hs_Cookies_AdditionList.Clear(); }
                if (Hs_FileSign_AdditionList != null)       { Hs_FileSign_AdditionList.Clear(); }
                if (Hs_Folder_AdditionList != null)         { Hs_Folder_AdditionList.Clear(); }
                if (Hs_Registry_AdditionList != null)       { Hs_Registry_AdditionList.Clear(); }
                if (Hs_FilePath_AdditionList != null)       { Hs_FilePath_AdditionList.Clear(); }
                if (Hs_Md5_AdditionList != null)            { Hs_Md5_AdditionList.Clear(); }

                if (Hs_Cookies_DeletionList != null)        { Hs_Cookies_DeletionList.Clear(); }
                if (Hs_FileSign_DeletionList != null)       { Hs_FileSign_DeletionList.Clear(); }
                if (Hs_Folder_DeletionList != null)         { Hs_Folder_DeletionList.Clear(); }
                if (Hs_Registry_DeletionList != null)       { Hs_Registry_DeletionList.Clear(); }
                if (Hs_FilePaths_DeletionList != null)      { Hs_FilePaths_DeletionList.Clear(); }
                if (Hs_Md5_DeletionList != null)            { Hs_Md5_DeletionList.Clear(); }

                // Forces a garbage collection so the memory held by the cleared sets is released.
                GC.Collect();
                #endregion
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(cStrings.Get(unchecked(-(-2045070895)) ^ 2045815919) + ex.Message);
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Copies every row that sQuery returns from the update database into tableName of the main
        /// database, in one transaction through a data adapter. Columns are matched by position.
        /// The adapter is filled from a select on tableName plus a stored suffix, and the command
        /// builder supplies the insert command that Update uses for the new rows.
        /// </summary>
        internal void InsertSpywareList(string sQuery, string tableName, string MainDatabaseName, string UpdateDbPath, string updateDataBaseName)
        {
            cSQliteFunction oMainSqlTempDa = new cSQliteFunction();
            oMainSqlTempDa.CreateConnection(UpdateDbPath, updateDataBaseName, false, false);
            DataSet ds = null;

            #region Update MainDB

            SQLiteConnection oSqlConnection = new SQLiteConnection(oMainSqlTempDa.CreateConnectionString(MainDatabaseName, false, false));
            oSqlConnection.Open();
            using (SQLiteTransaction transaction = oSqlConnection.BeginTransaction())
            {
                try
                {
                    SQLiteDataAdapter sqlDataAdapaterNew = new SQLiteDataAdapter(new SQLiteCommand("select * from " + tableName + cStrings.Get(1372376091 << 2 ^ 1193735058), oSqlConnection));
                    new SQLiteCommandBuilder(sqlDataAdapaterNew);
                    ds = new DataSet();
                    sqlDataAdapaterNew.Fill(ds);

                    DataSet dataSet = oMainSqlTempDa.SelectData(sQuery);
                    for (int rowCount = 0; rowCount < dataSet.Tables[0].Rows.Count; rowCount++)
                    {
                        try
                        {
                            DataRow dataReaderRow = ds.Tables[0].NewRow();
                            // Uses the main table's column count, so update rows must carry at
                            // least that many columns in the same order. With three main columns,
                            // fields 0 to 2 are copied.
                            for (int fieldCount = 0; fieldCount < ds.Tables[0].Columns.Count; fieldCount++)
                            {
                                dataReaderRow[fieldCount] = dataSet.Tables[0].Rows[rowCount][fieldCount];
                            }
                            ds.Tables[0].Rows.Add(dataReaderRow);
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile("ERR:" + ex.Message);
                            transaction.Rollback();
                        }
                    }
                    sqlDataAdapaterNew.Update(ds.Tables[0]);
                    transaction.Commit();
                    dataSet.Clear();
                    dataSet.Dispose();
                }
                catch (Exception ex)
                {
                    this.oUtils.WriteToFile("ERR :" + ex.Message);
                    transaction.Rollback();
                }
                finally
                {
                    oSqlConnection.Close();
                    ds.Clear();
                    ds.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// True when a cache file named after the enum value, such as "Md5.bin", exists in the
        /// database folder.
        /// </summary>
        internal bool BinFileExists(cEnums.eDbType oBinFileType)
        {
            return File.Exists(Path.Combine(cGlobal.DATABASE_PATH, oBinFileType.ToString()+ ".bin"));
        }

        /// <summary>
        /// Inserts the rows sQuery returns from the update database into that type's signature
        /// database, in one transaction. When the type's .bin cache exists, each value also goes
        /// into HsAdditionList so UpdateBinFiles knows to rebuild that cache. HsAdditionList is
        /// passed by ref, so a set created here replaces the caller's null field.
        /// </summary>
        internal void InsertSpywareSignature<T>(string sQuery,cEnums.eDbType oDbType, string UpdateDbPath, string updateDataBaseName, ref ICollection<T> HsAdditionList)
        {
            bool isunInstall = this.BinFileExists(oDbType);

            cSQliteFunction oMainSqlTempDa = new cSQliteFunction();
            oMainSqlTempDa.CreateConnection(UpdateDbPath, updateDataBaseName, false, false);
            DataSet ds = oMainSqlTempDa.SelectData(sQuery);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The target file is chosen by type through EnumUtils.DBFileNameValueOf, so each
                // signature type lives in its own database file.
                SQLiteConnection oSqlConnection = new SQLiteConnection(oMainSqlTempDa.CreateConnectionString(EnumUtils.DBFileNameValueOf(oDbType), false, false));
                oSqlConnection.Open();
                using (SQLiteTransaction transaction = oSqlConnection.BeginTransaction())
                {
                    try
                    {
                        DataSet dsTemp = null;
                        // The table name is the enum's name: with oDbType Md5, the select starts
                        // "select * from Md5".
                        SQLiteCommand sqlselectcmd = new SQLiteCommand("select * from " + oDbType + cStrings.Get(1580304288 ^ 1579435102), oSqlConnection);
                        SQLiteDataAdapter sqlDataAdapapter = new SQLiteDataAdapter(sqlselectcmd);
                        SQLiteCommandBuilder sqlCommandBuilderr = new SQLiteCommandBuilder(sqlDataAdapapter);
                        dsTemp = new DataSet();
                        sqlDataAdapapter.Fill(dsTemp);
                        if (HsAdditionList == null)
                        {
                            // A new set follows the same configuration rule as the constructor,
                            // and a List is presized for the rows about to be added.
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                                HsAdditionList = new HashSet<T>();
                            else
                                HsAdditionList = new List<T>(ds.Tables[0].Rows.Count);
                        }

                        for (int rowCount = 0; rowCount < ds.Tables[0].Rows.Count; rowCount++)
                        {
                            try
                            {
                                DataRow drTemp = dsTemp.Tables[0].NewRow();
                                
                                // Only columns 0 and 1 are copied, by position, so the target
                                // table's first two columns must line up with the update rows.
                                drTemp[0] = ds.Tables[0].Rows[rowCount][0];
                                drTemp[1] = ds.Tables[0].Rows[rowCount][1];
                                dsTemp.Tables[0].Rows.Add(drTemp);

                                if (isunInstall)
                                {    
                                    // String types store the text from oUtils.EncryptString. For
                                    // ulong, the value goes through Int64 and a cast to ulong,
                                    // which in the default unchecked context turns a stored -1
                                    // into 18446744073709551615.
                                    if (typeof(T) != typeof(ulong))
                                        HsAdditionList.Add((T)Convert.ChangeType(oUtils.EncryptString(ds.Tables[0].Rows[rowCount][1].ToString()),typeof(T)));
                                    else
                                        HsAdditionList.Add((T)Convert.ChangeType((ulong)Convert.ToInt64(ds.Tables[0].Rows[rowCount][1]), typeof(T)));
                                }

                            }
                            catch (Exception ex)
                            {
                                this.oUtils.WriteToFile("cXUpdator.InsertSpywareSignature ERR : " + ex.Message);
                                transaction.Rollback();
                                break;
                            }
                        }
                        sqlDataAdapapter.Update(dsTemp.Tables[0]);
                        transaction.Commit();
                        sqlDataAdapapter.Dispose();
                        sqlselectcmd.Dispose();
                        sqlCommandBuilderr.Dispose();
                        dsTemp.Clear();
                        dsTemp.Dispose();
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile("cXUpdator.InsertSpywareSignature ERR : " + ex.Message);
                        transaction.Rollback();
                    }
                    finally
                    {
                        oSqlConnection.Close();
                        ds.Clear();
                        ds.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one delete on the main database, removing rows of tableName whose FieldName
        /// appears among the spyware_id values of the same table in the update database, limited to
        /// the matching Database_Catalog. The update database's full path serves as the schema
        /// qualifier, so with table Md5 and field id the statement reads "delete from main.Md5
        /// where id in (select spyware_id from &lt;path&gt;.Md5 where ...)".
        /// </summary>
        internal void RemoveSpywareList(string sWhereClause, string tableName, string FieldName, string MainDatabaseName, string UpdateDbPath, string updateDataBaseName)
        {
            try
            {
                cSQliteFunction oMainSqlTempDa = new cSQliteFunction();
                oMainSqlTempDa.CreateConnection(UpdateDbPath, updateDataBaseName, false, false);
                
                cSQliteFunction oMainSqlDa = new cSQliteFunction();
                oMainSqlDa.CreateConnection(MainDatabaseName, false, false);
                oMainSqlDa.deleteData(string.Format("delete from main.{1} where {2} in (select spyware_id from  {0}.{1} where {3}) and Database_Catalog = '{1}'",Path.Combine(UpdateDbPath,updateDataBaseName),tableName, FieldName ,sWhereClause));
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("cXUpdator.RemoveSpywareList() ERR : " + ex.Message);
            }
        }

        /// <summary>
        /// Removes from a type's database the entries listed in the update database. When the
        /// type's .bin cache exists, each value from column 0 is first added to HsDeletionList,
        /// encrypted for string types, so UpdateBinFiles rebuilds that cache. With no rows, only
        /// the update connection is closed and nothing is deleted. Errors are logged and not passed
        /// on, so installation moves on to the next type.
        /// </summary>
        internal void RemoveSpywareDetails<T>(string sQuery,cEnums.eDbType oDbType, string FieldName, string UpdateDbPath, string updateDataBaseName, ref ICollection<T> HsDeletionList)
        {
            try
            {
                bool isUnInstall = this.BinFileExists(oDbType);

                cSQliteFunction oMainSqlTempDa = new cSQliteFunction();
                oMainSqlTempDa.CreateConnection(UpdateDbPath, updateDataBaseName, false, false);

                SQLiteDataReader sdr = oMainSqlTempDa.SelectDataReader(sQuery);
                if (sdr.HasRows)
                {
                    if (isUnInstall)
                    {
                        // The set is used without a null check; the constructor created it, and
                        // UpdateBinFiles only clears it.
                        while (sdr.Read())
                        {
                            //To avoid Unbox casting of non ulong data types
                            if (typeof(T) != typeof(ulong))
                                HsDeletionList.Add((T)Convert.ChangeType(oUtils.EncryptString(sdr.GetString(0)), typeof(T)));
                            else
                                HsDeletionList.Add((T)Convert.ChangeType((ulong)sdr.GetInt64(0), typeof(T)));
                        }
                    }
                    // The reader is consumed before the update connection closes. The delete then
                    // runs on a separate connection to the type's database, with the update file
                    // path, type name and field name filled into a stored format.
                    oMainSqlTempDa.DatabaseConnection.Close();

                    cSQliteFunction oMainSqlDa = new cSQliteFunction();
                    oMainSqlDa.CreateConnection(EnumUtils.DBFileNameValueOf(oDbType), false, false);
                    oMainSqlDa.deleteData(string.Format(cStrings.Get(1753245483 ^ 1754628879), Path.Combine(UpdateDbPath, updateDataBaseName), oDbType, FieldName));
                }
                else
                {
                    oMainSqlTempDa.DatabaseConnection.Close();
                }
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("cXUpdator.RemoveSpywareDetails() ERR :" + ex.Message);
            }
        }
    }
}
