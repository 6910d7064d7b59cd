using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The finish screen of the main window shown when a clean has ended: what the last scan
    /// found and what was cleaned (DLG_FINISH_CLEANED).
    /// </summary>
    public class ucFinishClean : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webFinishClean;

        public ucFinishClean()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the details of the last scan from the scan log. It may be called from any
        /// thread; the page is set on the control's own.
        /// </summary>
        public void refreshDetails()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(refreshDetails));
                    return;
                }

                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divFinishCleaned\"><table>");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LAST_SCAN_DATE"), oLastScan.LastScanDate, "tdLastScanDate"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), oLastScan.FoundItem, "tdItemsFound"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TREATED_ITEMS"), oLastScan.CurrentFixedCount, "tdItemsCleaned"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TOTAL_TREATED_ITEMS"), oLastScan.TotalFixedCount, "tdTotalCleaned"));
                sbDetails.Append("</table>");
                // A clean that finishes at the next start or log-on says so.
                if (cGlobal.SHOW_REBOOT_CLEAN_MESSAGE || cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE)
                {
                    sbDetails.Append("<p id=\"pRestartToClean\">").Append(cScreenPage.Encode(cResourceManager.LoadString(cGlobal.SHOW_REBOOT_CLEAN_MESSAGE ? "UI_REBOOT_TO_CLEAN" : "UI_LOGOFF_TO_CLEAN"))).Append("</p>");
                }
                sbDetails.Append("</div>");

                webFinishClean.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.DLG_FINISH_CLEANED, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.refreshDetails : {1}", this, ex.Message));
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
            this.webFinishClean = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webFinishClean
            // 
            this.webFinishClean.AllowWebBrowserDrop = false;
            this.webFinishClean.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webFinishClean.IsWebBrowserContextMenuEnabled = false;
            this.webFinishClean.Location = new System.Drawing.Point(0, 0);
            this.webFinishClean.MinimumSize = new System.Drawing.Size(20, 20);
            this.webFinishClean.Name = "webFinishClean";
            this.webFinishClean.ScriptErrorsSuppressed = true;
            this.webFinishClean.Size = new System.Drawing.Size(760, 470);
            this.webFinishClean.TabIndex = 0;
            this.webFinishClean.WebBrowserShortcutsEnabled = false;
            // 
            // ucFinishClean
            // 
            this.Controls.Add(this.webFinishClean);
            this.Name = "ucFinishClean";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
