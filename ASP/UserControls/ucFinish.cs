using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The finish screen of the main window, shown when a scan has ended: what the last scan
    /// found and did (Dlg_Finish_Screen_HTML).
    /// </summary>
    public class ucFinish : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webFinish;

        public ucFinish()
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
                sbDetails.Append("<div id=\"divFinishDetails\"><table>");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LAST_SCAN_DATE"), oLastScan.LastScanDate, "tdLastScanDate"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCANNED_ITEMS"), oLastScan.ObjectScanned, "tdObjectsScanned"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), oLastScan.FoundItem, "tdItemsFound"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_THREAT_LEVEL"), oLastScan.MaxDamageLevel, "tdRiskLevel"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TIME_ELAPSED"), oLastScan.TimeElapsed, "tdTimeElapsed"));
                sbDetails.Append("</table>");
                // Found items that are still there are pointed out.
                if (oLastScan.FoundItem > oLastScan.CurrentFixedCount)
                {
                    sbDetails.Append("<p id=\"pItemsToClean\">").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_UNTREATED_ITEMS"))).Append(": ").Append(cScreenPage.Encode(oLastScan.FoundItem - oLastScan.CurrentFixedCount)).Append("</p>");
                }
                sbDetails.Append("</div>");

                webFinish.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.Dlg_Finish_Screen_HTML, sbDetails.ToString());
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
            this.webFinish = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webFinish
            // 
            this.webFinish.AllowWebBrowserDrop = false;
            this.webFinish.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webFinish.IsWebBrowserContextMenuEnabled = false;
            this.webFinish.Location = new System.Drawing.Point(0, 0);
            this.webFinish.MinimumSize = new System.Drawing.Size(20, 20);
            this.webFinish.Name = "webFinish";
            this.webFinish.ScriptErrorsSuppressed = true;
            this.webFinish.Size = new System.Drawing.Size(760, 470);
            this.webFinish.TabIndex = 0;
            this.webFinish.WebBrowserShortcutsEnabled = false;
            // 
            // ucFinish
            // 
            this.Controls.Add(this.webFinish);
            this.Name = "ucFinish";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
