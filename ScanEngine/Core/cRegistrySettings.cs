/*
 * Persists licensing state, last-scan results and a few dated values to the Windows registry, and
 * removes stale values. SaveSettings reads registration details from cGlobal.cRegDetails and scan
 * figures from cGlobal.oScanSettings, then writes them through cGlobal's machine-wide and per-user
 * helpers. When oUtils.DoesASOExists reports true, it also writes counts, a timestamp and a
 * localized status message directly under cGlobal.HKCU_ASO_PATH in HKEY_CURRENT_USER. SetTime and
 * getBytes turn a DateTime into the raw bytes of a Win32 SYSTEMTIME for a binary value.
 * SaveSettings, SetAsoRegistrationDetails and the delete methods catch their own exceptions and
 * log them through CUtils instead of throwing.
 */
using Microsoft.Win32;
using ScanEngine.Utils;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ScanEngine.Core
{
    /// <summary>
    /// Holds no cached registry data: the FirstInstallDate, OneTimeCleanDateTime and YARAVersion
    /// properties read or write the registry on every access, so they always reflect the current
    /// stored value.
    /// </summary>
    public class cRegistrySettings
    {
        /// <summary>
        /// These constants name registry values, but the methods below pass the same text as
        /// literals rather than the constants, so renaming a constant does not change what they
        /// read or write.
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
        /// Has the same text as BUILD_ID further down.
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

        public const string REGSTR_BC_MONITOR_SHOW = "showbcmonitor";

        public const string REGSTR_BC_MONITOR_LAST_SHOW = "showbcmlastshow";

        public const string REGSTR_YARA_VERSION = "YrVer";

        public const string One_Time_Clean_DateTime = "onetimecleandatetime";

        /// <summary>
        /// Created in the constructor and used for two things: logging failures through
        /// WriteToFile, and the DoesASOExists check that gates the ASO block in SaveSettings.
        /// </summary>
        private CUtils oUtils;

        public string ScheduleTime { get; set; }

        public DateTime PbScheduleTime { get; set; }

        public cEnums.SCHEDULE_OPTIONS ScheduleType { get; set; }

        public uint TOOLHWND { get; set; }

        public const string BUILD_ID = "buildid";

        public const string REGSTR_APP_UTM_DAYS = "utm_days";

        public const string REGSTR_INSTALL_DATE = "FirstInstallDate";

        /// <summary>
        /// Fills a SYSTEMTIME with the current UTC time; SetTime calls it before overwriting the
        /// fields.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "GetSystemTime", SetLastError = true)]
        private static extern void Win32GetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("Kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
        private static extern bool Win32SetSystemTime(ref SYSTEMTIME lpSystemTime);

        public cRegistrySettings()
        {
            oUtils = new CUtils();
        }

        public void SaveSettings()
        {
            try
            {
                // Stays at DateTime's default value when the stored last-scan date fails to parse,
                // and the ASO block below then formats that default as its timestamp.
                DateTime result = default(DateTime);
                // Writes the same six values to both the machine-wide and the per-user store, with
                // booleans stored as DWORD 0 or 1 through Convert.ToInt32. A failure here is
                // logged with marker 1, and the method still goes on to the scan-result values.
                try
                {
                     cGlobal.SetCommonAppDataRegistryValue(("utm_source"), cGlobal.cRegDetails.Key, RegistryValueKind.String);
                     cGlobal.SetCommonAppDataRegistryValue(("Expired"), Convert.ToInt32(cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);
                     cGlobal.SetCommonAppDataRegistryValue(("REGVER"), Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                     cGlobal.SetCommonAppDataRegistryValue(("REGVER-UNINSTALL"), Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                     cGlobal.SetCommonAppDataRegistryValue(("MaxFixLimit"), cGlobal.cRegDetails.TrialCleanItemCount, RegistryValueKind.DWord);
                     cGlobal.SetCommonAppDataRegistryValue(("InstalledPath"), Application.StartupPath, RegistryValueKind.String);

                    cGlobal.SetUserAppDataRegistryValue(("utm_source"), cGlobal.cRegDetails.Key, RegistryValueKind.String);
                    cGlobal.SetUserAppDataRegistryValue(("Expired"), Convert.ToInt32(cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(("REGVER"), Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(("REGVER-UNINSTALL"), Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(("MaxFixLimit"), cGlobal.cRegDetails.TrialCleanItemCount, RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(("InstalledPath"), Application.StartupPath, RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(("Writing values to Registry Failed 1. ") + ex.Message);
                }

                // Fetched once and reused for every scan figure below.
                var oLSLD = cGlobal.oScanSettings.ShowLastScanLogDetails();

                // With a database version of 0, the scan-result values are removed from the
                // per-user store and the whole ASO block is skipped.
                if (cGlobal.DATABASE_VERSION == 0)
                {
                    DeleteUserAppdataRegistryValue(("StrLastScanResults"));
                    DeleteUserAppdataRegistryValue(("CurrentScanTime"));
                    DeleteUserAppdataRegistryValue(("StrLastErrorsFixed"));
                }
                else
                {
                    try
                    {
                        cGlobal.SetUserAppDataRegistryValue(("StrLastScanResults"), oLSLD.FoundItem, RegistryValueKind.String);
                        cGlobal.SetUserAppDataRegistryValue(("StrLastErrorsFixed"), oLSLD.CurrentFixedCount, RegistryValueKind.String);
                        // CurrentScanTime is written only when LastScanDate parses; otherwise the
                        // previous binary value is left as it was.
                        if (DateTime.TryParse(oLSLD.LastScanDate, out result))
                        {
                            cGlobal.SetUserAppDataRegistryValue(("CurrentScanTime"), SetTime(result), RegistryValueKind.Binary);
                        }
                    }
                    catch (Exception ex2)
                    {
                        oUtils.WriteToFile(("Writing values to Registry Failed 2. ") + ex2.Message);
                    }
                    if (oUtils.DoesASOExists())
                    {
                        if (Registry.CurrentUser.OpenSubKey(cGlobal.HKCU_ASO_PATH) == null)
                        {
                            Registry.CurrentUser.CreateSubKey(cGlobal.HKCU_ASO_PATH);
                        }
                        // Timestamp text shared by the LastScanDateTime value and the MSG value.
                        string value = result.ToString("yyyy-MM-dd_HH:mm:ss");
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("ErrorCount"), oLSLD.FoundItem, RegistryValueKind.DWord);
                        // OnlyCookieFound is the inverse of whether anything was found: 1 when
                        // FoundItem is 0 or less, 0 otherwise. For example, FoundItem 3 gives 0.
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("OnlyCookieFound"), (Convert.ToInt32(oLSLD.FoundItem) > 0) ? 0 : 1, RegistryValueKind.DWord);
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("LastScanDateTime"), value, RegistryValueKind.String);
                        // dbversion copies cGlobal.DATABASE_VERSION, which is nonzero on this path
                        // because of the check above.
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("dbversion"), cGlobal.DATABASE_VERSION, RegistryValueKind.DWord);
                        string value2;
                        // value2 becomes MSGOnHome (message only) and value3 becomes MSG (message
                        // plus timestamp). Both start as the not-scanned text, which survives only
                        // if none of the four branches below matches, as when a count is negative.
                        string value3 = value2 = cResourceManager.LoadString("MSG_SCANBOX_NOT_SCANNED_BEFORE");
                        // The four branches split on whether the found and fixed counts are zero.
                        // For example, FoundItem 5 with CurrentFixedCount 0 takes the second
                        // branch, where MSG holds the safe-to-clean text with 5 in place of
                        // <intCount>, a space and the timestamp.
                        if (oLSLD.FoundItem == 0 && oLSLD.CurrentFixedCount == 0)
                        {
                            value2 = (value3 = cResourceManager.LoadString("MSG_SCANBOX_NO_THREATS_4ASO"));
                            value3 = string.Format(("{0} {1}"), value2, value);
                        }
                        else if (oLSLD.FoundItem > 0 && oLSLD.CurrentFixedCount == 0)
                        {
                            // Any language other than English selects the _FRENCH resource.
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                            {
                                value2 = cResourceManager.LoadString("MSG_SCANBOX_ITEMS_SAFE_TO_CLEAN_4ASO").Replace(("<intCount>"), oLSLD.FoundItem.ToString());
                            }
                            else
                            {
                                value2 = cResourceManager.LoadString("MSG_SCANBOX_ITEMS_SAFE_TO_CLEAN_4ASO_FRENCH").Replace(("<intCount>"), oLSLD.FoundItem.ToString());
                            }
                            value3 = string.Format(("{0} {1}"), value2, value);
                        }
                        else if (oLSLD.FoundItem == 0 && oLSLD.CurrentFixedCount > 0)
                        {
                            value2 = cResourceManager.LoadString("QUAR_ITEMS");
                            value3 = string.Format(("{0} {1}"), value2, value);
                        }
                        else if (oLSLD.FoundItem > 0 && oLSLD.CurrentFixedCount > 0)
                        {
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                            {
                                // Only the <intCount1> placeholder is replaced here, and it
                                // receives FoundItem.
                                value2 = cResourceManager.LoadString("MSG_SCANBOX_ITEMS_SAFE_TO_CLEAN_AND_QUAR_4ASO").Replace(("<intCount1>"), oLSLD.FoundItem.ToString());
                            }
                            else
                            {
                                value2 = cResourceManager.LoadString("MSG_SCANBOX_ITEMS_SAFE_TO_CLEAN_AND_QUAR_4ASO_FRENCH").Replace(("<intCount1>"), oLSLD.FoundItem.ToString());
                            }
                            value3 = string.Format(("{0} {1}"), value2, value);
                        }
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("MSG"), value3, RegistryValueKind.String);
                        Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), ("MSGOnHome"), value2, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex3)
            {
                // Formatting this uses the default ToString, so the log entry starts with the full
                // class name followed by "Failed:" and the message.
                oUtils.WriteToFile(string.Format(("{0} Failed: {1}"), this, ex3.Message));
            }
        }

        /// <summary>
        /// Passes the current registration key from cGlobal.cRegDetails.
        /// </summary>
        public void SetAsoRegistrationDetails()
        {
            SetAsoRegistrationDetails(cGlobal.cRegDetails.Key);
        }

        /// <summary>
        /// Writes the key, an empty RegisteredPass, the current local time and a promo flag under
        /// the ASO root in HKEY_CURRENT_USER, then the same relative path under HKEY_LOCAL_MACHINE.
        /// This happens only when the per-user Key value is empty or absent, so an existing key is
        /// never overwritten by this method.
        /// </summary>
        public void SetAsoRegistrationDetails(string sKey)
        {
            try
            {
                // GetValue returns the string.Empty default when the value is missing. If the key
                // path itself is missing, it returns null, so ToString throws and the catch logs
                // the error without writing anything.
                if (string.IsNullOrEmpty(Registry.GetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), ("Key"), string.Empty).ToString()))
                {
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), ("Key"), sKey, RegistryValueKind.String);
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), ("RegisteredPass"), string.Empty, RegistryValueKind.String);
                    // RegisterDate separates the date parts with colons, unlike the dashes in
                    // SaveSettings' LastScanDateTime.
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), ("RegisterDate"), DateTime.Now.ToString(("yyyy:MM:dd HH:mm:ss")), RegistryValueKind.String);
                    string text = string.Format(("{0}\\{1}"), Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY);
                    string name = ("IsASOPromoEnabled");
                    int value;
                    // The promo flag is 1 only for a registered, unexpired license; for example, a
                    // registered but expired license gives 0.
                    if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                    {
                        value = 1;
                    }
                    else
                    {
                        value = 0;
                    }
                    Registry.SetValue(text, name, value, RegistryValueKind.DWord);
                    // The machine-wide writes come after the per-user ones. If writing under
                    // HKEY_LOCAL_MACHINE fails, for example for lack of write access, the per-user
                    // values are already saved and the failure is only logged.
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), ("Key"), sKey, RegistryValueKind.String);
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), ("RegisteredPass"), string.Empty, RegistryValueKind.String);
                    Registry.SetValue(string.Format(("{0}\\{1}"), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), ("RegisterDate"), DateTime.Now.ToString(("yyyy:MM:dd HH:mm:ss")), RegistryValueKind.String);
                    string text2 = string.Format(("{0}\\{1}"), Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY);
                    string name2 = ("IsASOPromoEnabled");
                    int value2;
                    if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                    {
                        value2 = 1;
                    }
                    else
                    {
                        value2 = 0;
                    }
                    Registry.SetValue(text2, name2, value2, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(("{0} Failed: {1}"), this, ex.Message));
            }
        }

        public void SaveScheduleSettings()
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(("{0} Failed: {1}"), this, ex.Message));
            }
        }

        /// <summary>
        /// Deletes directly under the base key, with no subkey.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string value)
        {
            DeleteUserAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// Opens cGlobal.VersionIndependentCommonRegKeyNoHive, plus an optional subkey, under
        /// HKEY_CURRENT_USER for writing. A missing key is skipped silently, and DeleteValue with
        /// false does not throw when the value is absent, so deleting the same value twice has no
        /// effect.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string text = cGlobal.VersionIndependentCommonRegKeyNoHive;
                // A null or empty subkey leaves the path at the base key; subkey "X" yields the
                // base path, a backslash, then X.
                if (!string.IsNullOrEmpty(sSubKey))
                {
                    text = text + ("\\") + sSubKey;
                }
                Microsoft.Win32.RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(text, true);
                if (registryKey != null)
                {
                    registryKey.DeleteValue(value, false);
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(("{0} Failed: {1}"), this, ex.Message));
            }
        }

        /// <summary>
        /// Deletes directly under the base key in HKEY_LOCAL_MACHINE, with no subkey.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string value)
        {
            DeleteCommonAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// Works the same as the per-user version but under HKEY_LOCAL_MACHINE, so it needs write
        /// access there; an access failure is caught and logged.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string text = cGlobal.VersionIndependentCommonRegKeyNoHive;
                if (!string.IsNullOrEmpty(sSubKey))
                {
                    text = text + ("\\") + sSubKey;
                }
                Microsoft.Win32.RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(text, true);
                if (registryKey != null)
                {
                    registryKey.DeleteValue(value, false);
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(("{0} Failed: {1}"), this, ex.Message));
            }
        }

        /// <summary>
        /// Returns the 16-byte SYSTEMTIME image of dt, which SaveSettings stores as the binary
        /// CurrentScanTime value. dt is used as given, with no time-zone conversion. wDayOfWeek
        /// takes DayOfWeek's numbering, with Sunday as 0, which is also the SYSTEMTIME numbering.
        /// </summary>
        public byte[] SetTime(DateTime dt)
        {
            DateTime dt2 = dt;
            SYSTEMTIME sysTime = new SYSTEMTIME();
            Win32GetSystemTime(ref sysTime);
            sysTime.wYear = (ushort)dt2.Year;
            sysTime.wMonth = (ushort)dt2.Month;
            sysTime.wDayOfWeek = (ushort)dt2.DayOfWeek;
            sysTime.wDay = (ushort)dt2.Day;
            sysTime.wHour = (ushort)dt2.Hour;
            sysTime.wMinute = (ushort)dt2.Minute;
            sysTime.wSecond = (ushort)dt2.Second;
            sysTime.wMilliseconds = (ushort)dt2.Millisecond;
            byte[] result = getBytes(sysTime);
            return result;
        }

        /// <summary>
        /// Copies the struct through unmanaged memory to get its raw bytes. SizeOf gives 16 for
        /// eight ushorts, StructureToPtr lays them out in field order, and FreeHGlobal releases the
        /// buffer. Each field takes two little-endian bytes, starting with wYear at offsets 0 and
        /// 1.
        /// </summary>
        private byte[] getBytes(SYSTEMTIME str)
        {
            int num = Marshal.SizeOf(str);
            byte[] array = new byte[num];
            IntPtr intPtr = Marshal.AllocHGlobal(num);
            Marshal.StructureToPtr(str, intPtr, fDeleteOld: true);
            Marshal.Copy(intPtr, array, 0, num);
            Marshal.FreeHGlobal(intPtr);
            return array;
        }

        /// <summary>
        /// Per-user FirstInstallDate text. The getter returns an empty string when the value is
        /// missing or empty. The setter stores whatever text it is given as REG_SZ, with no format
        /// check.
        /// </summary>
        public string FirstInstallDate
        {
            get
            {
                string text = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(("FirstInstallDate"), ("")));
                if (string.IsNullOrEmpty(text))
                {
                    return "";
                }
                return text;
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(("FirstInstallDate"), value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Works like FirstInstallDate but for the one-time-clean value; a missing value reads as
        /// an empty string.
        /// </summary>
        public string OneTimeCleanDateTime
        {
            get
            {
                string text = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(("onetimecleandatetime"), ("")));
                if (string.IsNullOrEmpty(text))
                {
                    return "";
                }
                return text;
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(("onetimecleandatetime"), value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Stored as a string but read back through Convert.ToByte, so only 0 to 255 round-trips. A
        /// larger stored number raises OverflowException and non-numeric text raises
        /// FormatException; neither is caught here. A missing value reads as 0 through the "0"
        /// default.
        /// </summary>
        public int YARAVersion
        {
            get
            {
                string text = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(("YrVer"), ("0")));
                if (string.IsNullOrEmpty(text))
                {
                    return 0;
                }
                return Convert.ToByte(text);
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(("YrVer"), value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Field order and ushort width follow the Win32 SYSTEMTIME layout, which the P/Invoke
        /// calls and getBytes rely on. Reordering or adding fields changes the bytes written to
        /// CurrentScanTime.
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
    }
}
