using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;

namespace ASP.UserControls
{
    /// <summary>
    /// The scan screen of the main window: it runs the scan engine with the options the program's
    /// settings give, keeps the counts and threat levels of what the scan finds (the main window's
    /// engine handlers fill them), and shows the progress (Dlg_SCAN_PROGRESS_HTML) and then the
    /// results (DLG_HTML_SCAN_RESULTS) in its page.
    /// </summary>
    [ComVisible(true)]
    public class ucScanner : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The engine that scans; the main window subscribes its events.
        /// </summary>
        public cScanEngine oScanEngine;

        /// <summary>
        /// The page of the scan: its progress while it runs, then its results.
        /// </summary>
        public ScanWebBrowser webScaner;

        /// <summary>
        /// When the scan starts: the moment, and whether it runs (TimeElapsed counts from it).
        /// </summary>
        private DateTime m_dtScanStarted = DateTime.Now;
        private volatile bool m_bScanning;
        private string m_sTimeElapsed = FormatElapsed(TimeSpan.Zero);

        /// <summary>
        /// The last progress shown, so that the page can be drawn again when a found item is
        /// added to it.
        /// </summary>
        private cProgressArgs m_oLastProgress;
        private int m_nLastItemsFound;
        private int m_nLastThreatLevel;

        /// <summary>
        /// When the progress page was last drawn. The page's renderer makes its buttons anew each
        /// time the page is set, so while the scan runs the page is set at most once a second,
        /// which leaves the Stop button there long enough to be clicked.
        /// </summary>
        private DateTime m_dtLastDrawn = DateTime.MinValue;

        public ucScanner()
        {
            InitializeComponent();
            oScanEngine = new cScanEngine();
            // The page's Stop button calls StopScan on this screen.
            webScaner.ObjectForScripting = this;
        }

        #region Options and state

        /// <summary>
        /// True when the scan takes the saved custom scan settings (areas, scan type and folders)
        /// instead of a deep or quick scan of every area.
        /// </summary>
        public bool UseCustomScanSettings { get; set; }

        /// <summary>
        /// True when the user stopped the scan.
        /// </summary>
        public bool BStop { get; set; }

        /// <summary>
        /// The time the scan has taken, as "hh:mm:ss": counted while the scan runs, kept when it
        /// has ended.
        /// </summary>
        public string TimeElapsed
        {
            get
            {
                return m_bScanning ? FormatElapsed(DateTime.Now - m_dtScanStarted) : m_sTimeElapsed;
            }
            set
            {
                m_sTimeElapsed = value;
            }
        }

        #endregion

        #region Counts and threat levels

        public int TotalItemCount { get; set; }
        public int TotalFilesFound { get; set; }
        public int TotalMemoryFound { get; set; }
        public int TotalRegistryFound { get; set; }
        public int TotalCookiesFound { get; set; }
        public int TotalWindowsSettingsFound { get; set; }

        /// <summary>
        /// The most severe threat level found in each area; 1 is the most severe, 0 means nothing
        /// was found there.
        /// </summary>
        public int FileThreatLevel { get; set; }
        public int MemoryThreatLevel { get; set; }
        public int RegistryThreatLevel { get; set; }
        public int CookieThreatLevel { get; set; }
        public int WindowsSettingsThreatLevel { get; set; }

        /// <summary>
        /// The most severe threat level of all areas, 0 when nothing was found.
        /// </summary>
        public int TotalThreatLevel
        {
            get
            {
                int[] anLevels = { FileThreatLevel, MemoryThreatLevel, RegistryThreatLevel, CookieThreatLevel, WindowsSettingsThreatLevel };
                return anLevels.Where(n => n > 0).DefaultIfEmpty(0).Min();
            }
        }

        #endregion

        #region Scan

        /// <summary>
        /// Runs the scan on the calling (background) thread with the options SetScanOptions gave
        /// the engine; the engine's events report progress, found items and the results. e.Result
        /// is true when the scan ran to its end.
        /// </summary>
        public void StartScan(ref DoWorkEventArgs e)
        {
            try
            {
                BStop = false;
                m_dtScanStarted = DateTime.Now;
                m_sTimeElapsed = FormatElapsed(TimeSpan.Zero);
                m_bScanning = true;

                oScanEngine.StartScan();

                e.Result = !BStop;
            }
            catch (Exception ex)
            {
                e.Result = false;
                cGlobal.oUtils.WriteToFile(string.Format("{0}.StartScan : {1}", this, ex.Message));
            }
            finally
            {
                m_sTimeElapsed = FormatElapsed(DateTime.Now - m_dtScanStarted);
                m_bScanning = false;
                // A stop ends this scan only: the engine is no longer flagged to abort, so the
                // next scan is not stopped as soon as it starts.
                oScanEngine.AbortScan = false;
            }
        }

