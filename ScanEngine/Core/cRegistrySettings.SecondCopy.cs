/*
 * Saves licensing, install-path and last-scan state to the Windows registry, and reads a few
 * stored values back through properties. SaveSettings first writes the registration fields of
 * cGlobal.cRegDetails under both the common and the per-user application keys through cGlobal
 * helpers. When cGlobal.DATABASE_VERSION is 0 it then deletes three per-user values; otherwise it
 * stores the latest scan counts and, when oUtils.DoesASOExists() is true, status values and
 * localized result text under cGlobal.HKCU_ASO_PATH. SetAsoRegistrationDetails seeds registration
 * values under cGlobal.HKCU_ASO_ROOTKEY, first in HKCU and then in HKLM, but only when a checked
 * value there is empty. The save and delete methods catch their own exceptions and log them
 * through the oUtils instance built in the constructor, while the properties and SetTime let
 * errors reach the caller.
 */
using Microsoft.Win32;
using ScanEngine.Utils;
using System;
using System.Runtime.InteropServices;
using lCDAsW5mfE1qB1o2W5;
using System.Windows.Forms;

namespace ScanEngine.Core
{
    public class cRegistrySettings
    {
        public string ScheduleTime { get; set; }
        public DateTime PbScheduleTime { get; set; }
        public cEnums.SCHEDULE_OPTIONS ScheduleType { get; set; }
        /// <summary>
        /// Registry value names kept as public constants; the methods in this class pass names
        /// returned by VSb8aYHvXo rather than these, so changing a constant does not change what
        /// those methods read or write.
        /// </summary>
        public const string REGSTR_LAST_SCAN_RESULTS = "StrLastScanResults";
        public const string REGSTR_LAST_ERRS_FIXED = "StrLastErrorsFixed";
        public const string REGSTR_CUR_SCAN_TIME = "CurrentScanTime";
        public const string REGSTR_PBSCHEDULED_TIME = "PBScheduledTime";
        public const string REGSTR_PBSCHEDULED_TIME_BIN = "PBScheduledTimeBin";
        public const string REGSTR_SCHEDULED_ENTRY_NAME = "ScheduledEntryName";
        public const string REGSTR_SCHEDULED_TIME = "ScheduledTime";
        public const string REGSTR_SCHEDULED_TYPE = "ScheduledType";
        public const string REGSTR_TOOL_HANDLE = "TOOLHWND";
        public const string REGSTR_PBKEY = "PbKey";
        public const string REGSTR_OLDASP_KEY = "RegisteredPass";
        public const string REGSTR_OLDASP_UNAME = "RegisteredUser";
        public const string REGSTR_OLDASP_REGDATE = "RegisterDate";
        public const string REGSTR_SHOW_TOASTERPOPUP = "ShowResToaster";
        public const string REGSTR_PHONENO = "TELNO";
        public const string REGSTR_PHONENO_FRENCH = "TELNOFR";
        public const string REGSTR_PHONENO_JAPAN = "TELNOJA";
        public const string REGSTR_SILENT_ENALBELD = "issilent";
        public const string REGSTR_POWERBUNDLE_ENABLED = "showpb";
        public const string REGSTR_FILE_TYPE_HELPER_ENABLED = "showfth";
        public const string REGSTR_FILE_TYPE_HELPER_SHOW_SETTING = "showfthsetting";
        public const string REGSTR_STARTUP_MANAGER_ENABLED = "showsm";
        public const string REGSTR_BROWSER_CLEANER_ENABLED = "showbc";
        public const string REGSTR_PHONE_NO_ENABLED = "isphone";
        public const string REGSTR_ASO_ENABLED = "IsASOPromoEnabled";
        public const string REGSTR_SCAN_OPTIONAL_ITEMS = "IsScanOptional";
        public const string REGSTR_ASO_LAST_SCAN_RESULTS = "ErrorCount";
        public const string REGSTR_ASO_ICON_STATUS = "iconStatus";
        public const string REGSTR_ASO_CUR_MSG = "MSG";
        public const string REGSTR_ASO_CUR_MSG_HOME = "MSGOnHome";
        public const string REGSTR_ASO_LASTSCANTIME = "LastScanDateTime";
        public const string REGSTR_SP_DBVERSION = "dbversion";
        public const string REGSTR_REGVER_UINS_ASO = "REGISTEREDVERFOUNINSTALL";
        public const string REGSTR_REGVER_ONLYCOOKIE_ASO = "OnlyCookieFound";
        public const string REGSTR_KEY = "Key";
        public const string REGSTR_EXPIRED = "Expired";
        public const string REGSTR_REGVER = "REGVER";
        public const string REGSTR_REGVER_UINS = "REGVER-UNINSTALL";
        public const string REGSTR_MAXFIXLIMIT = "MaxFixLimit";
        public const string REGSTR_INSTALLEDPATH = "InstalledPath";
        public const string REGSTR_APP_BUYNOW_URL = "BuyNowURL";
        public const string REGSTR_APP_RENEWNOW_URL = "RenewNowURL";
        public const string REGSTR_APP_UTM_SRC = "utm_source";
        public const string REGSTR_APP_UTM_CAMPAIGN = "utm_campaign";
        public const string REGSTR_APP_UTM_MEDIUM = "utm_medium";
        public const string REGSTR_APP_UTM_AFFILIATEID = "affiliateid";
        public const string REGSTR_APP_X_AT = "x-at";
        /// <summary>
        /// BuildId and BUILD_ID hold the same text, so code may use either name to reach the same
        /// registry value.
        /// </summary>
        public const string BuildId = "buildid";
        public const string REGSTR_APP_SUPPORT_PHONE = "G_SUPPORT_PHONE_NUM";
        public const string REGSTR_AFTER_INSTALL_URL = "afterInstallUrl";
        public const string REGSTR_PB_BUYNOW_URL = "BuyNowURLPB";
        public const string REGSTR_ASP_BUYNOW_URL = "BuyNowURLASP";
        public const string REGSTR_ADU_BUYNOW_URL = "BuyNowURLADU";
        public const string REGSTR_RCP_BUYNOW_URL = "BuyNowURLRCP";
        public const string REGSTR_ASP_RENEWNOW_URL = "RenewNowURLASP";
        public const string REGSTR_ADU_RENEWNOW_URL = "RenewNowURLADU";
        public const string REGSTR_RCP_RENEWNOW_URL = "RenewNowURLRCP";
        public const string REGSTR_APP_UTM_DAYS = "utm_days";
        public const string REGSTR_BC_MONITOR_SHOW = "showbcmonitor";
        public const string REGSTR_BC_MONITOR_LAST_SHOW = "showbcmlastshow";
        public const string REGSTR_YARA_VERSION = "YrVer";
        public const string One_Time_Clean_DateTime = "onetimecleandatetime";
	public const string BUILD_ID = "buildid";
        public const string REGSTR_INSTALL_DATE = "FirstInstallDate";
        /// <summary>
        /// Logging helper used by every catch block in this class; it is created in the
        /// constructor, so it exists before any method can run.
        /// </summary>
        private ScanEngine.Utils.CUtils oUtils;

