using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Drawing;
using System.Text.RegularExpressions;

namespace BrowserCleaner
{
    /// <summary>
    /// Lists Internet Explorer add-ons from the registry and raises one event per item found. It
    /// can also switch add-ons on or off, back up and restore their registry entries, and read or
    /// set the start page and the default search provider. Every public method returns a default
    /// value (false, empty or null) when m_Installed is false.
    /// </summary>
    public class cInternetExplorer : IDisposable
    {
        #region Events
        /// <summary>
        /// Raised before each scan stage with the same progress object, whose CustomStatus names
        /// the stage that is about to run.
        /// </summary>
        public event delShowProgress ShowProgress;
       
        /// <summary>
        /// The per-kind events each carry a four-element array: display name, id (a CLSID or subkey
        /// name), file path, and vendor. AddonFoundProgress carries the richer cAddonDetailIE
        /// instead.
        /// </summary>
        public event delItemFoundProgress ExtensionFoundProgress;
        public event delItemFoundProgress ToolbarFoundProgress;
        public event delItemFoundProgress BhoFoundProgress;
        public event delItemFoundProgress ActiveXFoundProgress;
        public event delItemFoundProgress ExplorerBarFoundProgress;
        /// <summary>
        /// The enabled state and the digital-signature publisher are worked out only when this
        /// event has a subscriber. The per-kind events get the version-info vendor only.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress;
        #endregion

        #region Delegates

        public delegate void delShowProgress(cProgressEventArg oProgress);
        public delegate void delItemFoundProgress(object[] drFoundItems);
        
        public delegate void delAddonFoundProgress(cAddonDetailIE oAddonDetailIE);

        #endregion

        #region Properties
        private string m_DirPath;
        private List<string> sProfilesPath;
        private bool m_Stop;

        private bool m_Installed;
        /// <summary>
        /// Checked between scan stages and before each registry item. Setting it ends the current
        /// scan early, and the items already reported stay reported.
        /// </summary>
        public bool Stop
        {
            get { return m_Stop; }
            set { m_Stop = value; }
        }

        private string m_ExePath;

        public bool Installed
        {
            get { return m_Installed; }
        }

        private Icon m_ApplicationIcon;
        public Icon ApplicationIcon
        {
            get { return m_ApplicationIcon; }
        }
        
        #endregion

