/*
 * Holds the scan engine's process-wide state as static members: folder names and paths, timer
 * intervals, feature switches, registration state, and the purchase and tracking URLs. Most URL
 * and path properties load lazily. On first read they try the HKLM branding key, then the HKLM
 * application key, then sometimes the HKCU application key or the app.config appSettings, and
 * cache the first non-empty answer. The registry wrappers build key names from the assembly's
 * company attribute and the application name. The buy, renew and power-bundle helpers pick a URL,
 * append query parameters through CombineUrl or CombineUrl_new, and pass it to Process.Start, or
 * show a message box when no URL is configured.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Security.Principal;
using System.Management;
using ScanEngine.Utils;
using ScanEngine.Core;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Reflection;
using System.ServiceProcess;
using System.Globalization;
using System.Data.SQLite;

namespace ScanEngine
{
    public static partial class cGlobal
    {
        /// <summary>
        /// Application name used as the last segment of every registry key built below, and as the
        /// base of the schedule names. It is a mutable public field. The fields derived from it at
        /// type initialization, SR_IPM_SCHEDULE_NAME and ASP_STARTUP_SCHEDULE_NAME, keep their
        /// first value if it is changed later. The registry key properties rebuild their strings on
        /// every read, so they follow a change.
        /// </summary>
        public static string DATABASE_DIR_APP_NAME = "Anti-Browser-Hijacker";

        internal static string DRIVER_REG_APP_NAME = "Aswdisk";
        internal static string ASO_EXE = "ASO2.exe";
        /// <summary>
        /// HKCU-relative root for the ASO settings, built from the executable name. For example, it
        /// yields Software\ASO2.exe, and HKCU_ASO_PATH below extends that to
        /// Software\ASO2.exe\Settings\Path.
        /// </summary>
        internal static string HKCU_ASO_ROOTKEY = "Software\\" + ASO_EXE;
        internal static string HKCU_ASP_ROOTKEY = "Software\\ScanEngine\\" + DATABASE_DIR_APP_NAME;
        internal static string HKCU_ASO_PATH = HKCU_ASO_ROOTKEY + "\\Settings\\Path";
        internal static string OFFLINE_ACTIVATION_WEBURL = "http://www.ববববববproductsite.example/Android";

        internal static string ASO_SP_STARTUP_SCHEDULE_NAME = "ASO SP StartUp";

        /// <summary>
        /// Computed once from DATABASE_DIR_APP_NAME when the type initializes, giving the
        /// application name followed by _IPM_Schedule.
        /// </summary>
        public static string SR_IPM_SCHEDULE_NAME = string.Format("{0}_IPM_Schedule", DATABASE_DIR_APP_NAME);
        public static string SR_IPM_SCHEDULE_NAME_NEW = "ASP V14_IPM_SR_Schedule";

        /// <summary>
        /// Backing flag for SYNC_ASOSP_WITH_ASP. It holds only the requested setting, not the
        /// effective one.
        /// </summary>
        private static bool m_SYNC_ASOSP_WITH_ASP = true;

        internal static bool SYNC_ASOSP_WITH_ASP
        {
            get
            {
                // Both conditions must hold. Setting the property to true still reads back false
                // whenever oUtils.DoesASOExists() returns false, and that check runs again on
                // every read.
                return m_SYNC_ASOSP_WITH_ASP && oUtils.DoesASOExists();
            }
            set
            {
                m_SYNC_ASOSP_WITH_ASP = value;
            }
        }
        internal static string AFO_HELP_URL = "http://www.productsite.example/android-backup-user-guide";
        /// <summary>
        /// Static field initializers run in textual order. This instance must be created before
        /// DATABASE_PATH, FILE_PATH, the YARA paths and sYaraRulesFilePath call into it. Moving it
        /// below them would make those initializers dereference null and fail the type's
        /// initialization.
        /// </summary>
        internal static CUtils oUtils = new CUtils();
        /// <summary>
        /// Stores database folder path 
        /// </summary>
        internal static string DATABASE_PATH = System.IO.Path.Combine(oUtils.getAppDataApplicationPath(), "Database");

        /// <summary>
        /// Name of the quarantine folder
        /// </summary>
        internal static string QUARANTINE_FOLDERNAME = "Quarantine";

        /// <summary>
        /// Name of the local log folder
        /// </summary>
        internal static string LOG_FOLDERNAME = "Logs";

        /// <summary>
        /// Name of the local temp folder
        /// </summary>
        internal static string TEMP_FOLDERNAME = "Temp";

        /// <summary>
        /// Name of the local update folder
        /// </summary>
        internal static string UPDATE_FOLDERNAME = "Update";

        /// <summary>
        /// pattern of the compressed file names the scan opens: zip and rar archives, and the
        /// program's own .cmd archives
        /// </summary>
        internal static string COMPRESSED_FILE_EXT = @"\.(zip|rar|cmd)$";

        /// <summary>
        /// the engine's log file, in the user's log folder (the quarantine folder has a path of
        /// its own)
        /// </summary>
        internal static string FILE_PATH = System.IO.Path.Combine(oUtils.getUserAppDataLogPath(), "Log.txt");

        /// <summary>
        /// Log and settings files for the YARA scan, both placed in the application data folder
        /// that DATABASE_PATH also uses.
        /// </summary>
        internal static string YARA_LOG_FILE_PATH = System.IO.Path.Combine(oUtils.getAppDataApplicationPath(), "ASPYaraScan.txt");
        internal static string YARA_INI_PATH = System.IO.Path.Combine(oUtils.getAppDataApplicationPath(), "ASPYaraScan.ini");

        internal static string ENCRYPT_KEY = "<ENCRYPT_KEY>";

        /// <summary>
        /// The database folder name is the assembly's file version string, so each build version
        /// reads from and writes to its own folder.
        /// </summary>
        internal static string DATABASE_FOLDERNAME = GetApplicationVersion();

        /// <summary>
        /// Extension for quarantined items. COMPRESSED_FILE_EXT also matches it, so the scan treats
        /// these files as archives.
        /// </summary>
        internal static string QUARANTINE_FILE_EXT = ".cmd";

        internal static string UNKNOWN_MALWARE_NAME = "Unknown Malware";

        internal static bool ALLOW_APPLICATION_TO_CLOSE = false;
        /// <summary>
        /// HKCR-relative path to the InprocServer32 subkey of a COM class. Under that subkey, COM
        /// keeps the path of the in-process server DLL for the class.
        /// </summary>
        internal static string HKCR_ROOT_KEY_IEMONITOR_PATH = "clsid\\{435C5064-AD14-4837-B841-059D8543F564}\\InprocServer32";
        /// <summary>
        /// An bool to check whether to allow Flyout online activation at startup 
        /// </summary>
        internal static bool ALLOW_ONLINE_ACTIVATION = true;
        /// <summary>
        /// Evaluated once at type initialization from GetProductNameFromDesc, which returns
        /// DATABASE_DIR_APP_NAME. That field is declared earlier, so it is already set when this
        /// runs.
        /// </summary>
        internal static string ASP_STARTUP_SCHEDULE_NAME = GetProductNameFromDesc() + "_Startup";
        internal static string ASP_CONTEXTMENUNAME = "RK_IE_CONTEXTMENU";
        /// <summary>
        /// Starts as an empty array rather than null, so a loop over it runs zero times until a
        /// real list is assigned.
        /// </summary>
        public static string[] ASP_CONTEXTMENU_PATH = new string[0];

        public static bool bIsWindows7SP1OrAbove = false;
        public static bool bIsYARADLLLoaded = true;
        public static string sYaraDecryptionKey = "<YARA_DECRYPTION_KEY>";
        public static string sYaraRulesFilePath = oUtils.getCommonAppDataApplicationPath() + "\\Yara_Rules.lkp";
        /// <summary>
        /// Both YARA path lists start as null. Code that reads them must test for null before
        /// enumerating.
        /// </summary>
        public static List<string> sLstYaraScanPaths = null;
        public static List<string> sLstYaraScanPaths_Recursive = null;
        #region "Prod - Min disk Req"
        internal static ulong MIN_DISK_REQUIREMENT = 600;
        #endregion

        /// <summary>
        /// true if scan is in progress or false otherwise
        /// </summary>
        internal static volatile bool b_SCAN_STARTED = false;
        /// <summary>
        /// only to set database signature number
        /// </summary>
        public static uint DATABASE_VERSION = 0;
        /// <summary>
        /// YARA rule database version and the signature database date, both kept beside
        /// DATABASE_VERSION. They start at zero and empty until something assigns them.
        /// </summary>
        public static int DATABASE_YARA_VERSION = 0;
        internal static string DATABASE_DATE = string.Empty;
        /// <summary>
        /// boolean variable, true if updater is running, false if its not running
        /// </summary>
        internal static volatile bool b_UPDATER_RUNNING = false;// default is false, meaning updater is not running
        /// <summary>
        /// anti-spyware, update timer interval
        /// </summary>
        internal static int UPDATE_TIMER_INTERVAL = 14400000;//4 hours
        /// <summary>
        /// time interval between online activation check calls
        /// </summary>
        internal static int ACTIVATION_TIMER_INTERVAL = 3600000; //1 hour
        /// <summary>
        /// One minute in milliseconds, on the same scale as the update and activation intervals
        /// above.
        /// </summary>
        internal static int PBSILENT_TIMER_INTERVAL = 60000;

        internal static int AUTOLAUNCH_BOOT_SLEEP = 10000; //10 Sec
        internal static int RESULT_TOASTER_INTERVAL = 5 * 60 * 1000; // 5 Mins

        /// <summary>
        /// Signals whether to Scan Folders
        /// </summary>
        internal static bool SCAN_FOLDER_PATHS = true;

        /// <summary>
        /// Sent as the uid query parameter by CombineUrl_new. While it stays empty the URL carries
        /// an empty uid= value.
        /// </summary>
        internal static string UID = string.Empty;


        /// <summary>
        /// Backing fields for the lazy URL and tracking properties further down. An empty string
        /// means not yet loaded. Each getter reloads while its field is still empty.
        /// </summary>
        private static string m_COMPANY_WEBSITE = string.Empty;

        private static string m_BUY_NOW_URL = string.Empty;

        private static string m_RENEW_URL = string.Empty;


        private static string m_ASP_PB_BUYNOW_URL = string.Empty;

        private static string m_ASP_PB_RENEWNOW_URL = string.Empty;

        private static string m_RCP_PB_BUYNOW_URL = string.Empty;

        private static string m_RCP_PB_RENEWNOW_URL = string.Empty;

        private static string m_ADU_PB_BUYNOW_URL = string.Empty;

        private static string m_ADU_PB_RENEWNOW_URL = string.Empty;

        private static string m_POWERBUNDLE_BUYNOW_URL = string.Empty;


        private static string m_UTM_MEDIUM = string.Empty;

        private static string m_UTM_CAMPAIGN = string.Empty;

        private static string m_UTM_SOURCE = string.Empty;

        private static string m_UTM_AFFILIATE = string.Empty;

        private static string m_X_AT = string.Empty;

        private static string m_BuildID = string.Empty;

        private static string m_UTM_DAYS = string.Empty;

        private static string m_AFTER_INSTALL_URL = string.Empty;

        private static string m_IPAddress = string.Empty;


        /// <summary>
        /// Retry and limit counts for the update download and check steps, with a 2000 ms pause
        /// between check retries.
        /// </summary>
        internal static int UPDATE_DOWNLOAD_COUNT_LIMIT = 7;
        internal static int UPDATE_DOWNLOAD_RETRY_COUNT = 4;
        internal static int CHECK_FOR_UPDATE_RETRY_COUNT = 3;
        internal static int CHECK_FOR_UPDATE_INI_RETRY_COUNT = 3;
        internal static int CHECK_FOR_UPDATE_LAST_MODIFIED_INTERAVAL = 1; //in Minutes
        internal static int CHECK_FOR_UPDATE_RETRY_INTERVAL = 2000; //in Milli Seconds

        internal static bool CLEAN_OPTIONAL_ITEMS = false;

        internal static bool MAKE_SILENT = false;

        internal static bool POWER_BUNDLE_ENABLED = true;

        internal static bool ASO_ENABLED = false;

        #region "----------------------------------------------------COMMAND LINE ARGUMENTS ---------------------------------------------------"
        /// <summary>
        /// Folders collected from running processes for a quick scan. ADD_QUICK_SCAN_PROCESS_LIST
        /// switches that collection on or off.
        /// </summary>
        internal static List<string> QUICK_SCAN_DIR_LIST_FROM_PROCESS = new List<string>();
        internal static bool IS_RPC_ENABLED = true;
        internal static bool ADD_QUICK_SCAN_PROCESS_LIST = true;
        internal static bool FILEHELPER_ENABLED = true;
        internal static bool FILEHELPER_SHOWSETTINGS = false;
        internal static bool STARTUP_MANAGER_ENABLED = false;
        internal static bool BROWSER_CLEANER_ENABLED = false;
        internal static bool STARTUP_MANAGER_LOGS_ENABLED = false;
        internal static bool BROWSER_CLEANER_LOGS_ENABLED = false;

        internal static bool PHONE_NO_ENABLED = false;

        internal static bool SEND_AV_DETAILS = true;
        #endregion

        /// <summary>
        /// This is to maintain the application handle, in order to restore the application from exact event
        /// </summary>
        internal static uint APPLICATION_HANDLE = 0;

        /// <summary>
        /// Volatile run-mode flags for power bundle, silent and open-URL behaviour, so threads
        /// other than the one that set them see the current values.
        /// </summary>
        internal static volatile bool m_bRunningForPowerBundle = false;
        internal static volatile bool m_bSilentPowerBundle = false;
        internal static volatile bool m_bSilentApp = false;
        internal static volatile bool m_AskMessageForOpenURLUpdate = true;
        
        /// <summary>
        /// Backing list for PB_CMD_PARAM_LIST. It starts empty and is filled on first read.
        /// </summary>
        private static List<string> m_PB_CMD_PARAM_LIST = new List<string>();

        internal static List<string> PB_CMD_PARAM_LIST
        {
            get
            {
                // The defaults are added only while the list is empty. Clearing it, or assigning
                // an empty list, makes the next read refill all seven switches. Assigning null
                // through the setter makes the next read throw on Count.
                if (m_PB_CMD_PARAM_LIST.Count == 0)
                {
                    m_PB_CMD_PARAM_LIST.Add("-po");
                    m_PB_CMD_PARAM_LIST.Add("-mode"); // Power Bundle Mode Open/Silent
                    m_PB_CMD_PARAM_LIST.Add("-pbtype"); // For ASP & RCP
                    m_PB_CMD_PARAM_LIST.Add("-asp"); // For Auto Start Path
                    m_PB_CMD_PARAM_LIST.Add("-q"); // Silent
                    m_PB_CMD_PARAM_LIST.Add("-o"); // open
                    m_PB_CMD_PARAM_LIST.Add("-prod"); // Product Name
                }
                return m_PB_CMD_PARAM_LIST;
            }
            set
            {
                m_PB_CMD_PARAM_LIST = value;
            }
        }

        /// <summary>
        /// Filled elsewhere with the switches actually passed on the command line, for comparison
        /// against PB_CMD_PARAM_LIST.
        /// </summary>
        internal static List<string> CURRENT_PARAM_LIST = new List<string>();

        /// <summary>
        /// Extra busy flag that isAppBusy ORs with the scan, updater and message flags.
        /// </summary>
        internal static bool m_bIsAppBusy;

        /// <summary>
        /// This is just to Assure whether any message is getting displayed or not
        /// </summary>
        public static bool m_IsMessageDisplayed = false;

        /// <summary>
        /// Pending power bundle message. It starts as the none value, so no message is queued by
        /// default.
        /// </summary>
        internal static cEnums.POWER_BUNDLE_MSG m_PowerBundleMsg = cEnums.POWER_BUNDLE_MSG.POWER_BUNDLE_MSG_NONE;

        /// <summary>
        /// 52428800 bytes is 50 × 1024 × 1024, a 50 MB ceiling on file size.
        /// </summary>
        internal static long nMaxFileSize = 52428800;


        /// <summary>
        /// Reports busy when a scan or update is running, when m_bIsAppBusy or m_IsMessageDisplayed
        /// is set, or when more than one form is visible. For example, a visible main window plus a
        /// visible dialog gives nCount 2 and returns true, while the main window alone returns
        /// false. Hidden forms are skipped. It reads Application.OpenForms, so it belongs on the UI
        /// thread.
        /// </summary>
        internal static bool isAppBusy()
        {
            int nCount = 0; bool bRetVal = false;
            if (b_SCAN_STARTED || b_UPDATER_RUNNING || m_bIsAppBusy || m_IsMessageDisplayed)
                bRetVal = true;
            else
            {
                foreach (Form oForm in Application.OpenForms)
                {
                    if (oForm.Visible)
                        nCount++;
                    // The check runs after each increment, so the loop stops at the second visible
                    // form and never counts the rest.
                    if (nCount > 1)
                    {
                        bRetVal = true;
                        
                        break;
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Adds the tracking parameters to a purchase URL. It first ensures the URL ends in a
        /// separator: a URL with no query gets "?", one that already has a query gets "&amp;", and
        /// one ending in either is left as is. The utm_* values come from the lazy properties
        /// below. Any exception, including a null sInput, returns the input unchanged.
        /// </summary>
        internal static string CombineUrl(string sInput, bool bAppendKey = false)
        {
            try
            {
                if (!sInput.EndsWith("?") && !sInput.EndsWith("&"))
                {
                    if (!sInput.Contains("?"))
                        sInput += "?";
                    else
                        sInput += "&";
                }
                string sUrl = string.Empty;
                // x_at is added only when X_AT resolves to a non-empty value, so the two formats
                // differ only by that parameter.
                if (string.IsNullOrEmpty(X_AT))
                {
                    sUrl = string.Format("{0}utm_source={1}&utm_medium={2}&utm_campaign={3}&utm_affiliate={4}&rcp={5}", sInput, UTM_SOURCE, UTM_MEDIUM, UTM_CAMPAIGN, UTM_AFFILIATE, isRcpRegistered());
                }
                else
                {
                    sUrl = string.Format("{0}utm_source={1}&utm_medium={2}&utm_campaign={3}&utm_affiliate={4}&x_at={5}&rcp={6}", sInput, UTM_SOURCE, UTM_MEDIUM, UTM_CAMPAIGN, UTM_AFFILIATE, X_AT, isRcpRegistered());
                }
                // GetCommonAppDataRegistryValue returns null or string.Empty when the Key value is
                // absent. Convert.ToString turns either into "", so a missing key still appends
                // key= with no value.
                if (bAppendKey)
                {
                    string sKey = Convert.ToString(GetCommonAppDataRegistryValue("Key"));
                    sUrl = string.Format("{0}&key={1}", sUrl, sKey);
                }
                return sUrl;
            }
            catch (Exception)
            {
                return sInput;
            }
        }

        /// <summary>
        /// Builds the URL the same way as CombineUrl, but appends lang from oScanSettings, uid from
        /// UID and ver from the assembly file version instead of the utm parameters. For example, a
        /// URL without a query becomes the URL plus ?lang=…&amp;uid=…&amp;ver=…. Any exception
        /// returns the input unchanged. BuyNow and RenewNow call it with bAppendKey set to true.
        /// </summary>
        internal static string CombineUrl_new(string sInput, bool bAppendKey = false)
        {
            try
            {
                if (!sInput.EndsWith("?") && !sInput.EndsWith("&"))
                {
                    if (!sInput.Contains("?"))
                        sInput += "?";
                    else
                        sInput += "&";
                }
                string sUrl = string.Empty;
                Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
                sUrl = string.Format("{0}lang={1}&uid={2}&ver={3}", sInput, oScanSettings.LanguageCode, UID, GetApplicationVersion());
                if (bAppendKey)
                {
                    string sKey = Convert.ToString(GetCommonAppDataRegistryValue("Key"));
                    sUrl = string.Format("{0}&key={1}", sUrl, sKey);
                }
                return sUrl;
            }
            catch (Exception)
            {
                return sInput;
            }
        }

        internal static string isRcpRegistered()
        {
            string sRetVal = string.Empty;
            try
            {
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\RCP");
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("Exception in isRcpRegistered: " + ex.ToString());
            }
            return sRetVal;
        }

        /// <summary>
        /// Decides whether the power-bundle URLs replace the plain buy and renew URLs. It always
        /// returns false in silent mode or when POWER_BUNDLE_ENABLED is off. Otherwise the checks
        /// run in order. Neither RCP nor ADU installed gives false. Exactly one of them Registered
        /// gives true. If both are Registered, neither Expired check can match, so the result is
        /// false. If neither is Registered, it returns true when either is Expired.
        /// </summary>
        internal static bool OpenPowerBundleLink()
        {
            bool bRetVal = false;
            if (!MAKE_SILENT && POWER_BUNDLE_ENABLED)
            {
                cEnums.PBInstalledState eRCPState = cEnums.PBInstalledState.NotInstalled;
                cEnums.PBInstalledState eADUState = cEnums.PBInstalledState.NotInstalled;
                int nRCPDays = 0;
                int nADUDays = 0;
                // Both out values are filled from oScanSettings. The day counts are read but take
                // no part in the decision.
                oScanSettings.GetRCPDetails(out eRCPState, out nRCPDays);
                oScanSettings.GetADUDetails(out eADUState, out nADUDays);
                if (eRCPState == cEnums.PBInstalledState.NotInstalled && eADUState == cEnums.PBInstalledState.NotInstalled)
                    bRetVal = false;
                else if (eRCPState == cEnums.PBInstalledState.Registered && eADUState != cEnums.PBInstalledState.Registered)
                    bRetVal = true;
                else if (eRCPState != cEnums.PBInstalledState.Registered && eADUState == cEnums.PBInstalledState.Registered)
                    bRetVal = true;
                else if (eRCPState == cEnums.PBInstalledState.Expired)
                    bRetVal = true;
                else if (eADUState == cEnums.PBInstalledState.Expired)
                    bRetVal = true;
                else
                    bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// A registered or expired licence is routed to RenewNow, so this method only opens a
        /// purchase page when neither flag is set. Process.Start with a URL lets the shell open the
        /// default browser. The message box appears only when the chosen URL property resolves to
        /// an empty string.
        /// </summary>
        public static void BuyNow()
        {
            if (cRegDetails.IsExpired || cRegDetails.IsRegistered)
            {
                RenewNow();
                return;
            }
            string sUrl = string.Empty;
            if (!OpenPowerBundleLink())
                sUrl = BUY_NOW_URL;
            else
                sUrl = ASP_PB_BUYNOW_URL;
            if (!string.IsNullOrEmpty(sUrl))
            {
                Process.Start(CombineUrl_new(sUrl, true));
                return;
            }
            MessageBox.Show("The purchase link is not available.");
        }

        /// <summary>
        /// Chooses between RENEW_URL and ASP_PB_RENEWNOW_URL through OpenPowerBundleLink, adds the
        /// lang, uid, ver and key parameters, and opens the result. If the chosen property is
        /// empty, it shows a message instead.
        /// </summary>
        internal static void RenewNow()
        {
            string sUrl = string.Empty;
            if (!OpenPowerBundleLink())
                sUrl = RENEW_URL;
            else
                sUrl = ASP_PB_RENEWNOW_URL;
            if (!string.IsNullOrEmpty(sUrl))
            {
                Process.Start(CombineUrl_new(sUrl, true));
                return;
            }
            MessageBox.Show("The renewal link is not available.");
        }

        /// <summary>
        /// Reads a named value under VersionIndependentCommonRegKey in HKLM. It follows
        /// Registry.GetValue: the result is null when the key is missing and defaultValue when only
        /// the value is missing. Any exception is logged and turned into string.Empty, not
        /// defaultValue.
        /// </summary>
        internal static object GetEmailFromCommonAppDataRegistry(string name, object defaultValue)
        {
            try
            {
                return Microsoft.Win32.Registry.GetValue(VersionIndependentCommonRegKey, name, defaultValue);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Each PowerBundle*BuyNow or *RenewNow helper opens its own URL through CombineUrl without
        /// the key parameter. It does not consult OpenPowerBundleLink or the licence flags, so the
        /// caller decides which product page applies.
        /// </summary>
        internal static void PowerBundleASPBuyNow()
        {
            if (!string.IsNullOrEmpty(ASP_PB_BUYNOW_URL))
            {
                Process.Start(CombineUrl(ASP_PB_BUYNOW_URL, false));
                return;
            }
            MessageBox.Show("The purchase link is not available.");
        }

        internal static void PowerBundleASPRenewNow()
        {
            if (!string.IsNullOrEmpty(ASP_PB_RENEWNOW_URL))
            {
                Process.Start(CombineUrl(ASP_PB_RENEWNOW_URL, false));
                return;
            }
            MessageBox.Show("The renewal link is not available.");
        }

        internal static void PowerBundleADUBuyNow()
        {
            if (!string.IsNullOrEmpty(ADU_PB_BUYNOW_URL))
            {
                Process.Start(CombineUrl(ADU_PB_BUYNOW_URL, false));
                return;
            }
            MessageBox.Show("The purchase link is not available.");
        }

        internal static void PowerBundleBuyNow()
        {
            if (!string.IsNullOrEmpty(POWERBUNDLE_BUYNOW_URL))
            {
                Process.Start(CombineUrl(POWERBUNDLE_BUYNOW_URL, false));
                return;
            }
            MessageBox.Show("The purchase link is not available.");
        }

        internal static void PowerBundleADURenewNow()
        {
            if (!string.IsNullOrEmpty(ADU_PB_RENEWNOW_URL))
            {
                Process.Start(CombineUrl(ADU_PB_RENEWNOW_URL, false));
                return;
            }
            MessageBox.Show("The renewal link is not available.");
        }

        internal static void PowerBundleRCPBuyNow()
        {
            if (!string.IsNullOrEmpty(RCP_PB_BUYNOW_URL))
            {
                Process.Start(CombineUrl(RCP_PB_BUYNOW_URL, false));
                return;
            }
            MessageBox.Show("The purchase link is not available.");
        }

        internal static void PowerBundleRCPRenewNow()
        {
            if (!string.IsNullOrEmpty(RCP_PB_RENEWNOW_URL))
            {
                Process.Start(CombineUrl(RCP_PB_RENEWNOW_URL, false));
                return;
            }
            MessageBox.Show("The renewal link is not available.");
        }

        /// <summary>
        /// Reads REBATE from appSettings. A missing setting is null, and the .ToString() in the
        /// test would then throw instead of reaching the message box.
        /// </summary>
        internal static void RebateLink()
        {
            if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["REBATE"].ToString()))
            {
                Process.Start(System.Configuration.ConfigurationManager.AppSettings["REBATE"]);
                return;
            }
            MessageBox.Show("The rebate link is not available.");
        }

        /// <summary>
        /// The same pattern with the LEARNMORE setting: an empty value shows the message, and a
        /// missing key throws at .ToString().
        /// </summary>
        internal static void LearnMore()
        {
            if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["LEARNMORE"].ToString()))
            {
                Process.Start(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["LEARNMORE"]));
                return;
            }
            MessageBox.Show("The information link is not available.");
        }

        /// <summary>
        /// Derives the scheduler name from the application name, for example the name followed by
        /// _Scheduler.
        /// </summary>
        internal static string GetSchedulerName()
        {
            return string.Format("{0}_Scheduler", GetProductNameFromDesc());
        }

        internal static ScanEngine.Core.cEnums.eLoadConfiguration LOAD_CONFIGURATION = ScanEngine.Core.cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE;
        /// <summary>
        /// Shared settings objects used throughout the engine. CombineUrl_new reads the language
        /// code from oScanSettings, OpenPowerBundleLink asks it for the RCP and ADU state, and
        /// UTM_DAYS reads the install date from oRegSettings.
        /// </summary>
        public static ScanEngine.Core.cScanSettings oScanSettings = new ScanEngine.Core.cScanSettings();
        internal static ScanEngine.Core.cScanParams oScanParams = new ScanEngine.Core.cScanParams();
        internal static ScanEngine.Core.cRegistrySettings oRegSettings = new ScanEngine.Core.cRegistrySettings();
        #region "----------------------------------------------------Resource strings and settings----------------------------------------------------"

        /// <summary>
        /// Lookup tables keyed by string. dResStrings maps a key to one string. dCategoryStrings
        /// maps a key to a pair of strings. Both start empty.
        /// </summary>
        internal static Dictionary<string, string> dResStrings = new Dictionary<string, string>();

        internal static Dictionary<string, KeyValuePair<string, string>> dCategoryStrings = new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>
        /// Internet settings entries gathered for manual handling. Each entry is a cIESetting.
        /// </summary>
        internal static List<cIESetting> IESETTINGS_MANNUAL_LIST = new List<cIESetting>();

        /// <summary>
        /// Process-wide licence state held in static properties. BuyNow reads IsExpired and
        /// IsRegistered to choose between buying and renewing. Every property is a plain get and
        /// set with no checks, so an expired and a registered flag can both be true at once.
        /// </summary>
        public static class cRegDetails
        {
            private static bool m_IsRegistered = false;
            public static bool IsRegistered
            {
                set
                {
                    m_IsRegistered = value;
                }
                get
                {
                    return m_IsRegistered;
                }
            }

            private static long m_DaysLeft = 0;
            public static long DaysLeft
            {
                set
                {
                    m_DaysLeft = value;
                }
                get
                {
                    return m_DaysLeft;
                }
            }


            private static bool m_IsExpired = false;
            public static bool IsExpired
            {
                set
                {
                    m_IsExpired = value;
                }
                get
                {
                    return m_IsExpired;
                }
            }

            private static string m_Key = string.Empty;
            public static string Key
            {
                set
                {
                    m_Key = value;
                }
                get
                {
                    return m_Key;
                }
            }

            private static int m_TrialCleanItemCount = 0;
            public static int TrialCleanItemCount
            {
                set
                {
                    m_TrialCleanItemCount = value;
                }
                get
                {
                    return m_TrialCleanItemCount;
                }
            }

            /// <summary>
            /// Activation starts as online activation needed until something assigns another
            /// status.
            /// </summary>
            private static ScanEngine.Core.cEnums.ACTIVATION_STATUS m_App_Activation_Status = ScanEngine.Core.cEnums.ACTIVATION_STATUS.ONLINE_ACTIVATION_NEEDED;
            public static ScanEngine.Core.cEnums.ACTIVATION_STATUS App_Activation_Status
            {
                set
                {
                    m_App_Activation_Status = value;
                }
                get
                {
                    return m_App_Activation_Status;
                }
            }
        }

        /// <summary>
        /// One browser setting as stored in the registry: the raw value read, the zone it belongs
        /// to, whether it has been changed, and which setting it represents. The properties are
        /// plain get and set with no checks.
        /// </summary>
        public class cIESetting
        {
            private int m_ActualRegValue;
            public int ActualRegValue
            {
                set
                {
                    m_ActualRegValue = value;
                }
                get
                {
                    return m_ActualRegValue;
                }
            }

            private int m_RegistryZone;
            public int RegistryZone
            {
                set
                {
                    m_RegistryZone = value;
                }
                get
                {
                    return m_RegistryZone;
                }
            }


            private bool m_ValueUpdated;
            public bool ValueUpdated
            {
                set
                {
                    m_ValueUpdated = value;
                }
                get
                {
                    return m_ValueUpdated;
                }
            }

            private ScanEngine.Core.cEnums.eWebBrowserSettings m_eBrowserSetting;
            public ScanEngine.Core.cEnums.eWebBrowserSettings BrowserSetting
            {
                set
                {
                    m_eBrowserSetting = value;
                }
                get
                {
                    return m_eBrowserSetting;
                }
            }
        }
        #endregion

        internal static int TRIAL_REMINDER_START_TIME = 30;//TRIAL REMINDER TIME

        #region "Prod - DEFAULT SERVICE TIME OUT"
        /// <summary>
        /// Three minutes expressed in milliseconds, that is 180000.
        /// </summary>
        internal static int DEFAULT_SERVICE_TIMEOUT = 3 * 60 * 1000; //MinToMilliSec
        #endregion

        internal static bool SUPRESS_JAVASCRIPT_ERRORS = false;
        internal static bool SHOW_REBOOT_CLEAN_MESSAGE = false;
        internal static bool SHOW_LOGOFF_CLEAN_MESSAGE = false;
        internal static bool SUPRESS_REBOOT_CLEAN_MESSAGE = false;

        internal static string m_ASP_CHM_PATH = string.Empty;
        /// <summary>
        /// Loaded lazily from the AntiSpywarePro_CHM_Path value in the HKLM application key. It
        /// stays empty and is looked up again on every read until that value exists. When it is
        /// found, the registry is read twice on that access.
        /// </summary>
        internal static string ASP_CHM_PATH
        {
            get
            {
                if (string.IsNullOrEmpty(m_ASP_CHM_PATH) && !string.IsNullOrEmpty(Convert.ToString(GetCommonAppDataRegistryValue("AntiSpywarePro_CHM_Path"))))
                {
                    m_ASP_CHM_PATH = Convert.ToString(GetCommonAppDataRegistryValue("AntiSpywarePro_CHM_Path"));
                }
                return m_ASP_CHM_PATH;
            }
        }

        internal static string m_ASP_MANAGER_PATH = string.Empty;
        /// <summary>
        /// Computed once from the folder of the running executable and cached. An empty cache means
        /// it has not been computed yet.
        /// </summary>
        internal static string ASP_MANAGER_PATH
        {
            get
            {
                if (string.IsNullOrEmpty(m_ASP_MANAGER_PATH))
                {
                    m_ASP_MANAGER_PATH = Path.Combine(Application.StartupPath, "AntiSpywarePro.Manager.exe");
                }
                return m_ASP_MANAGER_PATH;
            }
        }

        internal static string m_ASP_PATH = string.Empty;
        /// <summary>
        /// The executable path under the startup folder, named after GetProductName with .exe
        /// appended, and cached after the first read.
        /// </summary>
        internal static string ASP_PATH
        {
            get
            {
                if (string.IsNullOrEmpty(m_ASP_PATH))
                {
                    m_ASP_PATH = Path.Combine(Application.StartupPath, GetProductName() + ".exe");
                }
                return m_ASP_PATH;
            }
        }

        internal static string POWER_BUNDLE_EXE = "AntiSpywarePro.Register.exe";
        /// <summary>
        /// Gets Company name from the assembly attributes
        /// </summary>
        /// <returns>string that holds the name of the comapny</returns>
        public static string GetCompanyName()
        {
            // Takes the first AssemblyCompanyAttribute of the executing assembly. If the assembly
            // has none, indexing [0] throws. The registry key properties then fail too, because
            // they all call this.
            return ((AssemblyCompanyAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0]).Company;
        }

        internal static string GetSysCompanyName()
        {
            return ((AssemblyCompanyAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0]).Company;
        }

        public static string GetProductName()
        {
            return "AntiSpywarePro";
        }

        /// <summary>
        /// Gets Application version from the assembly attributes
        /// </summary>
        /// <returns>string that holds the version of the assembly</returns>
        public static string GetApplicationVersion()
        {
            // Returns the AssemblyFileVersion string, not the assembly version.
            // DATABASE_FOLDERNAME and the ver URL parameter both depend on it.
            return ((AssemblyFileVersionAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)[0]).Version;
        }

        /// <summary>
        /// Gets Product Name
        /// </summary>
        /// <returns>string that holds the Product Name</returns>
        public static string GetProductNameFromDesc()
        {
            // Returns the application name field rather than reading the assembly description, so
            // it tracks changes to DATABASE_DIR_APP_NAME.
            return DATABASE_DIR_APP_NAME;
        }

        /// <summary>
        /// Gets copyright details from the assembly attributes
        /// </summary>
        /// <returns>string that holds the copyright year with the Product Name</returns>
        public static string GetCopyrightDetails()
        {
            return ((AssemblyCopyrightAttribute)
                Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;
        }

        internal static string GetSysCopyrightDetails()
        {
            return ((AssemblyCopyrightAttribute)
                Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;
        }

        /// <summary>
        /// HKCU-relative key path without a hive, in the form Software\company\application. The
        /// HKCU wrappers prefix HKEY_CURRENT_USER\ because Registry.GetValue needs a full root
        /// name.
        /// </summary>
        internal static string VersionIndependentRegKey
        {
            get
            {
                return string.Format("Software\\{0}\\{1}",GetCompanyName(), DATABASE_DIR_APP_NAME);
                
            }
        }

        /// <summary>
        /// Returns the company\application pair without the Software prefix or a hive. The
        /// UserAppDataRegistry lookup before it does not change the result.
        /// </summary>
        internal static string VersionIndependentRegKeyNoHive
        {
            get
            {
                string sTestName = Application.UserAppDataRegistry.Name;
                return string.Format("{0}\\{1}", GetCompanyName(), DATABASE_DIR_APP_NAME);

            }
        }

        internal static string VersionIndependentCommonRegKeyNoHive
        {
            get
            {
                return string.Format("Software\\{0}\\{1}", GetCompanyName(), DATABASE_DIR_APP_NAME);
            }
        }

        // Registry operation wrappers
        // returns null if the key is not present, to keep pace with registry.GetValue api
        internal static object GetUserAppDataRegistryValue(string name, object defaultValue)
        {
            // Reads from the current user's key. Following Registry.GetValue, the result is null
            // when the key is absent and defaultValue when only the value is absent. This wrapper
            // has no try/catch, so registry or security exceptions reach the caller.
            return Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\" + VersionIndependentRegKey, name, defaultValue);
        }

        internal static object GetUserAppDataRegistryValue(string name)
        {
            // Overload that passes null as the default, so a missing value and a missing key both
            // come back as null.
            return GetUserAppDataRegistryValue(name, null);
        }

        internal static void SetUserAppDataRegistryValue(string name, object value, Microsoft.Win32.RegistryValueKind kind)
        {
            // Registry.SetValue creates the key if it does not exist. Exceptions are not caught
            // here, unlike the HKLM setter below.
            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\" + VersionIndependentRegKey, name, value, kind);
        }


        /// <summary>
        /// Full HKLM path including the hive. If building it throws, for example because the
        /// company attribute is missing, it logs and returns "". The GetValue and SetValue calls
        /// that use it then throw on the empty name, and their own catch blocks handle that.
        /// </summary>
        internal static string VersionIndependentCommonRegKey
        {
            get
            {
                try
                {
                    return string.Format("HKEY_LOCAL_MACHINE\\Software\\{0}\\{1}", GetCompanyName(), DATABASE_DIR_APP_NAME);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("Exception: {0}", ex.Message));
                    return string.Empty;
                }
            }
        }

        // Registry operation wrappers
        // returns null if the key is not present, to keep pace with registry.GetValue api
        internal static object GetCommonAppDataRegistryValue(string name, object defaultValue)
        {
            try
            {
                // On success this follows Registry.GetValue: null when the key is absent,
                // defaultValue when only the value is absent. On any exception it returns
                // string.Empty. Callers that pass Convert.ToString therefore see "" in every
                // failure case.
                return Microsoft.Win32.Registry.GetValue(VersionIndependentCommonRegKey, name, defaultValue);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        internal static object GetCommonAppDataRegistryValue(string name)
        {
            return GetCommonAppDataRegistryValue(name, null);
        }

        internal static void SetCommonAppDataRegistryValue(string name, object value, Microsoft.Win32.RegistryValueKind kind)
        {
            try
            {
                // Writing under HKEY_LOCAL_MACHINE usually needs elevated rights. A denied write
                // is logged and then ignored, so the caller gets no signal that the value was not
                // stored.
                Microsoft.Win32.Registry.SetValue(VersionIndependentCommonRegKey, name, value, kind);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception: {0}", ex.Message));
            }
        }

        #region "Branding Parameter"
        /// <summary>
        /// Reads branding values from the company-level HKLM key, one level above the application
        /// key. The UTM, x_at, BuildID and AfterInstallUrl getters try this key first. A missing
        /// key gives null, a missing value gives defaultValue, and an exception gives "".
        /// </summary>
        internal static object GetCommonParamRegistryValue(string name, object defaultValue)
        {
            try
            {
                return Microsoft.Win32.Registry.GetValue(string.Format("HKEY_LOCAL_MACHINE\\Software\\{0}", GetCompanyName()), name, defaultValue);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception: {0}", ex.Message));
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Environment.GetCommandLineArgs includes the program path as the first element. Each
        /// argument loses its quotes, gets every backslash doubled, and is trimmed; its case is
        /// kept. For example, "C:\Temp" becomes "C:\\Temp", so comparisons must use doubled
        /// backslashes.
        /// </summary>
        public static List<string> GetCommandLineArgs()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            return args.Select(rStr => rStr.Replace("\"", "").Replace("\'", "").Replace("\\", "\\\\").Trim()).ToList();
        }

        /// <summary>
        /// Extension method for registry paths. A path that contains hkey_users, in any case, is
        /// lowercased as a whole, a regex match is removed, and hkey_users is then replaced with
        /// HKEY_CURRENT_USER. Any other path is returned unchanged, with its case kept.
        /// </summary>
        public static string ReplaceRegSID(this string RegKey)
        {

            if (RegKey.ToLower().IndexOf("hkey_users") != -1)
            {
                RegKey = Regex.Replace(RegKey.ToLower(), "\\shkey_users\\" + @"{1}(.)*\\", "");
                RegKey = RegKey.Replace("hkey_users", "HKEY_CURRENT_USER");
            }
            return RegKey;
        }


        /// <summary>
        /// Walks up the parents of candidate and compares each full name with other's full name
        /// using an ordinal, case-sensitive string comparison. For example, C:\a\b\c against C:\a
        /// checks C:\a\b and then matches C:\a. A path is never its own subdirectory. Invalid paths
        /// that make DirectoryInfo throw give false.
        /// </summary>
        public static bool IsSubDirectoryOf(this string candidate, string other)
        {
            var isChild = false;
            try
            {
                var candidateInfo = new DirectoryInfo(candidate);
                var otherInfo = new DirectoryInfo(other);

                while (candidateInfo.Parent != null)
                {
                    if (candidateInfo.Parent.FullName == otherInfo.FullName)
                    {
                        isChild = true;
                        break;
                    }
                    else candidateInfo = candidateInfo.Parent;
                }
            }
            catch (Exception ex)
            {
                string strMsg = string.Format("Error With input String1 - {0} & Input String2 - {1} Passed to IsSubDirectoryOf, Exception: {2}", candidate, other, ex);
            }

            return isChild;
        }

        /// <summary>
        /// Also sets the static bIsWindows7SP1OrAbove as a side effect, resetting it to false on
        /// entry. Any major version above 6, or 6 with a minor above 1, returns true straight away.
        /// Version 6.1 returns true only when OSInfo.ServicePackVersion is at least 1, so 6.1 with
        /// no service pack gives false. Exceptions are logged and give false.
        /// </summary>
        public static bool IsWindows7SP1OrAbove()
        {
            bIsWindows7SP1OrAbove = false;
            bool bRetVal = false;
            try
            {
                if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor > 1))
                {
                    bIsWindows7SP1OrAbove = true;
                    return true;
                }
                // Only the 6.1 case reaches the service pack check, and only that case writes the
                // version details to the log.
                if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1)
                {
                    oUtils.WriteToFile(string.Concat("OS Version - Major: ", Environment.OSVersion.Version.Major, ", Minor: ", Environment.OSVersion.Version.Minor, ", Service Pack: ", OSInfo.ServicePackVersion));
                    if (OSInfo.ServicePackVersion >= 1)
                    {
                        bIsWindows7SP1OrAbove = true;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("Exception in IsWindows7SP1OrAbove: " + ex.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Read from the WEBSITE appSetting on first use, unless a value was assigned through the
        /// setter first. An empty or missing setting leaves the field empty, so the lookup repeats
        /// on each read.
        /// </summary>
        internal static string COMPANY_WEBSITE
        {
            get
            {
                if (string.IsNullOrEmpty(m_COMPANY_WEBSITE) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["WEBSITE"])))
                {
                    m_COMPANY_WEBSITE = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["WEBSITE"]);
                }
                return m_COMPANY_WEBSITE;
            }
            set
            {
                m_COMPANY_WEBSITE = value;
            }
        }

        /// <summary>
        /// Get BuyNow URL from ConfigFile
        /// </summary>
        internal static string BUY_NOW_URL
        {
            get
            {
                // Lookup order: the BuyNow value in the HKLM application key first, then the
                // BUYNOW appSetting. Only a non-empty result stays cached. If both sources are
                // empty, every read repeats both lookups.
                if (string.IsNullOrEmpty(m_BUY_NOW_URL))
                {
                    m_BUY_NOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("BuyNow"));
                    if (string.IsNullOrEmpty(m_BUY_NOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["BUYNOW"])))
                    {
                        m_BUY_NOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["BUYNOW"]);
                    }
                }
                return m_BUY_NOW_URL;
            }
            set
            {
                m_BUY_NOW_URL = value;
            }
        }

        /// <summary>
        /// Get Renew URL from ConfigFile
        /// </summary>
        internal static string RENEW_URL
        {
            get
            {
                // Same two-step lookup as BUY_NOW_URL: the RenewNow registry value, then the RENEW
                // appSetting.
                if (string.IsNullOrEmpty(m_RENEW_URL))
                {
                    m_RENEW_URL = Convert.ToString(GetCommonAppDataRegistryValue("RenewNow"));
                    if (string.IsNullOrEmpty(m_RENEW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RENEW"])))
                    {
                        m_RENEW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RENEW"]);
                    }
                }
                return m_RENEW_URL;
            }
            set
            {
                m_RENEW_URL = value;
            }
        }

        /// <summary>
        /// Get BuyNow URL from ConfigFile
        /// </summary>
        internal static string ASP_PB_BUYNOW_URL
        {
            get
            {
                // Reads the ASP_PB_URL registry value first, then falls back to the ASP_PB_BUYNOW
                // appSetting.
                if (string.IsNullOrEmpty(m_ASP_PB_BUYNOW_URL))
                {
                    m_ASP_PB_BUYNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("ASP_PB_URL"));
                    if (string.IsNullOrEmpty(m_ASP_PB_BUYNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ASP_PB_BUYNOW"])))
                    {
                        m_ASP_PB_BUYNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ASP_PB_BUYNOW"]);
                    }
                }
                return m_ASP_PB_BUYNOW_URL;
            }
            set
            {
                m_ASP_PB_BUYNOW_URL = value;
            }
        }

        /// <summary>
        /// Get RenewNow URL from ConfigFile
        /// </summary>
        internal static string ASP_PB_RENEWNOW_URL
        {
            get
            {
                // The registry value name here is ASP_URL, while the config fallback is
                // ASP_PB_RENEWNOW.
                if (string.IsNullOrEmpty(m_ASP_PB_RENEWNOW_URL))
                {
                    m_ASP_PB_RENEWNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("ASP_URL"));
                    if (string.IsNullOrEmpty(m_ASP_PB_RENEWNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ASP_PB_RENEWNOW"])))
                    {
                        m_ASP_PB_RENEWNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ASP_PB_RENEWNOW"]);
                    }
                }
                return m_ASP_PB_RENEWNOW_URL;
            }
            set
            {
                m_ASP_PB_RENEWNOW_URL = value;
            }
        }

        /// <summary>
        /// Get BuyNow URL from ConfigFile
        /// </summary>
        internal static string RCP_PB_BUYNOW_URL
        {
            get
            {
                // RCP power bundle URLs. The registry value and the appSetting share the same
                // name, RCP_PB_BUYNOW, in this getter and RCP_PB_RENEWNOW in the next.
                if (string.IsNullOrEmpty(m_RCP_PB_BUYNOW_URL))
                {
                    m_RCP_PB_BUYNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("RCP_PB_BUYNOW"));
                    if (string.IsNullOrEmpty(m_RCP_PB_BUYNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RCP_PB_BUYNOW"])))
                    {
                        m_RCP_PB_BUYNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RCP_PB_BUYNOW"]);
                    }
                }
                return m_RCP_PB_BUYNOW_URL;
            }
            set
            {
                m_RCP_PB_BUYNOW_URL = value;
            }
        }

        /// <summary>
        /// Get RenewNow URL from ConfigFile
        /// </summary>
        internal static string RCP_PB_RENEWNOW_URL
        {
            get
            {
                if (string.IsNullOrEmpty(m_RCP_PB_RENEWNOW_URL))
                {
                    m_RCP_PB_RENEWNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("RCP_PB_RENEWNOW"));
                    if (string.IsNullOrEmpty(m_RCP_PB_RENEWNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RCP_PB_RENEWNOW"])))
                    {
                        m_RCP_PB_RENEWNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["RCP_PB_RENEWNOW"]);
                    }
                }
                return m_RCP_PB_RENEWNOW_URL;
            }
            set
            {
                m_RCP_PB_RENEWNOW_URL = value;
            }
        }


        /// <summary>
        /// Get BuyNow URL from ConfigFile
        /// </summary>
        internal static string ADU_PB_BUYNOW_URL
        {
            get
            {
                // ADU purchase and renewal URLs follow the same registry-then-config order, with
                // ADU_PB_BUYNOW and ADU_PB_RENEWNOW as the names in both sources.
                if (string.IsNullOrEmpty(m_ADU_PB_BUYNOW_URL))
                {
                    m_ADU_PB_BUYNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("ADU_PB_BUYNOW"));
                    if (string.IsNullOrEmpty(m_ADU_PB_BUYNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ADU_PB_BUYNOW"])))
                    {
                        m_ADU_PB_BUYNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ADU_PB_BUYNOW"]);
                    }
                }
                return m_ADU_PB_BUYNOW_URL;
            }
            set
            {
                m_ADU_PB_BUYNOW_URL = value;
            }
        }

        /// <summary>
        /// Get RenewNow URL from ConfigFile
        /// </summary>
        internal static string ADU_PB_RENEWNOW_URL
        {
            get
            {
                if (string.IsNullOrEmpty(m_ADU_PB_RENEWNOW_URL))
                {
                    m_ADU_PB_RENEWNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("ADU_PB_RENEWNOW"));
                    if (string.IsNullOrEmpty(m_ADU_PB_RENEWNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ADU_PB_RENEWNOW"])))
                    {
                        m_ADU_PB_RENEWNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ADU_PB_RENEWNOW"]);
                    }
                }
                return m_ADU_PB_RENEWNOW_URL;
            }
            set
            {
                m_ADU_PB_RENEWNOW_URL = value;
            }
        }

        /// <summary>
        /// Get BuyNow URL from ConfigFile
        /// </summary>
        internal static string POWERBUNDLE_BUYNOW_URL
        {
            get
            {
                // The resulting URL comes only from the PB_BUYNOW appSetting, and it is cached
                // once that setting is non-empty.
                if (string.IsNullOrEmpty(m_POWERBUNDLE_BUYNOW_URL))
                {
                    m_ADU_PB_RENEWNOW_URL = Convert.ToString(GetCommonAppDataRegistryValue("ADU_PB_RENEWNOW"));
                    if (string.IsNullOrEmpty(m_POWERBUNDLE_BUYNOW_URL) && !string.IsNullOrEmpty(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["PB_BUYNOW"])))
                    {
                        m_POWERBUNDLE_BUYNOW_URL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["PB_BUYNOW"]);
                    }
                }
                return m_POWERBUNDLE_BUYNOW_URL;
            }
            set
            {
                m_POWERBUNDLE_BUYNOW_URL = value;
            }
        }

        internal static string UTM_MEDIUM
        {
            get
            {
                // Unlike the other utm getters, this one stops after two sources: the
                // company-level HKLM key, then the HKLM application key. It never falls back to
                // HKCU.
                if (string.IsNullOrEmpty(m_UTM_MEDIUM))
                {
                    m_UTM_MEDIUM = Convert.ToString(GetCommonParamRegistryValue("utm_medium", string.Empty));
                    if (string.IsNullOrEmpty(m_UTM_MEDIUM))
                    {
                        m_UTM_MEDIUM = Convert.ToString(GetCommonAppDataRegistryValue("utm_medium"));
                    }
                }
                return m_UTM_MEDIUM;
            }
            set
            {
                m_UTM_MEDIUM = value;
            }
        }

        internal static string UTM_CAMPAIGN
        {
            get
            {
                // Three-level fallback: the company-level HKLM key, then the HKLM application key,
                // then the HKCU application key. The first non-empty value is cached. UTM_SOURCE,
                // UTM_AFFILIATE, X_AT and BuildID use the same order.
                if (string.IsNullOrEmpty(m_UTM_CAMPAIGN))
                {
                    m_UTM_CAMPAIGN = Convert.ToString(GetCommonParamRegistryValue("utm_campaign", string.Empty));
                    if (string.IsNullOrEmpty(m_UTM_CAMPAIGN))
                    {
                        m_UTM_CAMPAIGN = Convert.ToString(GetCommonAppDataRegistryValue("utm_campaign"));
                    }
                    if (string.IsNullOrEmpty(m_UTM_CAMPAIGN))
                    {
                        m_UTM_CAMPAIGN = Convert.ToString(GetUserAppDataRegistryValue("utm_campaign"));
                    }
                }
                return m_UTM_CAMPAIGN;
            }
            set
            {
                m_UTM_CAMPAIGN = value;
            }
        }

        internal static string UTM_SOURCE
        {
            get
            {
                if (string.IsNullOrEmpty(m_UTM_SOURCE))
                {
                    m_UTM_SOURCE = Convert.ToString(GetCommonParamRegistryValue("utm_source", string.Empty));
                    if (string.IsNullOrEmpty(m_UTM_SOURCE))
                    {
                        m_UTM_SOURCE = Convert.ToString(GetCommonAppDataRegistryValue("utm_source"));
                    }
                    if (string.IsNullOrEmpty(m_UTM_SOURCE))
                    {
                        m_UTM_SOURCE = Convert.ToString(GetUserAppDataRegistryValue("utm_source"));
                    }
                }
                return m_UTM_SOURCE;
            }
            set
            {
                m_UTM_SOURCE = value;
            }
        }

        internal static string UTM_AFFILIATE
        {
            get
            {
                if (string.IsNullOrEmpty(m_UTM_AFFILIATE))
                {
                    m_UTM_AFFILIATE = Convert.ToString(GetCommonParamRegistryValue("utm_affiliate", string.Empty));
                    if (string.IsNullOrEmpty(m_UTM_AFFILIATE))
                    {
                        m_UTM_AFFILIATE = Convert.ToString(GetCommonAppDataRegistryValue("utm_affiliate"));
                    }
                    if (string.IsNullOrEmpty(m_UTM_AFFILIATE))
                    {
                        m_UTM_AFFILIATE = Convert.ToString(GetUserAppDataRegistryValue("utm_affiliate"));
                    }
                }
                return m_UTM_AFFILIATE;
            }
            set
            {
                m_UTM_AFFILIATE = value;
            }
        }

        /// <summary>
        /// CombineUrl adds the x_at parameter only when this resolves to a non-empty value. An
        /// empty result is not cached, so all three registry locations are read again on the next
        /// call.
        /// </summary>
        internal static string X_AT
        {
            get
            {
                if (string.IsNullOrEmpty(m_X_AT))
                {
                    m_X_AT = Convert.ToString(GetCommonParamRegistryValue("x_at", string.Empty));
                    if (string.IsNullOrEmpty(m_X_AT))
                    {
                        m_X_AT = Convert.ToString(GetCommonAppDataRegistryValue("x_at"));
                    }
                    if (string.IsNullOrEmpty(m_X_AT))
                    {
                        m_X_AT = Convert.ToString(GetUserAppDataRegistryValue("x_at"));
                    }
                }
                return m_X_AT;
            }
            set
            {
                m_X_AT = value;
            }
        }

        internal static string BuildID
        {
            get
            {
                if (string.IsNullOrEmpty(m_BuildID))
                {
                    m_BuildID = Convert.ToString(GetCommonParamRegistryValue("BuildID", string.Empty));
                    if (string.IsNullOrEmpty(m_BuildID))
                    {
                        m_BuildID = Convert.ToString(GetCommonAppDataRegistryValue("BuildID"));
                    }
                    if (string.IsNullOrEmpty(m_BuildID))
                    {
                        m_BuildID = Convert.ToString(GetUserAppDataRegistryValue("BuildID"));
                    }
                }
                // If all three sources are empty, the build ID falls back to MKT and caches it, so
                // this property never returns an empty string.
                if (string.IsNullOrEmpty(m_BuildID))
                {
                    m_BuildID = "MKT";
                }
                return m_BuildID;
            }
            set
            {
                m_BuildID = value;
            }
        }

        internal static string UTM_DAYS
        {
            get
            {
                // Computes whole days since the first install date. The stored date must match
                // dd-MM-yyyy HH:mm:ss exactly, or ParseExact throws. The current time is formatted
                // and re-parsed in the same pattern, which drops fractions of a second.
                // TimeSpan.Days truncates, so 47 hours gives 1.
                if (!string.IsNullOrEmpty(oRegSettings.FirstInstallDate))
                {
                    CultureInfo culture = new CultureInfo("en-GB");
                    string dateFormat = "dd-MM-yyyy HH:mm:ss";
                    DateTime dt = DateTime.ParseExact(oRegSettings.FirstInstallDate, dateFormat, culture.DateTimeFormat);
                    DateTime dt1 = DateTime.ParseExact(DateTime.Now.ToString(dateFormat), dateFormat, culture.DateTimeFormat);
                    TimeSpan dDiff = dt1 - dt;
                    int nDiff = dDiff.Days;
                    // A negative difference, meaning an install date in the future, leaves the
                    // previous cached value in place instead of writing a negative count.
                    if (nDiff >= 0)
                    {
                        m_UTM_DAYS = nDiff.ToString();
                    }
                }
                else
                {
                    m_UTM_DAYS = string.Empty;
                }
                // Every read writes the result to HKCU as utm_days, including an empty string when
                // no install date is stored.
                SetUserAppDataRegistryValue("utm_days", m_UTM_DAYS, Microsoft.Win32.RegistryValueKind.String);
                return m_UTM_DAYS;
            }
            set
            {
                // The setter only writes the registry value and does not touch m_UTM_DAYS. The
                // getter recomputes from the install date on each read anyway.
                SetUserAppDataRegistryValue("utm_days", value, Microsoft.Win32.RegistryValueKind.String);
            }
        }

        /// <summary>
        /// The after-install URL comes from the company-level HKLM key, then the HKLM application
        /// key. Only a non-empty result is cached.
        /// </summary>
        internal static string AFTER_INSTALL_URL
        {
            get
            {
                if (string.IsNullOrEmpty(m_AFTER_INSTALL_URL))
                {
                    m_AFTER_INSTALL_URL = Convert.ToString(GetCommonParamRegistryValue("AfterInstallUrl", string.Empty));
                    if (string.IsNullOrEmpty(m_AFTER_INSTALL_URL))
                    {
                        m_AFTER_INSTALL_URL = Convert.ToString(GetCommonAppDataRegistryValue("AfterInstallUrl"));
                    }
                }
                return m_AFTER_INSTALL_URL;
            }
            set
            {
                m_AFTER_INSTALL_URL = value;
            }
        }

        internal static string IPAddress
        {
            get
            {
                // Cached after the first lookup. It takes the first address that DNS returns for
                // the local host name, which may be any address family, and throws if the list is
                // empty or the lookup fails.
                if (string.IsNullOrEmpty(m_IPAddress))
                {
                    m_IPAddress = Dns.GetHostByName(Dns.GetHostName()).AddressList[0].ToString();
                }
                return m_IPAddress;
            }
            set
            {
                m_IPAddress = value;
            }
        }

        internal static string FILE_HELPER_PATH
        {
            get
            {
                // The helper executable is expected in the application's startup folder. The path
                // is computed once and cached in m_FILE_HELPER_PATH.
                if (string.IsNullOrEmpty(m_FILE_HELPER_PATH))
                {
                    m_FILE_HELPER_PATH = Path.Combine(Application.StartupPath, "uiFileHelper.exe");
                }
                return m_FILE_HELPER_PATH;
            }
        }

        internal static string m_FILE_HELPER_PATH = string.Empty;
    }
}
