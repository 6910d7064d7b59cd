using System;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.Forms
{
    /// <summary>
    /// The help menu the main window opens under its help button: one item for each
    /// eOpenHelpMenuItem (help file, registration, about, update, website, feedback). A click on
    /// an item raises oOpenForm_CloseMe_Event with it, and the main window closes the menu and
    /// does the item's job. The menu closes itself when it loses the focus.
    /// </summary>
    public class frmHelp : Form
    {
        public delegate void delOpenForm(cEnums.eOpenHelpMenuItem eFormToOpen);

        /// <summary>
        /// Raised with the item the user clicked.
        /// </summary>
        public event delOpenForm oOpenForm_CloseMe_Event;

        private System.ComponentModel.IContainer components = null;
        private FlowLayoutPanel flpMenuItems;

        /// <summary>
        /// Set once the menu has had the focus, so that only a later loss of it closes the menu.
        /// </summary>
        private bool m_bActivated;

        public frmHelp()
        {
            InitializeComponent();
            AddMenuItem(cEnums.eOpenHelpMenuItem.HelpFile, "HELP_MENU_HELP_FILE", () => ASP.Properties.Resources.Help_icon);
            AddMenuItem(cEnums.eOpenHelpMenuItem.RegistrationDialog, "HELP_MENU_REGISTRATION", () => ASP.Properties.Resources.unlock_icon);
            AddMenuItem(cEnums.eOpenHelpMenuItem.AboutDialog, "HELP_MENU_ABOUT", () => ASP.Properties.Resources.about_icon);
            AddMenuItem(cEnums.eOpenHelpMenuItem.UpdateDialog, "HELP_MENU_UPDATE", () => ASP.Properties.Resources.Update_icon);
            AddMenuItem(cEnums.eOpenHelpMenuItem.CompanyWebsite, "HELP_MENU_WEBSITE", () => ASP.Properties.Resources.website_icon);
            AddMenuItem(cEnums.eOpenHelpMenuItem.SendFeedback, "HELP_MENU_FEEDBACK", () => ASP.Properties.Resources.feedback);
        }

        /// <summary>
        /// Adds the menu's item for eItem: its text from the language strings, its icon from the
        /// program's resources (none when the resource is missing).
        /// </summary>
        private void AddMenuItem(cEnums.eOpenHelpMenuItem eItem, string sTextKey, Func<Image> oGetIcon)
        {
            Image oIcon = null;
            try
            {
                oIcon = oGetIcon();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.AddMenuItem({1}) : {2}", this, eItem, ex.Message));
            }

            Button btnItem = new Button();
            btnItem.Name = "btn" + eItem;
            btnItem.Tag = eItem;
            btnItem.Text = cResourceManager.LoadString(sTextKey);
            btnItem.Image = oIcon;
            btnItem.ImageAlign = ContentAlignment.MiddleLeft;
            btnItem.TextAlign = ContentAlignment.MiddleLeft;
            btnItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnItem.FlatStyle = FlatStyle.Flat;
            btnItem.FlatAppearance.BorderSize = 0;
            btnItem.Size = new Size(220, 30);
            btnItem.Margin = new Padding(0);
            btnItem.UseVisualStyleBackColor = true;
            btnItem.Click += MenuItem_Click;
            flpMenuItems.Controls.Add(btnItem);
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                cEnums.eOpenHelpMenuItem eItem = (cEnums.eOpenHelpMenuItem)((Control)sender).Tag;
                if (oOpenForm_CloseMe_Event != null)
                {
                    oOpenForm_CloseMe_Event(eItem);
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.MenuItem_Click : {1}", this, ex.Message));
            }
        }

        private void frmHelp_Activated(object sender, EventArgs e)
        {
            m_bActivated = true;
        }

        private void frmHelp_Deactivate(object sender, EventArgs e)
        {
            if (m_bActivated && !IsDisposed)
            {
                Close();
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
            this.flpMenuItems = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flpMenuItems
            // 
            this.flpMenuItems.AutoSize = true;
            this.flpMenuItems.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpMenuItems.BackColor = System.Drawing.Color.White;
            this.flpMenuItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpMenuItems.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpMenuItems.Location = new System.Drawing.Point(1, 1);
            this.flpMenuItems.Name = "flpMenuItems";
            this.flpMenuItems.Size = new System.Drawing.Size(220, 180);
            this.flpMenuItems.TabIndex = 0;
            this.flpMenuItems.WrapContents = false;
            // 
            // frmHelp
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(222, 182);
            this.Controls.Add(this.flpMenuItems);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmHelp";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmHelp";
            this.Activated += new System.EventHandler(this.frmHelp_Activated);
            this.Deactivate += new System.EventHandler(this.frmHelp_Deactivate);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
