using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.Nags
{
    /// <summary>
    /// The nag an unregistered copy gets once its free 24 hours are over (AfterFree24CleanNag):
    /// scanning and cleaning now need a licence, which it offers to buy. With StartFreeClean set
    /// before it is shown, it also offers the free clean (and closes with DialogResult.OK when
    /// the user takes it).
    /// </summary>
    public class AfterFree24HoursCleanNag : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webNag;
        private FlowLayoutPanel flpButtons;
        private Button btnClose;
        private Button btnBuyNow;
        private Button btnStartFreeClean;

        /// <summary>
        /// Whether the nag offers the free clean.
        /// </summary>
        public bool StartFreeClean { get; set; }

        public AfterFree24HoursCleanNag()
        {
            InitializeComponent();
            Text = cGlobal.GetProductNameFromDesc();
            btnStartFreeClean.Text = cResourceManager.LoadString("UI_START_FREE_CLEAN");
            btnBuyNow.Text = cResourceManager.LoadString("UI_BUY_NOW");
            btnClose.Text = cResourceManager.LoadString("UI_CLOSE");
        }

        private void AfterFree24HoursCleanNag_Load(object sender, EventArgs e)
        {
            try
            {
                btnStartFreeClean.Visible = StartFreeClean;

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divNagDetails\"><p id=\"pFreePeriodOver\">")
                    .Append(cScreenPage.Encode(cResourceManager.LoadString("UI_RESULT_PURCHASE_LICENSE")))
                    .Append("</p></div>");
                webNag.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.AfterFree24CleanNag, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.Load : {1}", this, ex.Message));
            }
        }

        private void btnStartFreeClean_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnBuyNow_Click(object sender, EventArgs e)
        {
            try
            {
                cGlobal.BuyNow();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.btnBuyNow_Click : {1}", this, ex.Message));
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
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
            this.webNag = new System.Windows.Forms.WebBrowser();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnBuyNow = new System.Windows.Forms.Button();
            this.btnStartFreeClean = new System.Windows.Forms.Button();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // webNag
            // 
            this.webNag.AllowWebBrowserDrop = false;
            this.webNag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webNag.IsWebBrowserContextMenuEnabled = false;
            this.webNag.Location = new System.Drawing.Point(0, 0);
            this.webNag.MinimumSize = new System.Drawing.Size(20, 20);
            this.webNag.Name = "webNag";
            this.webNag.ScriptErrorsSuppressed = true;
            this.webNag.Size = new System.Drawing.Size(520, 335);
            this.webNag.TabIndex = 1;
            this.webNag.WebBrowserShortcutsEnabled = false;
            // 
            // flpButtons
            // 
            this.flpButtons.Controls.Add(this.btnClose);
            this.flpButtons.Controls.Add(this.btnBuyNow);
            this.flpButtons.Controls.Add(this.btnStartFreeClean);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpButtons.Location = new System.Drawing.Point(0, 335);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Padding = new System.Windows.Forms.Padding(5);
            this.flpButtons.Size = new System.Drawing.Size(520, 45);
            this.flpButtons.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 25);
            this.btnClose.TabIndex = 2;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(105, 25);
            this.btnBuyNow.TabIndex = 1;
            this.btnBuyNow.UseVisualStyleBackColor = true;
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            // 
            // btnStartFreeClean
            // 
            this.btnStartFreeClean.Name = "btnStartFreeClean";
            this.btnStartFreeClean.Size = new System.Drawing.Size(130, 25);
            this.btnStartFreeClean.TabIndex = 0;
            this.btnStartFreeClean.UseVisualStyleBackColor = true;
            this.btnStartFreeClean.Click += new System.EventHandler(this.btnStartFreeClean_Click);
            // 
            // AfterFree24HoursCleanNag
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(520, 380);
            this.Controls.Add(this.webNag);
            this.Controls.Add(this.flpButtons);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AfterFree24HoursCleanNag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.AfterFree24HoursCleanNag_Load);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