        /// <summary>
        /// Looks up the Internet Explorer path from the App Paths default value. If that is empty,
        /// it falls back to Program Files. The icon is loaded only when the resolved path exists.
        /// </summary>
        public cInternetExplorer()
        {
            m_DirPath = string.Empty;
            sProfilesPath = new List<string>();
            m_ExePath = string.Empty;
            m_Installed = true;
            string sIePath = string.Empty;
            RegistryKey regApp = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\iexplore.exe", false);
            if (regApp != null)
            {
                sIePath = cBrowserCleanerGlobal.GetValueOfRegistryKey(regApp, string.Empty);
                regApp.Close();
                regApp = null;
            }

            if (string.IsNullOrEmpty(sIePath))
            {
                sIePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Internet Explorer\\iexplore.exe");
            }

            if (!string.IsNullOrEmpty(sIePath))
            {
                // Optional surrounding quotes are allowed. Group 1 is everything before the file
                // name, and group 2 is the matched "iexplore.exe" text itself, in its original
                // case.
                string sIEPattern = @"^[""]{0,1}(.*?)(iexplore\.exe)[""]{0,1}";
                Match oMatch = Regex.Match(sIePath, sIEPattern, RegexOptions.IgnoreCase);
                // If the text does not match, m_ExePath stays empty, File.Exists returns false,
                // and no icon is loaded.
                if ((oMatch != null) && (!string.IsNullOrEmpty(oMatch.Value)) && (oMatch.Groups.Count > 2))
                {
                    m_ExePath = oMatch.Groups[2].Value;
                }
                if (File.Exists(m_ExePath))
                {
                    m_ApplicationIcon = cIcon.GetIcon(m_ExePath, cIcon.IconSize.Small);
                }
            }
        }
        /// <summary>
        /// Returns true even when a stage fails, because GetExtensions and each stage catch and log
        /// their own exceptions. It returns false only when not installed or when an exception
        /// escapes.
        /// </summary>
        public bool ListAddon()
        {
            bool m_Result = true;
            try
            {
                // If we are not installed exit.
                if (!m_Installed)
                    return false;

                if(!m_Stop)
                    GetExtensions();
            }
            catch
            {
                m_Result = false;
            }
            return m_Result;
        }
        /// <summary>
        /// Runs the stages in a fixed order: BHOs, toolbars, extensions, ActiveX. Each later stage
        /// is skipped once m_Stop is set. The last stage only raises a status message.
        /// </summary>
        private void GetExtensions()
        {
            if (m_Installed)
                {
                    try
                    {
                        cProgressEventArg oProgEvent = new cProgressEventArg();
                        oProgEvent.StartTime = System.DateTime.Now;

                        oProgEvent.CustomStatus = "Getting Browser Helper Objects (BHOs)";

                        if (ShowProgress != null)
                            ShowProgress(oProgEvent);

                        oProgEvent.CustomStatus = "Getting Internet Explorer Extensions";

                        if (ShowProgress != null)
                            ShowProgress(oProgEvent);

                        GetBHOs();

                        if (!m_Stop)
                        {
                            oProgEvent.CustomStatus = "Getting Toolbars";
                            if (ShowProgress != null)
                                ShowProgress(oProgEvent);

                            GetToolbars();
                        }

                        if (!m_Stop)
                        {
                            oProgEvent.CustomStatus = "Getting Internet Explorer Extensions";
                            if (ShowProgress != null)
                                ShowProgress(oProgEvent);

                            GetIeExtensions();
                        }

                        if (!m_Stop)
                        {
                            oProgEvent.CustomStatus = "Getting ActiveX";
                            if (ShowProgress != null)
                                ShowProgress(oProgEvent);

                            GetActivexs();
                        }

                        if (!m_Stop)
                        {
                            oProgEvent.CustomStatus = "Getting Explorer Bars";
                            if (ShowProgress != null)
                                ShowProgress(oProgEvent);
                        }
                        if(oProgEvent!=null)
                        oProgEvent = null;
                    }
                    catch (Exception)
                    {
                    }

                }
        }
        /// <summary>
        /// Reads BHO CLSIDs from the machine-wide Browser Helper Objects key and resolves each one
        /// under HKCR\CLSID for its name, DLL path and vendor.
        /// </summary>
        private void GetBHOs()
        {
            try
            {
                int nIEVersion = cBrowserCleanerGlobal.GetIeMajorVersion();

                RegistryKey mRegexplorerbar = Registry.LocalMachine;
                mRegexplorerbar = mRegexplorerbar.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects", false);
                if (mRegexplorerbar != null)
                {
                    RegistryKey mClassRootKey = Registry.ClassesRoot;
                    mClassRootKey = mClassRootKey.OpenSubKey(@"CLSID");

                    // A CLSID with no HKCR entry is skipped silently, with no event raised.
                    foreach (string mClassid in mRegexplorerbar.GetSubKeyNames())
                    {
                        if (m_Stop)
                            break;

                        RegistryKey ClsidKey = mClassRootKey.OpenSubKey(mClassid);
                        if (ClsidKey != null)
                        {

                            // The name comes from the CLSID default value. If that is empty, the
                            // DLL's ProductName is used, but only when the DLL exists on disk.
                            string sDisplayName = string.Empty;

                            object mTempValue = ClsidKey.GetValue(string.Empty);
                            if (mTempValue != null)
                                sDisplayName = System.Convert.ToString(mTempValue);

                            string mPath = string.Empty;
                            string sVendor = string.Empty;

                            RegistryKey keypath = ClsidKey.OpenSubKey(@"InprocServer32");
                            if (keypath != null)
                            {
                                object mTempPath = keypath.GetValue(string.Empty);
                                if (mTempPath != null)
                                {
                                    mPath = System.Convert.ToString(mTempPath);
                                    if (File.Exists(mPath))
                                    {
                                        System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mPath);
                                        sVendor = myFileVersionInfo.CompanyName;
                                        if (string.IsNullOrEmpty(sDisplayName))
                                        {
                                            sDisplayName = myFileVersionInfo.ProductName;
                                        }
                                        myFileVersionInfo = null;

                                        // This second vendor lookup runs only when the version
                                        // resource has no CompanyName.
                                        if (string.IsNullOrEmpty(sVendor))
                                        {
                                            sVendor = cBrowserCleanerGlobal.getPropertyFromFile(mPath, "Company");
                                        }
                                        
                                    }
                                }
                                keypath.Close();
                            }
                            keypath = null;


                            if (!string.IsNullOrEmpty(sDisplayName))
                            {
                                // "@" characters are removed from the name, and then trailing or
                                // leading NUL characters are trimmed.
                                sDisplayName = sDisplayName.Replace("@", string.Empty);
                            }

                            if (!string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = sDisplayName.Trim(new char[] { '\0' });
                            }

                            object[] mBHOItem = { sDisplayName, mClassid, mPath, sVendor };
                            if (BhoFoundProgress != null)
                                BhoFoundProgress(mBHOItem);

                            if (AddonFoundProgress != null)
                            {
                                bool bDisable = false;

                                // From IE 9 on, a BHO without a matching approved-extensions entry
                                // is reported as disabled, whatever its per-user Flags value says.
                                if (nIEVersion >= 9)
                                {
                                    if (!IsAddonExistsInApprovedExtensions(mClassid))
                                    {
                                        bDisable = true;
                                    }
                                }

                                if (!bDisable)
                                {
                                    RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", mClassid), false);
                                    if (oRegistryKey != null)
                                    {
                                        string sFlagsValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistryKey, "Flags");
                                        // The per-user Flags value is compared as exact text. Only
                                        // these spellings count as disabled (1 is what the
                                        // EnableDisable writers set to disable), so for example
                                        // "0x1" or "0x01d" are treated as enabled.
                                        if (sFlagsValue == "0x00000001" || sFlagsValue == "0x0000001d"
                                              || sFlagsValue == "0x0000001f" || sFlagsValue == "0x1d" || sFlagsValue == "0x1000001d")
                                        {
                                            bDisable = true;
                                        }

                                        oRegistryKey.Close();
                                        oRegistryKey = null;
                                    }
                                }

                                // A publisher taken from the digital signature replaces the
                                // version-info vendor whenever it is non-empty.
                                string sDSPublisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(mPath);
                                if (!string.IsNullOrEmpty(sDSPublisher))
                                    sVendor = sDSPublisher;

                                cAddonDetailIE objAddonDetail = new cAddonDetailIE();
                                if(!string.IsNullOrEmpty(sDisplayName))
                                {
                                    sDisplayName = sDisplayName.Trim();
                                    sDisplayName = sDisplayName.Trim(new char[] { '\0' });
                                }
                                objAddonDetail.Name = sDisplayName;
                                objAddonDetail.Id = mClassid;
                                objAddonDetail.Path = mPath;
                                objAddonDetail.Publisher = sVendor;
                                objAddonDetail.Type = enumAddonType.AddonTypeBho;
                                objAddonDetail.AddonEnabled = !bDisable;
                                AddonFoundProgress(objAddonDetail);
                            }
                            ClsidKey.Close();
                        }
                        ClsidKey = null;

                    }
                    mClassRootKey.Close();
                    mRegexplorerbar.Close();
                    mClassRootKey = null;
                }
                mRegexplorerbar = null;

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "GetBHOs", err.Message);
            }
        }

        /// <summary>
        /// Toolbars are stored as value names (not subkeys) under the machine-wide Toolbar key.
        /// Each name is looked up as a CLSID under HKCR.
        /// </summary>
        private void GetToolbars()
        {
            try
            {
                int nIEVersion = cBrowserCleanerGlobal.GetIeMajorVersion();

                RegistryKey mRegToolbar = Registry.LocalMachine;
                mRegToolbar = mRegToolbar.OpenSubKey(@"Software\Microsoft\Internet Explorer\Toolbar", false);
                if (mRegToolbar != null)
                {
                    RegistryKey mRegRootKey = Registry.ClassesRoot;
                    mRegRootKey = mRegRootKey.OpenSubKey(@"CLSID");

                    foreach (string mRegName in mRegToolbar.GetValueNames()) //IE Toolbars
                    {
                        if (m_Stop)
                            break;

                        // Skips the key's default (unnamed) value, which is not a toolbar CLSID.
                        if (string.IsNullOrEmpty(mRegName))
                            continue;

                        RegistryKey mRegcurToolbar = mRegRootKey.OpenSubKey(mRegName);
                        if (mRegcurToolbar != null)
                        {
                            object sDisplayName = mRegcurToolbar.GetValue(string.Empty);
                            // A toolbar whose CLSID has no default value is skipped entirely, so
                            // neither event is raised for it.
                            if (sDisplayName != null)
                            {
                                RegistryKey mPathKey = mRegcurToolbar.OpenSubKey(@"InprocServer32");
                                string mPath = string.Empty;
                                if (mPathKey != null)
                                {
                                    object mTempPath = mPathKey.GetValue(string.Empty);
                                    if (mTempPath != null)
                                    {
                                        mPath = System.Convert.ToString(mTempPath);
                                    }
                                    mPathKey.Close();
                                }
                                mPathKey = null;

                                string sVendor = string.Empty;
                                // The vendor here comes only from CompanyName. There is no
                                // ProductName or property fallback, unlike the BHO scan.
                                if (!string.IsNullOrEmpty(mPath) && File.Exists(mPath))
                                    sVendor = System.Diagnostics.FileVersionInfo.GetVersionInfo(mPath).CompanyName;

                                string sNameOfBar = Convert.ToString(sDisplayName);
                                if (!string.IsNullOrEmpty(sNameOfBar))
                                {
                                    sNameOfBar = sNameOfBar.Replace("@", string.Empty);
                                }


                                object[] mToolbarsFoundESValues = { sNameOfBar, mRegName, mPath, sVendor };

                                if (ToolbarFoundProgress != null)
                                    ToolbarFoundProgress(mToolbarsFoundESValues);

                                if (AddonFoundProgress != null)
                                {
                                    bool bDisable = false;

                                    // As with BHOs, IE 9 and later require an approved-extensions
                                    // entry, or else the item is reported as disabled.
                                    if (nIEVersion >= 9)
                                    {
                                        if (!IsAddonExistsInApprovedExtensions(mRegName))
                                        {
                                            bDisable = true;
                                        }
                                    }

                                    if (!bDisable)
                                    {
                                        RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", mRegName), false);
                                        if (oRegistryKey != null)
                                        {
                                            // For toolbars, the disabled state comes from the
                                            // stored CLSID value matching one of these fixed
                                            // strings, not from the Flags value. The comparison is
                                            // case-sensitive text equality.
                                            string sCLSIDValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistryKey, "CLSID");
                                            if (sCLSIDValue == "{1FBA04EE-3024-11D2-8F1F-0000F87ABD16}" || sCLSIDValue == "{d8a38d2c-e25e-4214-860d-8b871776c5ee}"
                                                || sCLSIDValue == "{72853161-30C5-4D22-B7F9-F3A0500466DB}" || sCLSIDValue == "{4D5C8C2A-D075-11D0-B416-00C04FB90376}"
                                              || sCLSIDValue=="{e37eea3c-b669-498e-b8c0-739078e2ab23}")
                                            {
                                                bDisable = true;
                                            }
                                            oRegistryKey.Close();
                                            oRegistryKey = null;

                                        }
                                    }


                                    string sDSPublisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(mPath);
                                    if (!string.IsNullOrEmpty(sDSPublisher))
                                        sVendor = sDSPublisher;

                                    cAddonDetailIE objAddonDetail = new cAddonDetailIE();
                                    sNameOfBar = sNameOfBar.Trim();
                                    sNameOfBar = sNameOfBar.Trim(new char[] { '\0' });
                                    objAddonDetail.Name = sNameOfBar;
                                    objAddonDetail.Id = mRegName;
                                    objAddonDetail.Path = mPath;
                                    objAddonDetail.Publisher = sVendor;
                                    objAddonDetail.Type = enumAddonType.AddonTypeToolbar;
                                    objAddonDetail.AddonEnabled = !bDisable;
                                    AddonFoundProgress(objAddonDetail);
                                }
                            }
                            mRegcurToolbar.Close();
                        }
                        mRegcurToolbar = null;
                    }

                    mRegRootKey.Close();
                    mRegRootKey = null;
                    mRegToolbar.Close();
                }
                mRegToolbar = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "GetToolbars", err.Message);
            }
        }
       
        /// <summary>
        /// Walks the Extstempext subkeys. For a subkey whose name equals sKey (ignoring case), it
        /// writes a Flags DWORD under Ext\Settings: 1 when sFlags is 1, and 0 for any other value.
        /// </summary>
        public bool EnableDisableBHO(string sKey, int sFlags, enumAddonType oType)
        {
            bool bReturn = false;
            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Extstempext"), false);
                if (regKey != null)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        // When the matching subkey has no Enabled child, subKey is null and
                        // enumerating its values throws into the catch, so the method returns
                        // false.
                        RegistryKey subKey = regKey.OpenSubKey(subKeyName + @"\Enabled");
                        if (sKey.ToLower() == subKeyName.ToLower())
                        {
                            foreach (string subValueName in subKey.GetValueNames())
                            {

                                RegistryKey regKey1 = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings"), true);
                                if (regKey1 != null)
                                {
                                    // Creates Ext\Settings\{sKey} first, so that the OpenSubKey by
                                    // the matching subkey name below can find it. The two names
                                    // differ only in case.
                                    RegistryKey regKey2 = regKey1.CreateSubKey(sKey);
                                    if (regKey2 != null)
                                    {
                                        RegistryKey regKey3 = regKey1.OpenSubKey(subKeyName, true);

                                        if(sFlags == 1)
                                        {
                                            // The break leaves the value loop after the first
                                            // write, so the Flags value is written at most once
                                            // per matching subkey.
                                            regKey3.SetValue("Flags", 0x1);
                                            break;
                                        }
                                        else
                                        {
                                            regKey3.SetValue("Flags", 0x0);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                regKey?.Close();
                regKey = null;

                bReturn = true;

                // Every case is empty, so oType has no effect on the result.
                switch (oType)
                {
                    case enumAddonType.AddonTypeNone:
                        break;
                    case enumAddonType.AddonTypeActiveX:
                        break;
                    case enumAddonType.AddonTypeBho:
                        break;
                    case enumAddonType.AddonTypeExtension:
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        break;
                }

                bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnableDisableBHO", err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Like EnableDisableBHO, but it reads the Exttoolbar key and each subkey's Clsid child. It
        /// writes only when that child has a value with this exact lower-case name.
        /// </summary>
        public bool EnableDisableToolbar(string sKey, int sFlags, enumAddonType oType)
        {
            bool bReturn = false;

            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Exttoolbar"), false);
                if (regKey != null)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        RegistryKey subKey = regKey.OpenSubKey(subKeyName + @"\Clsid");
                        if (sKey.ToLower() == subKeyName.ToLower())
                        {
                            foreach (string subValueName in subKey.GetValueNames())
                            {
                                // The comparison is ordinal and case-sensitive, so a value name
                                // written in upper case does not match.
                                if (subValueName == "{e37eea3c-b669-498e-b8c0-739078e2ab23}")
                                {
                                    RegistryKey regKey1 = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings"), true);
                                    if (regKey1 != null)
                                    {
                                        RegistryKey regKey2 = regKey1.CreateSubKey(sKey);
                                        if (regKey2 != null)
                                        {
                                            RegistryKey regKey3 = regKey1.OpenSubKey(subKeyName, true);

                                            if(sFlags == 1)
                                            {
                                                regKey3.SetValue("Flags", 0x1);
                                            }
                                            else
                                            {
                                                regKey3.SetValue("Flags", 0x0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                regKey?.Close();
                regKey = null;

                bReturn = true;

                switch (oType)
                {
                    case enumAddonType.AddonTypeNone:
                        break;
                    case enumAddonType.AddonTypeActiveX:
                        break;
                    case enumAddonType.AddonTypeBho:
                        break;
                    case enumAddonType.AddonTypeExtension:
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        break;
                }

                bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnableDisableToolbar", err.Message);
            }
            return bReturn;
        }
        /// <summary>
        /// Returns true when the per-user Ext value named sId is a byte array that begins with the
        /// fixed byte sequence below. A missing value leaves regData empty, which gives false.
        /// </summary>
        private bool IsAddonExistsInApprovedExtensions(string sId)
        {
            bool bReturn = false;
            try
            {
                // Approved extensions cat
                byte[] regDataApprovedExt = { 0x51, 0x66, 0x7A, 0x6C, 0x4C, 0x1D, 0x3B, 0x1B };
                byte[] regData = new byte[] { };

                RegistryKey regKeyApprovedExt = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Ext", false);
                if (regKeyApprovedExt != null)
                {
                    object objValue = regKeyApprovedExt.GetValue(sId);
                    if (objValue != null)
                    {
                        // A value of any type other than a byte array makes this cast throw. The
                        // exception is caught and logged, and the method returns false.
                        regData = (byte[])objValue;
                    }
                    regKeyApprovedExt.Close();
                    regKeyApprovedExt = null;
                }

                // Both arrays are compared as lower-case BitConverter text. For example, the bytes
                // 0x0A and 0xFF become "0a-ff", so StartsWith is a byte-prefix test that respects
                // the byte boundaries.
                string sApprovedExt = BitConverter.ToString(regDataApprovedExt);
                if (!string.IsNullOrEmpty(sApprovedExt))
                {
                    sApprovedExt = sApprovedExt.ToLower();
                }

                string sValueToCheck = BitConverter.ToString(regData);
                if (!string.IsNullOrEmpty(sValueToCheck))
                {
                    sValueToCheck = sValueToCheck.ToLower();
                }

                // An empty regData gives an empty string, and that never starts with the non-empty
                // prefix text.
                if (sValueToCheck.StartsWith(sApprovedExt))
                {
                    bReturn = true;
                }
            }
            catch (Exception oEx)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanAdware", "IsAddonExistsInApprovedExtensions", oEx.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Scans four locations in order: the per-user Extensions key, the machine Extensions key,
        /// the per-user 32-bit CLSID view, and the per-user Local Settings Extensions key. An id
        /// found in more than one place is reported once for each place.
        /// </summary>
        private void GetIeExtensions()
        {
            try
            {
                RegistryKey mRegExtKeyCU = Registry.CurrentUser;
                mRegExtKeyCU = mRegExtKeyCU.OpenSubKey(@"Software\Microsoft\Internet Explorer\Extensions", false);
                if (mRegExtKeyCU != null)
                {
                    EnumerateAllExtensions(mRegExtKeyCU);
                    mRegExtKeyCU.Close();
                }

                if (!m_Stop)
                {
                    RegistryKey mRegExtKeyLM = Registry.LocalMachine;
                    mRegExtKeyLM = mRegExtKeyLM.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Extensions", false);
                    if (mRegExtKeyLM != null)
                    {
                        EnumerateAllExtensions(mRegExtKeyLM);
                        mRegExtKeyLM.Close();
                    }
                }

                if (!m_Stop)
                {
                    RegistryKey regKeyCLSID = Registry.CurrentUser;
                    regKeyCLSID = regKeyCLSID.OpenSubKey(@"Software\Classes\WOW6432Node\CLSID", false);
                    if (regKeyCLSID != null)
                    {
                        EnumerateAllExtensions(regKeyCLSID);
                        regKeyCLSID.Close();
                    }
                }

                if (!m_Stop)
                {
                    RegistryKey mRegExtKeyLocal = Registry.CurrentUser;
                    mRegExtKeyLocal = mRegExtKeyLocal.OpenSubKey(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\Extensions", false);
                    if (mRegExtKeyLocal != null)
                    {
                        EnumerateAllExtensions(mRegExtKeyLocal);
                        mRegExtKeyLocal.Close();
                    }
                }

                mRegExtKeyCU = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "GetIEExtensions", err.Message);
            }
        }
        /// <summary>
        /// Only subkeys whose whole name is a braced GUID are reported. Other subkeys are opened
        /// and closed without raising any event.
        /// </summary>
        private void EnumerateAllExtensions(RegistryKey regExtensions)
        {
            try
            {
                int nIEVersion = cBrowserCleanerGlobal.GetIeMajorVersion();

                foreach (string key in regExtensions.GetSubKeyNames())
                {
                    if (m_Stop)
                        break;

                    RegistryKey regSubKey = regExtensions.OpenSubKey(key, false);

                    if (regSubKey != null)
                    {
                        string objRegexGUID = @"\{[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}\}";

                        Match oMatch = Regex.Match(key, objRegexGUID, RegexOptions.IgnoreCase);
                        // Requiring that the match equals the key rejects names that merely
                        // contain a GUID, such as a GUID with a suffix added.
                        if ((oMatch != null) && (!string.IsNullOrEmpty(oMatch.Value)) && oMatch.Value == key)
                        {
                            string sDisplayName = string.Empty;
                            string sHelpText = string.Empty;
                            string sButton = string.Empty;
                            string sFlags = string.Empty;
                            string sFileName = string.Empty;
                            string sVendor = string.Empty;
                            string sCLSID = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "CLSID");
                            string sClsidPath = string.Format(@"CLSID\{0}\InprocServer32", key);
                            // The path is the class's InprocServer32 key under HKCR, whose default
                            // value is the file path. When that key is missing, the file name and
                            // vendor stay empty.
                            RegistryKey regKeyCLSID = Registry.ClassesRoot.OpenSubKey(sClsidPath, false);
                            if (regKeyCLSID != null)
                            {
                                sFileName = cBrowserCleanerGlobal.GetValueOfRegistryKey(regKeyCLSID, string.Empty);

                                if (!string.IsNullOrEmpty(sFileName))
                                {
                                    if (File.Exists(sFileName))
                                    {
                                        sVendor = System.Diagnostics.FileVersionInfo.GetVersionInfo(sFileName).CompanyName;
                                    }
                                }

                                regKeyCLSID.Close();
                            }
                            regKeyCLSID = null;

                            // The name fallback order is Text, then MenuText, then (after the
                            // resource lookup) the key itself. Because of this, a reported
                            // extension never has an empty name.
                            if (string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "Text");
                            }

                            if (string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "MenuText");
                            }

                            if (!string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = sDisplayName.Replace("@", string.Empty);
                            }

                            if (sDisplayName.StartsWith("res://"))
                            {
                                string[] sTempArray = sDisplayName.Substring(1).Split(new string[] { "\\" }, StringSplitOptions.None);
                                if(sTempArray.Length >= 2)
                                {
                                    string dllFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), sTempArray[0]);
                                    int iResourceid = Convert.ToInt32(sTempArray[1]);
                                    sDisplayName = cBrowserCleanerGlobal.GetStringFromResourceDll(dllFile, iResourceid);
                                }
                            }

                            if (string.IsNullOrEmpty(sDisplayName))
                            {
                                sDisplayName = key;
                            }

                            sHelpText = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "HelpText");

                            sButton = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "Button");

                            object[] objAllField = { sDisplayName, key, sFileName, sVendor };

                            if (ExtensionFoundProgress != null)
                                ExtensionFoundProgress(objAllField);

                            if (AddonFoundProgress != null)
                            {
                                bool bDisable = false;

                                // Extensions use only the per-user Flags check. There is no
                                // approved-extensions test here, unlike BHOs and toolbars.
                                RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", key), false);
                                if (oRegistryKey != null)
                                {
                                    string sFlagsValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistryKey, "Flags");
                                    if (sFlagsValue == "0x00000001" || sFlagsValue == "0x0000001d" || sFlagsValue == "0x0000001f" || sFlagsValue == "0x1d" || sFlagsValue == "0x1000001d")
                                    {
                                        bDisable = true;
                                    }
                                    oRegistryKey.Close();
                                    oRegistryKey = null;
                                }

                                string sDSPublisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(sFileName);
                                if (!string.IsNullOrEmpty(sDSPublisher))
                                    sVendor = sDSPublisher;

                                cAddonDetailIE objAddonDetail = new cAddonDetailIE();
                                sDisplayName = sDisplayName.Trim();
                                sDisplayName = sDisplayName.Trim(new char[] { '\0' });
                                objAddonDetail.Name = sDisplayName;
                                objAddonDetail.Id = key;
                                objAddonDetail.Path = sFileName;
                                objAddonDetail.Publisher = sVendor;
                                objAddonDetail.Type = enumAddonType.AddonTypeExtension;
                                objAddonDetail.AddonEnabled = !bDisable;
                                AddonFoundProgress(objAddonDetail);
                            }
                        }
                        regSubKey.Close();
                        regSubKey = null;
                    }
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnumerateAllExtensions", err.Message);
            }
        }

        private void GetExplorerBars()
        {
            try
            {
                RegistryKey mRegexplorerbar = Registry.CurrentUser;
                mRegexplorerbar = mRegexplorerbar.OpenSubKey(@"Software\Microsoft\Internet Explorer\Explorer Bars", false);

                if (mRegexplorerbar != null)
                {
                    EnumerateExplorerBars(mRegexplorerbar);
                    mRegexplorerbar.Close();
                }
                mRegexplorerbar = null;

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "Get_Explorerbars", err.Message);
            }
        }
        /// <summary>
        /// Reports only the bars whose Flags subkey default value is one of the two GUID strings
        /// below. The initial value of mFlags is in neither set, so a bar with no Flags subkey is
        /// skipped.
        /// </summary>
        private void EnumerateExplorerBars(RegistryKey regExplorerBar)
        {
            try
            {
                if (regExplorerBar != null)
                {
                    RegistryKey regRootKey = Registry.ClassesRoot;
                    regRootKey = regRootKey.OpenSubKey(@"CLSID");

                    foreach (string mExplorerbar in regExplorerBar.GetSubKeyNames())
                    {
                        if (m_Stop)
                            break;

                        string mFlags = "{a08ce4d0-80f2-11d1-abef-00a0c90fab50}";

                        // The Flags subkey is read from the per-user Explorer Bars path by name,
                        // whichever key was passed in.
                        RegistryKey regSubKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Internet Explorer\Explorer Bars\{0}", mExplorerbar), false);
                        if (regSubKey != null)
                        {
                            RegistryKey regSubSubKey = regSubKey.OpenSubKey(@"Flags", false);
                            if (regSubSubKey != null)
                            {
                                mFlags = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubSubKey, string.Empty);
                                regSubSubKey.Close();
                            }
                            regSubSubKey = null;
                            regSubKey.Close();
                        }
                        regSubKey = null;

                        if (mFlags == "{a08ce4d2-80f2-11d1-abef-00a0c90fab50}" | mFlags == "{a08ce4d1-80f2-11d1-abef-00a0c90fab50}")
                        {
                            RegistryKey regexplbar = regRootKey.OpenSubKey(mExplorerbar);
                            if (regexplbar != null)
                            {
                                object sDisplayName = regexplbar.GetValue(string.Empty);
                                if (sDisplayName != null)
                                {
                                    string mPath = string.Empty;
                                    string sName = System.Convert.ToString(sDisplayName);

                                    RegistryKey regSubKey1 = regexplbar.OpenSubKey(@"InProcServer32");
                                    string sVendor = string.Empty;
                                    if (regSubKey1 != null)
                                    {
                                        object mTempPath = regSubKey1.GetValue(string.Empty);
                                        if (mTempPath != null)
                                        {
                                            mPath = System.Convert.ToString(mTempPath);
                                            if (File.Exists(mPath))
                                            {
                                                System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mPath);
                                                sVendor = myFileVersionInfo.CompanyName;
                                                if (string.IsNullOrEmpty(sName))
                                                {
                                                    sName = myFileVersionInfo.ProductName;
                                                    myFileVersionInfo = null;
                                                }
                                            }
                                        }
                                        regSubKey1.Close();

                                    }
                                    regSubKey1 = null;

                                    if (!string.IsNullOrEmpty(sName))
                                    {
                                        sName = sName.Replace("@", string.Empty);
                                    }

                                    object[] objOjbectFields1 ={ sName, mExplorerbar, mPath, sVendor };

                                    if (ExplorerBarFoundProgress != null)
                                        ExplorerBarFoundProgress(objOjbectFields1);

                                }
                                regexplbar.Close();
                            }
                            regexplbar = null;
                        }

                    }

                    if (regRootKey != null)
                        regRootKey.Close();

                    regRootKey = null;

                    // This closes the key the caller passed in, so the caller's own later Close
                    // runs on a key that is already closed.
                    regExplorerBar.Close();
                }
                regExplorerBar = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "Enum_All_eb", err.Message);
            }
        }
        /// <summary>
        /// Two passes. The first takes machine ActiveX Compatibility entries whose CLSID has an
        /// existing InprocServer32 file. The second takes per-user Ext\Settings entries whose CLSID
        /// subkey has Flags "0x0".
        /// </summary>
        private void GetActivexs()
        {
            try
            {
                string sActiveXKeyPath = @"Software\Microsoft\Internet Explorer\ActiveX Compatibility\{0}";
                int nIEVersion = cBrowserCleanerGlobal.GetIeMajorVersion();
                // For IE versions above 8, the existence check uses the WOW6432Node view of
                // ActiveX Compatibility instead of the native one.
                if (nIEVersion > 8)
                {
                    sActiveXKeyPath = @"Software\WOW6432Node\Microsoft\Internet Explorer\ActiveX Compatibility\{0}";
                }

                RegistryKey regActivexComp = Registry.LocalMachine;
                regActivexComp = regActivexComp.OpenSubKey(@"Software\Microsoft\Internet Explorer\ActiveX Compatibility", false);
                if (regActivexComp != null)
                {
                    foreach (string mKeyValues in regActivexComp.GetSubKeyNames())
                    {
                        if (m_Stop)
                            break;

                        bool bEnableActiveX = false;

                        // An entry counts as enabled when its compatibility subkey exists in the
                        // chosen view, or (above IE 8) in the Wow6432Node view.
                        RegistryKey regKey = Registry.LocalMachine.OpenSubKey(string.Format(sActiveXKeyPath, mKeyValues), false);
                        if (regKey != null)
                        {
                            bEnableActiveX = true;
                            regKey.Close();
                        }

                        if (nIEVersion > 8)
                        {
                            regKey = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Wow6432Node\Microsoft\Internet Explorer\ActiveX Compatibility\{0}", mKeyValues), false);
                            if (regKey != null)
                            {
                                bEnableActiveX = true;
                                regKey.Close();
                            }
                        }

                        if (bEnableActiveX)
                        {
                            string mKeyPath1 = string.Format(@"CLSID\{0}", mKeyValues);

                            RegistryKey regactivex1 = Registry.ClassesRoot.OpenSubKey(mKeyPath1, false);

                            string sClsidName = string.Empty;
                            string mPath = string.Empty;
                            string sVendor = string.Empty;

                            if (regactivex1 != null)
                            {
                                sClsidName = cBrowserCleanerGlobal.GetValueOfRegistryKey(regactivex1, string.Empty);

                                RegistryKey regSubKey = regactivex1.OpenSubKey(@"InprocServer32", false);
                                if (regSubKey != null)
                                {
                                    mPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, string.Empty);
                                    if (File.Exists(mPath))
                                    {
                                        System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mPath);
                                        if (myFileVersionInfo != null)
                                        {
                                            sVendor = myFileVersionInfo.CompanyName;
                                        }
                                        myFileVersionInfo = null;

                                        // mKeyValues comes from GetSubKeyNames and is checked
                                        // again here, so an empty name raises no event.
                                        if (!string.IsNullOrEmpty(mKeyValues))
                                        {
                                            object[] objActiveX = { sClsidName, mKeyValues, mPath, sVendor };
                                            if (ActiveXFoundProgress != null)
                                                ActiveXFoundProgress(objActiveX);

                                            if (AddonFoundProgress != null)
                                            {
                                                bool bDisable = false;

                                                RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", mKeyValues), false);
                                                if (oRegistryKey != null)
                                                {
                                                    string sFlagsValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistryKey, "Flags");
                                                    // The enabled check is the same as the one used for
                                                    // the other add-on kinds, including "0x1000001d".
                                                    if (sFlagsValue == "0x00000001" || sFlagsValue == "0x0000001d" || sFlagsValue == "0x0000001f" || sFlagsValue == "0x1d" || sFlagsValue == "0x1000001d")
                                                    {
                                                        bDisable = true;
                                                    }
                                                    oRegistryKey.Close();
                                                    oRegistryKey = null;
                                                }

                                                string sDSPublisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(mPath);
                                                if (!string.IsNullOrEmpty(sDSPublisher))
                                                    sVendor = sDSPublisher;

                                                cAddonDetailIE objAddonDetail = new cAddonDetailIE();
                                                sClsidName = sClsidName.Trim();
                                                sClsidName = sClsidName.Trim(new char[] { '\0' });
                                                objAddonDetail.Name = sClsidName;
                                                objAddonDetail.Id = mKeyValues;
                                                objAddonDetail.Path = mPath;
                                                objAddonDetail.Publisher = sVendor;
                                                objAddonDetail.Type = enumAddonType.AddonTypeActiveX;
                                                objAddonDetail.AddonEnabled = !bDisable;
                                                AddonFoundProgress(objAddonDetail);
                                            }
                                        }
                                    }
                                    regSubKey.Close();
                                }
                                regSubKey = null;
                                regactivex1.Close();
                            }
                            regactivex1 = null;
                        }
                    }
                    regActivexComp.Close();
                }

                if (!m_Stop)
                {
                    regActivexComp = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings", false);
                    if (regActivexComp != null)
                    {
                        // nCount is incremented for each subkey but is never read.
                        int nCount = 0;
                        foreach (string mKeyValues in regActivexComp.GetSubKeyNames())
                        {
                            nCount++;

                            RegistryKey mregExtclsid = regActivexComp.OpenSubKey(mKeyValues + @"\CLSID");
                            if (mregExtclsid != null)
                            {
                                string sFlags = cBrowserCleanerGlobal.GetValueOfRegistryKey(mregExtclsid, "Flags");
                                string sInSecureValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(mregExtclsid, "CLSID");
                                // Only the exact text "0x0" qualifies. "0x00000000" does not,
                                // unlike the disabled-flag lists elsewhere.
                                if (!string.IsNullOrEmpty(sFlags) && sFlags == "0x0")
                                {
                                    string regKeyClsIDPath = string.Format(@"CLSID\{0}", mKeyValues);
                                    RegistryKey mClsIdKey = Registry.ClassesRoot.OpenSubKey(regKeyClsIDPath, false);
                                    if (mClsIdKey != null)
                                    {
                                        RegistryKey mClsIdKey1 = mClsIdKey.OpenSubKey("InprocServer32", false);
                                        // Falls back to LocalServer32 for out-of-process servers
                                        // when InprocServer32 is missing.
                                        if (mClsIdKey1 == null)
                                        {
                                            mClsIdKey1 = mClsIdKey.OpenSubKey("LocalServer32", false);
                                        }
                                        if (mClsIdKey1 != null)
                                        {
                                            string mPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(mClsIdKey1, string.Empty);
                                            if (!string.IsNullOrEmpty(mPath))
                                            {
                                                bool bEnableActiveX = false;

                                                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(string.Format(sActiveXKeyPath, mKeyValues), false);
                                                if (regKey != null)
                                                {
                                                    // Above IE 8, the native-view entry counts only when
                                                    // its Compatibility Flags text is exactly
                                                    // "0x00000400". At IE 8 and below, the entry only
                                                    // has to exist.
                                                    if (nIEVersion > 8)
                                                    {
                                                        if (cBrowserCleanerGlobal.GetValueOfRegistryKey(regKey, "Compatibility Flags") == "0x00000400")
                                                        {
                                                            bEnableActiveX = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bEnableActiveX = true;
                                                    }
                                                    regKey.Close();
                                                }

                                                if (nIEVersion > 8)
                                                {
                                                    string regKeyStr = string.Format(@"Software\Wow6432Node\Microsoft\Internet Explorer\ActiveX Compatibility\{0}", mKeyValues);

                                                    regKey = Registry.LocalMachine.OpenSubKey(regKeyStr, false);
                                                    if (regKey != null)
                                                    {
                                                        bEnableActiveX = true;
                                                        regKey.Close();
                                                    }
                                                }

                                                // A stored CLSID equal to this fixed string turns on
                                                // reporting regardless of the compatibility entries.
                                                if (sInSecureValue == "{1FBA04EE-3024-11D2-8F1F-0000F87ABD16}")
                                                {
                                                    bEnableActiveX = true;
                                                }

                                                // LocalServer32 paths are often quoted, so the
                                                // quotes must be removed before File.Exists. A path
                                                // that carries command-line arguments still fails
                                                // the existence check and is skipped.
                                                mPath = mPath.Trim(new char[] { '\"' });

                                                if (bEnableActiveX && File.Exists(mPath))
                                                {
                                                    string mDescription = string.Empty;
                                                    string sClsIdName = cBrowserCleanerGlobal.GetValueOfRegistryKey(mClsIdKey, string.Empty);

                                                    System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mPath);
                                                    if (myFileVersionInfo != null)
                                                    {
                                                        mDescription = myFileVersionInfo.CompanyName;
                                                        if (string.IsNullOrEmpty(sClsIdName))
                                                        {
                                                            sClsIdName = myFileVersionInfo.ProductName;
                                                        }
                                                    }

                                                    object[] objActiveX = { sClsIdName, mKeyValues, mPath, mDescription };
                                                    if (ActiveXFoundProgress != null)
                                                        ActiveXFoundProgress(objActiveX);

                                                    if (AddonFoundProgress != null)
                                                    {
                                                        bool bDisable = false;

                                                        RegistryKey oRegistryKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", mKeyValues), false);
                                                        if (oRegistryKey != null)
                                                        {
                                                            string sFlagsValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistryKey, "Flags");
                                                            // This list omits "0x1000001d", so an entry with
                                                            // that Flags value is reported as enabled in this
                                                            // pass, but as disabled in the first pass.
                                                            if (sFlagsValue == "0x00000001" || sFlagsValue == "0x0000001d" || sFlagsValue == "0x0000001f" || sFlagsValue == "0x1d")
                                                            {
                                                                bDisable = true;
                                                            }
                                                            oRegistryKey.Close();
                                                            oRegistryKey = null;
                                                        }

                                                        string sDSPublisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(mPath);
                                                        if (!string.IsNullOrEmpty(sDSPublisher))
                                                            mDescription = sDSPublisher;

                                                        cAddonDetailIE objAddonDetail = new cAddonDetailIE();
                                                        sClsIdName = sClsIdName.Trim();
                                                        sClsIdName = sClsIdName.Trim(new char[] { '\0' });
                                                        objAddonDetail.Name = sClsIdName;
                                                        objAddonDetail.Id = mKeyValues;
                                                        objAddonDetail.Path = mPath;
                                                        objAddonDetail.Publisher = mDescription;
                                                        objAddonDetail.Type = enumAddonType.AddonTypeActiveX;
                                                        objAddonDetail.AddonEnabled = !bDisable;
                                                        AddonFoundProgress(objAddonDetail);
                                                    }
                                                }
                                            }
                                            mClsIdKey1.Close();
                                        }
                                        mClsIdKey1 = null;
                                        mClsIdKey.Close();
                                    }
                                    mClsIdKey = null;
                                }
                                mregExtclsid.Close();
                            }
                        }
                        regActivexComp.Close();
                    }
                }
                regActivexComp = null;

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "GetActivexs", err.Message);
            }
        }

        /// <summary>
        /// Returns the per-user "Start Page" value, or an empty string when the key is missing, not
        /// installed, or on error.
        /// </summary>
        public string GetStartPageUrl()
        {
            string sHomepage = string.Empty;
            try
            {
                if (!m_Installed)
                    return sHomepage;

                RegistryKey regKeyHomePage = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Main", false);
                if (regKeyHomePage != null)
                {
                    sHomepage = cBrowserCleanerGlobal.GetValueOfRegistryKey(regKeyHomePage, "Start Page");
                    regKeyHomePage.Close();
                }
                regKeyHomePage = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "GetHomePageURL", err.Message);
            }

            return sHomepage;
        }

        /// <summary>
        /// Returns engines keyed by upper-case scope id, or null when there are none or when not
        /// installed. sDefaultSearchEngineKey is upper-cased when non-empty.
        /// </summary>
        public Dictionary<string,cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            Dictionary<string, cSearchengineDetail> oDictEngines = new Dictionary<string, cSearchengineDetail>();
            sDefaultSearchEngineKey = string.Empty;

            try
            {
                if (!m_Installed)
                    return null;


                string sUserKey = string.Empty;

                RegistryKey regSearchScopesKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes", false);
                if (regSearchScopesKey != null)
                {
                    sDefaultSearchEngineKey = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSearchScopesKey, "DefaultScope");

                    // Per-user scopes are parsed first. Because the parser keeps the first entry
                    // for each key, a per-user entry wins over a machine entry with the same id.
                    ParseRegistryKeyForSearchEngines(regSearchScopesKey, "DisplayName", ref oDictEngines);
                    regSearchScopesKey.Close();
                }

                sUserKey = sDefaultSearchEngineKey;

                bool bFetchDefault = false;
                string sMachineKey = string.Empty;
                int ieVer = cBrowserCleanerGlobal.GetIeMajorVersion();
                // The machine scopes are also read whenever no per-user scopes exist, or whenever
                // the IE version is anything other than 8.
                if (oDictEngines.Count == 0 || ieVer != 8)
                {
                    bFetchDefault = true;
                }

                if (bFetchDefault)
                {

                    regSearchScopesKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\SearchScopes", false);
                    if (regSearchScopesKey != null)
                    {
                        sMachineKey = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSearchScopesKey, "DefaultScope");
                        ParseRegistryKeyForSearchEngines(regSearchScopesKey, "Overrides.DisplayName", ref oDictEngines);
                        regSearchScopesKey.Close();
                    }
                }
                regSearchScopesKey = null;

                // At IE 8 and below, a non-empty per-user DefaultScope is used as the default.
                if (ieVer <= 8 && !string.IsNullOrEmpty(sUserKey))
                {
                    sDefaultSearchEngineKey = sUserKey;
                }

                // The machine DefaultScope is used only when the per-user one is empty. For
                // example, with IE 11 and a per-user default set, that per-user default is kept.
                if (bFetchDefault && string.IsNullOrEmpty(sUserKey))
                {
                    sDefaultSearchEngineKey = sMachineKey;
                }

                if (!string.IsNullOrEmpty(sDefaultSearchEngineKey))
                {
                    sDefaultSearchEngineKey = sDefaultSearchEngineKey.ToUpper();
                }
                
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "GetSearchEngines", err.Message);
            }

            if (oDictEngines.Count > 0)
                return oDictEngines;
            else
                return null;
        }

        /// <summary>
        /// Adds one entry per subkey whose upper-cased name is not already present.
        /// sDisplayNameKeyName selects which value holds the name ("DisplayName" per user,
        /// "Overrides.DisplayName" per machine).
        /// </summary>
        private void ParseRegistryKeyForSearchEngines(RegistryKey regSearchScopesKey, string sDisplayNameKeyName, ref Dictionary<string, cSearchengineDetail> oDictEngines)
        {
            try
            {
                foreach (string mRegSubKeyName in regSearchScopesKey.GetSubKeyNames())
                {
                    string sKey = mRegSubKeyName;
                    if (!string.IsNullOrEmpty(sKey))
                    {
                        sKey = sKey.ToUpper();
                    }
                    if (!oDictEngines.ContainsKey(sKey))
                    {
                        RegistryKey regSubKey = regSearchScopesKey.OpenSubKey(mRegSubKeyName);

                        if (regSubKey != null)
                        {
                            string sDisplayName = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, sDisplayNameKeyName);

                            if (sDisplayName.StartsWith("res://"))
                            {
                                string[] sTempArray = sDisplayName.Substring(1).Split(new string[] { "\\" }, StringSplitOptions.None);
                                if(sTempArray.Length >= 2)
                                {
                                    string dllFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), sTempArray[0]);
                                    int iResourceid = Convert.ToInt32(sTempArray[1]);
                                    sDisplayName = cBrowserCleanerGlobal.GetStringFromResourceDll(dllFile, iResourceid);
                                }
                            }

                            string sFavIcon = cBrowserCleanerGlobal.GetValueOfRegistryKey(regSubKey, "FaviconPath");

                            cSearchengineDetail obj = new cSearchengineDetail();
                            if (!string.IsNullOrEmpty(sFavIcon) && File.Exists(sFavIcon))
                            {
                                // Image.FromFile keeps the icon file open for as long as the image
                                // lives.
                                obj.FavIconImage = Image.FromFile(sFavIcon);
                            }

                            // Only this one scope id gets a fixed fallback name. Any other scope
                            // with no name is stored with an empty DisplayName.
                            if (string.IsNullOrEmpty(sDisplayName) && sKey == "{0633EE93-D776-472F-A0FF-E1416B8B2E3A}")
                            {
                                sDisplayName = "Windows Live";
                            }

                            obj.DisplayName = sDisplayName;
                            obj.SearchEngineKey = sKey;
                            oDictEngines.Add(sKey, obj);
                            regSubKey.Close();
                        }
                        regSubKey = null;
                    }
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "ParseRegistryKeyForSearchEngines", err.Message);
            }
        }

        /// <summary>
        /// Treats the value as a count of microseconds since 1601-01-01 and drops sub-millisecond
        /// parts. For example, 3,600,000,000 becomes 3,600,000 ms, which is 01:00 on 1601-01-01
        /// before the local conversion. It returns DateTime.MinValue if the conversion throws.
        /// </summary>
        private DateTime ConvertTimeFormat(object objValue)
        {
            DateTime myDt = DateTime.MinValue;
            try
            {
                long dwHigh = Convert.ToInt64(objValue);

                myDt = new DateTime(1601, 1, 1, 0, 0, 0, 0);
                myDt = myDt.AddMilliseconds((dwHigh / 1000));
                // The constructed DateTime has an Unspecified kind, which ToLocalTime treats as
                // UTC.
                myDt = myDt.ToLocalTime();
            }
            catch (Exception)
            {
            }
            return myDt;
        }

        /// <summary>
        /// DeleteSubKey with false does not throw when the key is missing, so true means that the
        /// parent key opened, not that something was deleted. A bar that still has subkeys throws
        /// and is logged.
        /// </summary>
        private bool DeleteExplorerbar(string sKey)
        {
            bool bReturn = false;

            try
            {
                if (!m_Installed)
                    return false;

                RegistryKey expbarReg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Explorer Bars", true);
                if (expbarReg != null)
                {
                    expbarReg.DeleteSubKey(sKey,false);
                    expbarReg.Close();
                    bReturn = true;
                }
                expbarReg = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "DelteExplorerbar", err.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// For the subkey that matches sKey, it deletes the sKey tree when the subkey has a value
        /// with this exact name. For each subkey that does not match, it creates or overwrites
        /// Extstempext\{sKey} with Flags 1 and a fixed CLSID string.
        /// </summary>
        public bool EnableSpecific(string sKey, int sFlags, enumAddonType oType)
        {
            bool bReturn = false;

            try
            {
                // Opened writable, because DeleteSubKeyTree and the SetValue calls below both go
                // through it.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Extstempext"), true);
                if (regKey != null)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        RegistryKey subKey = regKey.OpenSubKey(subKeyName, true);

                        if (subKey != null)
                        {
                            if (sKey.ToLower() == subKeyName.ToLower())
                            {
                                foreach (string subValueName in subKey.GetValueNames())
                                {
                                    if (subValueName == "{e37eea3c-b669-498e-b8c0-739078e2ab23}")
                                    {
                                        // The Flags value is written first, and then the tree is
                                        // deleted while subKey is still open on it.
                                        subKey.SetValue("Flags", 0, RegistryValueKind.DWord);
                                        regKey.DeleteSubKeyTree(sKey);
                                    }
                                }
                                subKey.Close();
                                subKey = null;
                                // True only when a subkey matched sKey. The non-matching branch
                                // leaves bReturn unchanged.
                                bReturn = true;
                            }
                            else
                            {
                                RegistryKey regKey2 = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Extstempext" + "\\" + sKey);
                                regKey2.SetValue("Flags", 1, RegistryValueKind.DWord);
                                regKey2.SetValue("CLSID", @"{1FBA04EE-3024-11D2-8F1F-0000F87ABD16}", RegistryValueKind.String);

                                string[] mString1 = regKey2.GetValueNames();
                            }
                        }
                    }
                }

                regKey?.Close();
                regKey = null;

                switch (oType)
                {
                    case enumAddonType.AddonTypeNone:
                        break;
                    case enumAddonType.AddonTypeActiveX:
                        break;
                    case enumAddonType.AddonTypeBho:
                        break;
                    case enumAddonType.AddonTypeExtension:
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        break;
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnableSpecific", err.Message);
            }

            return bReturn;
        }
        /// <summary>
        /// Runs EnableSpecific first, and its result is ignored. Then, like EnableDisableToolbar,
        /// it writes Flags only when the matching subkey's Clsid child has a value with this exact
        /// name.
        /// </summary>
        public bool EnableDisableActivex(string sKey, int sFlags, enumAddonType oType)
        {
            EnableSpecific(sKey, sFlags, oType);

            bool bReturn = false;

            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Extstempext", string.Empty), false);
                if (regKey != null)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        RegistryKey subKey = regKey.OpenSubKey(subKeyName + @"\Clsid", false);
                        if (sKey.ToLower() == subKeyName.ToLower())
                        {
                            foreach (string subValueName in subKey.GetValueNames())
                            {
                                if (subValueName == @"{1FBA04EE-3024-11D2-8F1F-0000F87ABD16}")
                                {
                                    RegistryKey regKey1 = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings"), true);
                                    if (regKey1 != null)
                                    {
                                        RegistryKey regKey2 = regKey1.CreateSubKey(sKey);
                                        if (regKey2 != null)
                                        {
                                            RegistryKey regKey3 = regKey1.OpenSubKey(subKeyName, true);

                                            if (sFlags == 1)
                                            {
                                                regKey3.SetValue("Flags", 0x1);
                                            }
                                            else
                                            {
                                                regKey3.SetValue("Flags", 0x0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                regKey?.Close();
                regKey = null;


                bReturn = true;

                switch (oType)
                {
                    case enumAddonType.AddonTypeNone:
                        break;
                    case enumAddonType.AddonTypeActiveX:
                        break;
                    case enumAddonType.AddonTypeBho:
                        break;
                    case enumAddonType.AddonTypeExtension:
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        break;
                }

                bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnableDisableActivex", err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Runs EnableSpecific first, and its result is ignored. Then it follows the same
        /// Enabled-child walk and Flags write as EnableDisableBHO.
        /// </summary>
        public bool EnableDisableAddon(string sKey, int sFlags, enumAddonType oType)
        {
            EnableSpecific(sKey, sFlags, oType);

            bool bReturn = false;

            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Extstempext", string.Empty), false);
                if (regKey != null)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        RegistryKey subKey = regKey.OpenSubKey(subKeyName + @"\Enabled", false);
                        if (sKey.ToLower() == subKeyName.ToLower())
                        {
                            foreach (string subValueName in subKey.GetValueNames())
                            {

                                RegistryKey regKey1 = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings"), true);
                                if (regKey1 != null)
                                {
                                    RegistryKey regKey2 = regKey1.CreateSubKey(sKey);
                                    if (regKey2 != null)
                                    {
                                        RegistryKey regKey3 = regKey1.OpenSubKey(subKeyName, true);
                                        if (sFlags == 1)
                                        {
                                            regKey3.SetValue("Flags", 0x1);
                                            break;
                                        }
                                        else
                                        {
                                            regKey3.SetValue("Flags", 0x0);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                regKey?.Close();
                regKey = null;

                bReturn = true;

                switch (oType)
                {
                    case enumAddonType.AddonTypeNone:
                        break;
                    case enumAddonType.AddonTypeActiveX:
                        break;
                    case enumAddonType.AddonTypeBho:
                        break;
                    case enumAddonType.AddonTypeExtension:
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        break;
                }

                bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "EnableDisableAddon", err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// An empty or null URL is stored as "about:blank". Both "Start Page" and
        /// "Default_Page_URL" get the same text. It returns false when the Main key cannot be
        /// opened.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            bool bReturn = false;

            try
            {
                if (!m_Installed)
                    return false;

                RegistryKey regHomePage = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Main", true);
                if (regHomePage != null)
                {
                    if (string.IsNullOrEmpty(sStartPage))
                        sStartPage = "about:blank";

                    regHomePage.SetValue("Start Page", sStartPage);
                    regHomePage.SetValue("Default_Page_URL", sStartPage);


                    regHomePage.Close();
                    bReturn = true;
                }
                regHomePage = null;

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "SetHomepage", err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Finds the first engine whose display name equals sSearchEngineName, ignoring case, and
        /// makes it the default. An unknown name, or no engines at all, returns false with nothing
        /// written.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool bReturn = false;

            try
            {
                if (!m_Installed)
                    return false;

                string sDefaultEngineKeyName;
                string sActualEngineKeyName = string.Empty;
                Dictionary<string, cSearchengineDetail> oDictEngines = GetSearchEngines(out sDefaultEngineKeyName);
                string sTempSearchEngineName = sSearchEngineName;
                if (!string.IsNullOrEmpty(sTempSearchEngineName))
                {
                    sTempSearchEngineName = sTempSearchEngineName.ToLower();
                }

                if (oDictEngines != null)
                {
                    foreach (KeyValuePair<string, cSearchengineDetail> kayValue in oDictEngines)
                    {
                        string sDisplayName = kayValue.Value.DisplayName;
                        if (!string.IsNullOrEmpty(sDisplayName))
                        {
                            sDisplayName = sDisplayName.ToLower();
                        }
                        // A null sSearchEngineName matches an engine whose DisplayName is null.
                        if (sDisplayName == sTempSearchEngineName)
                        {
                            sActualEngineKeyName = kayValue.Key;
                            break;
                        }
                    }
                }


                if (!string.IsNullOrEmpty(sActualEngineKeyName))
                {
                    RegistryKey regSearchScopes = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes", true);

                    if (regSearchScopes != null)
                    {
                        // The key written is the upper-cased dictionary key, not the subkey name
                        // in its original case.
                        regSearchScopes.SetValue("DefaultScope", sActualEngineKeyName);
                        regSearchScopes.Close();

                        RegistryKey regSearchScopesKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes",
                            RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.ChangePermissions);

                        // The new security object holds only the single allow rule built here, and
                        // that is what SetAccessControl applies to the SearchScopes key. The rule
                        // names the account only by Environment.UserName.
                        System.Security.AccessControl.RegistrySecurity regSecurity = new System.Security.AccessControl.RegistrySecurity();
                        regSecurity.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(System.Environment.UserName, System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                        regSearchScopesKey.SetAccessControl(regSecurity);
                        regSearchScopesKey.Close();


                        // This is the singular SearchScope key, which is different from
                        // SearchScopes. When it is missing, the method still returns true after
                        // writing DefaultScope.
                        RegistryKey regSearchScope = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScope", true);
                        if (regSearchScope != null)
                        {
                            string strDefaultScopeName = string.Empty;

                            // The scope id and a fixed GUID suffix are joined, UTF-16 encoded, and
                            // then DPAPI-protected in CurrentUser scope. Only the same Windows
                            // user can unprotect the stored bytes.
                            strDefaultScopeName = sActualEngineKeyName + "{ABCDEF01-2345-6789-0ABC-DEF123456789}";

                            byte[] dataToEncrypt = System.Text.Encoding.Unicode.GetBytes(strDefaultScopeName);
                            byte[] optionalEntropy = null;

                            byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(dataToEncrypt, optionalEntropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);

                            regSearchScope.SetValue("ProviderKeyName", encryptedData);

                            regSearchScope.Close();
                        }
                        regSearchScope = null;

                        bReturn = true;
                    }
                    regSearchScopes = null;
                }
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "SetDefaultSearch", err.ToString());
            }

            return bReturn;
        }

        /// <summary>
        /// Same write sequence as SetSearchEngine, but it takes the scope key directly. It does not
        /// check that the key exists, and it writes it in the caller's case.
        /// </summary>
        public bool SetDefaultSearchEngine(string sKey)
        {
            bool bReturn = false;

            try
            {
                if (!m_Installed)
                    return false;

                RegistryKey regSearchScopes = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes", true);

                if (regSearchScopes != null)
                {
                    regSearchScopes.SetValue("DefaultScope", sKey);
                    regSearchScopes.Close();

                    RegistryKey regSearchScopesKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScopes", RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.ChangePermissions);
                    System.Security.AccessControl.RegistrySecurity regSecrity = new System.Security.AccessControl.RegistrySecurity();
                    regSecrity.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(System.Environment.UserName, System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    regSearchScopesKey.SetAccessControl(regSecrity);
                    regSearchScopesKey.Close();


                    RegistryKey regSearchScope = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\SearchScope", true);
                    if (regSearchScope != null)
                    {
                        string strDefaultScopeName = string.Empty;

                        strDefaultScopeName = sKey + "{ABCDEF01-2345-6789-0ABC-DEF123456789}";

                        byte[] dataToEncrypt = System.Text.Encoding.Unicode.GetBytes(strDefaultScopeName);
                        byte[] optionalEntropy = null;

                        byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(dataToEncrypt, optionalEntropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);

                        regSearchScope.SetValue("ProviderKeyName", encryptedData);

                        regSearchScope.Close();

                    }
                    regSearchScope = null;

                    bReturn = true;
                }
                regSearchScopes = null;

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "SetDefaultSearch", err.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// The result reflects only the second backup call, so a failure of the CLSID backup is not
        /// reported.
        /// </summary>
        public bool BackupBho(string sKey, string sBackupFileName)
        {
            bool bReturn = false;

            try
            {
                if (!m_Installed)
                    return false;

                string mBackupPath1 = string.Format(@"CLSID\{0}", sKey);
                bReturn = BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                string mBackupPath3 = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
                bReturn = BackupRegistryItem(sBackupFileName, mBackupPath3, sKey);

            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupBho", err.Message);
            }
            return bReturn;
        }
        /// <summary>
        /// Backs up each location where the key exists. Each path is rewritten with a prefix before
        /// it is passed to the backup helper. The individual results are ignored, so the method
        /// returns true unless something throws.
        /// </summary>
        public bool BackupExtension(string sKey, string sBackupFileName)
        {
            bool bReturn = false;

            try
            {
                    if (!m_Installed)
                        return false;

                    string mBackupPath1 = string.Format(@"SOFTWARE\Microsoft\Internet Explorer\Extensions\{0}", sKey);

                        // The existence probes open the keys writable, so they fail with an
                        // exception when the process lacks write access to them.
                        RegistryKey regClsPath1 = Registry.CurrentUser.OpenSubKey(mBackupPath1, true);
                        if (regClsPath1 != null)
                        {
                            regClsPath1.Close();
                            mBackupPath1 = @"Software\Classes\" + mBackupPath1;
                            BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                        }

                    mBackupPath1 = string.Format(@"SOFTWARE\Microsoft\Internet Explorer\Extensions\{0}", sKey);

                    regClsPath1 = Registry.LocalMachine.OpenSubKey(mBackupPath1, true);
                    if (regClsPath1 != null)
                    {
                        regClsPath1.Close();
                        mBackupPath1 = @"SOFTWARE\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }

                    mBackupPath1 = string.Format(@"Software\Classes\CLSID\{0}", sKey);

                    regClsPath1 = Registry.CurrentUser.OpenSubKey(mBackupPath1, true);
                    if (regClsPath1 != null)
                    {
                        regClsPath1.Close();
                        mBackupPath1 = @"_Classes\CLSID\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }

                    mBackupPath1 = string.Format(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\Extensions\{0}", sKey);

                    regClsPath1 = Registry.CurrentUser.OpenSubKey(mBackupPath1, true);
                    if (regClsPath1 != null)
                    {
                        regClsPath1.Close();
                        mBackupPath1 = @"_Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\Extensions\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }
                    regClsPath1 = null;

                    bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupExtension", err.Message);
            }
            return bReturn;
        }
        /// <summary>
        /// sValueName selects a single value under sRegPath. An empty name is passed for whole-key
        /// backups.
        /// </summary>
        public bool BackupRegistryItem(string sBackupFileName, string sRegPath, string sValueName)
        {
            bool bReturn = false;

            try
            {
            if (!m_Installed)
                return false;

                    cRegistryBackupRestore obj = new cRegistryBackupRestore();
                    bReturn = obj.Backup_Restore_Registry(sBackupFileName, true, sRegPath, sValueName);
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupIERegistryItem", err.Message);
            }
            return bReturn;
        }

        public bool RestoreRegistryItem(string sBackupFileName)
        {
            bool bReturn = false;

            try
            {
                if(!m_Installed)
                    return false;

                    cRegistryBackupRestore obj = new cRegistryBackupRestore();
                    bReturn = obj.Backup_Restore_Registry(sBackupFileName, false, string.Empty, string.Empty);
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupIERegistryItem", err.Message);
            }
            return bReturn;
        }
        
        /// <summary>
        /// Like BackupExtension, it ignores the individual backup results and returns true unless
        /// not installed or something throws.
        /// </summary>
        public bool BackupActiveX(string sKey, string sBackupFileName)
        {
            bool bReturn = false;

            try
            {
                if(!m_Installed)
                    return false;

                    string mBackupPath1 = string.Format(@"SOFTWARE\Microsoft\Internet Explorer\ActiveX Compatibility\{0}", sKey);
                    RegistryKey regClsPath1 = Registry.LocalMachine.OpenSubKey(mBackupPath1, true);
                    if (regClsPath1 != null)
                    {
                        regClsPath1.Close();
                        mBackupPath1 = @"SOFTWARE\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }

                    mBackupPath1 = string.Format(@"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{0}", sKey);
                    regClsPath1 = Registry.CurrentUser.OpenSubKey(mBackupPath1, true);
                    if (regClsPath1 != null)
                    {
                        regClsPath1.Close();
                        mBackupPath1 = @"Software\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }

                    mBackupPath1 = string.Format(@"CLSID\{0}", sKey);
                    RegistryKey regClsPath2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\" + mBackupPath1, true);
                    if (regClsPath2 != null)
                    {
                        regClsPath2.Close();
                        mBackupPath1 = @"SOFTWARE\Classes\" + mBackupPath1;
                        BackupRegistryItem(sBackupFileName, mBackupPath1, string.Empty);
                    }

                    regClsPath1 = null;

                    bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupActiveX", err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Backs up the toolbar value and the BHO value for sKey whenever the Toolbar key opens
        /// writable. It returns true regardless of the individual backup results.
        /// </summary>
        public bool BackupToolbar(string sKey, string sBackupFileName)
        {
            bool bReturn = false;

            try
            {
                if(!m_Installed)
                    return false;

                    RegistryKey regToolbarKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer\Toolbar", true);
                    if (regToolbarKey != null)
                    {

                        regToolbarKey.Close();
                        string mBackupPath1 = @"Software\Microsoft\Internet Explorer\Toolbar";
                        BackupRegistryItem(sBackupFileName, mBackupPath1, sKey);

                        string mBackupPath3 = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
                        bReturn = BackupRegistryItem(sBackupFileName, mBackupPath3, sKey);

                        bReturn = true;
                    }
                    regToolbarKey = null;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("BrowserCleanerIE", "BackupToolbar", err.Message);
            }
            return bReturn;

        }


        public bool CleanInfections(enumAddonType oType, string sKey, string sPath)
        {
            bool bReturn = false;
            try
            {
                if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
                bReturn = true;
            }
            catch (Exception err)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "CleanInfections", err.Message);
            }
            return bReturn;
        }
        #region IDisposable Members
        public void Dispose()
        {
           
        }
        #endregion

    }
}
