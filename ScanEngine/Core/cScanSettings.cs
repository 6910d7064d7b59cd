/*
 * Keeps the scanner's user settings in a local SQLite database and mirrors some of them into the
 * registry and the Windows Task Scheduler. The constructor creates the database file and any
 * missing tables with default rows, then loads the proxy settings, the shield flags and the shield
 * allow/block list into fields. The other methods each read or write one area: scan log history,
 * scan type and scan paths (copied into cGlobal.oScanParams), general options, language code and
 * ID, proxy settings turned into a WebProxy, the Explorer context menu, startup entries, and
 * shield settings and events. Most methods catch every exception and write it to the log through
 * oUtils.WriteToFile. They report failure by returning false, null or a default object instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Windows.Forms;

using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;

using ScanEngine.Data;
using ScanEngine;
using ScanEngine.Utils;

using System.Resources;


namespace ScanEngine.Core
{
    /// <summary>
    /// Holds the settings values and the database helper that persists them. Another part of the
    /// program reaches an instance through cGlobal.oScanSettings, as AddInStartupListForClean does.
    /// The constructor must run to completion before the other methods, because it creates the
    /// tables they query.
    /// </summary>
    public class cScanSettings
    {
        #region Members

        /// <summary>
        /// Proxy fields filled by GetInternetSettings from the first row of Tbl_InternetSettings.
        /// LoadProxySettings reads them back to build a WebProxy.
        /// </summary>
        private bool m_UseProxy;
        private bool m_UseAuthenication;
        private bool m_AutoDetectIESettings;
        private string m_IPAddress;
        private int m_Port;
        private string m_UserName;
        /// <summary>
        /// Holds the proxy password exactly as read from the Password column. SetInternetSettings
        /// writes it back through EscapeSql.
        /// </summary>
        private string m_Passoword;
        /// <summary>
        /// Shield flags set by GetShieldSettings. The flags are forced to false while the
        /// registration is missing or expired, whatever the table holds.
        /// </summary>
        private bool m_HostShieldEnabled;
        private bool m_IEHomeScanEnabled;
        /// <summary>
        /// In-memory copy of Tbl_ShieldDetails. Paths in it are lowercased, both when they are
        /// loaded and when they are added, so lookups compare lowercase text.
        /// </summary>
        private List<cShieldEventItem> m_ShieldEventList;

        /// <summary>
        /// Shared SQLite helper used by most methods. SaveLastScanLogDetails and ShowAllLogDetails
        /// build their own helper from its connection string instead.
        /// </summary>
        private cSQliteFunction oDbf;
        private CUtils oUtils;
        /// <summary>
        /// Scheduler wrapper. It is asked whether the Task Scheduler service is usable and it
        /// finishes the task definitions built for startup.
        /// </summary>
        private cTaskScheduler ocSchedule;

        /// <summary>
        /// Relative path of the Run key. Startup methods open it under HKLM, and
        /// RemoveFromStartupList also opens it under HKCU.
        /// </summary>
        private string sRegKeyPath;
        /// <summary>
        /// Path under HKEY_CLASSES_ROOT whose shell verbs apply to every file type. The
        /// context-menu methods add and remove a "Scan with" verb below it.
        /// </summary>
        private string sRegContextMenuPath;
        /// <summary>
        /// Name shared by the scheduled startup task and the Run-key value. Either startup
        /// mechanism can therefore be found and removed by the same name.
        /// </summary>
        private string sStartUpItemName;

        private bool m_AutoScan;
        private bool m_AutoUpdate;
        /// <summary>
        /// Stored as an integer in Tbl_GeneralSettings. The constructor and the default table row
        /// both start it at 33.
        /// </summary>
        private int m_LanguagePref;
        /// <summary>
        /// Language ID and code filled by GetLanguageFromPB or GetLanguageFromRegistry.
        /// SetLanguageInRegistry writes them back to the registry.
        /// </summary>
        private int m_LanguageID;
        private string m_LanguageCode;
        private bool m_ProductMessages;
        private bool m_AutoLaunch;
        private bool m_ScanCompressedFile;
        private bool m_ExitOnClose;
        private bool m_AutoSendLogs;
        private List<cLanguageSettings> m_LanguageDetails;
        /// <summary>
        /// Read by AddInStartupListForClean through NameAbbv to choose the startup switch. It must
        /// be set before that method runs.
        /// </summary>
        private cLanguageSettings m_CurrentLangSettings;
        #endregion

        #region Properities

        /// <summary>
        /// Set or Get the Proxy Details
        /// </summary>
        public bool UseProxy
        {
            get { return m_UseProxy; }
            set { m_UseProxy = value; }
        }

        /// <summary>
        /// Set or Get the Proxy Authenication
        /// </summary>
        public bool UseAuthenication
        {
            get { return m_UseAuthenication; }
            set { m_UseAuthenication = value; }
        }

        /// <summary>
        /// Set or Get the Proxy detection details
        /// </summary>
        public bool AutoDetectIESettings
        {
            get { return m_AutoDetectIESettings; }
            set { m_AutoDetectIESettings = value; }
        }

        /// <summary>
        /// Set or Get the Proxy Server IP Address or Name
        /// </summary>
        public string IPAddress
        {
            get { return m_IPAddress; }
            set { m_IPAddress = value; }
        }

        /// <summary>
        /// Set or Get the Proxy Port
        /// </summary>
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        /// <summary>
        /// Set or Get the Proxy username
        /// </summary>
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        /// <summary>
        /// Set or Get the Proxy password
        /// </summary>
        public string Passoword
        {
            get { return m_Passoword; }
            set { m_Passoword = value; }
        }

        /// <summary>
        /// Set or Get the Host Shield setting
        /// </summary>
        public bool HostShieldEnabled
        {
            get { return m_HostShieldEnabled; }
            set { m_HostShieldEnabled = value; }
        }

        /// <summary>
        /// Set or Get the IEHomeScan Shield setting
        /// </summary>
        public bool IEHomeScanEnabled
        {
            get { return m_IEHomeScanEnabled; }
            set { m_IEHomeScanEnabled = value; }
        }

        /// <summary>
        /// Set or Get the Shield Event List
        /// </summary>
        public List<cShieldEventItem> ShieldEventList
        {
            // DeleteShieldEvent and DeleteShieldEvent_By_ID assign a new filtered list here. A
            // reference to the list taken before those calls still holds the removed entries.
            get { return m_ShieldEventList; }
            set { m_ShieldEventList = value; }
        }

        /// <summary>
        /// Set or Get the Lanaguage Setting to be used
        /// </summary>
        public cLanguageSettings CurrentLangSettings
        {
            get { return m_CurrentLangSettings; }
            set { m_CurrentLangSettings = value; }
        }

        /// <summary>
        /// Set or Get the AutoScan enabled state
        /// </summary>
        public bool AutoScan
        {
            get { return m_AutoScan; }
            set { m_AutoScan = value; }
        }

        /// <summary>
        /// Set or Get the AutoLaunch enabled state
        /// </summary>
        public bool AutoLaunch
        {
            get { return m_AutoLaunch; }
            set { m_AutoLaunch = value; }
        }

        /// <summary>
        /// Set or Get the Enforce Product Messages state
        /// </summary>
        public bool ProductMessages
        {
            get { return m_ProductMessages; }
            set { m_ProductMessages = value; }
        }

        /// <summary>
        /// Set or Get the AutoUpdate enabled state
        /// </summary>
        public bool AutoUpdate
        {
            get { return m_AutoUpdate; }
            set { m_AutoUpdate = value; }
        }

        /// <summary>
        /// Set or Get the Language Preference state
        /// </summary>
        public int LanguagePref
        {
            get { return m_LanguagePref; }
            set { m_LanguagePref = value; }
        }

        /// <summary>
        /// Gets or Sets the value which determines whether application should stay in system tray once App loads
        /// on SystemStartup or not.
        /// </summary>
        public bool ExitOnClose
        {
            get { return m_ExitOnClose; }
            set
            {
                // Also sets cGlobal.ALLOW_APPLICATION_TO_CLOSE in the same assignment. Loading the
                // settings in ShowGeneralSettings therefore changes the global close behavior at
                // once, not just this property.
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = m_ExitOnClose = value;
            }
        }

        /// <summary>
        /// Set or Get the compressed file scan state
        /// </summary>
        public bool ScanCompressedFile
        {
            get { return m_ScanCompressedFile; }
            set { m_ScanCompressedFile = value; }
        }

        /// <summary>
        /// Set or Get the LanguageDetails Details
        /// </summary>
        public List<cLanguageSettings> LanguageDetails
        {
            get { return m_LanguageDetails; }
            set { m_LanguageDetails = value; }
        }

        /// <summary>
        /// Set or Get the AutoSend Logs enabled state
        /// </summary>
        public bool AutoSendLogs
        {
            get { return m_AutoSendLogs; }
            set { m_AutoSendLogs = value; }
        }

        /// <summary>
        /// Set or Get the Language code which is read during installation
        /// </summary>
        public string LanguageCode
        {
            get { return m_LanguageCode; }
            set { m_LanguageCode = value; }
        }

        /// <summary>
        /// Set or Get the LanguageID which is read during installation
        /// </summary>
        public int LanguageID
        {
            get { return m_LanguageID; }
            set { m_LanguageID = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Contructor for the Scan Settings.
        /// </summary>
        public cScanSettings()
        {
            // The event list must exist before LoadShieldEventList runs at the end of the
            // constructor, because that method appends to it.
            m_ShieldEventList = new List<cShieldEventItem>();
            oDbf = new cSQliteFunction();
            oUtils = new CUtils();
            ocSchedule = new cTaskScheduler();

            sRegKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            sRegContextMenuPath = @"*\\shell";
            // Taken from a global constant, so the task, the Run value and any other code using
            // the constant agree on one name.
            sStartUpItemName = cGlobal.ASP_STARTUP_SCHEDULE_NAME;

            m_LanguageDetails = new List<cLanguageSettings>();

            // The settings database sits in the per-application app-data folder as
            // Database\AppSettings.db. Every table below is created in this one file.
            string sPath = Path.Combine(oUtils.getAppDataApplicationPath(), @"Database\AppSettings.db");

            // SQLiteConnection.CreateFile makes an empty database file in the database folder,
            // which is made first. The tables are added by the checks below.
            Directory.CreateDirectory(Path.Combine(oUtils.getAppDataApplicationPath(), "Database"));
            if (File.Exists(sPath) == false)
                SQLiteConnection.CreateFile(sPath);

            // Binds oDbf to the file. Each block below then checks one table by name and creates
            // it only when it is missing, so a database that already has its tables is left as it
            // is.
            oDbf.CreateConnection(sPath);
            // The open check is repeated before every schema query so GetSchema always runs on an
            // open connection, even if the previous helper call left it closed.
            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            // GetSchema("TABLES") returns one row per table. DataTable.Select with the name filter
            // gives an empty array when the table is missing. deleteData is used here as a general
            // statement runner for CREATE and INSERT.
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_ScanLogDetails'").Length == 0)
            {
                oDbf.deleteData("CREATE TABLE Tbl_ScanLogDetails([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [LastScan] TEXT NULL COLLATE NOCASE , [FoundItem] INTEGER NOT NULL , [FixedItem] INTEGER NOT NULL , [LastScanStatusCode] INTEGER NOT NULL DEFAULT 0, [LogPath] [nvarchar](260) NULL,[DatabaseVersion] INTEGER NULL, [RiskLevel] INTEGER NULL, [ObjectScanned] INTEGER NULL, [TimeElapsed] TEXT NULL COLLATE NOCASE);");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_ScanSettings'").Length == 0)
            {
                // The table is seeded with one QuickScan row. File system, registry, cookie and
                // memory scanning are on, and Windows settings scanning is off.
                // GetCustomScanSettings reads the first row and SaveCustomScanSettings updates the
                // one with the highest ID.
                oDbf.deleteData("CREATE TABLE Tbl_ScanSettings([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [ScanType] TEXT NOT NULL, [ScanFilesystem] INTEGER NOT NULL, [ScanRegistry] INTEGER NOT NULL, [ScanCookies] INTEGER NOT NULL, [ScanMemory] INTEGER NOT NULL, [ScanWindowsSettings] INTEGER NOT NULL); INSERT INTO [Tbl_ScanSettings] ([ScanType], [ScanFilesystem], [ScanRegistry], [ScanCookies], [ScanMemory], [ScanWindowsSettings]) VALUES ('QuickScan', 1, 1, 1, 1, 0);");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_ScanItems'").Length == 0)
            {
                oDbf.deleteData("CREATE TABLE Tbl_ScanItems([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Path] TEXT NOT NULL, [ScanType] INTEGER NOT NULL);");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_InternetSettings'").Length == 0)
            {
                // The default row has auto-detect on, no proxy, no authentication and port 0.
                // ProxyUseType is left to its default of 1, which GetInternetSettings requires
                // before it reads the stored proxy values.
                oDbf.deleteData("CREATE TABLE Tbl_InternetSettings([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [UseProxy] INTEGER NOT NULL, [AutoDetectIESettings] INTEGER NOT NULL, [ProxyUseType] INTEGER NOT NULL DEFAULT 1, [IPAddress] TEXT NULL, [PortNo] INTEGER NULL, [ProxyAuthentication] INTEGER NOT NULL, [UserName] TEXT NULL, [Password] TEXT NULL); INSERT INTO [Tbl_InternetSettings] ([UseProxy], [AutoDetectIESettings], [IPAddress], [PortNo], [ProxyAuthentication], [UserName], [Password]) VALUES (0, 1, '', 0, 0, '', '');");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_GeneralSettings'").Length == 0)
            {
                // A new table gets one default row: auto-update and product messages on, the other
                // flags off, and language preference 33. For a table that exists without the
                // ProductMessages column, the else branch adds it with default 1, so existing rows
                // read as enabled.
                oDbf.deleteData("CREATE TABLE Tbl_GeneralSettings([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [AutoScan] INTEGER NOT NULL, [AutoUpdate] INTEGER NOT NULL, [AutoLaunch] INTEGER NOT NULL, [ScanCompressed] INTEGER NOT NULL, [ExitOnClose] INTEGER NOT NULL, [AutoSendLogs] INTEGER NOT NULL, [ProductMessages] INTEGER NOT NULL DEFAULT 1, [LanguagePref] INTEGER NOT NULL); INSERT INTO [Tbl_GeneralSettings] ([AutoScan], [AutoUpdate], [AutoLaunch], [ScanCompressed], [ExitOnClose], [AutoSendLogs], [ProductMessages], [LanguagePref]) VALUES (0, 1, 0, 0, 0, 0, 1, " + 33 + ");");
            }
            else if (!oDbf.IsFieldExists("Tbl_GeneralSettings", "ProductMessages"))
            {
                oDbf.deleteData("ALTER TABLE Tbl_GeneralSettings ADD COLUMN [ProductMessages] INTEGER NOT NULL DEFAULT 1;");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_SuspiciousFileDetected'").Length == 0)
            {
                // The table is created with a single placeholder row of zeros and empty strings.
                // Nothing else in this class reads or writes this table.
                oDbf.deleteData("CREATE TABLE Tbl_SuspiciousFileDetected([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [EntryID] INTEGER NOT NULL COLLATE NOCASE , [DetailedDescription] TEXT NULL ,[FilePath] TEXT NOT NULL,[Action] INTEGER NOT NULL, [ErrorCode] INTEGER NOT NULL, [AdditionalDetails] TEXT NOT NULL); INSERT INTO [Tbl_SuspiciousFileDetected] ([EntryID], [DetailedDescription], [FilePath], [Action], [ErrorCode], [AdditionalDetails]) VALUES (0, '', '', 0, 0, '')");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_ShieldDetails'").Length == 0)
            {
                oDbf.deleteData("CREATE TABLE Tbl_ShieldDetails([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [ShieldType] INTEGER NOT NULL, [IsAllowed] INTEGER NOT NULL, [FilePath] TEXT NOT NULL);");
            }

            if (oDbf.DatabaseConnection.State == ConnectionState.Closed) oDbf.DatabaseConnection.Open();
            if (oDbf.DatabaseConnection.GetSchema("TABLES").Select("TABLE_NAME = 'Tbl_ShieldSettings'").Length == 0)
            {
                // One row is seeded per shield type, both disabled. ShieldType is stored as the
                // enum name, which GetShieldSettings turns back into the enum with Enum.Parse.
                oDbf.deleteData("CREATE TABLE Tbl_ShieldSettings([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [ShieldType] TEXT NOT NULL, [EventName] TEXT NULL, [IsEnabled] INTEGER NOT NULL); INSERT INTO [Tbl_ShieldSettings] ([ShieldType], [IsEnabled]) VALUES ('"
                    + cEnums.eShieldType.HostFileMonitor.ToString()
                    + "', 0); INSERT INTO [Tbl_ShieldSettings] ([ShieldType], [IsEnabled]) VALUES ('"
                    + cEnums.eShieldType.IEHomePageMonitor.ToString()
                    + "', 0);");
            }

            // The setup connection is closed here so it is not left open.
            if (oDbf.DatabaseConnection.State == ConnectionState.Open) oDbf.DatabaseConnection.Close();

            // The setup connection is replaced by a new connection object built from the same
            // string. Later queries through oDbf start from this object instead.
            oDbf.oConnection = new System.Data.SQLite.SQLiteConnection(oDbf.DatabaseConnectionString);
            // These defaults stand until ShowGeneralSettings loads the stored row. The constructor
            // itself does not read Tbl_GeneralSettings.
            AutoScan = false;
            AutoUpdate = true;
            AutoLaunch = false;
            LanguagePref = 33;
            // Proxy settings load first, then the shield flags, then the event list.
            // GetShieldSettings reads cGlobal.cRegDetails, so that object must exist before this
            // constructor runs.
            GetInternetSettings();
            GetShieldSettings();
            LoadShieldEventList();
        }

        #endregion

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a '...' SQL literal; for
        /// example it's becomes it''s. A null passes through, and string.Format then writes it as
        /// an empty string.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #region SCAN LOG FUNCTION

        /// <summary>
        /// This function save the details of the log file for the last scan.
        /// </summary>
        /// <param name="TotalProblemFound">
        /// Total number of problems found
        /// </param>
        public void SaveLastScanLogDetails(string LogPath, int TotalProblemFound, int TotalFixedCount, bool bResetFixedCount, int nThreatLevel, int uObjectsScanned, string sTimeElapsed)
        {
            // Records one scan in Tbl_ScanLogDetails, either a new row or an update of the row for
            // the same log file. It then trims the table to the 20 newest entries and deletes the
            // log files of the removed rows. All errors are logged and the method returns
            // normally.
            cSQliteFunction oSQlite = null;
            try
            {
                // A separate helper on the same database, so this save does not share oDbf's
                // connection object.
                oSQlite = new cSQliteFunction(oDbf.DatabaseConnectionString);

                string sLogPath = LogPath;
                // A bare file name is placed in the user's app-data log folder. A name with no
                // extension gets ".dat". For example, "scan1" is stored as "<log
                // folder>\scan1.dat".
                if (!sLogPath.Contains(Path.DirectorySeparatorChar))
                {
                    sLogPath = Path.Combine(oUtils.getUserAppDataLogPath(), LogPath);
                }

                if (string.IsNullOrEmpty(Path.GetExtension(sLogPath)))
                {
                    sLogPath += ".dat";
                }

                // The lookup lowercases both sides, so the same log file saved again with
                // different casing updates its existing row instead of adding a new one. The path
                // is stored as it is, since it is read back to open the log. AUTOINCREMENT IDs
                // start at 1, so an ID of 0 means no matching row.
                uint nId = oSQlite.getScalar(string.Format("SELECT ID FROM [Tbl_ScanLogDetails] WHERE LOWER(LogPath)='{0}'", EscapeSql(sLogPath.ToLower())));

                // When no row matched, a full row is inserted. When one matched, the UPDATE branch
                // changes only the counts, time and version, and keeps LogPath.
                if (nId == 0)
                {
                    // Each byte pairs with the column at the same index. Here 1 is given for the
                    // text columns (LastScan, LogPath, TimeElapsed) and 2 for the integer ones.
                    // LastScan holds DateTime.Now in the current culture's format, which
                    // ShowScanLogDetails parses back with Convert.ToDateTime.
                    oSQlite.insertData(
                        "Tbl_ScanLogDetails",
                        new[] {
                                "LastScan", 
                                "FoundItem", 
                                "FixedItem", 
                                "LogPath", 
                                "DatabaseVersion",
                                "RiskLevel", 
                                "ObjectScanned",
                                "TimeElapsed"
                            },
                        new byte[] { 1, 2, 2, 1, 2, 2, 2, 1 },
                        new[] {
                                DateTime.Now.ToString(), 
                                TotalProblemFound.ToString(), 
                                TotalFixedCount.ToString(), 
                                sLogPath, 
                                cGlobal.DATABASE_VERSION.ToString(),
                                nThreatLevel.ToString(), 
                                uObjectsScanned.ToString(),
                                sTimeElapsed
                            }
                        );
                }
                else
                {
                    // An update keeps the row's ID, so the log stays in its place in the trimming
                    // order below.
                    oUtils.WriteToFile("Scan Log Details -> Log File entry found now updating.");
                    // Placeholder {3} takes either the new count or the bare column name
                    // [FixedItem]. The name makes SQL assign the column to itself. For example,
                    // with bResetFixedCount false and a stored FixedItem of 5, the row keeps 5
                    // whatever TotalFixedCount is.
                    oSQlite.deleteData(
                        string.Format("UPDATE [Tbl_ScanLogDetails] SET FoundItem={0}, LastScan='{1}', FixedItem={3}, DatabaseVersion={4}, RiskLevel={5}, ObjectScanned={6}, TimeElapsed='{7}' WHERE ID={2}",
                        TotalProblemFound,
                        DateTime.Now.ToString(),
                        nId,
                        bResetFixedCount ? TotalFixedCount.ToString() : "[FixedItem]",
                        cGlobal.DATABASE_VERSION,
                        nThreatLevel,
                        uObjectsScanned,
                        EscapeSql(sTimeElapsed)
                        )
                    );
                }
                //delete if rows greater than 20
                oUtils.WriteToFile("Cleaning up the Scan Log Details.");

                System.Convert.ToInt32(GetTotalCleanItemsCountARM());

                try
                {
                    oUtils.WriteToFile("Getting total rows in the Scan log table.");
                    // The trim runs after every save, in its own try, so a failure there is logged
                    // without affecting the save just made.
                    uint uRowCount = oSQlite.getCount("Tbl_ScanLogDetails", "ID");

                    // Only the excess over 20 rows is removed. With 23 rows, uNoOfRowsToBeDel is 3
                    // and the first three rows the query returns are read.
                    if (uRowCount > 20)
                    {
                        uint uNoOfRowsToBeDel = uRowCount - 20;
                        List<int> Ids = new List<int>();
                        DataSet ds = oSQlite.SelectData(string.Format("SELECT ID, LogPath FROM [Tbl_ScanLogDetails] LIMIT {0}", uNoOfRowsToBeDel));
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // The log file is deleted before its row. A path that no longer exists
                            // is skipped, but its ID is still collected so the row goes too.
                            string sDelFilePath = ds.Tables[0].Rows[i]["LogPath"].ToString();
                            Ids.Add(Convert.ToInt32(ds.Tables[0].Rows[i]["ID"]));
                            if (File.Exists(sDelFilePath))
                            {
                                File.Delete(sDelFilePath);
                            }

                        }

                        if (Ids.Count > 0)
                        {
                            // All collected IDs are removed in one statement. For IDs 1, 2 and 3
                            // it becomes DELETE ... WHERE ID IN (1,2,3).
                            oSQlite.deleteData(string.Format("DELETE FROM [Tbl_ScanLogDetails] WHERE ID IN ({0})", string.Join(",", Ids.Select(x => x.ToString()).ToArray<string>())));
                        }
                        Ids.Clear();
                        Ids = null;
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
                }
                oUtils.WriteToFile("Done Cleaning up the Scan Log Details.");
                return;
            }
            catch (Exception ex)
            {
                // Failures anywhere before the trim, such as a null LogPath or a failed insert,
                // end up here. The scan is then not recorded and nothing is trimmed.
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
                return;
            }
            finally
            {
                oSQlite = null;
            }
        }
        public uint GetTotalCleanItemsCountARM()
        {
            //Get the Scan item count
            uint nTotalItemsClean = 0;
            try
            {
                if (!uint.TryParse(String.Empty, out nTotalItemsClean))
                {
                    oUtils.WriteToFile(string.Format("{0} : Error in accessing system details", this));
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return nTotalItemsClean;
        }

        /// <summary>
        /// This function gets the total items fixed during the clean process.
        /// </summary>
        /// <returns>Returns Total fixed item by the engine.</returns>
        public uint GetTotalCleanItemsCount()
        {
            //Get the Scan item count
            uint nTotalItemsClean = 0;
            try
            {
                // Sums FixedItem over the rows still in the table. Counts from rows removed by the
                // 20-row trim in SaveLastScanLogDetails are no longer included. Any query error is
                // logged and 0 is returned.
                nTotalItemsClean = oDbf.getScalar("SELECT sum(FixedItem) FROM Tbl_ScanLogDetails");
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return nTotalItemsClean;
        }

        public cLastScanLogDetails ShowLastScanLogDetails()
        {
            // An empty path makes ShowScanLogDetails use the newest row instead of looking one up.
            return ShowScanLogDetails(string.Empty);
        }

        /// <summary>
        /// Builds a cLastScanLogDetails from one row of Tbl_ScanLogDetails. The row is either the
        /// newest or the one whose lowercased LogPath equals the given path. Returns the
        /// default-filled object when the table is empty or nothing matches.
        /// </summary>
        public cLastScanLogDetails ShowScanLogDetails(string sLogPath)
        {
            cLastScanLogDetails oLastScanLogDetails = null;
            try
            {
                // These defaults are what callers get when no row is read: zero counts, empty path
                // and time, and the localized "never" caption as the date.
                oLastScanLogDetails = new cLastScanLogDetails();
                oLastScanLogDetails.FoundItem = oLastScanLogDetails.LastScanState = 0;
                oLastScanLogDetails.LastScanDate = cResourceManager.LoadString("RS_CAPT_NEVER");
                oLastScanLogDetails.TotalFixedCount = 0;
                oLastScanLogDetails.CurrentFixedCount = 0;
                oLastScanLogDetails.LogPath = string.Empty;
                oLastScanLogDetails.DbVersion = 0;
                oLastScanLogDetails.MaxDamageLevel = 0;
                oLastScanLogDetails.ObjectScanned = 0;
                oLastScanLogDetails.TimeElapsed = string.Empty;

                // The subquery sorts newest first, and only Rows[0] is read below, so the row with
                // the highest ID is used.
                string sDBLogPath = "(SELECT * FROM [Tbl_ScanLogDetails] ORDER BY ID DESC)";
                // With no path, the newest row is used. With a path, only the row whose
                // lowercased LogPath matches is read.
                if (!String.IsNullOrEmpty(sLogPath))
                {
                    sDBLogPath = "(SELECT * FROM [Tbl_ScanLogDetails] WHERE LOWER(LogPath)='" + EscapeSql(sLogPath.ToLower()) + "')";
                }

                // The table is counted first so an empty table skips the query and keeps the
                // defaults.
                if (oDbf.getCount("Tbl_ScanLogDetails", "ID") > 0)
                {
                    DataSet LastScanDetails = oDbf.SelectData("SELECT FoundItem,LastScan, FixedItem, LogPath, DatabaseVersion, RiskLevel, ObjectScanned, TimeElapsed FROM " + sDBLogPath);
                    if (LastScanDetails.Tables.Count > 0 && LastScanDetails.Tables[0].Rows.Count > 0)
                    {
                        oLastScanLogDetails.FoundItem = Convert.ToInt32(LastScanDetails.Tables[0].Rows[0]["FoundItem"]);
                        // LastScan is parsed back from the text written by
                        // DateTime.Now.ToString(). Text that the current culture cannot parse
                        // makes Convert throw, and the outer catch then returns the object with
                        // only the fields set so far.
                        oLastScanLogDetails.LastScanDate = Convert.ToDateTime(LastScanDetails.Tables[0].Rows[0]["LastScan"].ToString()).ToLongDateString();

                        try
                        {
                            oLastScanLogDetails.TotalFixedCount = Convert.ToInt32(GetTotalCleanItemsCountARM());
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile("Exception in fetching TotalFixedCount: " + ex.Message);
                        }
                        // CurrentFixedCount is this row's FixedItem, and it is what LastScanState
                        // is compared against below.
                        oLastScanLogDetails.CurrentFixedCount = Convert.ToInt32(LastScanDetails.Tables[0].Rows[0]["FixedItem"]);
                        oLastScanLogDetails.LogPath = Convert.ToString(LastScanDetails.Tables[0].Rows[0]["LogPath"]);
                        oLastScanLogDetails.DbVersion = Convert.ToInt32(LastScanDetails.Tables[0].Rows[0]["DatabaseVersion"]);
                        oLastScanLogDetails.MaxDamageLevel = Convert.ToInt32(LastScanDetails.Tables[0].Rows[0]["RiskLevel"]);
                        oLastScanLogDetails.ObjectScanned = Convert.ToInt32(LastScanDetails.Tables[0].Rows[0]["ObjectScanned"]);
                        oLastScanLogDetails.TimeElapsed = Convert.ToString(LastScanDetails.Tables[0].Rows[0]["TimeElapsed"]);
                        // LastScanState is 1 when some found items remain unfixed, 3 when all were
                        // fixed, and 2 when nothing was found. For example, found 4 and fixed 2
                        // gives 1; found 4 and fixed 4 gives 3; found 0 gives 2. It stays 0 when
                        // no row is read.
                        if (oLastScanLogDetails.FoundItem > 0)
                        {
                            if (oLastScanLogDetails.FoundItem > oLastScanLogDetails.CurrentFixedCount)
                            {
                                //Threats Need to be Cleaned
                                oLastScanLogDetails.LastScanState = 01;
                            }
                            else
                            {
                                //All Detected Threats are Cleaned
                                oLastScanLogDetails.LastScanState = 3;
                            }
                        }
                        else
                        {
                            //No Threats Found
                            oLastScanLogDetails.LastScanState = 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The object was created before the failure point, so the caller still gets it,
                // possibly only partly filled.
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return oLastScanLogDetails;
        }

        public DataSet ShowAllLogDetails()
        {
            DataSet ds = new DataSet();
            try
            {
                // On failure this returns an empty DataSet, never null.
                // ShowGeneralSettingsAsDataSet returns null instead. The newest log comes first,
                // and its file (LogPath) is also given as LogOut, which the log sender reads. The
                // log sender runs on its own thread, so the query has its own connection, as in
                // SaveLastScanLogDetails.
                ds = new cSQliteFunction(oDbf.DatabaseConnectionString).SelectData("SELECT ID, FoundItem, LastScan, FixedItem, LogPath, LogPath AS LogOut, DatabaseVersion,RiskLevel, ObjectScanned, TimeElapsed FROM [Tbl_ScanLogDetails] ORDER BY ID DESC");
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return ds;
        }

        /// <summary>
        /// Removes the log's row and then its file. Success means neither step threw; a path with
        /// no row or no file on disk still returns true.
        /// </summary>
        public bool DeleteLog(string sLogPath)
        {
            bool bReturnType = false;
            try
            {
                oDbf.deleteData("DELETE FROM Tbl_ScanLogDetails WHERE LogPath='" + EscapeSql(sLogPath.ToLower()) + "'");

                // File.Exists keeps a missing file from throwing. A file that exists but cannot be
                // deleted throws, and the method returns false after the row delete has already
                // run.
                if (File.Exists(sLogPath))
                {
                    File.Delete(sLogPath);
                }
                bReturnType = true;
            }
            catch (Exception ex)
            {
                bReturnType = false;
                oUtils.WriteToFile(string.Format("{0} : {1} '{2}'", this, ex.Message, sLogPath));
            }
            return bReturnType;
        }
        #endregion


        #region SCAN FUNCTION

        /// <summary>
        /// This function will get the deep scan and custom scan items from database.
        /// </summary>
        /// <param name="oScanType">
        /// The Scan Type.
        /// </param>
        public void GetScanPathList(cEnums.eScanType oScanType)
        {
            // Loads the stored scan paths into cGlobal.oScanParams.CustomScanItems as path and
            // type pairs. GetCustomScanSettings calls it for custom and deep scans.
            try
            {
                string sTableName = oScanType == cEnums.eScanType.CustomScan ? "Tbl_ScanItems" : "Tbl_ScanItems";
                DataSet CustomPaths = oDbf.SelectData("SELECT * FROM " + sTableName);

                if (CustomPaths.Tables.Count > 0)
                {
                    // The list is replaced on every call, so items from an earlier load are
                    // dropped. If the query returns no table, the old list is kept.
                    cGlobal.oScanParams.CustomScanItems = new List<KeyValuePair<string, int>>();

                    for (int i = 0; i < CustomPaths.Tables[0].Rows.Count; i++)
                    {
                        // Columns are read by position: index 1 is Path and index 2 is ScanType,
                        // following the (ID, Path, ScanType) layout created in the constructor.
                        cGlobal.oScanParams.CustomScanItems.Add(
                        new KeyValuePair<string, int>(
                            CustomPaths.Tables[0].Rows[i][1].ToString(),
                            Convert.ToInt32(CustomPaths.Tables[0].Rows[i][2])));
                    }
                }
                CustomPaths.Dispose();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// This function will read the scan settings for Quick Scan, Custom Scan and Deep Scan.
        /// </summary>
        public void GetCustomScanSettings()
        {
            try
            {
                // Copies the first row of Tbl_ScanSettings into the global scan parameters and,
                // for custom and deep scans, loads their paths as well.
                if (oDbf.doesTableExist("Tbl_ScanSettings"))
                {
                    DataSet ScanSettings = oDbf.SelectData("SELECT * FROM Tbl_ScanSettings");
                    if (ScanSettings.Tables[0].Rows.Count > 0)
                    {
                        cGlobal.oScanParams.ScanCookies = Convert.ToBoolean(ScanSettings.Tables[0].Rows[0]["ScanCookies"]);
                        cGlobal.oScanParams.ScanFileSystem = Convert.ToBoolean(ScanSettings.Tables[0].Rows[0]["ScanFilesystem"]);
                        cGlobal.oScanParams.ScanMemory = Convert.ToBoolean(ScanSettings.Tables[0].Rows[0]["ScanMemory"]);
                        cGlobal.oScanParams.ScanRegistry = Convert.ToBoolean(ScanSettings.Tables[0].Rows[0]["ScanRegistry"]);
                        cGlobal.oScanParams.ScanWindowsSettings = Convert.ToBoolean(ScanSettings.Tables[0].Rows[0]["ScanWindowsSettings"]);
                        // Enum.Parse accepts both an enum name, such as the seeded 'QuickScan',
                        // and a numeric string, such as the byte value SaveCustomScanSettings
                        // writes. Either form of the column therefore reads back. Any other text
                        // throws, and the catch logs it, leaving the earlier fields already set.
                        cGlobal.oScanParams.ScanType = (cEnums.eScanType)Enum.Parse(typeof(cEnums.eScanType), ScanSettings.Tables[0].Rows[0]["ScanType"].ToString());
                        // Only custom and deep scans use stored paths. For other types
                        // CustomScanItems keeps whatever it held before.
                        if (cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan || cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan)
                        {
                            GetScanPathList(cGlobal.oScanParams.ScanType);
                        }
                    }
                    ScanSettings.Dispose();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        public bool SaveCustomScanSettings()
        {
            // The parameterless form also rewrites the stored path list.
            return SaveCustomScanSettings(true);
        }

        /// <summary>
        /// This function will save the CusomScan setting values in the database.
        /// </summary>
        /// <returns>
        /// Returns true is succeed else false.
        /// </returns>
        public bool SaveCustomScanSettings(bool bUpdateScanItemList)
        {
            bool bReturnType = false;
            try
            {
                // There is one settings row in practice. The row with the highest ID is updated,
                // and a row is inserted only when the table is empty.
                if (oDbf.getCount("Tbl_ScanSettings", "ID") > 0)
                {
                    uint nId = oDbf.getMax("Tbl_ScanSettings", "ID");
                    oDbf.updateData("Tbl_ScanSettings",
                        new[] { "ScanType",
                            "ScanFilesystem",
                            "ScanRegistry",
                            "ScanCookies",
                            "ScanMemory",
                            "ScanWindowsSettings" },
                        new byte[] { 1,2,2,2,2,2 },
                        new[] { ((byte)cGlobal.oScanParams.ScanType).ToString(),
                            cGlobal.oScanParams.ScanFileSystem.ToString(),
                            cGlobal.oScanParams.ScanRegistry.ToString(),
                            cGlobal.oScanParams.ScanCookies.ToString(),
                            cGlobal.oScanParams.ScanMemory.ToString(),                            
                            cGlobal.oScanParams.ScanWindowsSettings.ToString(),                            
                        },
                        "ID",
                        new[] { "ID" },
                        new byte[] { 2 },
                        new[] { nId.ToString() }
                        );
                }
                else
                {
                    oDbf.insertData("Tbl_ScanSettings",
                        new[] { 
                            "ScanType",
                            "ScanFilesystem",
                            "ScanRegistry",
                            "ScanCookies",
                            "ScanMemory",
                            "ScanWindowsSettings" },
                        new byte[] {
                            1, 2, 2, 2, 2, 2 },
                        new[] { 
                            ((byte)cGlobal.oScanParams.ScanType).ToString(),
                            cGlobal.oScanParams.ScanFileSystem.ToString(),
                            cGlobal.oScanParams.ScanRegistry.ToString(),
                            cGlobal.oScanParams.ScanCookies.ToString(),
                            cGlobal.oScanParams.ScanMemory.ToString(), 
                            cGlobal.oScanParams.ScanWindowsSettings.ToString()                            
                        });

                }
                // The path table is emptied and refilled from CustomScanItems only for custom and
                // deep scans. For other scan types the stored paths are kept for later. If
                // CustomScanItems is null the loop throws and the method returns false, but the
                // settings row above is already saved.
                if (bUpdateScanItemList)
                {
                    if (cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan)
                    {
                        oDbf.deleteData("DELETE FROM [Tbl_ScanItems]");
                        foreach (KeyValuePair<string, int> oPathDetail in cGlobal.oScanParams.CustomScanItems)
                        {
                            oDbf.insertData("Tbl_ScanItems",
                                    new[]
                                                {   "Path",
                                                    "ScanType"
                                                },
                                                new byte[]
                                                {  1, 2},
                                                new[]
                                                {   oPathDetail.Key,
                                                    oPathDetail.Value.ToString()
                                                });
                        }
                    }

                    if (cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan)
                    {
                        oDbf.deleteData("DELETE FROM [Tbl_ScanItems]");
                        foreach (KeyValuePair<string, int> oPathDetail in cGlobal.oScanParams.CustomScanItems)
                        {
                            oDbf.insertData("Tbl_ScanItems",
                                                new[]
                                                    {   "Path",
                                                        "ScanType"
                                                    },
                                                    new byte[]
                                                    {   1, 2 },
                                                    new[]
                                                    {   oPathDetail.Key,
                                                        oPathDetail.Value.ToString()
                                                    });
                        }
                    }
                }

                bReturnType = true;
            }
            catch (Exception ex)
            {
                bReturnType = false;
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return bReturnType;
        }
        #endregion


        #region Settings Function

        /// <summary>
        /// Returns the general settings table for callers that bind it directly. Columns are named
        /// as in ShowGeneralSettings' query, so both read the same names.
        /// </summary>
        public DataSet ShowGeneralSettingsAsDataSet()
        {
            DataSet oGeneralSettings = null;
            try
            {
                if (oDbf.doesTableExist("Tbl_GeneralSettings"))
                {
                    oGeneralSettings = oDbf.SelectData("SELECT AutoScan,AutoUpdate,AutoLaunch,ScanCompressed,ExitOnClose,LanguagePref,AutoSendLogs,ProductMessages FROM Tbl_GeneralSettings");
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return oGeneralSettings;
        }

        /// <summary>
        /// Looks for a language code and ID in the Install\AutoUpdater key, first under HKLM and
        /// then under HKCU. The HKCU value wins when both exist because it is read last. Returns
        /// true when either key has a LanguageCode value. In that case it deletes the copies under
        /// INST_OPT_REG and sets LanguageID and LanguageCode.
        /// </summary>
        public bool GetLanguageFromPB()
        {
            bool bRetStatus = false;
            string sLangCode = @"en-US";
            int nRegLangID = 0;
            try
            {
                RegistryKey oRegKey = null;
                // The HKLM read has its own try, so a missing or unreadable machine key does not
                // stop the HKCU check below.
                try
                {
                    oRegKey = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\Install\AutoUpdater", false);
                    if (oRegKey != null)
                    {
                        // Value names are compared in lowercase, so a value named languagecode in
                        // any casing counts as present before it is read.
                        if (!String.IsNullOrEmpty(oRegKey.GetValueNames().FirstOrDefault(x => x.ToLower() == "languagecode")))
                        {
                            sLangCode = Convert.ToString(oRegKey.GetValue("LanguageCode", String.Empty));
                            nRegLangID = Convert.ToInt32(oRegKey.GetValue("LanguageID", 0));
                            bRetStatus = true;
                        }
                    }
                }
                catch (Exception)
                {
                    //Do Nothing
                }

                oRegKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\Install\AutoUpdater", false);
                if (oRegKey != null)
                {
                    if (!String.IsNullOrEmpty(oRegKey.GetValueNames().FirstOrDefault(x => x.ToLower() == "languagecode")))
                    {
                        sLangCode = Convert.ToString(oRegKey.GetValue("LanguageCode", String.Empty));
                        nRegLangID = Convert.ToInt32(oRegKey.GetValue("LanguageID", 0));
                        bRetStatus = true;
                    }
                }

                if (bRetStatus)
                {
                    // The code and ID are removed from both the user and the common app-data
                    // stores under INST_OPT_REG once found here, so they are read from this source
                    // only once.
                    cGlobal.oRegSettings.DeleteUserAppdataRegistryValue(cGlobal.INST_OPT_REG, "LanguageCode");
                    cGlobal.oRegSettings.DeleteUserAppdataRegistryValue(cGlobal.INST_OPT_REG, "LanguageID");
                    cGlobal.oRegSettings.DeleteCommonAppdataRegistryValue(cGlobal.INST_OPT_REG, "LanguageCode");
                    cGlobal.oRegSettings.DeleteCommonAppdataRegistryValue(cGlobal.INST_OPT_REG, "LanguageID");

                    LanguageID = nRegLangID;
                    LanguageCode = sLangCode;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return bRetStatus;
        }

        /// <summary>
        /// Settles the language code and ID. If GetLanguageFromPB finds them, they are written to
        /// the Install keys through SetLanguageInRegistry. Otherwise they are read from the Install
        /// key under HKLM and then HKCU, with HKCU winning, and en-US with ID 0 is used when
        /// neither key exists.
        /// </summary>
        public void GetLanguageFromRegistry()
        {
            string sLangCode = @"en-US";
            int nRegLangID = 0;
            try
            {
                if (!GetLanguageFromPB())
                {
                    RegistryKey oRegKey = null;
                    try
                    {
                        oRegKey = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install", false);
                        if (oRegKey != null)
                        {
                            // The HKLM read does not check for the value first. A key without
                            // LanguageCode gives an empty code here, which SetLanguageInRegistry
                            // later replaces with en-US.
                            sLangCode = Convert.ToString(oRegKey.GetValue("LanguageCode", String.Empty));
                            nRegLangID = Convert.ToInt32(oRegKey.GetValue("LanguageID", 0));
                        }
                    }
                    catch (Exception)
                    {
                        //Do Nothing
                    }

                    oRegKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install", false);
                    if (oRegKey != null)
                    {
                        if (!String.IsNullOrEmpty(oRegKey.GetValueNames().First(x => x.ToLower() == "languagecode")))
                        {
                            sLangCode = Convert.ToString(oRegKey.GetValue("LanguageCode", String.Empty));
                            nRegLangID = Convert.ToInt32(oRegKey.GetValue("LanguageID", 0));
                        }
                    }

                    LanguageID = nRegLangID;
                    LanguageCode = sLangCode;
                }
                else
                {
                    SetLanguageInRegistry();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        /// <summary>
        /// Writes LanguageCode and LanguageID to the Install key under HKCU and then HKLM, creating
        /// either key when missing. It then updates the Install\AutoUpdater key under HKCU only if
        /// that key already has a LanguageCode value. An empty code is first replaced by en-US.
        /// </summary>
        public void SetLanguageInRegistry()
        {
            try
            {
                try
                {
                    // Setting the property here also changes the in-memory code, not just what is
                    // written.
                    if (string.IsNullOrEmpty(LanguageCode))
                    {
                        LanguageCode = @"en-US";
                    }

                    RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install", true);
                    if (oRegKey == null)
                    {
                        oRegKey = Registry.CurrentUser.CreateSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install");
                    }
                    if (oRegKey != null)
                    {
                        oRegKey.SetValue(@"LanguageCode", LanguageCode, RegistryValueKind.String);
                        oRegKey.SetValue(@"LanguageID", LanguageID, RegistryValueKind.DWord);
                    }

                    // HKLM writes usually need elevated rights. A failure here is caught by the
                    // same inner catch, after the HKCU values are already written.
                    oRegKey = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install", true);
                    if (oRegKey == null)
                    {
                        oRegKey = Registry.LocalMachine.CreateSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\install");
                    }
                    if (oRegKey != null)
                    {
                        oRegKey.SetValue(@"LanguageCode", LanguageCode, RegistryValueKind.String);
                        oRegKey.SetValue(@"LanguageID", LanguageID, RegistryValueKind.DWord);
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
                }

                // The AutoUpdater update is in its own try, so it is attempted even when the
                // Install keys could not be written.
                try
                {
                    RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + @"\Install\AutoUpdater", true);
                    if (oRegKey != null)
                    {
                        if (!String.IsNullOrEmpty(oRegKey.GetValueNames().First(x => x.ToLower() == "languagecode")))
                        {
                            oRegKey.SetValue(@"LanguageCode", LanguageCode, RegistryValueKind.String);
                            oRegKey.SetValue(@"LanguageID", LanguageID, RegistryValueKind.DWord);
                        }
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        /// <summary>
        /// Show the current general settings in the UI
        /// </summary>
        public void ShowGeneralSettings()
        {
            try
            {
                if (oDbf.doesTableExist("Tbl_GeneralSettings"))
                {
                    // Only the first row is read, and each value is assigned to its property. The
                    // ExitOnClose assignment also updates the global close flag.
                    DataSet GeneralSettings = oDbf.SelectData("SELECT AutoScan, AutoUpdate,AutoLaunch, ScanCompressed,ExitOnClose, LanguagePref, AutoSendLogs, ProductMessages FROM Tbl_GeneralSettings");
                    if (GeneralSettings.Tables[0].Rows.Count > 0)
                    {
                        AutoScan = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["AutoScan"]);
                        AutoUpdate = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["AutoUpdate"]);
                        AutoLaunch = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["AutoLaunch"]);
                        ScanCompressedFile = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["ScanCompressed"]);
                        ExitOnClose = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["ExitOnClose"]);
                        LanguagePref = Convert.ToInt32(GeneralSettings.Tables[0].Rows[0]["LanguagePref"]);
                        AutoSendLogs = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["AutoSendLogs"]);
                        // ProductMessages is read in its own try. A null or unreadable value,
                        // which makes Convert.ToBoolean throw, falls back to true, matching the
                        // column's default of 1.
                        try
                        {
                            ProductMessages = Convert.ToBoolean(GeneralSettings.Tables[0].Rows[0]["ProductMessages"]);
                        }
                        catch (Exception ex)
                        {
                            ProductMessages = true;
                            oUtils.WriteToFile(String.Format("{0} : {1} ", this, ex.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        public bool SaveGeneralSettings()
        {
            // Passes the current properties. AutoSendLogs is not a parameter of either overload;
            // it is always taken from the property.
            return SaveGeneralSettings(AutoScan, AutoUpdate, AutoLaunch, ScanCompressedFile, ExitOnClose, LanguagePref, ProductMessages);
        }

        /// <summary>
        /// Saves the General settings for the User 
        /// </summary>
        /// <returns></returns>
        public bool SaveGeneralSettings(bool oAutoScan, bool oAutoUpdate, bool oAutoLaunch, bool oScanCompressed, bool oExitOnClose, int olanguagePref, bool oProductMessages)
        {
            bool bRet = false;
            try
            {
                if (oDbf.doesTableExist("Tbl_GeneralSettings"))
                {
                    // The row with the highest ID is updated. AUTOINCREMENT IDs start at 1, so 0
                    // means the table is empty and a row is inserted instead.
                    uint nId = oDbf.getMax("Tbl_GeneralSettings", "ID");
                    if (nId > 0)
                    {
                        // Booleans are written as 0 or 1 through Convert.ToInt32, the form
                        // ShowGeneralSettings turns back into booleans with Convert.ToBoolean.
                        oDbf.deleteData(String.Format("UPDATE [Tbl_GeneralSettings] SET AutoScan={0},AutoUpdate={1},AutoLaunch={2},ScanCompressed={3},ExitOnClose={4},LanguagePref={5},AutoSendLogs={6},ProductMessages={7} WHERE ID={8}",
                                            Convert.ToInt32(oAutoScan),
                                            Convert.ToInt32(oAutoUpdate),
                                            Convert.ToInt32(oAutoLaunch),
                                            Convert.ToInt32(oScanCompressed),
                                            Convert.ToInt32(oExitOnClose),
                                            olanguagePref,
                                            Convert.ToInt32(AutoSendLogs),
                                            Convert.ToInt32(oProductMessages),
                                            nId));
                    }
                    else
                    {
                        oDbf.insertData("Tbl_GeneralSettings",
                            new[] { "AutoScan", "AutoUpdate", "AutoLaunch", "ScanCompressed", "ExitOnClose", "LanguagePref", "AutoSendLogs", "ProductMessages" },
                            new byte[] { 2, 2, 2, 2, 2, 2, 2, 2 },
                            new[] { oAutoScan.ToString(), oAutoUpdate.ToString(), oAutoLaunch.ToString(), oScanCompressed.ToString(), oExitOnClose.ToString(), olanguagePref.ToString(), AutoSendLogs.ToString(), oProductMessages.ToString() });
                    }
                    bRet = true;
                }

                // The language is written to the registry even when the table is missing. In that
                // case bRet stays false although the registry write runs.
                SetLanguageInRegistry();
            }
            catch (Exception ex)
            {
                bRet = false;
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return bRet;
        }

        /// <summary>
        /// Saves the User preference for the AutoUpdate function from Tray 
        /// </summary>
        /// <returns></returns>
        public bool SaveUpdateSettings(int AutoUpdate)
        {
            bool bRet = false;
            try
            {
                if (oDbf.doesTableExist("Tbl_GeneralSettings"))
                {
                    uint nId = oDbf.getMax("Tbl_GeneralSettings", "ID");
                    if (nId > 0)
                    {
                        // The value is stored as given. Other readers convert the column with
                        // Convert.ToBoolean, where any non-zero value means on.
                        oDbf.deleteData(String.Format("UPDATE [Tbl_GeneralSettings] SET AutoUpdate={0} WHERE ID={1}",
                                            AutoUpdate,
                                            nId));
                    }
                    else
                    {
                        oDbf.insertData("Tbl_GeneralSettings", new[] { "AutoUpdate" },
                            new byte[] { 2 },
                            new[] { AutoUpdate.ToString() });
                    }
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return bRet;
        }

        //Check if the PB is Installed or not
        public void GetRCPDetails(out cEnums.PBInstalledState InstalledState, out int ErrorFound)
        {
            // Both out values are assigned first, so callers get NotInstalled and 0 even when the
            // lookup throws.
            InstalledState = cEnums.PBInstalledState.NotInstalled;
            ErrorFound = 0;

            int RegisteredState = 0, RegisteredCode = 0;
            string RegistrationPath = string.Empty;

            try
            {
                string sExecutableName = "RCProtection.exe";
                string sFilePath = string.Empty;
                // On 64-bit Windows the fixed fallback location is under the 32-bit Program Files
                // folder; otherwise it is under the normal one.
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                {
                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86) + @"\Labtech Software\RCProtection\", sExecutableName);
                }
                else
                {
                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES) + @"\Labtech Software\RCProtection\", sExecutableName);
                }

                string BaseRegKey = cGlobal.VersionIndependentLocalMachineUninstallRegKeyNoHive + @"\";
                if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                {
                    // The product's uninstall entry is the first subkey whose lowercased name
                    // starts with cGlobal.PBGUID. When none matches, First throws, the catch logs
                    // it, and the state stays NotInstalled.
                    string SubKeyName = Registry.LocalMachine.OpenSubKey(BaseRegKey).GetSubKeyNames().Where((x) => x.ToLower().StartsWith(cGlobal.PBGUID)).First();
                    if (!string.IsNullOrEmpty(SubKeyName))
                    {
                        BaseRegKey = Path.Combine(BaseRegKey, SubKeyName);
                        if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                        {
                            RegistrationPath = Convert.ToString(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("InstallLocation", string.Empty));

                            // The install state comes from the executable's presence: first in the
                            // registered InstallLocation, then at the fixed path when the location
                            // is empty or lacks the file.
                            if (!string.IsNullOrEmpty(RegistrationPath))
                            {
                                if (File.Exists(Path.Combine(RegistrationPath, sExecutableName)))
                                {
                                    InstalledState = cEnums.PBInstalledState.Installed;
                                }
                                else if (File.Exists(sFilePath))
                                {
                                    InstalledState = cEnums.PBInstalledState.Installed;
                                }
                                else
                                {
                                    InstalledState = cEnums.PBInstalledState.NotInstalled;
                                }
                            }
                            else if (File.Exists(sFilePath))
                            {
                                InstalledState = cEnums.PBInstalledState.Installed;
                            }
                            else
                            {
                                InstalledState = cEnums.PBInstalledState.NotInstalled;
                            }

                            if (InstalledState == cEnums.PBInstalledState.NotInstalled)
                            {
                                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86) + @"\Labtech Software\RCProtection\", sExecutableName);
                                }
                                else
                                {
                                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES) + @"\Labtech Software\RCProtection\", sExecutableName);
                                }
                                InstalledState = File.Exists(sFilePath) ? cEnums.PBInstalledState.Installed : cEnums.PBInstalledState.NotInstalled;
                            }

                            // Both registration values default to -1 when absent. When both are
                            // present they override the install state. RegisteredState 1 with
                            // Expired 0 gives Registered, RegisteredState 1 with any other Expired
                            // gives Expired, and any other RegisteredState gives UnRegistered. For
                            // example, RegisteredState 1 and Expired 1 give Expired, even if no
                            // executable was found.
                            RegisteredState = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("RegisteredState", -1));
                            RegisteredCode = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("Expired", -1));

                            if (RegisteredState != -1 && RegisteredCode != -1)
                            {
                                if (RegisteredState == 1)//Registered
                                {
                                    if (RegisteredCode == 0)//Not Expired
                                    {
                                        InstalledState = cEnums.PBInstalledState.Registered;
                                    }
                                    else//Expired
                                    {
                                        InstalledState = cEnums.PBInstalledState.Expired;
                                    }
                                }
                                else//Not Registered
                                {
                                    InstalledState = cEnums.PBInstalledState.UnRegistered;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// Sets InstalledState from the uninstall key and an executable check, then from the
        /// registration values. As soon as the base uninstall key opens, the state is Installed
        /// unless a non-empty InstallLocation without the file changes it.
        /// </summary>
        public void GetADUDetails(out cEnums.PBInstalledState InstalledState, out int ErrorFound)
        {
            InstalledState = cEnums.PBInstalledState.NotInstalled;
            ErrorFound = 0;

            try
            {
                string sExecutableName = "aducheck.exe";
                string sFilePath = string.Empty;
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                {
                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86) + @"\Labtech Software\ADU\", sExecutableName);
                }
                else
                {
                    sFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES) + @"\Labtech Software\ADU\", sExecutableName);
                }
                string BaseRegKey = cGlobal.VersionIndependentLocalMachineUninstallRegKeyNoHive + @"\";
                int RegisteredCode = 0;
                string RegistrationPath = string.Empty, RegisteredState = string.Empty;

                if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                {
                    InstalledState = cEnums.PBInstalledState.Installed;
                    if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                    {
                        RegistrationPath = Convert.ToString(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("InstallLocation", string.Empty));

                        if (!string.IsNullOrEmpty(RegistrationPath))
                        {
                            if (File.Exists(Path.Combine(RegistrationPath, sExecutableName)))
                            {
                                InstalledState = cEnums.PBInstalledState.Installed;
                            }
                            else if (File.Exists(sFilePath))
                            {
                                InstalledState = cEnums.PBInstalledState.Installed;
                            }
                            else
                            {
                                InstalledState = cEnums.PBInstalledState.NotInstalled;
                            }
                        }

                        // Any non-empty RegisteredState counts as registered. Expired then decides
                        // between Registered (0) and Expired (other values). An empty or missing
                        // RegisteredState gives UnRegistered. For example, RegisteredState "1"
                        // with no Expired value reads Expired 0 and gives Registered.
                        RegisteredState = Convert.ToString(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("RegisteredState", string.Empty));
                        RegisteredCode = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("Expired", 0));

                        if (!string.IsNullOrEmpty(RegisteredState))
                        {
                            if (RegisteredCode == 0)//Not Expired
                            {
                                InstalledState = cEnums.PBInstalledState.Registered;
                            }
                            else//Expired
                            {
                                InstalledState = cEnums.PBInstalledState.Expired;
                            }
                        }
                        else//Not Registered
                        {
                            InstalledState = cEnums.PBInstalledState.UnRegistered;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// Returns true when the executable is found in the InstallLocation of the matching
        /// uninstall entry, or else at the fixed Program Files path. Errors are logged and count as
        /// not installed.
        /// </summary>
        internal bool IsPowerBundleInstalled()
        {
            bool bInstalled = false;
            try
            {
                string PBFilePath = string.Empty;
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                {
                    PBFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86), @"Evvalin Software\RCProtection\RCProtection.exe");
                }
                else
                {
                    PBFilePath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"Evvalin Software\RCProtection\RCProtection.exe");
                }

                string BaseRegKey = cGlobal.VersionIndependentLocalMachineUninstallRegKeyNoHive + @"\";
                string RegistrationPath = string.Empty;

                if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                {
                    // The product's own subkey is the one whose lowercased name starts with
                    // cGlobal.PBGUID, as in GetRCPDetails.
                    BaseRegKey += Registry.LocalMachine.OpenSubKey(BaseRegKey).GetSubKeyNames().Where((x) => x.ToLower().StartsWith(cGlobal.PBGUID)).FirstOrDefault();
                    // When no subkey matches, FirstOrDefault gives null and the concatenation
                    // leaves BaseRegKey as the base key itself, whose InstallLocation is then
                    // read.
                    if (Registry.LocalMachine.OpenSubKey(BaseRegKey) != null)
                    {
                        RegistrationPath = Convert.ToString(Registry.LocalMachine.OpenSubKey(BaseRegKey).GetValue("InstallLocation", string.Empty));
                        if (File.Exists(Path.Combine(RegistrationPath, "RCProtection.exe")))
                        {
                            bInstalled = true;
                        }
                    }
                }
                // The fixed path is checked only when the registry route did not find the file.
                if (!bInstalled)
                {
                    bInstalled = File.Exists(PBFilePath);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
            return bInstalled;
        }

        /// <summary>
        /// Adds the option in the windows context menu.
        /// </summary>
        public void AddInWindowsContextMenu()
        {
            try
            {
                // The "Scan with" verb key is created under the shared shell key, and its default
                // value is set to the quoted program path. Writing under HKEY_CLASSES_ROOT usually
                // needs elevated rights, and a failure is only logged.
                RegistryKey AllTypes = Registry.ClassesRoot.OpenSubKey(sRegContextMenuPath, true);

                if (AllTypes != null)
                {
                    RegistryKey PCSSubKey = AllTypes.CreateSubKey("Scan with " + cGlobal.GetProductNameFromDesc());
                    PCSSubKey.SetValue("", "\"" + Path.Combine(Application.StartupPath, cGlobal.GetProductName() + ".exe") + "\"");
                    PCSSubKey.Close();
                    AllTypes.Close();
                }

                // The command subkey is created through its full path, so it is written even if
                // the shell key could not be opened above. CreateSubKey creates any missing keys
                // on the way.
                RegistryKey PCSCommand = Registry.ClassesRoot.CreateSubKey(sRegContextMenuPath + "\\Scan with " + cGlobal.GetProductNameFromDesc() + "\\command");
                if (PCSCommand != null)
                {
                    // The shell replaces %1 with the clicked file's path. The quotes keep a path
                    // containing spaces, the program's and the file's, as a single argument.
                    PCSCommand.SetValue("", "\"" + Application.ExecutablePath + "\" \"%1\"");
                    PCSCommand.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// Removes the option in the windows context menu.
        /// </summary>
        public void RemoveFromWindowsContextMenu()
        {
            try
            {
                RegistryKey AllTypes = Registry.ClassesRoot.OpenSubKey(sRegContextMenuPath, true);
                if (AllTypes != null)
                {
                    // DeleteSubKeyTree removes the verb key together with its command subkey. When
                    // the verb key does not exist, this overload throws, and the catch logs it.
                    AllTypes.DeleteSubKeyTree("Scan with " + cGlobal.GetProductNameFromDesc());
                    AllTypes.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// Creates Schedule for setting the startup function.
        /// </summary>
        private bool CreateScheduleForStartup(string sParams)
        {
            bool bRet = false;
            try
            {
                TaskService ts = new TaskService();
                // Any task with the same name, compared case-insensitively, is deleted first, so
                // registering below replaces it instead of failing.
                if (ts.RootFolder.Tasks.Count(x => x.Name.ToLower() == sStartUpItemName.ToLower()) > 0)
                {
                    ts.RootFolder.DeleteTask(sStartUpItemName);
                }

                TaskDefinition td = ts.NewTask();
                // Battery settings are turned off so the task also starts on battery power and is
                // not stopped when the machine switches to it.
                td.Settings.Priority = ProcessPriorityClass.Normal;
                td.Settings.DisallowStartIfOnBatteries = false;
                td.Settings.StopIfGoingOnBatteries = false;

                // The principal is the localized name of the built-in Users group with group
                // logon, so the task applies to every member of that group.
                td.Principal.GroupId = GetUserGroups();
                td.Principal.LogonType = TaskLogonType.Group;

                // Major version above 5 means Windows Vista or later, where a task can ask for the
                // highest run level. Earlier versions do not take this setting.
                if (System.Environment.OSVersion.Version.Major > 5)
                {
                    td.Principal.RunLevel = TaskRunLevel.Highest;
                }

                cTaskScheduler.TriggerSettings oTriggerSettings = new cTaskScheduler.TriggerSettings();
                td.Triggers.Add(Microsoft.Win32.TaskScheduler.Trigger.CreateTrigger(TaskTriggerType.Logon));
                td.Actions.Add(new ExecAction(System.Windows.Forms.Application.ExecutablePath, sParams, null));
                // The definition is passed by reference, so CreateSchedule can change it before it
                // is registered. A false result makes AddInStartupList also write the Run value,
                // so both entries can exist.
                bRet = ocSchedule.CreateSchedule(ref oTriggerSettings, ref td, false);
                ts.RootFolder.RegisterTaskDefinition(sStartUpItemName, td);
                ts.Dispose();
            }
            catch (Exception ex)
            {
                bRet = false;
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.ToString()));
            }
            return bRet;
        }

        /// <summary>
        /// Creates Schedule for setting the startup function.
        /// </summary>
        private bool CreateDelayedScheduleForStartup(string sParams, int DelayDays)
        {
            bool bRet = false;
            try
            {
                TaskService ts = new TaskService();
                if (ts.RootFolder.Tasks.Count(x => x.Name.ToLower() == sStartUpItemName.ToLower()) > 0)
                {
                    ts.RootFolder.DeleteTask(sStartUpItemName);
                }

                TaskDefinition td = ts.NewTask();
                td.Settings.Priority = ProcessPriorityClass.Normal;
                td.Settings.DisallowStartIfOnBatteries = false;
                td.Settings.StopIfGoingOnBatteries = false;

                td.Principal.GroupId = GetUserGroups();
                td.Principal.LogonType = TaskLogonType.Group;

                if (System.Environment.OSVersion.Version.Major > 5)
                {
                    td.Principal.RunLevel = TaskRunLevel.Highest;
                }

                cTaskScheduler.TriggerSettings oTriggerSettings = new cTaskScheduler.TriggerSettings();
                td.Triggers.Add(Microsoft.Win32.TaskScheduler.Trigger.CreateTrigger(TaskTriggerType.Logon));
                // StartBoundary delays the first trigger. With DelayDays 3, logons during the next
                // three days do not start the program; the first logon after that does.
                td.Triggers[0].StartBoundary = DateTime.Now.AddDays(DelayDays);
                td.Actions.Add(new ExecAction(System.Windows.Forms.Application.ExecutablePath, sParams, null));
                bRet = ocSchedule.CreateSchedule(ref oTriggerSettings, ref td, false);
                ts.RootFolder.RegisterTaskDefinition(sStartUpItemName, td);
                ts.Dispose();
            }
            catch (Exception ex)
            {
                bRet = false;
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.ToString()));
            }
            return bRet;
        }

        /// <summary>
        /// Translates the well-known built-in Users SID into its account name, such as
        /// BUILTIN\Users on an English system. The name is therefore correct on localized Windows,
        /// where the group name differs.
        /// </summary>
        public string GetUserGroups()
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            NTAccount userGroup = (NTAccount)sid.Translate(typeof(NTAccount));
            return userGroup.Value;
        }

        /// <summary>
        /// This function checks whether configuration settings exists or not.
        /// </summary>
        /// <returns>Returns 
        /// 1. True if application's startup settings exists.
        /// 2. False if no settings found.
        /// </returns>
        public bool CheckIfStartupExists_XP()
        {
            // bRet starts as true, and only a readable key without the value sets it to false. An
            // exception while opening the key therefore reports true. Only the HKLM Run key is
            // checked, not the scheduled task.
            bool bRet = true;
            try
            {
                // CreateSubKey opens the key with write access, or creates it, so it needs rights
                // to write under HKLM even for this read.
                RegistryKey RegCreateKey = Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                if (RegCreateKey != null)
                {
                    if (RegCreateKey.GetValue(sStartUpItemName) == null)
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                    }
                    RegCreateKey.Close();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }

            oUtils.WriteToFile(String.Concat("Check whethe the startup settings exists : ", bRet.ToString()));

            return bRet;
        }

        /// <summary>
        /// This function removes the application from the startup list.
        /// </summary>
        public void RemoveFromStartup_XP()
        {
            try
            {
                RegistryKey RegCreateKey = Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                if (RegCreateKey != null)
                {
                    // DeleteValue without the throw flag throws when the value is missing. That
                    // case and missing rights are both only logged.
                    RegCreateKey.DeleteValue(sStartUpItemName);
                    RegCreateKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// This function adds the application to the startup list.
        /// </summary>
        public void AddInStartupList()
        {
            try
            {
                bool bScheduleCreated = false;
                // The switch is passed as "/" plus cGlobal.STARTUP_SWITCH, both for the task and
                // for the Run value.
                string sParams = "/" + cGlobal.STARTUP_SWITCH;
                // A logon task is used only when the scheduler service is usable and Windows is
                // Vista or later. Otherwise, or when creating the task fails, the HKLM Run value
                // is written as the quoted program path followed by the switch.
                if (ocSchedule.IsSchedulerService() && System.Environment.OSVersion.Version.Major > 5)
                {
                    //Create a schedule
                    bScheduleCreated = CreateScheduleForStartup(sParams);
                }

                if (!bScheduleCreated)
                {
                    RegistryKey RegCreateKey = Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                    if (RegCreateKey != null)
                    {
                        RegCreateKey.SetValue(sStartUpItemName, "\"" + Application.ExecutablePath + "\"" + " " + sParams);
                        RegCreateKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        public void AddInStartupListForClean()
        {
            try
            {
                // Existing task and Run entries are removed first, so only the entry added here
                // remains.
                RemoveFromStartupList();

                bool bScheduleCreated = false;
                string sParams = "/" + cGlobal.STARTUP_SWITCH_FOR_CLEAN_BRIC;
                // The plain clean switch is used only when the current language abbreviation is
                // en-US and the product is not registered; all other cases keep the CLEAN_BRIC
                // switch. If CurrentLangSettings is null this throws after the removal above,
                // leaving no startup entry at all.
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "en-US" && !cGlobal.cRegDetails.IsRegistered)
                {
                    sParams = "/" + cGlobal.STARTUP_SWITCH_FOR_CLEAN;
                }

                if (ocSchedule.IsSchedulerService() && System.Environment.OSVersion.Version.Major > 5)
                {
                    //Create a schedule
                    bScheduleCreated = CreateScheduleForStartup(sParams);
                }

                if (!bScheduleCreated)
                {
                    RegistryKey RegCreateKey = Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                    if (RegCreateKey != null)
                    {
                        RegCreateKey.SetValue(sStartUpItemName, "\"" + Application.ExecutablePath + "\"" + " " + sParams);
                        RegCreateKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        public void AddInDelayedStartupList(int DelayDays)
        {
            try
            {
                bool bScheduleCreated = false;
                // Always uses the CLEAN_BRIC switch. Nothing is removed first, but task creation
                // deletes a task with the same name.
                string sParams = "/" + cGlobal.STARTUP_SWITCH_FOR_CLEAN_BRIC;
                if (ocSchedule.IsSchedulerService() && System.Environment.OSVersion.Version.Major > 5)
                {
                    //Create a schedule
                    bScheduleCreated = CreateDelayedScheduleForStartup(sParams, DelayDays);
                }

                // The Run-key fallback has no delay, so on that path the program starts at the
                // next logon.
                if (!bScheduleCreated)
                {
                    RegistryKey RegCreateKey = Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                    if (RegCreateKey != null)
                    {
                        RegCreateKey.SetValue(sStartUpItemName, "\"" + Application.ExecutablePath + "\"" + " " + sParams);
                        RegCreateKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// This function removes the application from the startup list.
        /// </summary>
        public void RemoveFromStartupList()
        {
            // Removes the startup task and the Run values under both HKLM and HKCU. It also
            // removes the companion entries named cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME when
            // cGlobal.SYNC_ASOSP_WITH_ASP is set.
            try
            {

                // Tasks are only looked up when the scheduler service is usable. The registry
                // entries below are checked in every case.
                if (ocSchedule.IsSchedulerService())
                {
                    TaskService ts = new TaskService();
                    if (ts.RootFolder.Tasks.Count(x => x.Name.ToLower() == sStartUpItemName.ToLower()) > 0)
                    {
                        ts.RootFolder.DeleteTask(sStartUpItemName);
                    }
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        if (ts.RootFolder.Tasks.Count(x => x.Name.ToLower() == cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME.ToLower()) > 0)
                        {
                            ts.RootFolder.DeleteTask(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                        }
                    }
                }

                RegistryKey RegCreateKey = Registry.LocalMachine.OpenSubKey(sRegKeyPath, true);
                if (RegCreateKey != null)
                {
                    // The value names are collected first so a value is deleted only when present.
                    // DeleteValue would throw on a missing name and skip the remaining deletions.
                    string[] valueNames = RegCreateKey.GetValueNames();
                    List<string> nameList = new List<string>(valueNames.Length);
                    nameList.AddRange(valueNames);

                    if (nameList.Contains(sStartUpItemName))
                    {
                        RegCreateKey.DeleteValue(sStartUpItemName);
                    }
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        if (nameList.Contains(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME))
                        {
                            RegCreateKey.DeleteValue(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                        }
                    }
                    RegCreateKey.Close();
                }

                // The HKCU Run key is cleaned the same way, so an entry in either hive is removed.
                RegistryKey RegCreateKeyCU = Registry.CurrentUser.OpenSubKey(sRegKeyPath, true);
                if (RegCreateKeyCU != null)
                {
                    string[] valueNames = RegCreateKeyCU.GetValueNames();
                    List<string> nameList = new List<string>(valueNames.Length);
                    nameList.AddRange(valueNames);

                    if (nameList.Contains(sStartUpItemName))
                    {
                        RegCreateKeyCU.DeleteValue(sStartUpItemName);
                    }
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        if (nameList.Contains(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME))
                        {
                            RegCreateKeyCU.DeleteValue(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                        }
                    }
                    RegCreateKeyCU.Close();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1} ", this, ex.Message));
            }
        }
        #endregion

        public void SetLanguage(string sLangaugeName)
        {
            try
            {

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        #region Internet Proxy Settings

        /// <summary>
        /// Get the Internet Settings from the Database.
        /// </summary>
        public void GetInternetSettings()
        {
            // Reads the first row of Tbl_InternetSettings into the proxy fields. The fields are
            // reset to auto-detect, no proxy, empty strings and port 0 before the read, so an
            // empty table or a failed query leaves those defaults.
            try
            {
                m_AutoDetectIESettings = true;
                m_UseProxy = false;
                m_IPAddress = m_UserName = m_Passoword = string.Empty;
                m_Port = 0;

                DataSet InternetSettings = oDbf.SelectData("SELECT * FROM [Tbl_InternetSettings]");
                if (InternetSettings.Tables.Count > 0 && InternetSettings.Tables[0].Rows.Count > 0)
                {
                    // Stored values are used only when ProxyUseType is 1. Any other value falls
                    // back to the defaults.
                    if (Convert.ToInt32(InternetSettings.Tables[0].Rows[0]["ProxyUseType"]) == 1)
                    {
                        m_UseProxy = Convert.ToBoolean(InternetSettings.Tables[0].Rows[0]["UseProxy"]);
                        m_IPAddress = Convert.ToString(InternetSettings.Tables[0].Rows[0]["IPAddress"]);
                        // A NULL port converts to an empty string and is read as 0. For example, a
                        // NULL PortNo gives m_Port 0, and a stored 8080 gives 8080.
                        m_Port = Convert.ToInt32(Convert.ToString(InternetSettings.Tables[0].Rows[0]["PortNo"]) == string.Empty ? 0 : InternetSettings.Tables[0].Rows[0]["PortNo"]);
                        m_AutoDetectIESettings = Convert.ToBoolean(InternetSettings.Tables[0].Rows[0]["AutoDetectIESettings"]);
                        m_UseAuthenication = Convert.ToBoolean(InternetSettings.Tables[0].Rows[0]["ProxyAuthentication"]);
                        m_UserName = Convert.ToString(InternetSettings.Tables[0].Rows[0]["UserName"]);
                        m_Passoword = Convert.ToString(InternetSettings.Tables[0].Rows[0]["Password"]);
                    }
                    else
                    {
                        m_AutoDetectIESettings = true;
                        m_UseProxy = false;
                        m_IPAddress = m_UserName = m_Passoword = string.Empty;
                        m_Port = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        /// <summary>
        /// This function save the entry for Internet settings
        /// </summary>
        /// <param name="UseProxy">
        /// The value to determine whether proxy should be used or not
        /// </param>
        /// <param name="AutoDetectIESettings">
        /// The value to determine whether proxy should be used or not
        /// </param>
        /// <param name="IPAddress">
        /// The ip address of the proxy if applicable
        /// </param>
        /// <param name="Port">
        /// The Port number of the proxy if applicable
        /// </param>
        /// <param name="UseAuthentication">
        /// The authentication value to determine whether proxy needs an authentication or not
        /// </param>
        /// <param name="userName">
        /// The username which needs to be used for the proxy authentication
        /// </param>
        /// <param name="sPassword">
        /// The password which needs to be used for the proxy authentication
        /// </param>
        /// <returns>
        /// A bool value which determines the details were saved in database or not
        /// </returns>
        public bool SetInternetSettings(bool UseProxy, bool AutoDetectIESettings, string IPAddress, int Port, bool UseAuthentication, string userName, string sPassword)
        {
            bool bRet = false;
            try
            {
                uint nId = oDbf.getMax("Tbl_InternetSettings", "ID");
                if (nId > 0)
                {
                    oDbf.deleteData(string.Format("UPDATE [Tbl_InternetSettings] SET UseProxy={0},AutoDetectIESettings={1},IPAddress='{2}',PortNo={3},ProxyAuthentication={4},UserName='{5}',Password='{6}' WHERE ID='{7}'",
                    Convert.ToInt32(UseProxy),
                    Convert.ToInt32(AutoDetectIESettings),
                    EscapeSql(IPAddress),
                    Port,
                    Convert.ToInt32(UseAuthentication),
                    EscapeSql(userName),
                    EscapeSql(sPassword),
                    nId));
                }
                else
                {
                    // ProxyUseType is not given here, so the column default of 1 applies and
                    // GetInternetSettings will read the stored values back.
                    oDbf.insertData("Tbl_InternetSettings",
                        new[] { 
                            "UseProxy", 
                            "AutoDetectIESettings",
                            "IPAddress",
                            "PortNo",
                            "ProxyAuthentication",
                            "UserName",
                            "Password" },
                        new byte[] { 2, 2, 1, 1, 2, 1, 1 },
                        new[] {
                            UseProxy.ToString(),
                            AutoDetectIESettings.ToString(),
                            IPAddress,
                            Port.ToString(),
                            UseAuthentication.ToString(),
                            userName,
                            sPassword
                        });
                }
                bRet = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return bRet;
        }

        /// <summary>
        /// This function returns the proxy settings.
        /// </summary>
        /// <returns>
        /// Returns a WebProxy object with inbuilt user name and password.
        /// </returns>
        public WebProxy LoadProxySettings()
        {
            WebProxy ProxyEnabled = null;
            try
            {
                // The settings are re-read on every call, so the proxy reflects the last saved
                // values rather than the fields as they were.
                GetInternetSettings();
                if (m_UseProxy)
                {
                    if (!m_AutoDetectIESettings)
                    {
                        // For example, UseProxy true, AutoDetect false, a host name and port 8080
                        // give a WebProxy for that host on port 8080. Credentials are attached
                        // only if authentication is on.
                        ProxyEnabled = new WebProxy(m_IPAddress, m_Port);
                        if (m_UseAuthenication)
                        {
                            NetworkCredential networkCredential = new NetworkCredential(m_UserName, m_Passoword);
                            ProxyEnabled.Credentials = networkCredential;
                        }
                    }
                    else
                    {
                        ProxyEnabled = WebProxy.GetDefaultProxy();
                    }
                }
                else
                {
                    ProxyEnabled = WebProxy.GetDefaultProxy();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }

            return ProxyEnabled;
        }
        #endregion

        #region Shield function
        public void GetShieldSettings()
        {
            try
            {
                // Without a valid, unexpired registration both shields are reported off and the
                // table is not read.
                if (!cGlobal.cRegDetails.IsRegistered || cGlobal.cRegDetails.IsExpired)
                {
                    HostShieldEnabled = IEHomeScanEnabled = false;
                    return;
                }
                if (oDbf.doesTableExist("Tbl_ShieldSettings"))
                {
                    DataSet ShieldSettings = oDbf.SelectData("SELECT * FROM Tbl_ShieldSettings");
                    for (int i = 0; i < ShieldSettings.Tables[0].Rows.Count; i++)
                    {
                        // ShieldType is parsed from text, so both the seeded enum names and
                        // numeric strings work. The default case clears both flags, and a later
                        // row in the loop can set them again. An unknown name throws, leaving the
                        // flags already set.
                        switch ((cEnums.eShieldType)Enum.Parse(typeof(cEnums.eShieldType), ShieldSettings.Tables[0].Rows[i]["ShieldType"].ToString()))
                        {
                            case cEnums.eShieldType.HostFileMonitor:
                                HostShieldEnabled = Convert.ToBoolean(ShieldSettings.Tables[0].Rows[i]["IsEnabled"]);
                                break;
                            case cEnums.eShieldType.IEHomePageMonitor:
                                IEHomeScanEnabled = Convert.ToBoolean(ShieldSettings.Tables[0].Rows[i]["IsEnabled"]);
                                break;
                            default:
                                HostShieldEnabled = IEHomeScanEnabled = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        /// <summary>
        /// Stores the enabled flag for one shield type and then reloads the flags. Returns true
        /// when the table exists and no step threw.
        /// </summary>
        public bool SetShieldSettings(cEnums.eShieldType oShieldType, bool EnabledState)
        {
            bool bRetStatus = false;
            try
            {
                if (oDbf.doesTableExist("Tbl_ShieldSettings"))
                {
                    // Finds the newest row of that shield type with a bound parameter. Its
                    // IsEnabled is updated as 0 or 1.
                    uint nId = oDbf.getScalar("SELECT max(ID) FROM Tbl_ShieldSettings WHERE ShieldType=?", oShieldType.ToString());
                    if (nId > 0)
                    {
                        oDbf.deleteData("UPDATE Tbl_ShieldSettings SET IsEnabled=" + Convert.ToInt32(EnabledState) + " WHERE ID=" + nId);
                    }
                    else
                    {
                        oDbf.insertData("Tbl_ShieldSettings",
                            new[] { 
                                "ShieldType", 
                                "EventName", 
                                "IsEnabled" },
                            new byte[] { 2, 2 },
                            new[] {
                                ((int)oShieldType).ToString(),
                                oShieldType.ToString(),                                
                                EnabledState.ToString()
                            });
                    }

                    // The flags are reloaded from the table, which applies the registration check.
                    // Enabling a shield while unregistered therefore stores 1, but the property
                    // stays false.
                    GetShieldSettings();
                    bRetStatus = true;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return bRetStatus;
        }

        public DataSet GetShieldEvents(cEnums.eShieldType oShieldType)
        {
            DataSet ds = new DataSet();
            try
            {
                // The localized Allowed and Blocked captions become the IsAllowedText column.
                // IsAllowed 1 shows as Allowed and any other value shows as Blocked.
                string sAllowed = cResourceManager.LoadString("RS_CAPT_ALLOWED");
                string sBlocked = cResourceManager.LoadString("RS_CAPT_BLOCKED");
                // ShieldType is compared as an integer, the form AddShieldEvent writes. On failure
                // an empty DataSet is returned, not null.
                ds = oDbf.SelectData("SELECT ID, CASE WHEN IsAllowed=1 THEN '" + sAllowed + "' ELSE '" + sBlocked + "' END as IsAllowedText, FilePath FROM Tbl_ShieldDetails WHERE ShieldType=" + (int)oShieldType);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return ds;
        }

        public void LoadShieldEventList()
        {
            try
            {
                DataSet ds = oDbf.SelectData("SELECT * FROM Tbl_ShieldDetails");
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Event rows store the shield type as an integer string, which Enum.Parse
                    // accepts.
                    cEnums.eShieldType EventType = (cEnums.eShieldType)Enum.Parse(typeof(cEnums.eShieldType), ds.Tables[0].Rows[i]["ShieldType"].ToString());

                    // Entries are appended without clearing the list first; the constructor calls
                    // this on a fresh list. Paths are lowercased to match AddShieldEvent and the
                    // Path comparisons in the delete methods. An exception stops loading part way,
                    // keeping the entries added so far.
                    ShieldEventList.Add(new cShieldEventItem
                    {
                        EventID = Convert.ToInt32(ds.Tables[0].Rows[i]["ID"]),
                        Path = Convert.ToString(ds.Tables[0].Rows[i]["FilePath"]).ToLower(),
                        Allowed = Convert.ToInt32(ds.Tables[0].Rows[i]["IsAllowed"]),
                        ShieldType = EventType
                    });
                }
                ds.Clear();
                ds.Dispose();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
        }

        public bool AddShieldEvent(cEnums.eShieldType oShieldType, int IsAllowed, string sPath)
        {
            bool bRetStatus = false;
            // Lowercasing happens before the try, so a null path throws to the caller instead of
            // returning false. Both the table and the list get the lowercased path.
            sPath = sPath.ToLower();
            try
            {
                // Returns true when insertData reports at least one row. The shield type is stored
                // as its integer value.
                bRetStatus = oDbf.insertData("Tbl_ShieldDetails",
                        new[] 
                            { 
                                "ShieldType",
                                "IsAllowed",
                                "FilePath"
                            },
                        new byte[] { 2, 2, 1 },
                        new[] { 
                                ((int)oShieldType).ToString(),
                                IsAllowed.ToString(), 
                                sPath
                        }
                    ) > 0;

                // The list gets a new entry only when no entry has the same path and type. The
                // table insert above runs every time, so the table can hold duplicates that the
                // list does not.
                if (ShieldEventList.Count(x => x.Path == sPath && x.ShieldType == oShieldType) == 0)
                {
                    ShieldEventList.Add(
                        new cShieldEventItem
                        {
                            Path = sPath,
                            Allowed = IsAllowed,
                            ShieldType = oShieldType
                        });
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }

            return bRetStatus;
        }

        public bool DeleteShieldEvent(cEnums.eShieldType oShieldType, string sPath)
        {
            bool bRetStatus = false;
            try
            {
                // The path is not lowercased here, while stored paths are. Callers must pass the
                // lowercase path for both the table row and the list entry to match.
                oDbf.deleteData("DELETE FROM Tbl_ShieldDetails WHERE FilePath='" + EscapeSql(sPath) + "' AND ShieldType=" + (int)oShieldType);
                ShieldEventList = ShieldEventList.Where(x => !(x.Path == sPath && x.ShieldType == oShieldType)).ToList();
                bRetStatus = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return bRetStatus;
        }

        public bool DeleteShieldEvent_By_ID(cEnums.eShieldType oShieldType, int nId)
        {
            bool bRetStatus = false;
            try
            {
                // Deletes by row ID and type. List entries loaded by LoadShieldEventList carry
                // these IDs, so both the table and the list are updated.
                oDbf.deleteData("DELETE FROM Tbl_ShieldDetails WHERE ID=" + nId + " AND ShieldType=" + (int)oShieldType);
                ShieldEventList = ShieldEventList.Where(x => !(x.EventID == nId && x.ShieldType == oShieldType)).ToList();
                bRetStatus = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}'", this, ex.Message));
            }
            return bRetStatus;
        }
        #endregion

    }
}
