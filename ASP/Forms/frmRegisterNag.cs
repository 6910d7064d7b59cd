using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.Nags
{
    /// <summary>
    /// The registration dialog (DLG_Register): the user enters a licence key, which the licence
    /// server is asked about. A key the server accepts is stored and RestartApplication tells the
    /// main window to restart (the licence check at the start then decides); any other answer is
    /// shown with its message and the copy stays as it is.
    /// </summary>
    public class frmRegisterNag : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webRegister;
        private Panel pnlKey;
        private cLabel clblKey;
        private TextBox txtKey;
        private FlowLayoutPanel flpButtons;
        private Button btnClose;
        private Button btnBuyNow;
        private Button btnRegister;

        /// <summary>
        /// The main window the dialog belongs to.
        /// </summary>
        private Form m_oMainForm;

        /// <summary>
        /// True when a key was accepted and stored: the program restarts with it.
        /// </summary>
        public bool RestartApplication { get; set; }

        public frmRegisterNag(ref Form oMainForm)
        {
            m_oMainForm = oMainForm;
            InitializeComponent();
            Text = cGlobal.GetProductNameFromDesc();
            clblKey.Text = cResourceManager.LoadString("UI_LICENSE_KEY");
            btnRegister.Text = cResourceManager.LoadString("UI_REGISTER");
            btnBuyNow.Text = cResourceManager.LoadString("UI_BUY_NOW");
            btnClose.Text = cResourceManager.LoadString("UI_CLOSE");
        }

        private void frmRegisterNag_Load(object sender, EventArgs e)
        {
            try
            {
                // Shown without an owner, the dialog is centred on the main window.
                if (Owner == null && m_oMainForm != null && m_oMainForm.Visible)
                {
                    StartPosition = FormStartPosition.Manual;
                    Location = new Point(m_oMainForm.Left + (m_oMainForm.Width - Width) / 2, m_oMainForm.Top + (m_oMainForm.Height - Height) / 2);
                }

                txtKey.Text = cGlobal.cRegDetails.Key;

                StringBuilder sbDetails = new StringBuilder();
                sbDetails.Append("<div id=\"divRegisterDetails\"><table id=\"tblRegisterDetails\">");
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_PRODUCT"), cGlobal.GetProductNameFromDesc(), "tdProduct"));
                sbDetails.Append(cScreenPage.Row(cResourceManager.LoadString("UI_LICENSE_STATUS"), LicenceText(), "tdLicenseStatus"));
                sbDetails.Append("</table></div>");
                webRegister.DocumentText = cScreenPage.Fill(ASP.Properties.Resources.DLG_Register, sbDetails.ToString());
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.frmRegisterNag_Load : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// The state of the licence in words: registered, expired, or the trial.
        /// </summary>
        private static string LicenceText()
        {
            if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
            {
                return cResourceManager.LoadString("UI_REGISTERED_FOR_PRODUCT_MSG");
            }
            return APIController.GetActivationMessege(cGlobal.cRegDetails.IsExpired ? LICENSE_STATUS.EXPIRED : LICENSE_STATUS.TRIAL);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            string sKey = txtKey.Text.Trim();
            try
            {
                if (string.IsNullOrEmpty(sKey) || !APIController.IsValidKey(sKey))
                {
                    MessageBoxEx.Show(this, APIController.GetActivationMessege(LICENSE_STATUS.FRAUD), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                btnRegister.Enabled = false;
                Cursor = Cursors.WaitCursor;
                string sStatus = APIControllerNew.RegisterApplicationUsingKey(sKey);
                Cursor = Cursors.Default;

                if (sStatus == Convert.ToString(LICENSE_STATUS.ACTIVE))
                {
                    cGlobal.cRegDetails.Key = sKey;
                    APIControllerNew.WriteSecureKeyData(sKey);
                    RestartApplication = true;
                    Close();
                    return;
                }

                MessageBoxEx.Show(this, RefusalMessage(sStatus), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.btnRegister_Click : {1}", this, ex.Message));
            }
            finally
            {
                Cursor = Cursors.Default;
                btnRegister.Enabled = true;
            }
        }

        /// <summary>
        /// Why the key was not accepted: no answer from the server (a connection error), or the
        /// message of the status it gave (a key that is not valid when it gave none).
        /// </summary>
        private static string RefusalMessage(string sStatus)
        {
            if (string.IsNullOrEmpty(sStatus))
            {
                return cResourceManager.LoadString("MSG_CONNECTION_ERROR_OCCURED");
            }

            LICENSE_STATUS eStatus;
            string sMessage = Enum.TryParse(sStatus, out eStatus) ? APIController.GetActivationMessege(eStatus) : string.Empty;
            return string.IsNullOrEmpty(sMessage) ? APIController.GetActivationMessege(LICENSE_STATUS.FRAUD) : sMessage;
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
            this.webRegister = new System.Windows.Forms.WebBrowser();
            this.pnlKey = new System.Windows.Forms.Panel();
            this.clblKey = new System.Windows.Forms.cLabel();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnBuyNow = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.pnlKey.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // webRegister
            // 
            this.webRegister.AllowWebBrowserDrop = false;
            this.webRegister.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webRegister.IsWebBrowserContextMenuEnabled = false;
            this.webRegister.Location = new System.Drawing.Point(0, 0);
            this.webRegister.MinimumSize = new System.Drawing.Size(20, 20);
            this.webRegister.Name = "webRegister";
            this.webRegister.ScriptErrorsSuppressed = true;
            this.webRegister.Size = new System.Drawing.Size(520, 295);
            this.webRegister.TabIndex = 2;
            this.webRegister.WebBrowserShortcutsEnabled = false;
            // 
            // pnlKey
            // 
            this.pnlKey.Controls.Add(this.clblKey);
            this.pnlKey.Controls.Add(this.txtKey);
            this.pnlKey.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlKey.Location = new System.Drawing.Point(0, 295);
            this.pnlKey.Name = "pnlKey";
            this.pnlKey.Size = new System.Drawing.Size(520, 40);
            this.pnlKey.TabIndex = 0;
            // 
            // clblKey
            // 
            this.clblKey.Location = new System.Drawing.Point(10, 11);
            this.clblKey.Name = "clblKey";
            this.clblKey.Size = new System.Drawing.Size(150, 20);
            this.clblKey.TabIndex = 0;
            this.clblKey.UseCompatibleTextRendering = true;
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(165, 8);
            this.txtKey.MaxLength = 64;
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(345, 21);
            this.txtKey.TabIndex = 1;
            // 
            // flpButtons
            // 
            this.flpButtons.Controls.Add(this.btnClose);
            this.flpButtons.Controls.Add(this.btnBuyNow);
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
            // btnRegister
            // 
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(105, 25);
            this.btnRegister.TabIndex = 0;
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // frmRegisterNag
            // 
            this.AcceptButton = this.btnRegister;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(520, 380);
            this.Controls.Add(this.webRegister);
            this.Controls.Add(this.pnlKey);
            this.Controls.Add(this.flpButtons);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegisterNag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmRegisterNag_Load);
            this.pnlKey.ResumeLayout(false);
            this.pnlKey.PerformLayout();
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
