using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The home screen of the main window: the state of the licence, the last scan and the
    /// signature database, shown in the home page (Dlg_NewHome_Screen_HTML).
    /// </summary>
    public class ucHome : UserControl
    {
        /// <summary>
        /// A date older than this many days is reported with a warning (an old signature
        /// database, a long time since the last scan).
        /// </summary>
        private const int DATE_WARNING_DAYS = 7;

        private System.ComponentModel.IContainer components = null;
        private WebBrowser webHome;

        public ucHome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the home page with the current state. It may be called from any thread; the page
        /// is set on the control's own.
        /// </summary>
        public void loadDetails()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(loadDetails));
                    return;
                }

                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();

                bool bLastScanLoadable;
                int nLastScanWarning;
                string sLastScanDate = DateInStringFormat(oLastScan.LastScanDate, false, out bLastScanLoadable, out nLastScanWarning);

                bool bDatabaseDateLoadable;
                int nDatabaseWarning;
                string sDatabaseDate = DateInStringFormat(cGlobal.DATABASE_DATE, true, out bDatabaseDateLoadable, out nDatabaseWarning);

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divHomeDetails\"><table id=\"tblHomeDetails\">");

                // The licence line: registered and in force, or the purchase message every other
                // copy gets.
                bool bRegistered = cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired;
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LICENSE_STATUS"), cResourceManager.LoadString(bRegistered ? "UI_REGISTERED_FOR_PRODUCT_MSG" : "UI_RESULT_PURCHASE_LICENSE"), "tdLicenseStatus"));

                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LAST_SCAN_DATE"), sLastScanDate, "tdLastScanDate"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_SCANNED_ITEMS"), oLastScan.ObjectScanned, "tdScannedItems"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), oLastScan.FoundItem, "tdInfectedItems"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_TREATED_ITEMS"), oLastScan.CurrentFixedCount, "tdTreatedItems"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_DATABASE_VERSION"), cGlobal.DATABASE_VERSION, "tdDatabaseVersion"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_DATABASE_DATE"), sDatabaseDate, "tdDatabaseDate"));
                sbDetails.Append("</table>");

                // An old scan or an old database is pointed out below the details.
                if (nLastScanWarning == 1 || !bLastScanLoadable)
                {
                    sbDetails.Append("<p id=\"pScanWarning\">").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_SCAN_RECOMMENDED"))).Append("</p>");
                }
                if (nDatabaseWarning == 1 || cGlobal.DATABASE_VERSION == 0)
                {
                    sbDetails.Append("<p id=\"pDatabaseWarning\">").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_UPDATE_RECOMMENDED"))).Append("</p>");
                }
                sbDetails.Append("</div>");

                webHome.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.Dlg_NewHome_Screen_HTML, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.loadDetails : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// The date as the screens show it; bIsDateInvalid is true when the text is not a date
        /// (no database yet, no scan yet).
        /// </summary>
        public string DateInStringFormat(string sDate, bool bIsDatabaseDate, out bool bIsDateInvalid)
        {
            bool bIsLoadable;
            int nWarning;
            string sResult = DateInStringFormat(sDate, bIsDatabaseDate, out bIsLoadable, out nWarning);
            bIsDateInvalid = !bIsLoadable;
            return sResult;
        }

        /// <summary>
        /// The date as the screens show it: a database date as a short date, any other (the date
        /// of a scan) as a long date, in the current culture. bIsLoadable is true when the text is
        /// a date; nWarning is -1 when it is not, 1 when the date is more than
        /// DATE_WARNING_DAYS days old, else 0. Text that is not a date comes back as it is (the
        /// "never" caption when it is empty).
        /// </summary>
        public string DateInStringFormat(string sDate, bool bIsDatabaseDate, out bool bIsLoadable, out int nWarning)
        {
            bIsLoadable = false;
            nWarning = -1;
            try
            {
                DateTime dtDate;
                if (!TryParseDate(sDate, out dtDate))
                {
                    return string.IsNullOrEmpty(sDate) ? cResourceManager.LoadString("RS_CAPT_NEVER") : sDate;
                }

                bIsLoadable = true;
                nWarning = (DateTime.Now - dtDate).TotalDays > DATE_WARNING_DAYS ? 1 : 0;
                return bIsDatabaseDate ? dtDate.ToShortDateString() : dtDate.ToLongDateString();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.DateInStringFormat : {1}", this, ex.Message));
                return sDate;
            }
        }

        /// <summary>
        /// Reads a date written in the current culture (the scan log keeps the long date), in the
        /// invariant culture, or in the plain numeric forms a database date comes in.
        /// </summary>
        private static bool TryParseDate(string sDate, out DateTime dtDate)
        {
            dtDate = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(sDate))
            {
                return false;
            }

            sDate = sDate.Trim();
            DateTimeFormatInfo oCurrent = CultureInfo.CurrentCulture.DateTimeFormat;
            string[] asFormats = new[] { oCurrent.LongDatePattern, oCurrent.ShortDatePattern, "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "dd-MM-yyyy", "dd/MM/yyyy", "yyyy-MM-dd HH:mm:ss" };

            return DateTime.TryParseExact(sDate, asFormats, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dtDate)
                || DateTime.TryParse(sDate, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dtDate)
                || DateTime.TryParse(sDate, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dtDate);
        }

        /// <summary>
        /// Opens the offer page of the home screen (the product website with the campaign
        /// parameters) through the system.
        /// </summary>
        public void LaunchASOLink()
        {
            try
            {
                string sWebsite = cGlobal.COMPANY_WEBSITE;
                if (string.IsNullOrEmpty(sWebsite))
                {
                    cGlobal.oUtils.WriteToFile(string.Format("{0}.LaunchASOLink : no website in the settings", this));
                    return;
                }
                Process.Start(cGlobal.CombineUrl(sWebsite));
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.LaunchASOLink : {1}", this, ex.Message));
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
            this.webHome = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webHome
            // 
            this.webHome.AllowWebBrowserDrop = false;
            this.webHome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webHome.IsWebBrowserContextMenuEnabled = false;
            this.webHome.Location = new System.Drawing.Point(0, 0);
            this.webHome.MinimumSize = new System.Drawing.Size(20, 20);
            this.webHome.Name = "webHome";
            this.webHome.ScriptErrorsSuppressed = true;
            this.webHome.Size = new System.Drawing.Size(760, 470);
            this.webHome.TabIndex = 0;
            this.webHome.WebBrowserShortcutsEnabled = false;
            // 
            // ucHome
            // 
            this.Controls.Add(this.webHome);
            this.Name = "ucHome";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
