using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.Nags
{
    /// <summary>
    /// The trial nag: cleaning what was found needs a licence. It shows the number of infections
    /// in the page of its kind (1 before a scan, 2 after a scan, 3 after a partial clean, 4 on
    /// exit, 5 for a shield; the after-scan page for any other) and offers registration, the
    /// purchase and (unless ShowLearnMore is cleared before it is shown) more information.
    /// ShowRegistrationForm tells the caller, when it has closed, to open the registration
    /// dialog.
    /// </summary>
    public class frmTrailNag : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webNag;
        private FlowLayoutPanel flpButtons;
        private Button btnClose;
        private Button btnBuyNow;
        private Button btnLearnMore;
        private Button btnRegister;

        private readonly int m_nInfectionCount;
        private readonly int m_nNagType;

        /// <summary>
        /// Whether the nag offers more information (set before it is shown).
        /// </summary>
        public bool ShowLearnMore { get; set; }

        /// <summary>
        /// True when the user chose to register.
        /// </summary>
        public bool ShowRegistrationForm { get; set; }

        public frmTrailNag(int nInfectionCount, int nNagType)
        {
            m_nInfectionCount = nInfectionCount;
            m_nNagType = nNagType;
            ShowLearnMore = true;
            InitializeComponent();
            Text = cGlobal.GetProductNameFromDesc();
            btnRegister.Text = cResourceManager.LoadString("UI_REGISTER");
            btnLearnMore.Text = cResourceManager.LoadString("UI_LEARN_MORE");
            btnBuyNow.Text = cResourceManager.LoadString("UI_BUY_NOW");
            btnClose.Text = cResourceManager.LoadString("UI_CLOSE");
        }

        /// <summary>
        /// The page of the nag's kind.
        /// </summary>
        private string NagPage()
        {
            switch (m_nNagType)
            {
                case 1:
                    return ASP.Properties.Resources.Dlg_NAG_BEFORE_HTML;
                case 3:
                    return ASP.Properties.Resources.Dlg_NAG_AFTER_HTML_PARTIALCLEAN;
                case 4:
                    return ASP.Properties.Resources.Dlg_NAG_EXIT_HTML;
                case 5:
                    return ASP.Properties.Resources.Dlg_NAG_SHIELD_HTML;
                default:
                    return ASP.Properties.Resources.Dlg_NAG_AFTER_HTML;
            }
        }

        private void frmTrailNag_Load(object sender, EventArgs e)
        {
            try
            {
                btnLearnMore.Visible = ShowLearnMore;

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divNagDetails\"><table id=\"tblNagDetails\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_INFECTED_ITEMS"), m_nInfectionCount, "tdInfectionCount"));
                sbDetails.Append("</table><p id=\"pPurchase\">").Append(cScreenPage.Encode(cResourceManager.LoadString("UI_RESULT_PURCHASE_LICENSE"))).Append("</p></div>");
                webNag.DocumentText = cScreenPage.Fill(NagPage(), sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.frmTrailNag_Load : {1}", this, ex.Message));
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            ShowRegistrationForm = true;
            Close();
        }

        private void btnLearnMore_Click(object sender, EventArgs e)
        {
            try
            {
                cGlobal.LearnMore();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.btnLearnMore_Click : {1}", this, ex.Message));
            }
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
            this.btnLearnMore = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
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
            this.flpButtons.Controls.Add(this.btnLearnMore);
            this.flpButtons.Controls.Add(this.btnRegister);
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
            this.btnClose.TabIndex = 3;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(105, 25);
            this.btnBuyNow.TabIndex = 2;
            this.btnBuyNow.UseVisualStyleBackColor = true;
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            // 
            // btnLearnMore
            // 
            this.btnLearnMore.Name = "btnLearnMore";
            this.btnLearnMore.Size = new System.Drawing.Size(105, 25);
            this.btnLearnMore.TabIndex = 1;
            this.btnLearnMore.UseVisualStyleBackColor = true;
            this.btnLearnMore.Click += new System.EventHandler(this.btnLearnMore_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(105, 25);
            this.btnRegister.TabIndex = 0;
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // frmTrailNag
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(520, 380);
            this.Controls.Add(this.webNag);
            this.Controls.Add(this.flpButtons);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTrailNag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmTrailNag_Load);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
