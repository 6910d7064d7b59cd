namespace AppManager
{
    partial class frmScheduleNag
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSelectAction = new System.Windows.Forms.Label();
            this.lblSchTitle = new System.Windows.Forms.Label();
            this.cboSchedule = new System.Windows.Forms.ComboBox();
            this.webScheduleNag = new System.Windows.Forms.WebBrowser();
            this.cBtnCustomScan = new System.Windows.Forms.cMultiResButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnCustomScan)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::AppManager.Properties.Resources.toast_popup_icon;
            this.panel1.Controls.Add(this.cBtnCustomScan);
            this.panel1.Controls.Add(this.lblSelectAction);
            this.panel1.Controls.Add(this.lblSchTitle);
            this.panel1.Controls.Add(this.cboSchedule);
            this.panel1.Controls.Add(this.webScheduleNag);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(254, 193);
            this.panel1.TabIndex = 0;
            // 
            // lblSelectAction
            // 
            this.lblSelectAction.AutoSize = true;
            this.lblSelectAction.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectAction.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSelectAction.Location = new System.Drawing.Point(30, 83);
            this.lblSelectAction.Name = "lblSelectAction";
            this.lblSelectAction.Size = new System.Drawing.Size(34, 17);
            this.lblSelectAction.TabIndex = 3;
            this.lblSelectAction.Text = "label1";
            this.lblSelectAction.UseCompatibleTextRendering = true;
            // 
            // lblSchTitle
            // 
            this.lblSchTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSchTitle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblSchTitle.Location = new System.Drawing.Point(15, 56);
            this.lblSchTitle.Name = "lblSchTitle";
            this.lblSchTitle.Size = new System.Drawing.Size(227, 27);
            this.lblSchTitle.TabIndex = 2;
            this.lblSchTitle.Text = "Hi user here is your next scheduled event, see you next time user!";
            this.lblSchTitle.UseCompatibleTextRendering = true;
            // 
            // cboSchedule
            // 
            this.cboSchedule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSchedule.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cboSchedule.FormattingEnabled = true;
            this.cboSchedule.Location = new System.Drawing.Point(33, 104);
            this.cboSchedule.Name = "cboSchedule";
            this.cboSchedule.Size = new System.Drawing.Size(186, 23);
            this.cboSchedule.TabIndex = 1;
            // 
            // webScheduleNag
            // 
            this.webScheduleNag.AllowNavigation = false;
            this.webScheduleNag.AllowWebBrowserDrop = false;
            this.webScheduleNag.Location = new System.Drawing.Point(185, 163);
            this.webScheduleNag.MinimumSize = new System.Drawing.Size(20, 20);
            this.webScheduleNag.Name = "webScheduleNag";
            this.webScheduleNag.ScrollBarsEnabled = false;
            this.webScheduleNag.Size = new System.Drawing.Size(61, 20);
            this.webScheduleNag.TabIndex = 0;
            this.webScheduleNag.Visible = false;
            // 
            // cBtnCustomScan
            // 
            this.cBtnCustomScan.DecreaseFontSizeAccordingToContent = true;
            this.cBtnCustomScan.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cBtnCustomScan.DisabledFont = null;
            this.cBtnCustomScan.DisabledForeColor = System.Drawing.Color.Black;
            this.cBtnCustomScan.DisabledIcon = null;
            this.cBtnCustomScan.DownFont = null;
            this.cBtnCustomScan.DownForeColor = System.Drawing.Color.White;
            this.cBtnCustomScan.DownIcon = null;
            this.cBtnCustomScan.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cBtnCustomScan.ForeColor = System.Drawing.Color.White;
            this.cBtnCustomScan.HoverFont = null;
            this.cBtnCustomScan.HoverForeColor = System.Drawing.Color.White;
            this.cBtnCustomScan.HoverIcon = null;
            this.cBtnCustomScan.IconLeft = 0F;
            this.cBtnCustomScan.IconTop = 0F;
            this.cBtnCustomScan.ImageContainsDisableImage = true;
            this.cBtnCustomScan.LeftImage = global::AppManager.Properties.Resources.greenbtn_left;
            this.cBtnCustomScan.Location = new System.Drawing.Point(69, 136);
            this.cBtnCustomScan.MiddleImage = global::AppManager.Properties.Resources.greenbtn_middle;
            this.cBtnCustomScan.MinimumFontSize = 7F;
            this.cBtnCustomScan.Name = "cBtnCustomScan";
            this.cBtnCustomScan.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cBtnCustomScan.NormalForeColor = System.Drawing.Color.White;
            this.cBtnCustomScan.NormalIcon = null;
            this.cBtnCustomScan.RightImage = global::AppManager.Properties.Resources.greenbtn_right;
            this.cBtnCustomScan.Size = new System.Drawing.Size(110, 28);
            this.cBtnCustomScan.TabIndex = 22;
            this.cBtnCustomScan.TabStop = false;
            this.cBtnCustomScan.Text = "Do Custom Scan";
            this.cBtnCustomScan.TextLeft = 0F;
            this.cBtnCustomScan.TextTop = 0F;
            this.cBtnCustomScan.ThreePartImage = true;
            this.cBtnCustomScan.UseIconLeft = false;
            this.cBtnCustomScan.UseIconTop = false;
            this.cBtnCustomScan.UseTextLeft = false;
            this.cBtnCustomScan.UseTextTop = false;
            this.cBtnCustomScan.Click += new System.EventHandler(this.cBtnCustomScan_Click);
            // 
            // frmScheduleNag
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(254, 193);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmScheduleNag";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Quick Heal";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnCustomScan)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.WebBrowser webScheduleNag;
        private System.Windows.Forms.ComboBox cboSchedule;
        private System.Windows.Forms.Label lblSelectAction;
        private System.Windows.Forms.Label lblSchTitle;
        private System.Windows.Forms.cMultiResButton cBtnCustomScan;
    }
}
