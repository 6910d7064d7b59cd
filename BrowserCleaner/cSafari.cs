using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    /// <summary>
    /// Lists and changes the add-ons of Safari from its folder in the user's application data
    /// (Apple Computer\Safari): extensions from Extensions\Extensions.plist (each with its
    /// .safariextz archive beside it, and the switch for all extensions), plugins from the Plugins
    /// folder of the Safari program, all switched by WebKitPluginsEnabled in
    /// Preferences\com.apple.Safari.plist, which also holds the home page. Property lists are read
    /// and written in their XML form; a binary one is left alone.
    /// </summary>
    public class cSafari : IDisposable
    {
        #region Events and delegates
        public delegate void delAddonFoundProgress(cAddonDetailSafari oAddonDetailSafari);

        /// <summary>
        /// Raised once for each extension and plugin found.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress;
        #endregion

        #region Properties
        private bool m_Installed;
        private bool m_Stop;
        private string m_SafariFolderPath;
        private string m_ExtensionsFolderPath;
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

        private string ExtensionsPlist
        {
            get { return Path.Combine(m_ExtensionsFolderPath, "Extensions.plist"); }
        }

        private string PreferencesPlist
        {
            get { return Path.Combine(m_SafariFolderPath, "Preferences", "com.apple.Safari.plist"); }
        }

        /// <summary>
        /// Safari's own switch for all extensions is off ("Extensions Enabled" false).
        /// </summary>
        public bool AllExtensionsDisabled
        {
            get
            {
                try
                {
                    XmlElement oDict = LoadPlistDict(ExtensionsPlist);
                    XmlElement oValue = oDict == null ? null : GetDictValue(oDict, "Extensions Enabled");
                    return oValue != null && oValue.Name == "false";
                }
                catch (Exception ex)
                {
                    cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "AllExtensionsDisabled", ex.Message);
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Safari counts as installed when its folder in the application data exists or its App
        /// Paths entry names an existing program.
        /// </summary>
        public cSafari()
        {
            m_SafariFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Apple Computer", "Safari");
            m_ExtensionsFolderPath = Path.Combine(m_SafariFolderPath, "Extensions");
            try
            {
                m_ExePath = cFireFox.GetAppPath("Safari.exe");
                if (File.Exists(m_ExePath))
                {
                    m_ApplicationIcon = cIcon.GetIcon(m_ExePath, cIcon.IconSize.Small);
                }
                m_Installed = Directory.Exists(m_SafariFolderPath) || File.Exists(m_ExePath);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "cSafari", ex.Message);
            }
        }

        #region XML property lists

        /// <summary>
        /// The top dict of an XML property list, or null when the file is missing or binary.
        /// </summary>
        private static XmlElement LoadPlistDict(string sFile)
        {
            if (!File.Exists(sFile))
            {
                return null;
            }
            byte[] arrHead = new byte[6];
            using (FileStream oStream = File.OpenRead(sFile))
            {
                oStream.Read(arrHead, 0, arrHead.Length);
            }
            if (System.Text.Encoding.ASCII.GetString(arrHead) == "bplist")
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "LoadPlistDict", "Binary property list left alone: " + sFile);
                return null;
            }
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.Load(sFile);
            return oDoc.SelectSingleNode("/plist/dict") as XmlElement;
        }

        private static XmlElement NewPlistDict(string sFile)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict/></plist>");
            return oDoc.SelectSingleNode("/plist/dict") as XmlElement;
        }

        private static void SavePlist(XmlElement oDict, string sFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            oDict.OwnerDocument.Save(sFile);
        }

        /// <summary>
        /// The value element that follows &lt;key&gt;sKey&lt;/key&gt; in a dict, or null.
        /// </summary>
        private static XmlElement GetDictValue(XmlElement oDict, string sKey)
        {
            for (XmlNode oNode = oDict.FirstChild; oNode != null; oNode = oNode.NextSibling)
            {
                if (oNode is XmlElement && oNode.Name == "key" && oNode.InnerText == sKey)
                {
                    XmlNode oValue = oNode.NextSibling;
                    while (oValue != null && !(oValue is XmlElement))
                    {
                        oValue = oValue.NextSibling;
                    }
                    return oValue as XmlElement;
                }
            }
            return null;
        }

        private static string GetDictString(XmlElement oDict, string sKey)
        {
            XmlElement oValue = GetDictValue(oDict, sKey);
            return oValue == null ? string.Empty : oValue.InnerText;
        }

        /// <summary>
        /// Replaces the value of a key (&lt;true/&gt;, &lt;false/&gt; or &lt;string&gt;), adding the key when
        /// missing; a null value removes the key.
        /// </summary>
        private static void SetDictValue(XmlElement oDict, string sKey, string sElementName, string sText)
        {
            XmlElement oOld = GetDictValue(oDict, sKey);
            if (oOld != null)
            {
                oDict.RemoveChild(FindKey(oDict, sKey));
                oDict.RemoveChild(oOld);
            }
            if (sElementName == null)
            {
                return;
            }
            XmlElement oKey = oDict.OwnerDocument.CreateElement("key");
            oKey.InnerText = sKey;
            XmlElement oValue = oDict.OwnerDocument.CreateElement(sElementName);
            if (sText != null)
            {
                oValue.InnerText = sText;
            }
            oDict.AppendChild(oKey);
            oDict.AppendChild(oValue);
        }

        private static XmlNode FindKey(XmlElement oDict, string sKey)
        {
            foreach (XmlNode oNode in oDict.ChildNodes)
            {
                if (oNode.Name == "key" && oNode.InnerText == sKey)
                {
                    return oNode;
                }
            }
            return null;
        }

        private static bool IsEnabled(XmlElement oDict, string sKey)
        {
            XmlElement oValue = GetDictValue(oDict, sKey);
            return oValue == null || oValue.Name != "false";
        }

        /// <summary>
        /// The dict of an installed extension in Extensions.plist, by its bundle folder name.
        /// </summary>
        private static XmlElement FindExtension(XmlElement oDict, string sBundleDirectoryName)
        {
            XmlElement oArray = oDict == null ? null : GetDictValue(oDict, "Installed Extensions");
            if (oArray != null)
            {
                foreach (XmlNode oNode in oArray.ChildNodes)
                {
                    XmlElement oExtension = oNode as XmlElement;
                    if (oExtension != null && oExtension.Name == "dict" && string.Equals(GetDictString(oExtension, "Bundle Directory Name"), sBundleDirectoryName, StringComparison.OrdinalIgnoreCase))
                    {
                        return oExtension;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Listing

        /// <summary>
        /// Raises AddonFoundProgress for the extensions and plugins. False when Safari is not
        /// installed or the listing failed.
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
                {
                    ListPlugins();
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "ListAddon", ex.Message);
            }
            return bResult;
        }

        private void ListExtensions()
        {
            XmlElement oDict = LoadPlistDict(ExtensionsPlist);
            XmlElement oArray = oDict == null ? null : GetDictValue(oDict, "Installed Extensions");
            if (oArray == null)
            {
                return;
            }
            foreach (XmlNode oNode in oArray.ChildNodes)
            {
                XmlElement oExtension = oNode as XmlElement;
                if (oExtension == null || oExtension.Name != "dict" || m_Stop)
                {
                    continue;
                }
                cAddonDetailSafari oDetail = new cAddonDetailSafari();
                oDetail.ArchiveFileName = GetDictString(oExtension, "Archive File Name");
                oDetail.BundleDirectoryName = GetDictString(oExtension, "Bundle Directory Name");
                oDetail.Name = oDetail.BundleDirectoryName.EndsWith(".safariextension", StringComparison.OrdinalIgnoreCase)
                    ? oDetail.BundleDirectoryName.Substring(0, oDetail.BundleDirectoryName.Length - ".safariextension".Length)
                    : oDetail.BundleDirectoryName;
                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = Path.GetFileNameWithoutExtension(oDetail.ArchiveFileName);
                }
                oDetail.Path = string.IsNullOrEmpty(oDetail.ArchiveFileName) ? string.Empty : Path.Combine(m_ExtensionsFolderPath, oDetail.ArchiveFileName);
                oDetail.Type = enumAddonType.AddonTypeExtension;
                oDetail.AddonEnabled = IsEnabled(oExtension, "Enabled");
                oDetail.Enabled = oDetail.AddonEnabled ? "1" : "0";
                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }
            }
        }

        private void ListPlugins()
        {
            if (string.IsNullOrEmpty(m_ExePath))
            {
                return;
            }
            string sFolder = Path.Combine(Path.GetDirectoryName(m_ExePath), "Plugins");
            if (!Directory.Exists(sFolder))
            {
                return;
            }
            XmlElement oPrefs = LoadPlistDict(PreferencesPlist);
            bool bEnabled = oPrefs == null || IsEnabled(oPrefs, "WebKitPluginsEnabled");
            foreach (string sFile in Directory.GetFiles(sFolder, "np*"))
            {
                if (m_Stop)
                {
                    break;
                }
                cAddonDetailSafari oDetail = new cAddonDetailSafari();
                oDetail.Path = sFile;
                oDetail.Name = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "ProductName");
                if (string.IsNullOrEmpty(oDetail.Name))
                {
                    oDetail.Name = Path.GetFileNameWithoutExtension(sFile);
                }
                oDetail.Publisher = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "CompanyName");
                oDetail.Version = cBrowserCleanerGlobal.getPropertyFromFile(sFile, "FileVersion");
                oDetail.Type = enumAddonType.AddonTypePlugin;
                oDetail.AddonEnabled = bEnabled;
                oDetail.Enabled = bEnabled ? "1" : "0";
                if (AddonFoundProgress != null)
                {
                    AddonFoundProgress(oDetail);
                }
            }
        }

        #endregion

        #region Enable, disable, backup, restore and clean

        /// <summary>
        /// Sets the Enabled flag of the extension in Extensions.plist.
        /// </summary>
        public bool EnableDisableSafariExtensions(string sBundleDirectoryName, bool bEnable)
        {
            bool bResult = false;
            try
            {
                XmlElement oDict = LoadPlistDict(ExtensionsPlist);
                XmlElement oExtension = FindExtension(oDict, sBundleDirectoryName);
                if (oExtension != null)
                {
                    SetDictValue(oExtension, "Enabled", bEnable ? "true" : "false", null);
                    SavePlist(oDict, ExtensionsPlist);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "EnableDisableSafariExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Switches all plugins on or off (WebKitPluginsEnabled).
        /// </summary>
        public bool EnableDisableSafariPlugin(bool bEnable)
        {
            bool bResult = false;
            try
            {
                XmlElement oDict = File.Exists(PreferencesPlist) ? LoadPlistDict(PreferencesPlist) : NewPlistDict(PreferencesPlist);
                if (oDict != null)
                {
                    SetDictValue(oDict, "WebKitPluginsEnabled", bEnable ? "true" : "false", null);
                    SavePlist(oDict, PreferencesPlist);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "EnableDisableSafariPlugin", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Zips the extension's archive into sBackupFileName and gives back in objData its bundle
        /// folder name, archive path and Extensions.plist entry for RestoreSafariExtensions.
        /// </summary>
        public bool BackupSafariExtensions(string sBundleDirectoryName, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                XmlElement oExtension = FindExtension(LoadPlistDict(ExtensionsPlist), sBundleDirectoryName);
                if (oExtension != null)
                {
                    string sArchive = Path.Combine(m_ExtensionsFolderPath, GetDictString(oExtension, "Archive File Name"));
                    ArrayList oData = new ArrayList();
                    oData.Add(sBundleDirectoryName);
                    oData.Add(sArchive);
                    oData.Add(oExtension.OuterXml);
                    objData = cBrowserCleanerGlobal.GetObjectToByteArray(oData);

                    if (File.Exists(sArchive))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(sBackupFileName));
                        if (File.Exists(sBackupFileName))
                        {
                            File.Delete(sBackupFileName);
                        }
                        bResult = new cXceedZip().CreateArchive(sBackupFileName, sArchive);
                    }
                    else
                    {
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "BackupSafariExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Puts back an extension backed up by BackupSafariExtensions: its archive and, enabled,
        /// its Extensions.plist entry when it is missing.
        /// </summary>
        public bool RestoreSafariExtensions(string sBundleDirectoryName, ref byte[] objData, string sBackupFileName)
        {
            bool bResult = false;
            try
            {
                if (File.Exists(sBackupFileName))
                {
                    Directory.CreateDirectory(m_ExtensionsFolderPath);
                    new cXceedZip().ExtractArchive(sBackupFileName, m_ExtensionsFolderPath, "*.*", string.Empty);
                }
                if (objData != null)
                {
                    ArrayList oData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                    XmlElement oDict = File.Exists(ExtensionsPlist) ? LoadPlistDict(ExtensionsPlist) : NewPlistDict(ExtensionsPlist);
                    if (oDict != null && FindExtension(oDict, Convert.ToString(oData[0])) == null)
                    {
                        XmlElement oArray = GetDictValue(oDict, "Installed Extensions");
                        if (oArray == null)
                        {
                            SetDictValue(oDict, "Installed Extensions", "array", null);
                            oArray = GetDictValue(oDict, "Installed Extensions");
                        }
                        XmlDocumentFragment oFragment = oDict.OwnerDocument.CreateDocumentFragment();
                        oFragment.InnerXml = Convert.ToString(oData[2]);
                        XmlElement oEntry = (XmlElement)oArray.AppendChild(oFragment.FirstChild);
                        SetDictValue(oEntry, "Enabled", "true", null);
                        SavePlist(oDict, ExtensionsPlist);
                    }
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "RestoreSafariExtensions", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Removes an infected add-on: an extension's Extensions.plist entry and archive; a
        /// plugin's file.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sBundleDirectoryName, string sPath)
        {
            bool bResult = false;
            try
            {
                if (oType == enumAddonType.AddonTypeExtension)
                {
                    XmlElement oDict = LoadPlistDict(ExtensionsPlist);
                    XmlElement oExtension = FindExtension(oDict, sBundleDirectoryName);
                    if (oExtension != null)
                    {
                        oExtension.ParentNode.RemoveChild(oExtension);
                        SavePlist(oDict, ExtensionsPlist);
                    }
                }
                if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
                bResult = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "CleanInfections", ex.Message);
            }
            return bResult;
        }

        #endregion

        #region Home page

        public string GetStartPageUrl()
        {
            try
            {
                XmlElement oDict = LoadPlistDict(PreferencesPlist);
                return oDict == null ? string.Empty : GetDictString(oDict, "HomePage");
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "GetStartPageUrl", ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets Safari's home page; an empty page removes it, so Safari uses its default again.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            try
            {
                XmlElement oDict = File.Exists(PreferencesPlist) ? LoadPlistDict(PreferencesPlist) : NewPlistDict(PreferencesPlist);
                if (oDict != null)
                {
                    SetDictValue(oDict, "HomePage", string.IsNullOrEmpty(sStartPage) ? null : "string", sStartPage);
                    SavePlist(oDict, PreferencesPlist);
                    return true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari", "SetStartPageUrl", ex.Message);
            }
            return false;
        }

        #endregion

        public void Dispose()
        {
            AddonFoundProgress = null;
        }
    }
}
