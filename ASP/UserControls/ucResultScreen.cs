using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The result screen of the main window: the items the last scan found, as the scan screen
    /// lists them (DLG_HTML_SCAN_RESULTS).
    /// </summary>
    public class ucResultScreen : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webResultScreen;

        public ucResultScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the results of the scan the main window's scan screen holds, or, when it holds
        /// none (after a restart), those of the last scan's log. It may be called from any
        /// thread; the page is set on the control's own.
        /// </summary>
        public void LoadScreen()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(LoadScreen));
                    return;
                }

                frmMain oMain = ParentForm as frmMain;
                ucScanner oScanner = oMain != null ? oMain.oScannerUI : null;
                if (oScanner == null)
                {
                    cGlobal.oUtils.WriteToFile(string.Format("{0}.LoadScreen : no scan screen", this));
                    return;
                }

                Dictionary<string, List<cFoundItems>> dResults = oScanner.oScanEngine.DFinalResultList;
                if (dResults == null || dResults.Count == 0)
                {
                    dResults = new Dictionary<string, List<cFoundItems>>();
                    string sLogPath = cGlobal.oScanSettings.ShowLastScanLogDetails().LogPath;
                    if (!string.IsNullOrEmpty(sLogPath) && File.Exists(sLogPath))
                    {
                        new cSerializer().DeserializeFromXML(ref dResults, sLogPath);
                    }
                }

                // The page's Quarantine and Delete buttons clean through the scan screen.
                webResultScreen.ObjectForScripting = oScanner;
                webResultScreen.DocumentText = oScanner.LoadResult(dResults);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.LoadScreen : {1}", this, ex.Message));
            }
        }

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
            this.webResultScreen = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webResultScreen
            // 
            this.webResultScreen.AllowWebBrowserDrop = false;
            this.webResultScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webResultScreen.IsWebBrowserContextMenuEnabled = false;
            this.webResultScreen.Location = new System.Drawing.Point(0, 0);
            this.webResultScreen.MinimumSize = new System.Drawing.Size(20, 20);
            this.webResultScreen.Name = "webResultScreen";
            this.webResultScreen.ScriptErrorsSuppressed = true;
            this.webResultScreen.Size = new System.Drawing.Size(760, 470);
            this.webResultScreen.TabIndex = 0;
            this.webResultScreen.WebBrowserShortcutsEnabled = false;
            // 
            // ucResultScreen
            // 
            this.Controls.Add(this.webResultScreen);
            this.Name = "ucResultScreen";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
