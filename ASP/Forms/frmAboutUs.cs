using System;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.Forms
{
    /// <summary>
    /// The about dialog: the product, its version, maker and copyright, the state of the licence
    /// and of the signature database (DLG_aboutus). An unregistered copy is offered registration:
    /// ShowRegistrationForm tells the main window, when the dialog has closed, to open the
    /// registration dialog.
    /// </summary>
    public class frmAboutUs : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webAboutUs;
        private FlowLayoutPanel flpButtons;
        private Button btnClose;
        private Button btnRegister;

        /// <summary>
        /// True when the user chose to register.
        /// </summary>
        public bool ShowRegistrationForm { get; set; }

        public frmAboutUs()
        {
            InitializeComponent();
            Text = cGlobal.GetProductNameFromDesc();
            btnRegister.Text = cResourceManager.LoadString("UI_REGISTER");
            btnClose.Text = cResourceManager.LoadString("UI_CLOSE");
        }

        private static bool IsRegistered
        {
            get { return cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired; }
        }

        private void frmAboutUs_Load(object sender, EventArgs e)
        {
            try
            {
                btnRegister.Visible = !IsRegistered;

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divAboutDetails\"><table id=\"tblAboutDetails\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_PRODUCT"), cGlobal.GetProductNameFromDesc(), "tdProduct"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_VERSION"), cGlobal.GetApplicationVersion(), "tdVersion"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_DATABASE_VERSION"), cGlobal.DATABASE_VERSION, "tdDatabaseVersion"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LICENSE_STATUS"), cResourceManager.LoadString(IsRegistered ? "UI_REGISTERED_FOR_PRODUCT_MSG" : "UI_RESULT_PURCHASE_LICENSE"), "tdLicenseStatus"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_COMPANY"), cGlobal.GetCompanyName(), "tdCompany"));
                sbDetails.Append("</table><p id=\"pCopyright\">").Append(cScreenPage.Encode(cGlobal.GetCopyrightDetails())).Append("</p></div>");

                webAboutUs.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.DLG_aboutus, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.frmAboutUs_Load : {1}", this, ex.Message));
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            ShowRegistrationForm = true;
            Close();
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
            this.webAboutUs = new System.Windows.Forms.WebBrowser();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // webAboutUs
            // 
            this.webAboutUs.AllowWebBrowserDrop = false;
            this.webAboutUs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webAboutUs.IsWebBrowserContextMenuEnabled = false;
            this.webAboutUs.Location = new System.Drawing.Point(0, 0);
            this.webAboutUs.MinimumSize = new System.Drawing.Size(20, 20);
            this.webAboutUs.Name = "webAboutUs";
            this.webAboutUs.ScriptErrorsSuppressed = true;
            this.webAboutUs.Size = new System.Drawing.Size(520, 335);
            this.webAboutUs.TabIndex = 0;
            this.webAboutUs.WebBrowserShortcutsEnabled = false;
            // 
            // flpButtons
            // 
            this.flpButtons.Controls.Add(this.btnClose);
            this.flpButtons.Controls.Add(this.btnRegister);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpButtons.Location = new System.Drawing.Point(0, 335);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Padding = new System.Windows.Forms.Padding(5);
            this.flpButtons.Size = new System.Drawing.Size(520, 45);
            this.flpButtons.TabIndex = 1;
            // 
            // btnClose
            // 
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 25);
            this.btnClose.TabIndex = 0;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(105, 25);
            this.btnRegister.TabIndex = 1;
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // frmAboutUs
            // 
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(520, 380);
            this.Controls.Add(this.webAboutUs);
            this.Controls.Add(this.flpButtons);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAboutUs";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmAboutUs_Load);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
