using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    /// <summary>
    /// Lists and changes the add-ons of Mozilla Firefox in every profile that profiles.ini (in the
    /// user's application data, Mozilla\Firefox) names: extensions from each profile's
    /// extensions.json, plugins from its pluginreg.dat with their state in prefs.js. It also reads
    /// and writes the home page and the search engine preferences in prefs.js.
    /// </summary>
    public class cFireFox : IDisposable
    {
        #region Events and delegates
        public delegate void delAddonFoundProgress(cAddonDetailFF oAddonDetailFF);

        /// <summary>
        /// Raised once for each add-on of each profile.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress;
        #endregion

        #region Properties
        private bool m_Installed;
        private bool m_Stop;
        private string m_FirefoxFolderPath;
        private List<string> m_ProfilePaths;
        private Icon m_ApplicationIcon;

        public bool Installed
        {
            get { return m_Installed; }
        }

        public Icon ApplicationIcon
        {
            get { return m_ApplicationIcon; }
        }
        #endregion

        /// <summary>
        /// Firefox counts as installed when it has profiles or its App Paths entry names an
        /// existing program.
        /// </summary>
        public cFireFox()
        {
            m_ProfilePaths = new List<string>();
            m_FirefoxFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mozilla", "Firefox");
            try
            {
                ReadProfiles();

                string sExePath = GetAppPath("firefox.exe");
                if (File.Exists(sExePath))
                {
                    m_ApplicationIcon = cIcon.GetIcon(sExePath, cIcon.IconSize.Small);
                }
                m_Installed = m_ProfilePaths.Count > 0 || File.Exists(sExePath);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "cFireFox", ex.Message);
            }
        }

        /// <summary>
        /// The program an App Paths entry names (machine-wide, else the user's), without quotes.
        /// </summary>
        internal static string GetAppPath(string sExeName)
        {
            string sPath = string.Empty;
            foreach (RegistryKey oRoot in new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                RegistryKey oKey = oRoot.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + sExeName, false);
                if (oKey != null)
                {
                    sPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, string.Empty).Trim('"');
                    oKey.Close();
                }
                if (!string.IsNullOrEmpty(sPath))
                {
                    break;
                }
            }
            return sPath;
        }

        private void ReadProfiles()
        {
            string sProfilesIni = Path.Combine(m_FirefoxFolderPath, "profiles.ini");
            if (File.Exists(sProfilesIni))
            {
                string sPath = null;
                bool bRelative = true;
                foreach (string sRawLine in File.ReadAllLines(sProfilesIni).Concat(new string[] { "[End]" }))
                {
                    string sLine = sRawLine.Trim();
                    if (sLine.StartsWith("["))
                    {
                        if (!string.IsNullOrEmpty(sPath))
                        {
                            sPath = sPath.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                            string sFull = bRelative ? Path.Combine(m_FirefoxFolderPath, sPath) : sPath;
                            if (Directory.Exists(sFull) && !m_ProfilePaths.Contains(sFull))
                            {
                                m_ProfilePaths.Add(sFull);
                            }
                        }
                        sPath = null;
                        bRelative = true;
                    }
                    else if (sLine.StartsWith("Path=", StringComparison.OrdinalIgnoreCase))
                    {
                        sPath = sLine.Substring(5);
                    }
                    else if (sLine.StartsWith("IsRelative=", StringComparison.OrdinalIgnoreCase))
                    {
                        bRelative = sLine.Substring(11).Trim() != "0";
                    }
                }
            }
            else
            {
                string sProfiles = Path.Combine(m_FirefoxFolderPath, "Profiles");
                if (Directory.Exists(sProfiles))
                {
                    m_ProfilePaths.AddRange(Directory.GetDirectories(sProfiles));
                }
            }
        }

        #region Listing

        /// <summary>
        /// Raises AddonFoundProgress for the extensions and plugins of every profile. False when
        /// Firefox is not installed or the listing failed.
        /// </summary>
        public bool ListAddon()
        {
            if (!m_Installed)
            {
                return false;
            }

            bool bResult = true;
            foreach (string sProfile in m_ProfilePaths)
            {
                if (m_Stop)
                {
                    break;
                }
                try
                {
                    ListExtensions(sProfile);
                    ListPlugins(sProfile);
                }
                catch (Exception ex)
                {
                    bResult = false;
                    cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "ListAddon", ex.Message);
                }
            }
            return bResult;
        }

        private static string Flag(object oValue)
        {
            return (oValue is bool && (bool)oValue) ? "1" : "0";
        }

        private static Hashtable ReadExtensionsJson(string sProfile, out string sFile)
        {
            sFile = Path.Combine(sProfile, "extensions.json");
            if (!File.Exists(sFile))
            {
                return null;
            }
            return JSON.JsonDecode(File.ReadAllText(sFile)) as Hashtable;
        }

        /// <summary>
        /// The file or folder of an extensions.json entry.
        /// </summary>
        private static string GetAddonPath(Hashtable oAddon)
        {
            string sPath = Convert.ToString(oAddon["path"]);
            if (string.IsNullOrEmpty(sPath))
            {
                sPath = Convert.ToString(oAddon["descriptor"]);
            }
            return sPath ?? string.Empty;
        }

        private void ListExtensions(string sProfile)
        {
            string sFile;
            Hashtable oRoot = ReadExtensionsJson(sProfile, out sFile);
            ArrayList oAddons = oRoot == null ? null : oRoot["addons"] as ArrayList;
            if (oAddons == null)
            {
                return;
            }

            foreach (object oItem in oAddons)
            {
                Hashtable oAddon = oItem as Hashtable;
                if (oAddon == null || m_Stop)
                {
                    continue;
                }

                string sType = Convert.ToString(oAddon["type"]);
                if (sType != "extension" && sType != "webextension")
                {
                    continue;
                }

                cAddonDetailFF oDetail = new cAddonDetailFF();
                Hashtable oLocale = oAddon["defaultLocale"] as Hashtable;
                oDetail.Id = Convert.ToString(oAddon["id"]);
                oDetail.Name = oLocale != null ? Convert.ToString(oLocale["name"]) : string.Empty;
                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = oDetail.Id;
                }
                oDetail.Description = oLocale != null ? Convert.ToString(oLocale["description"]) : string.Empty;
                oDetail.Publisher = oLocale != null ? Convert.ToString(oLocale["creator"]) : string.Empty;
                oDetail.Path = GetAddonPath(oAddon);
                oDetail.Version = Convert.ToString(oAddon["version"]);
                oDetail.Type = enumAddonType.AddonTypeExtension;
                oDetail.Visible = Flag(oAddon["visible"]);
                oDetail.Active = Flag(oAddon["active"]);
                oDetail.UserDisabled = Flag(oAddon["userDisabled"]);
                oDetail.AppDisabled = Flag(oAddon["appDisabled"]);
                oDetail.PendingUninstall = Flag(oAddon["pendingUninstall"]);
                oDetail.InstallDate = Convert.ToString(oAddon["installDate"]);
                oDetail.UpdateDate = Convert.ToString(oAddon["updateDate"]);
                oDetail.AddonEnabled = oDetail.Active == "1" && oDetail.UserDisabled != "1";

                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }
            }
        }

        /// <summary>
        /// The plugins pluginreg.dat records: per plugin its file name, path, version, a line of
        /// times and flags, description, name, and a counted list of MIME types, each line ending
        /// in ":$".
        /// </summary>
        private void ListPlugins(string sProfile)
        {
            string sFile = Path.Combine(sProfile, "pluginreg.dat");
            if (!File.Exists(sFile))
            {
                return;
            }

            Dictionary<string, string> oPrefs = ReadPrefs(sProfile);
            List<string> oLines = new List<string>();
            foreach (string sLine in File.ReadAllLines(sFile))
            {
                oLines.Add(sLine.EndsWith(":$") ? sLine.Substring(0, sLine.Length - 2) : sLine);
            }

            int nIndex = oLines.IndexOf("[PLUGINS]");
            if (nIndex < 0)
            {
                return;
            }
            nIndex++;

            while (nIndex + 6 < oLines.Count && !oLines[nIndex].StartsWith("[") && !m_Stop)
            {
                cAddonDetailFF oDetail = new cAddonDetailFF();
                oDetail.Id = oLines[nIndex];
                oDetail.Path = oLines[nIndex + 1];
                oDetail.Version = oLines[nIndex + 2];
                oDetail.Description = oLines[nIndex + 4];
                oDetail.Name = oLines[nIndex + 5];
                oDetail.Type = enumAddonType.AddonTypePlugin;

                int nMimeCount;
                if (!int.TryParse(oLines[nIndex + 6].Trim(), out nMimeCount))
                {
                    break;
                }
                nIndex += 7 + nMimeCount;

                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = oDetail.Id;
                }
                string sState;
                bool bEnabled = !oPrefs.TryGetValue("plugin.state." + GetPluginPrefName(oDetail.Path), out sState) || sState.Trim() != "0";
                oDetail.Active = bEnabled ? "1" : "0";
                oDetail.UserDisabled = bEnabled ? "0" : "1";
                oDetail.AppDisabled = "0";
                oDetail.Visible = "1";
                oDetail.AddonEnabled = bEnabled;
                oDetail.Publisher = cBrowserCleanerGlobal.getPropertyFromFile(oDetail.Path, "CompanyName");

                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }
            }
        }

        /// <summary>
        /// The name Firefox keys a plugin's state with: the file name without extension, leading
        /// "np" and trailing version digits, in lower case (npfoo32.dll gives "foo").
        /// </summary>
        private static string GetPluginPrefName(string sPath)
        {
            string sName = (sPath ?? string.Empty).Replace('\\', '/');
            sName = Path.GetFileNameWithoutExtension(sName.Substring(sName.LastIndexOf('/') + 1)).ToLowerInvariant();
            if (sName.StartsWith("np"))
            {
                sName = sName.Substring(2);
            }
            return sName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '_', '.', '-');
        }

        #endregion

        #region prefs.js

        private static readonly Regex oPrefRegex = new Regex("^\\s*user_pref\\(\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*,\\s*(.*?)\\s*\\)\\s*;\\s*$");

        /// <summary>
        /// The user preferences of a profile: name and value as written (strings keep their
        /// quotes).
        /// </summary>
        private static Dictionary<string, string> ReadPrefs(string sProfile)
        {
            Dictionary<string, string> oPrefs = new Dictionary<string, string>();
            string sFile = Path.Combine(sProfile, "prefs.js");
            if (File.Exists(sFile))
            {
                foreach (string sLine in File.ReadAllLines(sFile))
                {
                    Match oMatch = oPrefRegex.Match(sLine);
                    if (oMatch.Success)
                    {
                        oPrefs[oMatch.Groups[1].Value] = oMatch.Groups[2].Value;
                    }
                }
            }
            return oPrefs;
        }

        /// <summary>
        /// Sets a user preference to a value written as JavaScript (a quoted string, a number,
        /// true or false); a null value removes it, so Firefox uses its default again.
        /// </summary>
        private static void SetPref(string sProfile, string sName, string sValue)
        {
            string sFile = Path.Combine(sProfile, "prefs.js");
            List<string> oLines = File.Exists(sFile) ? new List<string>(File.ReadAllLines(sFile)) : new List<string>();
            bool bFound = false;
            for (int i = oLines.Count - 1; i >= 0; i--)
            {
                Match oMatch = oPrefRegex.Match(oLines[i]);
                if (oMatch.Success && oMatch.Groups[1].Value == sName)
                {
                    if (sValue == null || bFound)
                    {
                        oLines.RemoveAt(i);
                    }
                    else
                    {
                        oLines[i] = string.Format("user_pref(\"{0}\", {1});", sName, sValue);
                        bFound = true;
                    }
                }
            }
            if (!bFound && sValue != null)
            {
                oLines.Add(string.Format("user_pref(\"{0}\", {1});", sName, sValue));
            }
            File.WriteAllLines(sFile, oLines.ToArray());
        }

        private static string Quote(string sText)
        {
            return JSON.JsonEncode(sText ?? string.Empty);
        }

        private static string Unquote(string sValue)
        {
            if (sValue != null && sValue.StartsWith("\""))
            {
                return Convert.ToString(JSON.JsonDecode(sValue));
            }
            return sValue ?? string.Empty;
        }

        #endregion

        #region Home page and search engine

        /// <summary>
        /// browser.startup.homepage of the first profile that sets it; Firefox takes several
        /// pages separated by "|", the first is returned.
        /// </summary>
        public string GetStartPageUrl()
        {
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sValue;
                    if (ReadPrefs(sProfile).TryGetValue("browser.startup.homepage", out sValue))
                    {
                        return Unquote(sValue).Split('|')[0];
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "GetStartPageUrl", ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the home page in every profile; an empty page removes the preference, which gives
        /// Firefox's own start page back.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            bool bResult = false;
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    SetPref(sProfile, "browser.startup.homepage", string.IsNullOrEmpty(sStartPage) ? null : Quote(sStartPage));
                    // 1: show the home page at start.
                    SetPref(sProfile, "browser.startup.page", string.IsNullOrEmpty(sStartPage) ? null : "1");
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "SetStartPageUrl", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Names the engine as the selected and default one in every profile.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool bResult = false;
            try
            {
                if (string.IsNullOrEmpty(sSearchEngineName))
                {
                    return false;
                }
                foreach (string sProfile in m_ProfilePaths)
                {
                    SetPref(sProfile, "browser.search.selectedEngine", Quote(sSearchEngineName));
                    SetPref(sProfile, "browser.search.defaultenginename", Quote(sSearchEngineName));
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "SetSearchEngine", ex.Message);
            }
            return bResult;
        }

        #endregion

        #region Enable, disable, backup, restore and clean

        /// <summary>
        /// Sets an extension's active and userDisabled flags in extensions.json of every profile
        /// that has it (by id). An extension Firefox itself disabled stays inactive.
        /// </summary>
        public bool EnableExtensions1(string sPath, string sId, bool bActive, bool bUserDisabled)
        {
            bool bResult = false;
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sFile;
                    Hashtable oRoot = ReadExtensionsJson(sProfile, out sFile);
                    ArrayList oAddons = oRoot == null ? null : oRoot["addons"] as ArrayList;
                    if (oAddons == null)
                    {
                        continue;
                    }

                    bool bChanged = false;
                    foreach (object oItem in oAddons)
                    {
                        Hashtable oAddon = oItem as Hashtable;
                        if (oAddon != null && string.Equals(Convert.ToString(oAddon["id"]), sId, StringComparison.OrdinalIgnoreCase))
                        {
                            oAddon["userDisabled"] = bUserDisabled;
                            oAddon["active"] = bActive && !(oAddon["appDisabled"] is bool && (bool)oAddon["appDisabled"]);
                            bChanged = true;
                        }
                    }
                    if (bChanged)
                    {
                        File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "EnableExtensions1", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Removes the extension from Firefox's start-up caches (its line in extensions.ini, the
        /// add-on start-up cache and extensions.cache), so that at the next start Firefox reads
        /// its state from extensions.json again.
        /// </summary>
        public bool RemoveExtensionsp(string sPath, string sId)
        {
            bool bResult = true;
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sIni = Path.Combine(sProfile, "extensions.ini");
                    if (File.Exists(sIni) && !string.IsNullOrEmpty(sPath))
                    {
                        List<string> oLines = new List<string>(File.ReadAllLines(sIni));
                        int nRemoved = oLines.RemoveAll(s => s.Contains("=") && string.Equals(s.Substring(s.IndexOf('=') + 1).Trim(), sPath, StringComparison.OrdinalIgnoreCase));
                        if (nRemoved > 0)
                        {
                            File.WriteAllLines(sIni, oLines.ToArray());
                        }
                    }
                    foreach (string sCache in new string[] { "addonStartup.json.lz4", "extensions.cache" })
                    {
                        string sCacheFile = Path.Combine(sProfile, sCache);
                        if (File.Exists(sCacheFile))
                        {
                            File.Delete(sCacheFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "RemoveExtensionsp", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Enables (state 2) or disables (state 0) the plugin of that file in every profile's
        /// prefs.js.
        /// </summary>
        public bool EnableDisablePlugins_new(string sPath, bool bEnable)
        {
            bool bResult = false;
            try
            {
                string sPrefName = "plugin.state." + GetPluginPrefName(sPath);
                foreach (string sProfile in m_ProfilePaths)
                {
                    SetPref(sProfile, sPrefName, bEnable ? "2" : "0");
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "EnableDisablePlugins_new", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Zips the extension's file or folder into sBackupFileName and gives back in objData its
        /// id, path and extensions.json entries (profile and entry text per profile), which
        /// RestoreExtensions puts back.
        /// </summary>
        public bool BackupExtensions(string sId, string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                ArrayList oData = new ArrayList();
                oData.Add(sId);
                oData.Add(sPath);
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sFile;
                    Hashtable oRoot = ReadExtensionsJson(sProfile, out sFile);
                    ArrayList oAddons = oRoot == null ? null : oRoot["addons"] as ArrayList;
                    if (oAddons == null)
                    {
                        continue;
                    }
                    foreach (object oItem in oAddons)
                    {
                        Hashtable oAddon = oItem as Hashtable;
                        if (oAddon != null && string.Equals(Convert.ToString(oAddon["id"]), sId, StringComparison.OrdinalIgnoreCase))
                        {
                            oData.Add(sProfile);
                            oData.Add(JSON.JsonEncode(oAddon));
                        }
                    }
                }
                objData = cBrowserCleanerGlobal.GetObjectToByteArray(oData);

                if (!string.IsNullOrEmpty(sPath) && (File.Exists(sPath) || Directory.Exists(sPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(sBackupFileName));
                    if (File.Exists(sBackupFileName))
                    {
                        File.Delete(sBackupFileName);
                    }
                    bResult = new cXceedZip().CreateArchive(sBackupFileName, sPath);
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "BackupExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Puts back an extension backed up by BackupExtensions: its files from the archive to
        /// sPath (a file into its folder, a folder into itself) and its extensions.json entries
        /// where they are missing.
        /// </summary>
        public bool RestoreExtensions(string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                if (!string.IsNullOrEmpty(sPath) && File.Exists(sBackupFileName))
                {
                    string sTarget = Path.HasExtension(sPath) ? Path.GetDirectoryName(sPath) : sPath;
                    Directory.CreateDirectory(sTarget);
                    new cXceedZip().ExtractArchive(sBackupFileName, sTarget, "*.*", string.Empty);
                }

                if (objData != null)
                {
                    ArrayList oData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                    string sId = Convert.ToString(oData[0]);
                    for (int i = 2; i + 1 < oData.Count; i += 2)
                    {
                        string sFile;
                        string sProfile = Convert.ToString(oData[i]);
                        Hashtable oRoot = ReadExtensionsJson(sProfile, out sFile) ?? new Hashtable();
                        ArrayList oAddons = oRoot["addons"] as ArrayList;
                        if (oAddons == null)
                        {
                            oAddons = new ArrayList();
                            oRoot["addons"] = oAddons;
                        }
                        bool bExists = false;
                        foreach (object oItem in oAddons)
                        {
                            Hashtable oAddon = oItem as Hashtable;
                            if (oAddon != null && string.Equals(Convert.ToString(oAddon["id"]), sId, StringComparison.OrdinalIgnoreCase))
                            {
                                bExists = true;
                            }
                        }
                        if (!bExists)
                        {
                            Hashtable oEntry = (Hashtable)JSON.JsonDecode(Convert.ToString(oData[i + 1]));
                            oEntry["active"] = true;
                            oEntry["userDisabled"] = false;
                            oAddons.Add(oEntry);
                            File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                        }
                    }
                    RemoveExtensionsp(sPath, sId);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "RestoreExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Removes an infected add-on: an extension's entry from every extensions.json and its
        /// file or folder; a plugin's file.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sId, string sPath)
        {
            bool bResult = false;
            try
            {
                if (oType == enumAddonType.AddonTypeExtension)
                {
                    foreach (string sProfile in m_ProfilePaths)
                    {
                        string sFile;
                        Hashtable oRoot = ReadExtensionsJson(sProfile, out sFile);
                        ArrayList oAddons = oRoot == null ? null : oRoot["addons"] as ArrayList;
                        if (oAddons == null)
                        {
                            continue;
                        }
                        int nCount = oAddons.Count;
                        for (int i = oAddons.Count - 1; i >= 0; i--)
                        {
                            Hashtable oAddon = oAddons[i] as Hashtable;
                            if (oAddon != null && string.Equals(Convert.ToString(oAddon["id"]), sId, StringComparison.OrdinalIgnoreCase))
                            {
                                oAddons.RemoveAt(i);
                            }
                        }
                        if (oAddons.Count != nCount)
                        {
                            File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                        }
                    }
                    RemoveExtensionsp(sPath, sId);
                }

                if (Directory.Exists(sPath))
                {
                    Directory.Delete(sPath, true);
                }
                else if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "CleanInfections", ex.Message);
            }
            return bResult;
        }

        #endregion

        public void Dispose()
        {
            AddonFoundProgress = null;
        }
    }
}
