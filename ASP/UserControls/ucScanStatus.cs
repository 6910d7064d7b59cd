using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The scan status screen of the main window: the details of the last scan from the scan log
    /// (DLG_HTML_LAST_SCAN_INFO).
    /// </summary>
    public class ucScanStatus : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webScanStatus;

        public ucScanStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the details of the last scan. It may be called from any thread (the end of a
        /// scan calls it from the scan's); the page is set on the control's own.
        /// </summary>
        public void LoadAllDetails()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(LoadAllDetails));
                    return;
                }

                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divLastScanInfo\"><table id=\"tblLastScanInfo\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LAST_SCAN_DATE"), oLastScan.LastScanDate, "tdLastScanDate"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCANNED_ITEMS"), oLastScan.ObjectScanned, "tdObjectsScanned"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), oLastScan.FoundItem, "tdItemsFound"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TREATED_ITEMS"), oLastScan.CurrentFixedCount, "tdItemsFixed"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TOTAL_TREATED_ITEMS"), oLastScan.TotalFixedCount, "tdTotalFixed"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_THREAT_LEVEL"), oLastScan.MaxDamageLevel, "tdRiskLevel"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TIME_ELAPSED"), oLastScan.TimeElapsed, "tdTimeElapsed"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_DATABASE_VERSION"), oLastScan.DbVersion, "tdDatabaseVersion"));
                sbDetails.Append("</table></div>");

                webScanStatus.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.DLG_HTML_LAST_SCAN_INFO, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.LoadAllDetails : {1}", this, ex.Message));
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
            this.webScanStatus = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webScanStatus
            // 
            this.webScanStatus.AllowWebBrowserDrop = false;
            this.webScanStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webScanStatus.IsWebBrowserContextMenuEnabled = false;
            this.webScanStatus.Location = new System.Drawing.Point(0, 0);
            this.webScanStatus.MinimumSize = new System.Drawing.Size(20, 20);
            this.webScanStatus.Name = "webScanStatus";
            this.webScanStatus.ScriptErrorsSuppressed = true;
            this.webScanStatus.Size = new System.Drawing.Size(760, 470);
            this.webScanStatus.TabIndex = 0;
            this.webScanStatus.WebBrowserShortcutsEnabled = false;
            // 
            // ucScanStatus
            // 
            this.Controls.Add(this.webScanStatus);
            this.Name = "ucScanStatus";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
