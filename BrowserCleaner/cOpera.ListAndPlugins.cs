using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace BrowserCleaner
{
    /// <summary>
    /// Opera's profile folders, listing, plugin switches and home page. Opera keeps its
    /// extensions in the local profile (Extensions\widgets.xml, one folder per extension id), their
    /// on/off state in the roaming profile's administrator\Extensions\managed_items.json, its
    /// widgets under HKCU\Software\Opera Software\Opera Browser Extensions, and its preferences in
    /// operaprefs.ini: disabled plugins in plugin-ignore.ini, plugin folders in pluginpath.ini.
    /// </summary>
    public partial class cOpera
    {
        #region Events
        /// <summary>
        /// Raised once for each extension, widget and plugin found.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress;
        #endregion

        #region Properties
        private bool m_Installed;
        private bool m_Stop;
        private string sLocalProfileFolderPath;
        private string sRomingProfileFolderPath;
        private string m_ExePath;
        private Icon m_ApplicationIcon;

        public bool Installed
        {
            get { return m_Installed; }
        }

        public Icon ApplicationIcon
        {
            get { return m_ApplicationIcon; }
        }

        /// <summary>
        /// Plugins are switched off for all pages in operaprefs.ini ([Extensions] Plugins=0).
        /// </summary>
        public bool AllPluginsDisabled
        {
            get { return ReadIniValue(Path.Combine(sRomingProfileFolderPath, "operaprefs.ini"), "Extensions", "Plugins") == "0"; }
        }
        #endregion

        /// <summary>
        /// Opera counts as installed when its roaming profile has operaprefs.ini or its App Paths
        /// entry names an existing program.
        /// </summary>
        public cOpera()
        {
            sRomingProfileFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Opera", "Opera");
            sLocalProfileFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Opera", "Opera");
            try
            {
                m_ExePath = cFireFox.GetAppPath("opera.exe");
                if (File.Exists(m_ExePath))
                {
                    m_ApplicationIcon = cIcon.GetIcon(m_ExePath, cIcon.IconSize.Small);
                }
                m_Installed = File.Exists(Path.Combine(sRomingProfileFolderPath, "operaprefs.ini")) || File.Exists(m_ExePath);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "cOpera", ex.Message);
            }
        }

        #region Listing

        /// <summary>
        /// Raises AddonFoundProgress for the extensions, widgets and plugins. False when Opera is
        /// not installed or a listing failed.
        /// </summary>
        public bool ListAddon()
        {
            if (!m_Installed)
            {
                return false;
            }

            bool bResult = true;
            try
            {
                ListExtensions();
                if (!m_Stop)
                    ListWidgets();
                if (!m_Stop)
                    ListPlugins();
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "ListAddon", ex.Message);
            }
            return bResult;
        }

        private void RaiseFound(cAddonDetailOpera oDetail)
        {
            if (AddonFoundProgress != null)
            {
                AddonFoundProgress(oDetail);
            }
        }

        /// <summary>
        /// An extension is off when managed_items.json stores 0 in its incognito field, as
        /// EnableDisableOperaExtensions writes it.
        /// </summary>
        private Hashtable ReadManagedItems()
        {
            string sFile = Path.Combine(sRomingProfileFolderPath, "administrator", "Extensions", "managed_items.json");
            Hashtable oRoot = File.Exists(sFile) ? JSON.JsonDecode(File.ReadAllText(sFile)) as Hashtable : null;
            Hashtable oInstalled = oRoot == null ? null : oRoot["explicitly_installed"] as Hashtable;
            return oInstalled == null ? null : oInstalled["ADMIN"] as Hashtable;
        }

        private void ListExtensions()
        {
            string sXMLFile = Path.Combine(sLocalProfileFolderPath, "Extensions", "widgets.xml");
            if (!File.Exists(sXMLFile))
            {
                return;
            }

            Hashtable oManaged = ReadManagedItems();
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.Load(sXMLFile);

            foreach (XmlNode oNode in oDoc.SelectNodes("/widgets/widget"))
            {
                if (m_Stop)
                {
                    break;
                }
                XmlAttribute oId = oNode.Attributes["id"];
                if (oId == null)
                {
                    continue;
                }

                cAddonDetailOpera oDetail = new cAddonDetailOpera();
                oDetail.Key = oId.Value;
                oDetail.KeyOfExtension = oId.Value;
                oDetail.Type = enumAddonType.AddonTypeExtension;

                foreach (XmlNode oProp in oNode.ChildNodes)
                {
                    XmlAttribute oName = oProp.Attributes == null ? null : oProp.Attributes["name"];
                    if (oName == null)
                    {
                        continue;
                    }
                    string sValue = oProp.InnerText;
                    switch (oName.Value.ToLower())
                    {
                        case "resource":
                            if (sValue.StartsWith("../"))
                                sValue = Path.Combine(sLocalProfileFolderPath, sValue.Replace("../", string.Empty));
                            else if (sValue.StartsWith("/~/"))
                                sValue = Path.Combine(sRomingProfileFolderPath, sValue.Replace("/~/", string.Empty));
                            oDetail.Path = sValue;
                            break;
                        case "name":
                            oDetail.Name = sValue;
                            break;
                    }
                }

                // The extension's own config.xml in its folder gives name, author, version and
                // description.
                string sConfig = Path.Combine(sLocalProfileFolderPath, "Extensions", oDetail.Key, "config.xml");
                if (File.Exists(sConfig))
                {
                    XmlDocument oConfig = new XmlDocument();
                    oConfig.XmlResolver = null;
                    oConfig.Load(sConfig);
                    XmlElement oWidget = oConfig.DocumentElement;
                    if (oWidget != null)
                    {
                        foreach (XmlNode oChild in oWidget.ChildNodes)
                        {
                            switch (oChild.LocalName)
                            {
                                case "name":
                                    if (string.IsNullOrEmpty(oDetail.Name)) oDetail.Name = oChild.InnerText.Trim();
                                    break;
                                case "author":
                                    oDetail.Publisher = oChild.InnerText.Trim();
                                    break;
                                case "description":
                                    oDetail.Description = oChild.InnerText.Trim();
                                    break;
                            }
                        }
                        oDetail.Version = oWidget.GetAttribute("version");
                    }
                }

                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = oDetail.Key;
                }
                oDetail.PathWithForwardSlash = oDetail.Path.Replace('\\', '/');

                Hashtable oState = oManaged == null ? null : oManaged[oDetail.Key] as Hashtable;
                oDetail.AddonEnabled = oState == null || !oState.ContainsKey("incognito") || Convert.ToInt32(oState["incognito"]) != 0;
                oDetail.Enabled = oDetail.AddonEnabled ? "1" : "0";
                oDetail.State = oDetail.Enabled;
                RaiseFound(oDetail);
            }
        }

        private void ListWidgets()
        {
            RegistryKey oRootKey = Registry.CurrentUser.OpenSubKey("Software\\Opera Software\\Opera Browser Extensions", false);
            if (oRootKey == null)
            {
                return;
            }
            foreach (string sSubKey in oRootKey.GetSubKeyNames())
            {
                if (m_Stop)
                {
                    break;
                }
                RegistryKey oKey = oRootKey.OpenSubKey(sSubKey, false);
                if (oKey == null)
                {
                    continue;
                }
                if (Convert.ToString(oKey.GetValue("type")) == "widget")
                {
                    cAddonDetailOpera oDetail = new cAddonDetailOpera();
                    oDetail.Key = sSubKey;
                    oDetail.Name = Convert.ToString(oKey.GetValue("name"));
                    if (string.IsNullOrEmpty(oDetail.Name))
                    {
                        oDetail.Name = sSubKey;
                    }
                    oDetail.Path = Convert.ToString(oKey.GetValue("location"));
                    oDetail.PathWithForwardSlash = oDetail.Path.Replace('\\', '/');
                    oDetail.Publisher = Convert.ToString(oKey.GetValue("author"));
                    oDetail.Version = Convert.ToString(oKey.GetValue("version"));
                    oDetail.Type = enumAddonType.AddonTypeWidget;
                    oDetail.AddonEnabled = true;
                    oDetail.Enabled = "1";
                    oDetail.State = "1";
                    RaiseFound(oDetail);
                }
                oKey.Close();
            }
            oRootKey.Close();
        }

        /// <summary>
        /// The plugin files (np*) of Opera's program\plugins folder and of the folders
        /// pluginpath.ini switches on; those listed in plugin-ignore.ini are off.
        /// </summary>
        private void ListPlugins()
        {
            List<string> oFolders = new List<string>();
            if (!string.IsNullOrEmpty(m_ExePath))
            {
                oFolders.Add(Path.Combine(Path.GetDirectoryName(m_ExePath), "program", "plugins"));
            }
            string sPluginPathIni = Path.Combine(sRomingProfileFolderPath, "pluginpath.ini");
            foreach (KeyValuePair<string, string> oItem in ReadIniSection(sPluginPathIni, "Paths"))
            {
                if (oItem.Value != "0")
                {
                    oFolders.Add(oItem.Key);
                }
            }

            List<string> oIgnored = new List<string>(ReadIniSection(Path.Combine(sRomingProfileFolderPath, "plugin-ignore.ini"), "Plugin Ignore").Keys);
            List<string> oDone = new List<string>();
            foreach (string sFolder in oFolders)
            {
                if (!Directory.Exists(sFolder))
                {
                    continue;
                }
                foreach (string sFile in Directory.GetFiles(sFolder, "np*"))
                {
                    if (m_Stop || oDone.Contains(sFile.ToLower()))
                    {
                        continue;
                    }
                    oDone.Add(sFile.ToLower());

                    cAddonDetailOpera oDetail = new cAddonDetailOpera();
                    oDetail.Path = sFile;
                    oDetail.PathWithForwardSlash = sFile.Replace('\\', '/');
                    oDetail.Key = sFile;
                    oDetail.Name = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "ProductName");
                    if (string.IsNullOrEmpty(oDetail.Name))
                    {
                        oDetail.Name = Path.GetFileNameWithoutExtension(sFile);
                    }
                    oDetail.Publisher = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "CompanyName");
                    oDetail.Version = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "FileVersion");
                    oDetail.Type = enumAddonType.AddonTypePlugin;
                    oDetail.AddonEnabled = !oIgnored.Exists(s => string.Equals(s, sFile, StringComparison.OrdinalIgnoreCase));
                    oDetail.Enabled = oDetail.AddonEnabled ? "1" : "0";
                    oDetail.State = oDetail.Enabled;
                    RaiseFound(oDetail);
                }
            }
        }

        #endregion

        /// <summary>
        /// Switches one plugin on (removes it from plugin-ignore.ini) or off (adds it). An
        /// extension's plugin is listed under its forward-slash path.
        /// </summary>
        public bool EnableDisableOperaPlugins(string sPath, string sName, string sVersion, bool bEnable, bool bPluginWithExtension, string sPathWithForwardSlash, string sKeyOfExtension)
        {
            bool bResult = false;
            if (m_Installed == false)
            {
                return false;
            }
            try
            {
                string sEntry = bPluginWithExtension && !string.IsNullOrEmpty(sPathWithForwardSlash) ? sPathWithForwardSlash : sPath;
                string sFile = Path.Combine(sRomingProfileFolderPath, "plugin-ignore.ini");
                WriteIniValue(sFile, "Plugin Ignore", sEntry, bEnable ? null : string.Empty);
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to enable/disable plugin", ex.Message);
            }
            return bResult;
        }

        #region Home page

        public string GetStartPageUrl()
        {
            try
            {
                return ReadIniValue(Path.Combine(sRomingProfileFolderPath, "operaprefs.ini"), "User Prefs", "Home URL") ?? string.Empty;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "GetStartPageUrl", ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets Opera's home page; an empty page removes it, so Opera uses its default again.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            if (m_Installed == false)
            {
                return false;
            }
            try
            {
                WriteIniValue(Path.Combine(sRomingProfileFolderPath, "operaprefs.ini"), "User Prefs", "Home URL", string.IsNullOrEmpty(sStartPage) ? null : sStartPage);
                return true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "SetStartPageUrl", ex.Message);
            }
            return false;
        }

        #endregion

        #region Opera's ini files

        /// <summary>
        /// The keys and values of a section ("key=value", or a line with no "=" as a key with an
        /// empty value); empty when the file or section is missing.
        /// </summary>
        private static Dictionary<string, string> ReadIniSection(string sFile, string sSection)
        {
            Dictionary<string, string> oValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(sFile))
            {
                return oValues;
            }
            bool bInSection = false;
            foreach (string sRawLine in File.ReadAllLines(sFile))
            {
                string sLine = sRawLine.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2), sSection, StringComparison.OrdinalIgnoreCase);
                }
                else if (bInSection && sLine.Length > 0 && !sLine.StartsWith(";"))
                {
                    int nIndex = sLine.IndexOf('=');
                    string sKey = nIndex < 0 ? sLine : sLine.Substring(0, nIndex).Trim();
                    oValues[sKey] = nIndex < 0 ? string.Empty : sLine.Substring(nIndex + 1).Trim();
                }
            }
            return oValues;
        }

        private static string ReadIniValue(string sFile, string sSection, string sKey)
        {
            string sValue;
            return ReadIniSection(sFile, sSection).TryGetValue(sKey, out sValue) ? sValue : null;
        }

        /// <summary>
        /// Sets a key of a section (an empty value writes the key alone), or removes it when the
        /// value is null; the section is added when missing.
        /// </summary>
        private static void WriteIniValue(string sFile, string sSection, string sKey, string sValue)
        {
            List<string> oLines = File.Exists(sFile) ? new List<string>(File.ReadAllLines(sFile)) : new List<string>();
            string sNewLine = sValue == null ? null : (sValue.Length == 0 ? sKey : sKey + "=" + sValue);
            int nSectionEnd = -1;
            bool bInSection = false;
            bool bDone = false;
            for (int i = 0; i < oLines.Count; i++)
            {
                string sLine = oLines[i].Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    if (bInSection)
                    {
                        break;
                    }
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2), sSection, StringComparison.OrdinalIgnoreCase);
                    if (bInSection)
                    {
                        nSectionEnd = i + 1;
                    }
                    continue;
                }
                if (!bInSection)
                {
                    continue;
                }
                if (sLine.Length > 0)
                {
                    nSectionEnd = i + 1;
                }
                int nIndex = sLine.IndexOf('=');
                string sLineKey = nIndex < 0 ? sLine : sLine.Substring(0, nIndex).Trim();
                if (string.Equals(sLineKey, sKey, StringComparison.OrdinalIgnoreCase))
                {
                    if (sNewLine == null)
                    {
                        oLines.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        oLines[i] = sNewLine;
                    }
                    bDone = true;
                }
            }

            if (!bDone && sNewLine != null)
            {
                if (nSectionEnd < 0)
                {
                    oLines.Add(string.Empty);
                    oLines.Add("[" + sSection + "]");
                    oLines.Add(sNewLine);
                }
                else
                {
                    oLines.Insert(nSectionEnd, sNewLine);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            File.WriteAllLines(sFile, oLines.ToArray());
        }

        #endregion
    }
}