        /// <summary>
        /// The engine's options for this scan. With the custom scan settings: the saved scan type
        /// and areas, and for a custom scan the folders and files checked in the settings. Else a
        /// deep or quick scan (the scan parameters' type) of every area. The engine scans all
        /// drives for a deep scan and its quick-scan folders for a quick scan when it is given no
        /// folders. Cleaning is not part of the scan: it is chosen afterwards from the results.
        /// The main window calls it on its own thread before the scan's thread starts, as the
        /// settings database's connection is the one the screens use there and takes one thread
        /// at a time.
        /// </summary>
        internal void SetScanOptions()
        {
            cScanParams oParams = cGlobal.oScanParams;
            string[] asPaths = new string[0];
            bool bFileSystem, bRegistry, bCookies, bMemory, bWindowsSettings;
            cEnums.eScanType eScanType;

            if (UseCustomScanSettings)
            {
                cGlobal.oScanSettings.GetCustomScanSettings();
                eScanType = oParams.ScanType;
                bFileSystem = oParams.ScanFileSystem;
                bRegistry = oParams.ScanRegistry;
                bCookies = oParams.ScanCookies;
                bMemory = oParams.ScanMemory;
                bWindowsSettings = oParams.ScanWindowsSettings;

                if (eScanType == cEnums.eScanType.CustomScan && oParams.CustomScanItems != null)
                {
                    // A checked item of the settings' list is kept with a value other than 0.
                    asPaths = oParams.CustomScanItems.Where(oItem => oItem.Value != 0 && !string.IsNullOrEmpty(oItem.Key)).Select(oItem => oItem.Key).Distinct().ToArray();
                }
            }
            else
            {
                eScanType = oParams.ScanType;
                bFileSystem = bRegistry = bCookies = bMemory = bWindowsSettings = true;
            }

            if (eScanType != cEnums.eScanType.DeepScan && eScanType != cEnums.eScanType.QuickScan && eScanType != cEnums.eScanType.CustomScan)
            {
                eScanType = cEnums.eScanType.DeepScan;
            }

            oScanEngine.ScanType = eScanType;
            oScanEngine.CustomFilePathList = asPaths;
            oScanEngine.AllowScanFileSystem = bFileSystem;
            oScanEngine.AllowScanRegistry = bRegistry;
            oScanEngine.AllowScanCookies = bCookies;
            oScanEngine.AllowScanMemory = bMemory;
            oScanEngine.AllowScanWindowsSettings = bWindowsSettings;
            oScanEngine.AllowScanCompressedFiles = cGlobal.oScanSettings.ScanCompressedFile;
            oScanEngine.AllowQuarantine = false;
            oScanEngine.AllowDelete = false;
            oScanEngine.AbortScan = false;
        }

