using System;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The cleaner screen of the main window: the progress of a clean (quarantine or removal of
    /// the found items), which the main window reports in its title, its progress bar and the
    /// item being cleaned; between cleans, what the last clean did.
    /// </summary>
    public class ucCleaner : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public cLabel clblCleanTitle;
        public ProgressBar prgBarClean;
        public cLabel clblCleanItem;

        public ucCleaner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares the screen when it is opened. While a clean (or other work) runs the screen
        /// keeps the progress the clean reports; else it shows the last clean's count with an
        /// empty progress bar. It may be called from any thread.
        /// </summary>
        public void InitControl()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(InitControl));
                    return;
                }

                if (cGlobal.isAppBusy())
                {
                    return;
                }

                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();
                prgBarClean.Style = ProgressBarStyle.Blocks;
                prgBarClean.Minimum = 0;
                prgBarClean.Maximum = 100;
                prgBarClean.Value = 0;
                clblCleanTitle.Text = cResourceManager.LoadString("UI_TREATED_ITEMS");
                clblCleanItem.Text = string.Format("{0} / {1}", oLastScan.CurrentFixedCount, oLastScan.FoundItem);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitControl : {1}", this, ex.Message));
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
            this.clblCleanTitle = new System.Windows.Forms.cLabel();
            this.prgBarClean = new System.Windows.Forms.ProgressBar();
            this.clblCleanItem = new System.Windows.Forms.cLabel();
            this.SuspendLayout();
            // 
            // clblCleanTitle
            // 
            this.clblCleanTitle.AutoEllipsis = true;
            this.clblCleanTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblCleanTitle.Location = new System.Drawing.Point(30, 40);
            this.clblCleanTitle.Name = "clblCleanTitle";
            this.clblCleanTitle.Size = new System.Drawing.Size(540, 24);
            this.clblCleanTitle.TabIndex = 0;
            this.clblCleanTitle.UseCompatibleTextRendering = true;
            // 
            // prgBarClean
            // 
            this.prgBarClean.Location = new System.Drawing.Point(30, 80);
            this.prgBarClean.Name = "prgBarClean";
            this.prgBarClean.Size = new System.Drawing.Size(540, 20);
            this.prgBarClean.TabIndex = 1;
            // 
            // clblCleanItem
            // 
            this.clblCleanItem.AutoEllipsis = true;
            this.clblCleanItem.Location = new System.Drawing.Point(30, 115);
            this.clblCleanItem.Name = "clblCleanItem";
            this.clblCleanItem.Size = new System.Drawing.Size(540, 40);
            this.clblCleanItem.TabIndex = 2;
            this.clblCleanItem.UseCompatibleTextRendering = true;
            // 
            // ucCleaner
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.clblCleanTitle);
            this.Controls.Add(this.prgBarClean);
            this.Controls.Add(this.clblCleanItem);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucCleaner";
            this.Size = new System.Drawing.Size(600, 568);
            this.ResumeLayout(false);
        }
    }
}
