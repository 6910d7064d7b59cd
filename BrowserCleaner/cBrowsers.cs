using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace BrowserCleaner
{
    /// <summary>
    /// The add-ons of all five browsers, listed by each browser's reader: one dictionary per
    /// browser whose key is made of an add-on's name and type (GetKeyFromNameAndType), so add-ons
    /// of one name and type in several profiles or places share one entry. It also knows which
    /// browsers are installed and running, their icons, the default browser, and reads and sets
    /// the home page and the search engine of all of them.
    /// </summary>
    public class cBrowsers : IDisposable
    {
        #region Properties

        private Dictionary<string, List<cAddonDetailIE>> m_IEAddonList = new Dictionary<string, List<cAddonDetailIE>>();
        public Dictionary<string, List<cAddonDetailIE>> IEAddonList
        {
            get { return m_IEAddonList; }
        }

        private Dictionary<string, List<cAddonDetailFF>> m_FFAddonList = new Dictionary<string, List<cAddonDetailFF>>();
        public Dictionary<string, List<cAddonDetailFF>> FFAddonList
        {
            get { return m_FFAddonList; }
        }

        private Dictionary<string, List<cAddonDetailGoogleChrome>> m_GoogleChromeAddonList = new Dictionary<string, List<cAddonDetailGoogleChrome>>();
        public Dictionary<string, List<cAddonDetailGoogleChrome>> GoogleChromeAddonList
        {
            get { return m_GoogleChromeAddonList; }
        }

        private Dictionary<string, List<cAddonDetailOpera>> m_OperaAddonList = new Dictionary<string, List<cAddonDetailOpera>>();
        public Dictionary<string, List<cAddonDetailOpera>> OperaAddonList
        {
            get { return m_OperaAddonList; }
        }

        private Dictionary<string, List<cAddonDetailSafari>> m_SafariAddonList = new Dictionary<string, List<cAddonDetailSafari>>();
        public Dictionary<string, List<cAddonDetailSafari>> SafariAddonList
        {
            get { return m_SafariAddonList; }
        }

        public bool IeInstalled { get; private set; }
        public bool FFInstalled { get; private set; }
        public bool GoogleChromeInstalled { get; private set; }
        public bool OperaInstalled { get; private set; }
        public bool SafariInstalled { get; private set; }

        public bool IeOpen { get; private set; }
        public bool FFOpen { get; private set; }
        public bool GoogleChromeOpen { get; private set; }
        public bool OperaOpen { get; private set; }
        public bool SafariOpen { get; private set; }

        public Icon IconInternetExplorer { get; private set; }
        public Icon IconFirefox { get; private set; }
        public Icon IconChrome { get; private set; }
        public Icon IconOpera { get; private set; }
        public Icon IconSafari { get; private set; }

        /// <summary>
        /// Opera's own switch for all plugins is off, so single plugins cannot be enabled.
        /// </summary>
        public bool AllPluginsDisabledFromTopOpera { get; private set; }

        /// <summary>
        /// Safari's own switch for all extensions is off, so single extensions cannot be enabled.
        /// </summary>
        public bool AllExtensionsDisabledFromTopSafari { get; private set; }

        #endregion

        /// <summary>
        /// The key of an add-on in the browser lists: its name without case and surrounding
        /// spaces, and its type's number.
        /// </summary>
        public string GetKeyFromNameAndType(string sName, enumAddonType oType)
        {
            return (sName ?? string.Empty).Trim().ToLowerInvariant() + "|" + ((int)oType).ToString();
        }

        private void AddToList<T>(Dictionary<string, List<T>> oList, string sName, enumAddonType oType, T oAddon)
        {
            string sKey = GetKeyFromNameAndType(sName, oType);
            List<T> oItems;
            if (!oList.TryGetValue(sKey, out oItems))
            {
                oItems = new List<T>();
                oList.Add(sKey, oItems);
            }
            oItems.Add(oAddon);
        }

        /// <summary>
        /// Lists again the add-ons of every installed browser. A failing browser is logged and
        /// leaves its list as far as it got; the return value is false then.
        /// </summary>
        public bool ListAllAddons()
        {
            bool bResult = true;

            m_IEAddonList.Clear();
            m_FFAddonList.Clear();
            m_GoogleChromeAddonList.Clear();
            m_OperaAddonList.Clear();
            m_SafariAddonList.Clear();

            try
            {
                using (cInternetExplorer oIE = new cInternetExplorer())
                {
                    IeInstalled = oIE.Installed;
                    IconInternetExplorer = oIE.ApplicationIcon;
                    oIE.AddonFoundProgress += oAddon => AddToList(m_IEAddonList, oAddon.Name, oAddon.Type, oAddon);
                    if (IeInstalled)
                    {
                        oIE.ListAddon();
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "ListAllAddons IE", ex.Message);
            }

            try
            {
                using (cFireFox oFF = new cFireFox())
                {
                    FFInstalled = oFF.Installed;
                    IconFirefox = oFF.ApplicationIcon;
                    oFF.AddonFoundProgress += oAddon => AddToList(m_FFAddonList, oAddon.Name, oAddon.Type, oAddon);
                    if (FFInstalled)
                    {
                        oFF.ListAddon();
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "ListAllAddons Firefox", ex.Message);
            }

            try
            {
                using (cGoogleChrome oChrome = new cGoogleChrome())
                {
                    GoogleChromeInstalled = oChrome.Installed;
                    IconChrome = oChrome.ApplicationIcon;
                    oChrome.AddonFoundProgress += oAddon => AddToList(m_GoogleChromeAddonList, oAddon.Name, oAddon.Type, oAddon);
                    if (GoogleChromeInstalled)
                    {
                        oChrome.ListAddon();
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "ListAllAddons Chrome", ex.Message);
            }

            try
            {
                using (cOpera oOpera = new cOpera())
                {
                    OperaInstalled = oOpera.Installed;
                    IconOpera = oOpera.ApplicationIcon;
                    AllPluginsDisabledFromTopOpera = oOpera.AllPluginsDisabled;
                    oOpera.AddonFoundProgress += oAddon => AddToList(m_OperaAddonList, oAddon.Name, oAddon.Type, oAddon);
                    if (OperaInstalled)
                    {
                        oOpera.ListAddon();
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "ListAllAddons Opera", ex.Message);
            }

            try
            {
                using (cSafari oSafari = new cSafari())
                {
                    SafariInstalled = oSafari.Installed;
                    IconSafari = oSafari.ApplicationIcon;
                    AllExtensionsDisabledFromTopSafari = oSafari.AllExtensionsDisabled;
                    oSafari.AddonFoundProgress += oAddon => AddToList(m_SafariAddonList, oAddon.Name, oAddon.Type, oAddon);
                    if (SafariInstalled)
                    {
                        oSafari.ListAddon();
                    }
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "ListAllAddons Safari", ex.Message);
            }

            IeOpen = cBrowserCleanerGlobal.IsProcessRunning("iexplore");
            FFOpen = cBrowserCleanerGlobal.IsProcessRunning("firefox");
            GoogleChromeOpen = cBrowserCleanerGlobal.IsProcessRunning("chrome");
            OperaOpen = cBrowserCleanerGlobal.IsProcessRunning("opera");
            SafariOpen = cBrowserCleanerGlobal.IsProcessRunning("safari");

            return bResult;
        }

        #region Add-on XML

        /// <summary>
        /// The listed add-ons as XML, for the log upload: one Browser element per installed browser
        /// with one Addon element per add-on found (name, type, publisher, enabled state, path,
        /// scan state and malware name). bAppendHeader adds the XML declaration.
        /// </summary>
        public string GetXmlOfAddons(bool bAppendHeader)
        {
            string sXml = string.Empty;
            try
            {
                XmlWriterSettings oSettings = new XmlWriterSettings();
                oSettings.OmitXmlDeclaration = !bAppendHeader;
                oSettings.Indent = true;
                oSettings.Encoding = new UTF8Encoding(false);

                MemoryStream oStream = new MemoryStream();
                using (XmlWriter oWriter = XmlWriter.Create(oStream, oSettings))
                {
                    oWriter.WriteStartElement("BrowserAddons");

                    if (IeInstalled)
                    {
                        WriteBrowserStart(oWriter, enumBrowser.InternetExplorer);
                        foreach (List<cAddonDetailIE> oItems in m_IEAddonList.Values)
                            foreach (cAddonDetailIE o in oItems)
                                WriteAddon(oWriter, o.Name, o.Type, o.Publisher, o.AddonEnabled, o.Path, o.Infected, o.MalwareName);
                        oWriter.WriteEndElement();
                    }
                    if (FFInstalled)
                    {
                        WriteBrowserStart(oWriter, enumBrowser.Firefox);
                        foreach (List<cAddonDetailFF> oItems in m_FFAddonList.Values)
                            foreach (cAddonDetailFF o in oItems)
                                WriteAddon(oWriter, o.Name, o.Type, o.Publisher, o.AddonEnabled, o.Path, o.Infected, o.MalwareName);
                        oWriter.WriteEndElement();
                    }
                    if (GoogleChromeInstalled)
                    {
                        WriteBrowserStart(oWriter, enumBrowser.GoogleChrome);
                        foreach (List<cAddonDetailGoogleChrome> oItems in m_GoogleChromeAddonList.Values)
                            foreach (cAddonDetailGoogleChrome o in oItems)
                                WriteAddon(oWriter, o.Name, o.Type, o.Publisher, o.AddonEnabled, o.Path, o.Infected, o.MalwareName);
                        oWriter.WriteEndElement();
                    }
                    if (OperaInstalled)
                    {
                        WriteBrowserStart(oWriter, enumBrowser.Opera);
                        foreach (List<cAddonDetailOpera> oItems in m_OperaAddonList.Values)
                            foreach (cAddonDetailOpera o in oItems)
                                WriteAddon(oWriter, o.Name, o.Type, o.Publisher, o.AddonEnabled, o.Path, o.Infected, o.MalwareName);
                        oWriter.WriteEndElement();
                    }
                    if (SafariInstalled)
                    {
                        WriteBrowserStart(oWriter, enumBrowser.Safari);
                        foreach (List<cAddonDetailSafari> oItems in m_SafariAddonList.Values)
                            foreach (cAddonDetailSafari o in oItems)
                                WriteAddon(oWriter, o.Name, o.Type, o.Publisher, o.AddonEnabled, o.Path, o.Infected, o.MalwareName);
                        oWriter.WriteEndElement();
                    }

                    oWriter.WriteEndElement();
                }
                sXml = Encoding.UTF8.GetString(oStream.ToArray());
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "GetXmlOfAddons", ex.Message);
            }
            return sXml;
        }

        private void WriteBrowserStart(XmlWriter oWriter, enumBrowser oBrowser)
        {
            oWriter.WriteStartElement("Browser");
            oWriter.WriteAttributeString("Name", cBrowserCleanerGlobal.GetEnumDescription(oBrowser));
            oWriter.WriteAttributeString("Id", ((int)oBrowser).ToString());
        }

        private void WriteAddon(XmlWriter oWriter, string sName, enumAddonType oType, string sPublisher, bool bEnabled, string sPath, eScanStatus oStatus, string sMalwareName)
        {
            oWriter.WriteStartElement("Addon");
            oWriter.WriteAttributeString("Name", sName ?? string.Empty);
            oWriter.WriteAttributeString("Type", oType.ToString());
            oWriter.WriteAttributeString("Publisher", sPublisher ?? string.Empty);
            oWriter.WriteAttributeString("Enabled", bEnabled.ToString());
            oWriter.WriteAttributeString("Path", sPath ?? string.Empty);
            oWriter.WriteAttributeString("Status", oStatus.ToString());
            oWriter.WriteAttributeString("MalwareName", sMalwareName ?? string.Empty);
            oWriter.WriteEndElement();
        }

        #endregion

        #region Default browser, home page and search engine

        /// <summary>
        /// The browser that opens web links: the user's choice for http, else the program of the
        /// http open command; None when neither names a known browser.
        /// </summary>
        public enumBrowser GetDefaultBrowser()
        {
            enumBrowser oBrowser = enumBrowser.None;
            try
            {
                string sValue = string.Empty;
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", false);
                if (oKey != null)
                {
                    sValue = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, "ProgId");
                    oKey.Close();
                }
                oBrowser = BrowserFromText(sValue);

                if (oBrowser == enumBrowser.None)
                {
                    oKey = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
                    if (oKey != null)
                    {
                        oBrowser = BrowserFromText(cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, string.Empty));
                        oKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "GetDefaultBrowser", ex.Message);
            }
            return oBrowser;
        }

        private static enumBrowser BrowserFromText(string sValue)
        {
            string sText = (sValue ?? string.Empty).ToLowerInvariant();
            if (sText.Contains("firefox"))
                return enumBrowser.Firefox;
            if (sText.Contains("chrome"))
                return enumBrowser.GoogleChrome;
            if (sText.Contains("opera"))
                return enumBrowser.Opera;
            if (sText.Contains("safari"))
                return enumBrowser.Safari;
            if (sText.Contains("iexplore") || sText.StartsWith("ie."))
                return enumBrowser.InternetExplorer;
            return enumBrowser.None;
        }

        /// <summary>
        /// The home page of the default browser; when it has none (or there is no default), the
        /// first one set among IE, Firefox, Chrome, Opera and Safari.
        /// </summary>
        public string GetHomePage()
        {
            string sHomePage = string.Empty;
            try
            {
                List<enumBrowser> oOrder = new List<enumBrowser> { GetDefaultBrowser(), enumBrowser.InternetExplorer, enumBrowser.Firefox, enumBrowser.GoogleChrome, enumBrowser.Opera, enumBrowser.Safari };
                foreach (enumBrowser oBrowser in oOrder)
                {
                    sHomePage = GetHomePage(oBrowser);
                    if (!string.IsNullOrEmpty(sHomePage))
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "GetHomePage", ex.Message);
            }
            return sHomePage ?? string.Empty;
        }

        private string GetHomePage(enumBrowser oBrowser)
        {
            switch (oBrowser)
            {
                case enumBrowser.InternetExplorer:
                    using (cInternetExplorer o = new cInternetExplorer()) return o.GetStartPageUrl();
                case enumBrowser.Firefox:
                    using (cFireFox o = new cFireFox()) return o.GetStartPageUrl();
                case enumBrowser.GoogleChrome:
                    using (cGoogleChrome o = new cGoogleChrome()) return o.GetStartPageUrl();
                case enumBrowser.Opera:
                    using (cOpera o = new cOpera()) return o.GetStartPageUrl();
                case enumBrowser.Safari:
                    using (cSafari o = new cSafari()) return o.GetStartPageUrl();
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the home page of every installed browser; an empty page puts back each browser's
        /// own default. True when every browser took it.
        /// </summary>
        public bool SetHomePage(string sHomePage)
        {
            bool bResult = true;
            try
            {
                using (cInternetExplorer o = new cInternetExplorer())
                    if (o.Installed) bResult &= o.SetStartPageUrl(sHomePage);
                using (cFireFox o = new cFireFox())
                    if (o.Installed) bResult &= o.SetStartPageUrl(sHomePage);
                using (cGoogleChrome o = new cGoogleChrome())
                    if (o.Installed) bResult &= o.SetStartPageUrl(sHomePage, this);
                using (cOpera o = new cOpera())
                    if (o.Installed) bResult &= o.SetStartPageUrl(sHomePage);
                using (cSafari o = new cSafari())
                    if (o.Installed) bResult &= o.SetStartPageUrl(sHomePage);
            }
            catch (Exception ex)
            {
                bResult = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "SetHomePage", ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// The search engines of Internet Explorer, then those of Chrome with a name IE does not
        /// have; null when there are none. sDefaultSearchEngineKey is the key of the default
        /// browser's default engine (IE's when the default browser has none in the list).
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            try
            {
                string sIEDefault = string.Empty;
                string sChromeDefault = string.Empty;

                using (cInternetExplorer oIE = new cInternetExplorer())
                {
                    Dictionary<string, cSearchengineDetail> oIEEngines = oIE.Installed ? oIE.GetSearchEngines(out sIEDefault) : null;
                    if (oIEEngines != null)
                    {
                        foreach (KeyValuePair<string, cSearchengineDetail> oItem in oIEEngines)
                            oEngines[oItem.Key] = oItem.Value;
                    }
                }

                using (cGoogleChrome oChrome = new cGoogleChrome())
                {
                    Dictionary<string, cSearchengineDetail> oChromeEngines = oChrome.Installed ? oChrome.GetSearchEngines(out sChromeDefault) : null;
                    if (oChromeEngines != null)
                    {
                        foreach (KeyValuePair<string, cSearchengineDetail> oItem in oChromeEngines)
                        {
                            string sSameName = FindKeyByName(oEngines, oItem.Value.DisplayName);
                            if (sSameName == null)
                            {
                                oEngines[oItem.Key] = oItem.Value;
                            }
                            else if (oItem.Key == sChromeDefault)
                            {
                                sChromeDefault = sSameName;
                            }
                        }
                    }
                }

                if (GetDefaultBrowser() == enumBrowser.GoogleChrome && oEngines.ContainsKey(sChromeDefault))
                    sDefaultSearchEngineKey = sChromeDefault;
                else if (oEngines.ContainsKey(sIEDefault ?? string.Empty))
                    sDefaultSearchEngineKey = sIEDefault;
                else if (oEngines.ContainsKey(sChromeDefault ?? string.Empty))
                    sDefaultSearchEngineKey = sChromeDefault;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "GetSearchEngines", ex.Message);
            }
            return oEngines.Count > 0 ? oEngines : null;
        }

        private static string FindKeyByName(Dictionary<string, cSearchengineDetail> oEngines, string sName)
        {
            foreach (KeyValuePair<string, cSearchengineDetail> oItem in oEngines)
            {
                if (string.Equals(oItem.Value.DisplayName, sName, StringComparison.OrdinalIgnoreCase))
                    return oItem.Key;
            }
            return null;
        }

        /// <summary>
        /// Makes the engine of that name the default of every installed browser that has it.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool bResult = false;
            try
            {
                using (cInternetExplorer o = new cInternetExplorer())
                    if (o.Installed) bResult |= o.SetSearchEngine(sSearchEngineName);
                using (cFireFox o = new cFireFox())
                    if (o.Installed) bResult |= o.SetSearchEngine(sSearchEngineName);
                using (cGoogleChrome o = new cGoogleChrome())
                    if (o.Installed) bResult |= o.SetSearchEngine(sSearchEngineName);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cBrowsers", "SetSearchEngine", ex.Message);
            }
            return bResult;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