        /// <summary>
        /// Stops the running scan (from the page's Stop button, the main window or a stop
        /// command); the engine ends at the next item and still reports what it found so far.
        /// </summary>
        public void StopScan()
        {
            try
            {
                BStop = true;
                oScanEngine.AbortScan = true;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.StopScan : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Cleans the found items (from the results page's Quarantine and Delete buttons): the
        /// main window quarantines them, or deletes them when bQuarantine is false.
        /// </summary>
        public void CleanFoundItems(bool bQuarantine)
        {
            frmMain oMain = ParentForm as frmMain;
            if (oMain != null)
            {
                oMain.CleanFoundItems(bQuarantine);
            }
        }

        #endregion

        #region Pages

        /// <summary>
        /// The progress page: what is being scanned, the counts so far, the time elapsed (in the
        /// cell "tblProgValue") and the items found so far. oProgress may be null before the first
        /// progress of a scan.
        /// </summary>
        public string CurrentProgressHTML(cProgressArgs oProgress, int nItemsFound, int nThreatLevel)
        {
            m_oLastProgress = oProgress;
            m_nLastItemsFound = nItemsFound;
            m_nLastThreatLevel = nThreatLevel;

            StringBuilder sbDetails = new StringBuilder();
            try
            {
                string sCurrentItem = string.Empty;
                string sArea = string.Empty;
                if (oProgress != null)
                {
                    sCurrentItem = !string.IsNullOrEmpty(oProgress.ScanItem) ? oProgress.ScanItem : oProgress.CustomMessage;
                    sArea = oProgress.ScanArea.ToString();
                }

                sbDetails.Append("<div id=\"divScanProgress\"><table id=\"tblScanProgress\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCAN_TYPE"), oScanEngine.ScanType, "tblScanType"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCAN_AREA"), sArea, "tblScanArea"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCAN_CURRENT_ITEM"), sCurrentItem, "tblCurrentItem"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCANNED_ITEMS"), oScanEngine.FileScanCount, "tblScannedItems"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_AREA_ITEMS_FOUND"), nItemsFound, "tblAreaItemsFound"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_THREAT_LEVEL"), nThreatLevel, "tblThreatLevel"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), TotalItemCount, "tblTotalItemsFound"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TIME_ELAPSED"), TimeElapsed, "tblProgValue"));
                sbDetails.Append("</table>");
                sbDetails.Append("<input type=\"button\" id=\"btnStopScan\" value=\"").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_STOP_SCAN"))).Append("\" onclick=\"window.external.StopScan()\"/>");
                sbDetails.Append("<table id=\"tblFoundItems\">");
                if (webScaner.FoundRows.Any())
                {
                    sbDetails.Append(HeaderRow("UI_SPYWARE_NAME", "UI_THREAT_LEVEL", "UI_ITEM_TYPE", "UI_ITEM"));
                }
                foreach (string sRow in webScaner.FoundRows)
                {
                    sbDetails.Append(sRow);
                }
                sbDetails.Append("</table></div>");
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.CurrentProgressHTML : {1}", this, ex.Message));
            }
            return cScreenPage.Fill(ASP.Properties.Resources.Dlg_SCAN_PROGRESS_HTML, sbDetails.ToString());
        }

        /// <summary>
        /// The results page: each found spyware (in the order of the list) with its most severe
        /// threat level and its items, and, when there are some, the buttons that clean them.
        /// </summary>
        public string LoadResult(Dictionary<string, List<cFoundItems>> dResults)
        {
            StringBuilder sbDetails = new StringBuilder();
            try
            {
                List<KeyValuePair<string, List<cFoundItems>>> lsGroups = (dResults ?? new Dictionary<string, List<cFoundItems>>())
                    .Where(oGroup => oGroup.Value != null)
                    .ToList();
                int nItems = lsGroups.Sum(oGroup => oGroup.Value.Count(oItem => oItem != null));

                sbDetails.Append("<div id=\"divScanResults\"><table id=\"tblResultSummary\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), nItems, "tdResultItems"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCANNED_ITEMS"), oScanEngine.FileScanCount, "tdResultScanned"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TIME_ELAPSED"), TimeElapsed, "tdResultTime"));
                sbDetails.Append("</table>");
                if (nItems > 0)
                {
                    sbDetails.Append("<input type=\"button\" id=\"btnQuarantine\" value=\"").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_QUARANTINE"))).Append("\" onclick=\"window.external.CleanFoundItems(true)\"/>");
                    sbDetails.Append("<input type=\"button\" id=\"btnDelete\" value=\"").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_DELETE"))).Append("\" onclick=\"window.external.CleanFoundItems(false)\"/>");
                }
                sbDetails.Append("<table id=\"tblScanResults\">");
                if (nItems > 0)
                {
                    sbDetails.Append(HeaderRow("UI_SPYWARE_NAME", "UI_THREAT_LEVEL", "UI_INFECTED_ITEMS"));
                }

                foreach (KeyValuePair<string, List<cFoundItems>> oGroup in lsGroups)
                {
                    List<cFoundItems> lsItems = oGroup.Value.Where(oItem => oItem != null).ToList();
                    int nLevel = lsItems.Select(oItem => (int)oItem.ThreatLevel).Where(n => n > 0).DefaultIfEmpty(0).Min();

                    sbDetails.Append("<tr class=\"spyware\"><td>").Append(cScreenPage.Encode(oGroup.Key))
                        .Append("</td><td>").Append(cScreenPage.Encode(nLevel))
                        .Append("</td><td>").Append(cScreenPage.Encode(lsItems.Count)).Append("</td></tr>");

                    foreach (cFoundItems oItem in lsItems)
                    {
                        sbDetails.Append("<tr class=\"item\"><td>").Append(cScreenPage.Encode(oItem.FoundArea))
                            .Append("</td><td>").Append(cScreenPage.Encode(oItem.ThreatLevel))
                            .Append("</td><td>").Append(cScreenPage.Encode(oItem.ItemText())).Append("</td></tr>");
                    }
                }
                sbDetails.Append("</table></div>");
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.LoadResult : {1}", this, ex.Message));
            }
            return cScreenPage.Fill(ASP.Properties.Resources.DLG_HTML_SCAN_RESULTS, sbDetails.ToString());
        }

        /// <summary>
        /// The progress page drawn again with the last progress (after a found item was added).
        /// </summary>
        internal string LastProgressHTML()
        {
            return CurrentProgressHTML(m_oLastProgress, m_nLastItemsFound, m_nLastThreatLevel);
        }

        /// <summary>
        /// Shows the scan's progress in the page (from any thread); see m_dtLastDrawn. The
        /// progress is kept, so the next drawing shows the newest.
        /// </summary>
        public void ShowProgress(cProgressArgs oProgress, int nItemsFound, int nThreatLevel)
        {
            m_oLastProgress = oProgress;
            m_nLastItemsFound = nItemsFound;
            m_nLastThreatLevel = nThreatLevel;
            DrawProgress();
        }

        internal void DrawProgress()
        {
            if ((DateTime.Now - m_dtLastDrawn).TotalSeconds < 1)
            {
                return;
            }
            m_dtLastDrawn = DateTime.Now;
            webScaner.UIThread(() => webScaner.DocumentText = LastProgressHTML());
        }

        /// <summary>
        /// The captions (language keys) of a table's columns.
        /// </summary>
        private static string HeaderRow(params string[] asKeys)
        {
            return "<tr>" + string.Concat(asKeys.Select(sKey => "<th>" + cScreenPage.Encode(cResourceManager.LoadString(sKey)) + "</th>")) + "</tr>";
        }

        private static string FormatElapsed(TimeSpan tsElapsed)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)tsElapsed.TotalHours, tsElapsed.Minutes, tsElapsed.Seconds);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webScaner = new ASP.UserControls.ScanWebBrowser(this);
            this.SuspendLayout();
            // 
            // webScaner
            // 
            this.webScaner.AllowWebBrowserDrop = false;
            this.webScaner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webScaner.IsWebBrowserContextMenuEnabled = false;
            this.webScaner.Location = new System.Drawing.Point(0, 0);
            this.webScaner.MinimumSize = new System.Drawing.Size(20, 20);
            this.webScaner.Name = "webScaner";
            this.webScaner.ScriptErrorsSuppressed = true;
            this.webScaner.Size = new System.Drawing.Size(760, 470);
            this.webScaner.TabIndex = 0;
            this.webScaner.WebBrowserShortcutsEnabled = false;
            // 
            // ucScanner
            // 
            this.Controls.Add(this.webScaner);
            this.Name = "ucScanner";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The page of the scan screen, with the found items of the running scan: InitWebpage starts
    /// it afresh, AddRows adds what the scan finds.
    /// </summary>
    public class ScanWebBrowser : WebBrowser
    {
        private readonly ucScanner m_oScanner;
        private readonly List<string> m_lsFoundRows = new List<string>();

        public ScanWebBrowser(ucScanner oScanner)
        {
            m_oScanner = oScanner;
        }

        /// <summary>
        /// The rows of the items found by the running scan, as the progress page lists them.
        /// </summary>
        internal IEnumerable<string> FoundRows
        {
            get { return m_lsFoundRows; }
        }

        /// <summary>
        /// Starts the page afresh: without found rows, it shows the results of the engine when it
        /// holds some (last results loaded again), else the empty progress of a new scan.
        /// </summary>
        public void InitWebpage()
        {
            try
            {
                m_lsFoundRows.Clear();
                Dictionary<string, List<cFoundItems>> dResults = m_oScanner.oScanEngine.DFinalResultList;
                DocumentText = (dResults != null && dResults.Count > 0) ? m_oScanner.LoadResult(dResults) : m_oScanner.CurrentProgressHTML(null, 0, 0);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitWebpage : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Adds an item the scan found (file, memory, registry or cookie) to the page; in stealth
        /// mode it is kept but the page is not drawn again.
        /// </summary>
        public void AddRows(cFoundItems oFoundItem, bool bStealthMode)
        {
            try
            {
                if (oFoundItem == null)
                {
                    return;
                }
                AddRow(oFoundItem.SpywareName, oFoundItem.ThreatLevel, oFoundItem.FoundArea.ToString(), oFoundItem.ItemText(), !bStealthMode);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.AddRows : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Adds a Windows setting the scan found changed (shown with threat level 4, as the main
        /// window counts it).
        /// </summary>
        public void AddRows(cRegistryDetails oRegistryDetails)
        {
            try
            {
                if (oRegistryDetails == null)
                {
                    return;
                }
                string sKey = string.Join(@"\", new[] { oRegistryDetails.RootKey, oRegistryDetails.RegKey, oRegistryDetails.RegValueName }.Where(s => !string.IsNullOrEmpty(s)));
                AddRow(oRegistryDetails.Section.ToString(), 4, cEnums.eScanArea.WindowsSettings.ToString(), sKey, true);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.AddRows : {1}", this, ex.Message));
            }
        }

        private void AddRow(string sName, int nThreatLevel, string sArea, string sItem, bool bShow)
        {
            m_lsFoundRows.Add(string.Format("<tr class=\"found\"><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                cScreenPage.Encode(sName), cScreenPage.Encode(nThreatLevel), cScreenPage.Encode(sArea), cScreenPage.Encode(sItem)));
            if (bShow)
            {
                m_oScanner.DrawProgress();
            }
        }
    }
}
