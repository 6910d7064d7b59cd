using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The quarantine screen of the main window: the quarantined items, read through the scan
    /// engine, of which the checked ones are restored to their paths or deleted from the
    /// quarantine; the engine's quarantine events report the progress.
    /// </summary>
    public class ucQuarantine : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private cLabel clblQuarantineTitle;
        private ListView lvQuarantine;
        private ColumnHeader chSpywareName;
        private ColumnHeader chItem;
        private ColumnHeader chType;
        private Button btnRestore;
        private Button btnDelete;
        private cLabel clblQuarantineStatus;
        private BackgroundWorker bgQuarantine;

        /// <summary>
        /// The engine that keeps the quarantine; made when the screen is first opened.
        /// </summary>
        private cScanEngine oScanEngine;

        /// <summary>
        /// The list the engine last reported.
        /// </summary>
        private List<cFoundItems> m_lsQuarantined = new List<cFoundItems>();

        public ucQuarantine()
        {
            InitializeComponent();
            clblQuarantineTitle.Text = cResourceManager.LoadString("QUAR_ITEMS");
            chSpywareName.Text = cResourceManager.LoadString("UI_SPYWARE_NAME");
            chItem.Text = cResourceManager.LoadString("UI_ITEM");
            chType.Text = cResourceManager.LoadString("UI_ITEM_TYPE");
            btnRestore.Text = cResourceManager.LoadString("UI_RESTORE");
            btnDelete.Text = cResourceManager.LoadString("UI_DELETE");
        }

        /// <summary>
        /// Opens the screen: lists what the quarantine holds. It may be called from any thread.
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

                if (oScanEngine == null)
                {
                    oScanEngine = new cScanEngine();
                    oScanEngine.OnQuarantineListReceived += oScanEngine_OnQuarantineListReceived;
                    oScanEngine.oShowQuarantineRestoreInitEvent += ShowStatus;
                    oScanEngine.oShowQuarantineRestoreProgressEvent += ShowProgress;
                    oScanEngine.oShowQuarantineRestoreFinishedEvent += ShowStatus;
                    oScanEngine.oShowQuarantineDeleteInitEvent += ShowStatus;
                    oScanEngine.oShowQuarantineDeleteProgressEvent += ShowProgress;
                    oScanEngine.oShowQuarantineDeleteFinishedEvent += ShowStatus;
                }

                if (!bgQuarantine.IsBusy)
                {
                    clblQuarantineStatus.Text = string.Empty;
                }
                LoadQuarantineList();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitControl : {1}", this, ex.Message));
            }
        }

        private void LoadQuarantineList()
        {
            m_lsQuarantined = new List<cFoundItems>();
            oScanEngine.RaiseQuarantineListEvent();

            lvQuarantine.BeginUpdate();
            lvQuarantine.Items.Clear();
            foreach (cFoundItems oItem in m_lsQuarantined)
            {
                ListViewItem oRow = new ListViewItem(new[] { oItem.SpywareName, oItem.DisplayValue, oItem.FoundType.ToString() });
                oRow.Tag = oItem.DisplayValue;
                lvQuarantine.Items.Add(oRow);
            }
            lvQuarantine.EndUpdate();

            bool bIdle = !bgQuarantine.IsBusy;
            btnRestore.Enabled = btnDelete.Enabled = bIdle && lvQuarantine.Items.Count > 0;
        }

        private void oScanEngine_OnQuarantineListReceived(List<cFoundItems> oLsQItems)
        {
            // The engine empties its list once the event has run, so the items are copied.
            m_lsQuarantined = new List<cFoundItems>(oLsQItems);
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            RunOnChecked(true);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            RunOnChecked(false);
        }

        /// <summary>
        /// Restores or deletes the checked items: the engine takes their paths joined by ';'.
        /// </summary>
        private void RunOnChecked(bool bRestore)
        {
            try
            {
                List<string> lsPaths = lvQuarantine.CheckedItems.Cast<ListViewItem>().Select(oRow => Convert.ToString(oRow.Tag)).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
                if (lsPaths.Count == 0 || bgQuarantine.IsBusy)
                {
                    return;
                }

                btnRestore.Enabled = btnDelete.Enabled = false;
                bgQuarantine.RunWorkerAsync(new object[] { bRestore, string.Join(";", lsPaths) });
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.RunOnChecked : {1}", this, ex.Message));
            }
        }

        private void bgQuarantine_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] aoArgs = (object[])e.Argument;
            string sPaths = (string)aoArgs[1];
            if ((bool)aoArgs[0])
            {
                oScanEngine.QuarantineRestoreSpyware(sPaths);
            }
            else
            {
                oScanEngine.QuarantineDeleteSpyware(sPaths);
            }
        }

        private void bgQuarantine_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.bgQuarantine : {1}", this, e.Error.Message));
            }
            LoadQuarantineList();
        }

        private void ShowProgress(cProgressArgs oProgress)
        {
            ShowStatus(oProgress == null ? string.Empty : oProgress.CustomMessage);
        }

        /// <summary>
        /// Shows a message of the engine (from its thread) under the list.
        /// </summary>
        private void ShowStatus(string sMessage)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new Action<string>(ShowStatus), sMessage);
                    return;
                }
                clblQuarantineStatus.Text = sMessage ?? string.Empty;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.ShowStatus : {1}", this, ex.Message));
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
            this.clblQuarantineTitle = new System.Windows.Forms.cLabel();
            this.lvQuarantine = new System.Windows.Forms.ListView();
            this.chSpywareName = new System.Windows.Forms.ColumnHeader();
            this.chItem = new System.Windows.Forms.ColumnHeader();
            this.chType = new System.Windows.Forms.ColumnHeader();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.clblQuarantineStatus = new System.Windows.Forms.cLabel();
            this.bgQuarantine = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // clblQuarantineTitle
            // 
            this.clblQuarantineTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblQuarantineTitle.Location = new System.Drawing.Point(20, 15);
            this.clblQuarantineTitle.Name = "clblQuarantineTitle";
            this.clblQuarantineTitle.Size = new System.Drawing.Size(560, 22);
            this.clblQuarantineTitle.TabIndex = 0;
            this.clblQuarantineTitle.UseCompatibleTextRendering = true;
            // 
            // lvQuarantine
            // 
            this.lvQuarantine.CheckBoxes = true;
            this.lvQuarantine.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chSpywareName,
            this.chItem,
            this.chType});
            this.lvQuarantine.FullRowSelect = true;
            this.lvQuarantine.HideSelection = false;
            this.lvQuarantine.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvQuarantine.Location = new System.Drawing.Point(20, 45);
            this.lvQuarantine.Name = "lvQuarantine";
            this.lvQuarantine.Size = new System.Drawing.Size(560, 420);
            this.lvQuarantine.TabIndex = 1;
            this.lvQuarantine.UseCompatibleStateImageBehavior = false;
            this.lvQuarantine.View = System.Windows.Forms.View.Details;
            // 
            // chSpywareName
            // 
            this.chSpywareName.Width = 150;
            // 
            // chItem
            // 
            this.chItem.Width = 300;
            // 
            // chType
            // 
            this.chType.Width = 90;
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestore.Enabled = false;
            this.btnRestore.Location = new System.Drawing.Point(360, 475);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(105, 25);
            this.btnRestore.TabIndex = 2;
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(475, 475);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(105, 25);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // clblQuarantineStatus
            // 
            this.clblQuarantineStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clblQuarantineStatus.AutoEllipsis = true;
            this.clblQuarantineStatus.Location = new System.Drawing.Point(20, 510);
            this.clblQuarantineStatus.Name = "clblQuarantineStatus";
            this.clblQuarantineStatus.Size = new System.Drawing.Size(560, 40);
            this.clblQuarantineStatus.TabIndex = 4;
            this.clblQuarantineStatus.UseCompatibleTextRendering = true;
            // 
            // bgQuarantine
            // 
            this.bgQuarantine.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgQuarantine_DoWork);
            this.bgQuarantine.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgQuarantine_RunWorkerCompleted);
            // 
            // ucQuarantine
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.clblQuarantineTitle);
            this.Controls.Add(this.lvQuarantine);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.clblQuarantineStatus);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucQuarantine";
            this.Size = new System.Drawing.Size(600, 568);
            this.ResumeLayout(false);
        }
    }
}
