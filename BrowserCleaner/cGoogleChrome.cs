using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    /// <summary>
    /// Lists and changes the add-ons of Google Chrome in every profile of its user data folder
    /// (the user's local application data, Google\Chrome\User Data: Default and "Profile N"):
    /// extensions and apps from the extensions settings of each profile's Secure Preferences and
    /// Preferences, plugins from the plugins list of Preferences and from extension manifests.
    /// Home page and default search engine live in Preferences, the search engines in the
    /// keywords table of "Web Data".
    /// </summary>
    public class cGoogleChrome : IDisposable
    {
        #region Events and delegates
        public delegate void delAddonFoundProgress(cAddonDetailGoogleChrome oAddonDetailGoogleChrome);

        /// <summary>
        /// Raised once for each add-on of each profile.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress;
        #endregion

        #region Properties
        private bool m_Installed;
        private bool m_Stop;
        private string m_UserDataPath;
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

        private static readonly string[] PREFERENCE_FILES = { "Secure Preferences", "Preferences" };

        /// <summary>
        /// Chrome counts as installed when a profile has Preferences or its App Paths entry names
        /// an existing program.
        /// </summary>
        public cGoogleChrome()
        {
            m_ProfilePaths = new List<string>();
            m_UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Google", "Chrome", "User Data");
            try
            {
                if (Directory.Exists(m_UserDataPath))
                {
                    foreach (string sDir in Directory.GetDirectories(m_UserDataPath))
                    {
                        string sName = Path.GetFileName(sDir);
                        if ((sName == "Default" || sName.StartsWith("Profile ")) && File.Exists(Path.Combine(sDir, "Preferences")))
                        {
                            m_ProfilePaths.Add(sDir);
                        }
                    }
                }

                string sExePath = cFireFox.GetAppPath("chrome.exe");
                if (File.Exists(sExePath))
                {
                    m_ApplicationIcon = cIcon.GetIcon(sExePath, cIcon.IconSize.Small);
                }
                m_Installed = m_ProfilePaths.Count > 0 || File.Exists(sExePath);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "cGoogleChrome", ex.Message);
            }
        }

        #region Preferences files

        private static Hashtable ReadJson(string sFile)
        {
            return File.Exists(sFile) ? JSON.JsonDecode(File.ReadAllText(sFile)) as Hashtable : null;
        }

        private static Hashtable GetTable(Hashtable oParent, string sName, bool bCreate)
        {
            Hashtable oTable = oParent == null ? null : oParent[sName] as Hashtable;
            if (oTable == null && bCreate && oParent != null)
            {
                oTable = new Hashtable();
                oParent[sName] = oTable;
            }
            return oTable;
        }

        /// <summary>
        /// The extension settings of a profile, by id; Secure Preferences wins over Preferences.
        /// </summary>
        private static Dictionary<string, Hashtable> ReadExtensionSettings(string sProfile)
        {
            Dictionary<string, Hashtable> oSettings = new Dictionary<string, Hashtable>();
            foreach (string sPrefFile in PREFERENCE_FILES)
            {
                Hashtable oSection = GetTable(GetTable(ReadJson(Path.Combine(sProfile, sPrefFile)), "extensions", false), "settings", false);
                if (oSection != null)
                {
                    foreach (DictionaryEntry oItem in oSection)
                    {
                        Hashtable oEntry = oItem.Value as Hashtable;
                        if (oEntry != null && !oSettings.ContainsKey(Convert.ToString(oItem.Key)))
                        {
                            oSettings.Add(Convert.ToString(oItem.Key), oEntry);
                        }
                    }
                }
            }
            return oSettings;
        }

        /// <summary>
        /// Runs oChange on the settings entry of the extension in the preferences file of each
        /// profile that holds it, and writes the files changed.
        /// </summary>
        private bool ChangeExtensionSettings(string sKey, Action<Hashtable, Hashtable> oChange)
        {
            bool bChanged = false;
            foreach (string sProfile in m_ProfilePaths)
            {
                foreach (string sPrefFile in PREFERENCE_FILES)
                {
                    string sFile = Path.Combine(sProfile, sPrefFile);
                    Hashtable oRoot = ReadJson(sFile);
                    Hashtable oSettings = GetTable(GetTable(oRoot, "extensions", false), "settings", false);
                    if (oSettings != null && oSettings.ContainsKey(sKey))
                    {
                        oChange(oSettings, oSettings[sKey] as Hashtable);
                        File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                        bChanged = true;
                        break;
                    }
                }
            }
            return bChanged;
        }

        private static bool IsTrue(object oValue)
        {
            return oValue is bool && (bool)oValue;
        }

        #endregion

        #region Listing

        /// <summary>
        /// Raises AddonFoundProgress for the extensions, apps and plugins of every profile. False
        /// when Chrome is not installed or a listing failed.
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
                    cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ListAddon", ex.Message);
                }
            }
            return bResult;
        }

        private void ListExtensions(string sProfile)
        {
            foreach (KeyValuePair<string, Hashtable> oItem in ReadExtensionSettings(sProfile))
            {
                if (m_Stop)
                {
                    break;
                }

                Hashtable oEntry = oItem.Value;
                Hashtable oManifest = oEntry["manifest"] as Hashtable;
                // Entries without a manifest are Chrome's own component extensions, and themes
                // are no add-ons.
                if (oManifest == null || oManifest.ContainsKey("theme"))
                {
                    continue;
                }

                string sRelativePath = Convert.ToString(oEntry["path"]);
                string sPath = string.IsNullOrEmpty(sRelativePath) ? string.Empty
                    : Path.IsPathRooted(sRelativePath) ? sRelativePath
                    : Path.Combine(sProfile, "Extensions", sRelativePath.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar));

                cAddonDetailGoogleChrome oDetail = new cAddonDetailGoogleChrome();
                oDetail.Key = oItem.Key;
                oDetail.KeyOfExtension = oItem.Key;
                oDetail.Name = GetManifestText(oManifest, "name", sPath);
                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = oItem.Key;
                }
                oDetail.Description = GetManifestText(oManifest, "description", sPath);
                oDetail.Version = Convert.ToString(oManifest["version"]);
                oDetail.Publisher = GetAuthor(oManifest);
                oDetail.Path = sPath;
                oDetail.PathWithForwardSlash = sPath.Replace('\\', '/');
                oDetail.InstallTime = Convert.ToString(oEntry["install_time"]);
                oDetail.Type = oManifest.ContainsKey("app") ? enumAddonType.AddonTypeApps : enumAddonType.AddonTypeExtension;
                oDetail.AddonEnabled = IsEnabled(oEntry);
                oDetail.State = oDetail.AddonEnabled ? "1" : "0";

                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }

                // NPAPI plugins that the extension brings along.
                ArrayList oPlugins = oManifest["plugins"] as ArrayList;
                if (oPlugins != null)
                {
                    foreach (object oPluginItem in oPlugins)
                    {
                        Hashtable oPlugin = oPluginItem as Hashtable;
                        if (oPlugin == null || string.IsNullOrEmpty(Convert.ToString(oPlugin["path"])))
                        {
                            continue;
                        }
                        string sPluginPath = Path.Combine(sPath, Convert.ToString(oPlugin["path"]).Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar));
                        cAddonDetailGoogleChrome oPluginDetail = new cAddonDetailGoogleChrome();
                        oPluginDetail.Name = Path.GetFileNameWithoutExtension(sPluginPath);
                        oPluginDetail.Key = oItem.Key;
                        oPluginDetail.KeyOfExtension = oItem.Key;
                        oPluginDetail.PluginWithExtension = true;
                        oPluginDetail.Path = sPluginPath;
                        oPluginDetail.PathWithForwardSlash = sPluginPath.Replace('\\', '/');
                        oPluginDetail.Version = oDetail.Version;
                        oPluginDetail.Publisher = oDetail.Publisher;
                        oPluginDetail.Type = enumAddonType.AddonTypePlugin;
                        oPluginDetail.AddonEnabled = IsPluginEnabled(sProfile, sPluginPath, oDetail.AddonEnabled);
                        oPluginDetail.State = oPluginDetail.AddonEnabled ? "1" : "0";
                        if (AddonFoundProgress != null)
                        {
                            AddonFoundProgress(oPluginDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An extension is enabled when its state is 1 (or it has none) and no disable reason is
        /// set.
        /// </summary>
        private static bool IsEnabled(Hashtable oEntry)
        {
            if (oEntry.ContainsKey("state") && Convert.ToInt32(oEntry["state"]) != 1)
            {
                return false;
            }
            return !oEntry.ContainsKey("disable_reasons") || !(oEntry["disable_reasons"] is int || oEntry["disable_reasons"] is long || oEntry["disable_reasons"] is decimal) || Convert.ToInt64(oEntry["disable_reasons"]) == 0;
        }

        private static string GetAuthor(Hashtable oManifest)
        {
            object oAuthor = oManifest["author"];
            Hashtable oAuthorTable = oAuthor as Hashtable;
            if (oAuthorTable != null)
            {
                return Convert.ToString(oAuthorTable["email"]);
            }
            return Convert.ToString(oAuthor) ?? string.Empty;
        }

        /// <summary>
        /// A manifest text; "__MSG_name__" is looked up in the extension's messages of its
        /// default locale.
        /// </summary>
        private static string GetManifestText(Hashtable oManifest, string sName, string sExtensionPath)
        {
            string sText = Convert.ToString(oManifest[sName]) ?? string.Empty;
            try
            {
                if (sText.StartsWith("__MSG_") && sText.EndsWith("__") && !string.IsNullOrEmpty(sExtensionPath))
                {
                    string sMessage = sText.Substring(6, sText.Length - 8);
                    string sLocale = Convert.ToString(oManifest["default_locale"]);
                    Hashtable oMessages = ReadJson(Path.Combine(sExtensionPath, "_locales", string.IsNullOrEmpty(sLocale) ? "en" : sLocale, "messages.json"));
                    if (oMessages != null)
                    {
                        foreach (DictionaryEntry oItem in oMessages)
                        {
                            Hashtable oEntry = oItem.Value as Hashtable;
                            if (oEntry != null && string.Equals(Convert.ToString(oItem.Key), sMessage, StringComparison.OrdinalIgnoreCase))
                            {
                                return Convert.ToString(oEntry["message"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetManifestText", ex.Message);
            }
            return sText;
        }

        private static ArrayList GetPluginsList(Hashtable oPreferences, bool bCreate)
        {
            Hashtable oPlugins = GetTable(oPreferences, "plugins", bCreate);
            ArrayList oList = oPlugins == null ? null : oPlugins["plugins_list"] as ArrayList;
            if (oList == null && bCreate && oPlugins != null)
            {
                oList = new ArrayList();
                oPlugins["plugins_list"] = oList;
            }
            return oList;
        }

        private static bool SamePath(string sPath1, string sPath2)
        {
            return string.Equals((sPath1 ?? string.Empty).Replace('\\', '/'), (sPath2 ?? string.Empty).Replace('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsPluginEnabled(string sProfile, string sPluginPath, bool bDefault)
        {
            ArrayList oList = GetPluginsList(ReadJson(Path.Combine(sProfile, "Preferences")), false);
            if (oList != null)
            {
                foreach (object oItem in oList)
                {
                    Hashtable oPlugin = oItem as Hashtable;
                    if (oPlugin != null && SamePath(Convert.ToString(oPlugin["path"]), sPluginPath) && oPlugin.ContainsKey("enabled"))
                    {
                        return IsTrue(oPlugin["enabled"]);
                    }
                }
            }
            return bDefault;
        }

        private void ListPlugins(string sProfile)
        {
            ArrayList oList = GetPluginsList(ReadJson(Path.Combine(sProfile, "Preferences")), false);
            if (oList == null)
            {
                return;
            }
            foreach (object oItem in oList)
            {
                Hashtable oPlugin = oItem as Hashtable;
                string sPath = oPlugin == null ? null : Convert.ToString(oPlugin["path"]);
                // Entries of extension plugins were listed with their extension.
                if (string.IsNullOrEmpty(sPath) || sPath.Replace('\\', '/').Contains("/Extensions/"))
                {
                    continue;
                }
                cAddonDetailGoogleChrome oDetail = new cAddonDetailGoogleChrome();
                oDetail.Name = Convert.ToString(oPlugin["name"]);
                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = Path.GetFileNameWithoutExtension(sPath);
                }
                oDetail.Description = Convert.ToString(oPlugin["description"]);
                oDetail.Version = Convert.ToString(oPlugin["version"]);
                oDetail.Path = sPath;
                oDetail.PathWithForwardSlash = sPath.Replace('\\', '/');
                oDetail.Publisher = cBrowserCleanerGlobal.getPropertyFromFile(sPath, "CompanyName");
                oDetail.Type = enumAddonType.AddonTypePlugin;
                oDetail.AddonEnabled = !oPlugin.ContainsKey("enabled") || IsTrue(oPlugin["enabled"]);
                oDetail.State = oDetail.AddonEnabled ? "1" : "0";
                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }
            }
        }

        #endregion

        #region Enable, disable, backup, restore and clean

        /// <summary>
        /// State 1 disables the extension (state 0 and a user disable reason), state 0 enables it
        /// again, in every profile that has it.
        /// </summary>
        public bool EnableExtensions(string sKey, int nState)
        {
            bool bResult = false;
            try
            {
                bResult = ChangeExtensionSettings(sKey, (oSettings, oEntry) =>
                {
                    if (oEntry == null)
                    {
                        return;
                    }
                    if (nState == 1)
                    {
                        oEntry["state"] = 0;
                        oEntry["disable_reasons"] = 1;
                    }
                    else
                    {
                        oEntry["state"] = 1;
                        oEntry.Remove("disable_reasons");
                    }
                });
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnableExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Enables or disables a plugin in the plugins list of every profile's Preferences, adding
        /// its entry when there is none (an extension's plugin under its forward-slash path).
        /// </summary>
        public bool EnableDisableChromePlugins(string sPath, string sName, string sVersion, bool bEnable, bool bPluginWithExtension, string sPathWithForwardSlash, string sKeyOfExtension)
        {
            bool bResult = false;
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sFile = Path.Combine(sProfile, "Preferences");
                    Hashtable oRoot = ReadJson(sFile);
                    if (oRoot == null)
                    {
                        continue;
                    }
                    ArrayList oList = GetPluginsList(oRoot, true);
                    bool bFound = false;
                    foreach (object oItem in oList)
                    {
                        Hashtable oPlugin = oItem as Hashtable;
                        if (oPlugin != null && (SamePath(Convert.ToString(oPlugin["path"]), sPath) || SamePath(Convert.ToString(oPlugin["path"]), sPathWithForwardSlash)))
                        {
                            oPlugin["enabled"] = bEnable;
                            bFound = true;
                        }
                    }
                    if (!bFound)
                    {
                        Hashtable oPlugin = new Hashtable();
                        oPlugin["enabled"] = bEnable;
                        oPlugin["name"] = sName ?? string.Empty;
                        oPlugin["path"] = bPluginWithExtension && !string.IsNullOrEmpty(sPathWithForwardSlash) ? sPathWithForwardSlash : sPath;
                        oPlugin["version"] = sVersion ?? string.Empty;
                        oList.Add(oPlugin);
                    }
                    File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnableDisableChromePlugins", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Zips the extension's folder into sBackupFileName and gives back in objData its key,
        /// folder and settings entries (profile and entry text per profile) for
        /// RestoreChromeExtensions.
        /// </summary>
        public bool BackupChromeExtensions(string sKey, string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                ArrayList oData = new ArrayList();
                oData.Add(sKey);
                oData.Add(sPath);
                foreach (string sProfile in m_ProfilePaths)
                {
                    Hashtable oEntry;
                    if (ReadExtensionSettings(sProfile).TryGetValue(sKey, out oEntry))
                    {
                        oData.Add(sProfile);
                        oData.Add(JSON.JsonEncode(oEntry));
                    }
                }
                objData = cBrowserCleanerGlobal.GetObjectToByteArray(oData);

                if (Directory.Exists(sPath))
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
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "BackupChromeExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Puts back an extension backed up by BackupChromeExtensions: its folder from the archive
        /// and, enabled, its settings entries where they are missing.
        /// </summary>
        public bool RestoreChromeExtensions(string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                if (!string.IsNullOrEmpty(sPath) && File.Exists(sBackupFileName))
                {
                    Directory.CreateDirectory(sPath);
                    new cXceedZip().ExtractArchive(sBackupFileName, sPath, "*.*", string.Empty);
                }

                if (objData != null)
                {
                    ArrayList oData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                    string sKey = Convert.ToString(oData[0]);
                    for (int i = 2; i + 1 < oData.Count; i += 2)
                    {
                        string sFile = Path.Combine(Convert.ToString(oData[i]), "Preferences");
                        Hashtable oRoot = ReadJson(sFile);
                        if (oRoot == null)
                        {
                            continue;
                        }
                        Hashtable oSettings = GetTable(GetTable(oRoot, "extensions", true), "settings", true);
                        if (!oSettings.ContainsKey(sKey))
                        {
                            Hashtable oEntry = (Hashtable)JSON.JsonDecode(Convert.ToString(oData[i + 1]));
                            oEntry["state"] = 1;
                            oEntry.Remove("disable_reasons");
                            oSettings[sKey] = oEntry;
                            File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                        }
                    }
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "RestoreChromeExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Removes an infected add-on: an extension's or app's settings entries and folder; a
        /// plugin's file.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sKey, string sPath)
        {
            bool bResult = false;
            try
            {
                if (oType == enumAddonType.AddonTypeExtension || oType == enumAddonType.AddonTypeApps)
                {
                    ChangeExtensionSettings(sKey, (oSettings, oEntry) => oSettings.Remove(sKey));
                    if (Directory.Exists(sPath))
                    {
                        Directory.Delete(sPath, true);
                    }
                }
                else if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "CleanInfections", ex.Message);
            }
            return bResult;
        }

        #endregion

        #region Home page and search engines

        /// <summary>
        /// The home page of the first profile that has one.
        /// </summary>
        public string GetStartPageUrl()
        {
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    Hashtable oRoot = ReadJson(Path.Combine(sProfile, "Preferences"));
                    string sHomePage = oRoot == null ? null : Convert.ToString(oRoot["homepage"]);
                    if (!string.IsNullOrEmpty(sHomePage))
                    {
                        return sHomePage;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetStartPageUrl", ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes the page the home page and the page opened at start in every profile; an empty
        /// page gives back the new-tab page. Nothing is written while Chrome runs (as oBrowsers
        /// last saw it), because Chrome writes its Preferences again when it closes.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage, cBrowsers oBrowsers)
        {
            bool bResult = false;
            try
            {
                if (oBrowsers != null && oBrowsers.GoogleChromeOpen)
                {
                    return false;
                }
                foreach (string sProfile in m_ProfilePaths)
                {
                    string sFile = Path.Combine(sProfile, "Preferences");
                    Hashtable oRoot = ReadJson(sFile);
                    if (oRoot == null)
                    {
                        continue;
                    }
                    Hashtable oSession = GetTable(oRoot, "session", true);
                    if (string.IsNullOrEmpty(sStartPage))
                    {
                        oRoot.Remove("homepage");
                        oRoot["homepage_is_newtabpage"] = true;
                        oSession.Remove("startup_urls");
                        oSession["restore_on_startup"] = 5;
                    }
                    else
                    {
                        oRoot["homepage"] = sStartPage;
                        oRoot["homepage_is_newtabpage"] = false;
                        oSession["startup_urls"] = new ArrayList { sStartPage };
                        // 4: open the pages of startup_urls.
                        oSession["restore_on_startup"] = 4;
                    }
                    File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "SetStartPageUrl", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// The rows of the keywords table of a profile's "Web Data": id, name, keyword, URL.
        /// </summary>
        private static List<string[]> ReadKeywords(string sProfile)
        {
            List<string[]> oRows = new List<string[]>();
            string sFile = Path.Combine(sProfile, "Web Data");
            if (!File.Exists(sFile))
            {
                return oRows;
            }
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + sFile + ";Read Only=True;"))
            {
                oConnection.Open();
                using (SQLiteCommand oCommand = new SQLiteCommand("SELECT id, short_name, keyword, url FROM keywords", oConnection))
                using (SQLiteDataReader oReader = oCommand.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        oRows.Add(new string[] { Convert.ToString(oReader[0]), Convert.ToString(oReader[1]), Convert.ToString(oReader[2]), Convert.ToString(oReader[3]) });
                    }
                }
            }
            return oRows;
        }

        /// <summary>
        /// The search engines of the first profile that has any, keyed "CHROME:" and the keyword
        /// id; sDefaultSearchEngineKey is the one its Preferences names as default.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    List<string[]> oRows = ReadKeywords(sProfile);
                    if (oRows.Count == 0)
                    {
                        continue;
                    }
                    Hashtable oDefault = GetTable(ReadJson(Path.Combine(sProfile, "Preferences")), "default_search_provider", false);
                    foreach (string[] oRow in oRows)
                    {
                        cSearchengineDetail oDetail = new cSearchengineDetail();
                        oDetail.SearchEngineKey = "CHROME:" + oRow[0];
                        oDetail.DisplayName = oRow[1];
                        oEngines[oDetail.SearchEngineKey] = oDetail;
                        if (oDefault != null && (Convert.ToString(oDefault["id"]) == oRow[0] || string.Equals(Convert.ToString(oDefault["name"]), oRow[1], StringComparison.OrdinalIgnoreCase)))
                        {
                            sDefaultSearchEngineKey = oDetail.SearchEngineKey;
                        }
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetSearchEngines", ex.Message);
            }
            return oEngines.Count > 0 ? oEngines : null;
        }

        /// <summary>
        /// Makes the engine of that name (from the profile's keywords) the default search provider
        /// of every profile that has it.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool bResult = false;
            try
            {
                foreach (string sProfile in m_ProfilePaths)
                {
                    string[] oFound = ReadKeywords(sProfile).Find(o => string.Equals(o[1], sSearchEngineName, StringComparison.OrdinalIgnoreCase));
                    if (oFound == null)
                    {
                        continue;
                    }
                    string sFile = Path.Combine(sProfile, "Preferences");
                    Hashtable oRoot = ReadJson(sFile);
                    if (oRoot == null)
                    {
                        continue;
                    }
                    Hashtable oDefault = GetTable(oRoot, "default_search_provider", true);
                    oDefault["enabled"] = true;
                    oDefault["id"] = oFound[0];
                    oDefault["name"] = oFound[1];
                    oDefault["keyword"] = oFound[2];
                    oDefault["search_url"] = oFound[3];
                    File.WriteAllText(sFile, JSON.JsonEncode(oRoot));
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "SetSearchEngine", ex.Message);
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