        public void SaveSettings()
        {
            try
            {

                // Starts as DateTime's default value (MinValue) and keeps it if parsing the last
                // scan date fails, so sTime in the ASO block below is then formatted from that
                // default.
                DateTime ldt = new DateTime();

                // Inner try lets a failed registration write be logged while the scan-result part
                // of the method still runs.
                try
                {
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-556001399 ^ -557264641), cGlobal.cRegDetails.Key, Microsoft.Win32.RegistryValueKind.String);
                    // Convert.ToInt32 turns the boolean into a DWORD of 1 for true and 0 for
                    // false.
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(194546208 - 797401061 ^ -603472633), System.Convert.ToInt32(cGlobal.cRegDetails.IsExpired), Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(360931438 ^ 362149664), System.Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), Microsoft.Win32.RegistryValueKind.DWord);
                    // IsRegistered is written a second time under a different value name, so both
                    // names always hold the same 0 or 1.
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(279863657 - -544443777 ^ 825719220), System.Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1208239118 ^ 205185465 ^ -1143484983), cGlobal.cRegDetails.TrialCleanItemCount, Microsoft.Win32.RegistryValueKind.DWord);
                    // Application.StartupPath is the folder of the running executable, stored as a
                    // string.
                    cGlobal.SetCommonAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(-2103645302) ^ 2104853482), Application.StartupPath, Microsoft.Win32.RegistryValueKind.String);
                    // The same six values are repeated under the per-user key, in the same order,
                    // so both locations match after a successful save.
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2053366432 ^ -2054628842), cGlobal.cRegDetails.Key, Microsoft.Win32.RegistryValueKind.String);
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~302258597 ^ -303206042), System.Convert.ToInt32(cGlobal.cRegDetails.IsExpired), Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1981257562 ^ -1979777048), System.Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-640795099 ^ -640112261), System.Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(590048215) ^ -591264853), cGlobal.cRegDetails.TrialCleanItemCount, Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1166371793 ^ -1167326285), Application.StartupPath, Microsoft.Win32.RegistryValueKind.String);
                }
                catch (Exception ex)
                {

                    oUtils.WriteToFile(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-640795099 ^ -640112225) + ex.Message);
                }

                // Last scan details are read once here and shared by the scan-count writes and the
                // ASO status text below.
                cLastScanLogDetails oLastScanLogDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();

                // A database version of 0 takes the delete path: three per-user values are removed
                // and nothing else, including the ASO block, is written.
                if (cGlobal.DATABASE_VERSION == 0)
                {
                    // Each delete goes through DeleteUserAppdataRegistryValue with an empty
                    // subkey, so it acts on the base per-user key and ignores a value that is
                    // already gone.
                    DeleteUserAppdataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-837737511 << 2 ^ 944774058));
                    DeleteUserAppdataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-304424207 ^ 305246712));
                    DeleteUserAppdataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~302258597 ^ -303205982));
                }
                else
                {
                    // Failures while writing scan counts are logged here and do not stop the ASO
                    // block that follows.
                    try
                    {
                        //Save ASO Scan Results to Registry

                        cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1321313547 ^ 1322594757), oLastScanLogDetails.FoundItem, Microsoft.Win32.RegistryValueKind.String);
                        cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(194546208 - 797401061 ^ -603603251), oLastScanLogDetails.CurrentFixedCount, Microsoft.Win32.RegistryValueKind.String);

                        // The binary time value is written only when LastScanDate parses;
                        // otherwise the previous binary value is left untouched.
                        if (DateTime.TryParse(oLastScanLogDetails.LastScanDate, out ldt))
                        {
                            // SetTime packs ldt into the 16-byte SYSTEMTIME layout, and that byte
                            // array is stored as REG_BINARY.
                            cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(851585045 ^ 852803565), SetTime(ldt), Microsoft.Win32.RegistryValueKind.Binary);
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1165752086 ^ 1164799756) + ex.Message);
                    }

                    //ASO Code Start
                    if (oUtils.DoesASOExists())
                    {
                        // The key is opened only to see whether it exists and is created when
                        // missing; the Registry.SetValue calls below take a full key name built
                        // from Registry.CurrentUser.Name and cGlobal.HKCU_ASO_PATH.
                        RegistryKey oASOkey = Registry.CurrentUser.OpenSubKey(cGlobal.HKCU_ASO_PATH);
                        if (oASOkey == null)
                            Registry.CurrentUser.CreateSubKey(cGlobal.HKCU_ASO_PATH);
                        // Uses ldt as parsed above, or DateTime's default value when parsing
                        // failed, so the stored time and the result text share one timestamp.
                        String sTime = ldt.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1897625975 ^ 1896735022));

                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-891862319 - -1749165027 ^ 856552958), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH),
                                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2053366432 ^ -2054519328), oLastScanLogDetails.FoundItem, Microsoft.Win32.RegistryValueKind.DWord);

                        // Writes 0 when any item was found and 1 when none was; for example
                        // FoundItem 5 gives 0 and FoundItem 0 gives 1.
                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-581462983 ^ -582809741), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(288566522 ^ 287683682), System.Convert.ToInt32(oLastScanLogDetails.FoundItem) > 0 ? 0 : 1, Microsoft.Win32.RegistryValueKind.DWord);

                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1531089300 ^ 1532363481), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH),
                                    lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(360931438 ^ 362150110), sTime, Microsoft.Win32.RegistryValueKind.String);

                        // The current database version is stored as a DWORD; this branch only runs
                        // when it is non-zero.
                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2145147904 ^ -2143865014), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-605415411 << 5 ^ 2102914494), cGlobal.DATABASE_VERSION, Microsoft.Win32.RegistryValueKind.DWord);

                        String sScanResult;
                        String sFullResult;
                        // Both strings start from the same resource text and keep it when none of
                        // the four cases below matches, which happens when either count is
                        // negative, because the tests only check for == 0 and > 0.
                        sScanResult = sFullResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1583627266 >> 2 ^ -395286485));

                        // The four branches cover found and fixed counts being zero or positive;
                        // for example FoundItem 3 with CurrentFixedCount 0 takes the second
                        // branch.
                        if (oLastScanLogDetails.FoundItem == 0 && oLastScanLogDetails.CurrentFixedCount == 0)
                        {
                            sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-837737511 << 2 ^ 944787738));
                            sFullResult = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2143285323 ^ -2143530872 ^ -6997963), sScanResult, sTime);
                        }
                        else if (oLastScanLogDetails.FoundItem > 0 && oLastScanLogDetails.CurrentFixedCount == 0)
                        {
                            // English and other languages load different resource strings, and in
                            // both the placeholder is replaced with the found-item count, e.g. 3
                            // gives text containing "3".
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                                sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-406009650 ^ 405122619)).Replace(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1289295330 - -1126342340 ^ -161649526), oLastScanLogDetails.FoundItem.ToString());
                            else
                                sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-139934428 ^ -138665552)).Replace(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-433977350 ^ -432610414), oLastScanLogDetails.FoundItem.ToString());

                            // sFullResult joins the chosen result text with sTime through a format
                            // string from VSb8aYHvXo.
                            sFullResult = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1907833056 ^ -1906417706), sScanResult, sTime);
                        }
                        else if (oLastScanLogDetails.FoundItem == 0 && oLastScanLogDetails.CurrentFixedCount > 0)
                        {
                            // Nothing left but some items fixed: this text takes no count, so no
                            // placeholder is replaced.
                            sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2143285323 ^ -2143530872 ^ -6858279));
                            sFullResult = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-139934428 ^ -138519086), sScanResult, sTime);
                        }
                        else if (oLastScanLogDetails.FoundItem > 0 && oLastScanLogDetails.CurrentFixedCount > 0)
                        {

                            // Same language split as the found-only case, with a different
                            // resource string for the found-and-fixed wording.
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                                sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(538090762 ^ 537134080)).Replace(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1586153209 ^ -1587421841), oLastScanLogDetails.FoundItem.ToString());
                            else
                                sScanResult = cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2077583323 ^ -2076279631)).Replace(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(194546208 - 797401061 ^ -603599277), oLastScanLogDetails.FoundItem.ToString());

                            sFullResult = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(1583991784 + 608435919) ^ -2101652927), sScanResult, sTime);
                        }

                        // The full text (result plus time) and the short result text go to two
                        // separate values, so readers can show either one.
                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1359317250 ^ -1360075340), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1924692792 ^ -1924063748), sFullResult, Microsoft.Win32.RegistryValueKind.String);
                        Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1848155749 ^ -1849429295), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~436308515 ^ -437719838), sScanResult, Microsoft.Win32.RegistryValueKind.String);
                    }
                }

                //ASO Code End
            }
            catch (Exception ex)
            {
                // Outer catch logs this object's ToString() and the exception message through a
                // format string, so any failure outside the two inner try blocks ends the save
                // silently.
                oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1580304288 ^ 1579622132), this, ex.Message));
            }
        }

        /// <summary>
        /// Uses the key held in cGlobal.cRegDetails.Key as the registration key.
        /// </summary>
        public void SetAsoRegistrationDetails()
        {
            SetAsoRegistrationDetails(cGlobal.cRegDetails.Key);
        }

        /// <summary>
        /// Writes registration values only when the value checked first is empty or missing, so an
        /// existing entry is never overwritten by a later call.
        /// </summary>
        public void SetAsoRegistrationDetails(string sKey)
        {
            try
            {

                // Registry.GetValue returns the string.Empty default when the value name is
                // absent, which counts as empty here and lets the seeding go ahead.
                if (string.IsNullOrEmpty(Registry.GetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(538090762 ^ 537267776), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(189662523) ^ -190356643), string.Empty).ToString()))
                {
                    // The key passed in, an empty string, and the current local time formatted by
                    // a VSb8aYHvXo string are written first under HKCU.
                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-465848045 ^ 466671014), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(901660437 + 428825845 ^ 1331365266), sKey, Microsoft.Win32.RegistryValueKind.String);

                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2143285323 ^ -2143530872 ^ -6868087), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~543388089 ^ -544598018), string.Empty, Microsoft.Win32.RegistryValueKind.String);

                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1529722976 << 6 ^ -881161398), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-465848045 ^ 466804532), DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(1890114719) ^ -1891517803)), Microsoft.Win32.RegistryValueKind.String);
                    string sPath = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~302258597 ^ -303074032), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY);
                    string sKeyName = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-920449262 ^ -919235298);
                    // Yields 1 only when registered and not expired; unregistered gives 0 whatever
                    // the expiry flag, and registered but expired also gives 0.
                    int iValue = (cGlobal.cRegDetails.IsRegistered == true ? (cGlobal.cRegDetails.IsExpired == true ? 0 : 1) : 0);


                    // Registry.SetValue creates the key if needed and stores the flag as a DWORD.
                    Registry.SetValue(sPath, sKeyName, iValue, Microsoft.Win32.RegistryValueKind.DWord);



                    //Store under HKLM as well as the ASP code was having a bug and may have missed out when installed.
                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(182836389 ^ 183586799), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(834280300 ^ 833389300), sKey, Microsoft.Win32.RegistryValueKind.String);

                    // Writing under HKLM usually needs administrator rights; if it throws, the
                    // HKCU values above stay written and the error is logged by the catch below.
                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(913851602 ^ 913102744), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1364819831 << 4 ^ 360804040), string.Empty, Microsoft.Win32.RegistryValueKind.String);

                    Registry.SetValue(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-975607121 ^ -976356891), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1351717857 ^ -1850283884 ^ -1053695315), DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1583627266 >> 2 ^ -395286261)), Microsoft.Win32.RegistryValueKind.String);

                    sPath = string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1084586098 ^ 30350437 ^ 1098839901), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY);
                    sKeyName = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(-2045070895) ^ 2046022691);
                    // The flag is computed again with the same rule, so HKCU and HKLM get the same
                    // 0 or 1.
                    iValue = (cGlobal.cRegDetails.IsRegistered == true ? (cGlobal.cRegDetails.IsExpired == true ? 0 : 1) : 0);
                    Registry.SetValue(sPath, sKeyName, iValue, Microsoft.Win32.RegistryValueKind.DWord);



                }
            }
            catch (Exception ex)
            {
                // Logs this object's ToString() together with the exception message.
                oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1379351339 ^ -1377935723), this, ex.Message));
            }
        }

        public void SaveScheduleSettings()
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-800939950 ^ -1065404380 ^ 271254248), this, ex.Message));
            }

        }

        public uint TOOLHWND { get; set; }

        /// <summary>
        /// Passing an empty subkey makes the two-argument overload act on the base per-user key.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string value)
        {
            DeleteUserAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// Deletes one value under HKCU from the key named by
        /// cGlobal.VersionIndependentCommonRegKeyNoHive, optionally extended by a subkey.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string sKey = cGlobal.VersionIndependentCommonRegKeyNoHive;
                // A non-empty subkey is appended after a separator string from VSb8aYHvXo; an
                // empty or null subkey keeps the base path.
                if (!string.IsNullOrEmpty(sSubKey))
                    sKey += lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1268799439 + 1728780656 ^ 459986693) + sSubKey;

                // Opened writable because DeleteValue needs write access; a missing key returns
                // null and the method does nothing.
                RegistryKey rkSubKey = Registry.CurrentUser.OpenSubKey(sKey, true);
                if (rkSubKey != null)
                {
                    // Passing false means a missing value is ignored instead of throwing.
                    rkSubKey.DeleteValue(value, false);
                    rkSubKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-2103123803 ^ 2102232488), this, ex.Message));
            }
        }

        /// <summary>
        /// Passing an empty subkey makes the two-argument overload act on the base machine-wide
        /// key.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string value)
        {
            DeleteCommonAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// Same steps as the per-user delete, but under HKLM, so it needs write access to the local
        /// machine hive.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string sKey = cGlobal.VersionIndependentCommonRegKeyNoHive;
                if (!string.IsNullOrEmpty(sSubKey))
                    sKey += lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(256209539 ^ 256205863) + sSubKey;

                // A missing key returns null, and then no value is deleted and no error is logged.
                RegistryKey rkSubKey = Registry.LocalMachine.OpenSubKey(sKey, true);
                if (rkSubKey != null)
                {
                    rkSubKey.DeleteValue(value, false);
                    rkSubKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-640795099 ^ -640113449), this, ex.Message));
            }
        }

        /// <summary>
        /// Copies the fields of dt as they are, with no UTC or local conversion, into a SYSTEMTIME
        /// and returns its raw bytes.
        /// </summary>
        public byte[] SetTime(DateTime dt)
        {
            DateTime dtDateTime = dt;
            SYSTEMTIME stSystemTime = new SYSTEMTIME();
            // GetSystemTime fills the struct first, but every field is then overwritten, so the
            // result depends only on dt.
            Win32GetSystemTime(ref stSystemTime);
            stSystemTime.wYear = (ushort)dtDateTime.Year;
            stSystemTime.wMonth = (ushort)dtDateTime.Month;
            // DayOfWeek counts Sunday as 0 through Saturday as 6, which is the same numbering
            // SYSTEMTIME uses.
            stSystemTime.wDayOfWeek = (ushort)dtDateTime.DayOfWeek;
            stSystemTime.wDay = (ushort)dtDateTime.Day;
            stSystemTime.wHour = (ushort)dtDateTime.Hour;
            stSystemTime.wMinute = (ushort)dtDateTime.Minute;
            stSystemTime.wSecond = (ushort)dtDateTime.Second;
            // Milliseconds range from 0 to 999, and every other field also fits in a ushort, so
            // none of these casts loses data for a valid DateTime.
            stSystemTime.wMilliseconds = (ushort)dtDateTime.Millisecond;
            return getBytes(stSystemTime);
        }

        /// <summary>
        /// Marshals the struct into unmanaged memory and copies it back out, giving 16 bytes (8
        /// ushort fields of 2 bytes each) in field order.
        /// </summary>
        private byte[] getBytes(SYSTEMTIME str)
        {
            int size = Marshal.SizeOf(str);
            byte[] arr = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(str, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Field order matches the Win32 SYSTEMTIME layout, which the marshalled bytes and the
        /// kernel32 calls rely on; reordering the fields changes the stored binary value.
        /// </summary>
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// GetSystemTime fills the struct with the current UTC time.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemTime", SetLastError = true)]
        private static extern void Win32GetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        private static extern bool Win32SetSystemTime(ref SYSTEMTIME lpSystemTime);

        public string FirstInstallDate
        {
            get
            {
                // Convert.ToString turns a null result into an empty string, so a missing value
                // reads as empty.
                string InstallDate = System.Convert.ToString(cGlobal.GetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(790430833 - -2137326850) ^ -1365994967), ""));

                if (string.IsNullOrEmpty(InstallDate))
                    return "";

                return InstallDate;
            }
            set
            {
                // Stored as a string; callers decide the text format of the date.
                cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(284269820 ^ 283576230), value, Microsoft.Win32.RegistryValueKind.String);
            }
        }

        public string OneTimeCleanDateTime
        {
            get
            {
                // A missing or empty value reads as an empty string, as in FirstInstallDate.
                string OneTimeCleanDT = System.Convert.ToString(cGlobal.GetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-427961085 ^ -429175171), ""));

                if (string.IsNullOrEmpty(OneTimeCleanDT))
                    return "";

                return OneTimeCleanDT;
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(194546208 - 797401061 ^ -603475643), value, Microsoft.Win32.RegistryValueKind.String);
            }
        }

        public int YARAVersion
        {
            get
            {
                // The stored text is read with a default string from VSb8aYHvXo, which is used
                // when the value is absent.
                string sYRVer = System.Convert.ToString(cGlobal.GetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1529722976 << 6 ^ -881294422), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-427961085 ^ -429313611)));
                if (string.IsNullOrEmpty(sYRVer))
                    return 0;
                // Convert.ToByte limits the stored text to whole numbers 0 through 255; for
                // example "12" gives 12, while "300" throws OverflowException and non-numeric text
                // throws FormatException, both of which reach the caller.
                return System.Convert.ToByte(sYRVer);
            }
            set
            {
                // The int is written with RegistryValueKind.String, so the getter parses it back
                // from text.
                cGlobal.SetUserAppDataRegistryValue(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(895820373 ^ 896776703), value, Microsoft.Win32.RegistryValueKind.String);
            }
        }

        /// <summary>
        /// JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6() runs first, and oUtils is then created
        /// so that every catch block in the class can log.
        /// </summary>
        public cRegistrySettings()
        {
            JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
            oUtils = new ScanEngine.Utils.CUtils();
        }



    }
}
