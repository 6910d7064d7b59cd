namespace ASP.UserControls
{
    partial class ucSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ucSettings()
        {
            InitializeComponent();
        }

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlSettingsTabs = new System.Windows.Forms.Panel();
            this.cTabScanSettings = new System.Windows.Forms.RadioButton();
            this.cTabExclusion = new System.Windows.Forms.RadioButton();
            this.cTabSchedule = new System.Windows.Forms.RadioButton();
            this.cTabGeneral = new System.Windows.Forms.RadioButton();
            this.cTabUpdateSettings = new System.Windows.Forms.RadioButton();
            this.cTabMainSettings = new ASP.CustomControls.cTabControl();
            this.tpScanSettings = new System.Windows.Forms.TabPage();
            this.tpExclusion = new System.Windows.Forms.TabPage();
            this.tpSchedule = new System.Windows.Forms.TabPage();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpUpdateSettings = new System.Windows.Forms.TabPage();
            this.rbDeepScan = new System.Windows.Forms.RadioButton();
            this.rbCustomScan = new System.Windows.Forms.RadioButton();
            this.chkFileSystem = new System.Windows.Forms.CheckBox();
            this.chkRegistry = new System.Windows.Forms.CheckBox();
            this.chkCookies = new System.Windows.Forms.CheckBox();
            this.chkMemory = new System.Windows.Forms.CheckBox();
            this.chkWindowsSettings = new System.Windows.Forms.CheckBox();
            this.chkLstCustomPath = new System.Windows.Forms.CheckedListBox();
            this.cbtnCustomScanApply = new System.Windows.Forms.cMultiResButton();
            this.cbtnStartCustomScan = new System.Windows.Forms.cMultiResButton();
            this.chklstExclusion = new System.Windows.Forms.CheckedListBox();
            this.cBtnExcAddFolder = new System.Windows.Forms.cMultiResButton();
            this.cBtnExcAddFile = new System.Windows.Forms.cMultiResButton();
            this.cBtnExcDelete = new System.Windows.Forms.cMultiResButton();
            this.pnlScheduleType = new System.Windows.Forms.Panel();
            this.rdNoTask = new System.Windows.Forms.RadioButton();
            this.rdOnce = new System.Windows.Forms.RadioButton();
            this.rdDaily = new System.Windows.Forms.RadioButton();
            this.rdWeekly = new System.Windows.Forms.RadioButton();
            this.grpSelectDay = new System.Windows.Forms.GroupBox();
            this.chkMonday = new System.Windows.Forms.CheckBox();
            this.chkTuesday = new System.Windows.Forms.CheckBox();
            this.chkWednesday = new System.Windows.Forms.CheckBox();
            this.chkThursday = new System.Windows.Forms.CheckBox();
            this.chkFriday = new System.Windows.Forms.CheckBox();
            this.chkSaturday = new System.Windows.Forms.CheckBox();
            this.ChkSunday = new System.Windows.Forms.CheckBox();
            this.cplScheduleDateTime = new ScanEngine.UIControls.CustomPanel();
            this.dtPicker = new System.Windows.Forms.DateTimePicker();
            this.timePicker = new System.Windows.Forms.DateTimePicker();
            this.grpScheduleScanType = new System.Windows.Forms.GroupBox();
            this.Schedule_optCompleteScan = new System.Windows.Forms.RadioButton();
            this.Schedule_optCustomScan = new System.Windows.Forms.RadioButton();
            this.lblSchdeuleInfoCaption = new System.Windows.Forms.cLabel();
            this.cBtnScheduleApply = new System.Windows.Forms.cMultiResButton();
            this.chkGenScanCompress = new System.Windows.Forms.CheckBox();
            this.chkGenFth = new System.Windows.Forms.CheckBox();
            this.cboProgramControl = new System.Windows.Forms.ComboBox();
            this.cboGenLanguage = new System.Windows.Forms.ComboBox();
            this.cBtnSaveGenSettings = new System.Windows.Forms.cMultiResButton();
            this.chkAutoUpdate = new System.Windows.Forms.CheckBox();
            this.cBtnUpdateApply = new System.Windows.Forms.cMultiResButton();
            this.cplUpdateWizard = new ScanEngine.UIControls.CustomPanel();
            this.pbUpdateArrow1 = new System.Windows.Forms.PictureBox();
            this.clblUpdateStep1 = new System.Windows.Forms.cLabel();
            this.pbUpdateArrow2 = new System.Windows.Forms.PictureBox();
            this.clblUpdateStep2 = new System.Windows.Forms.cLabel();
            this.pbUpdateArrow3 = new System.Windows.Forms.PictureBox();
            this.clblUpdateStep3 = new System.Windows.Forms.cLabel();
            this.clblStatus = new System.Windows.Forms.cLabel();
            this.prgBarUpdator = new ASP.CustomControls.cProgressBar();
            this.clblUpdateTotalProgress = new System.Windows.Forms.cLabel();
            this.prgBarTotalProgress = new ASP.CustomControls.cProgressBar();
            this.cBtnDownloadUpdateNow = new System.Windows.Forms.cMultiResButton();
            this.cBtnUpdateStop = new System.Windows.Forms.cMultiResButton();
            this.obgUpdator = new System.ComponentModel.BackgroundWorker();
            this.oUpdator = new ScanEngine.Updator.cUpdator();
            this.pnlSettingsTabs.SuspendLayout();
            this.cTabMainSettings.SuspendLayout();
            this.tpScanSettings.SuspendLayout();
            this.tpExclusion.SuspendLayout();
            this.tpSchedule.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpUpdateSettings.SuspendLayout();
            this.pnlScheduleType.SuspendLayout();
            this.grpSelectDay.SuspendLayout();
            this.cplScheduleDateTime.SuspendLayout();
            this.grpScheduleScanType.SuspendLayout();
            this.cplUpdateWizard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnCustomScanApply)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnStartCustomScan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcAddFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcAddFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcDelete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnScheduleApply)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnSaveGenSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnUpdateApply)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnDownloadUpdateNow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnUpdateStop)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlSettingsTabs
            // 
            this.pnlSettingsTabs.Controls.Add(this.cTabScanSettings);
            this.pnlSettingsTabs.Controls.Add(this.cTabExclusion);
            this.pnlSettingsTabs.Controls.Add(this.cTabSchedule);
            this.pnlSettingsTabs.Controls.Add(this.cTabGeneral);
            this.pnlSettingsTabs.Controls.Add(this.cTabUpdateSettings);
            this.pnlSettingsTabs.Location = new System.Drawing.Point(0, 0);
            this.pnlSettingsTabs.Name = "pnlSettingsTabs";
            this.pnlSettingsTabs.Size = new System.Drawing.Size(600, 32);
            this.pnlSettingsTabs.TabIndex = 0;
            // 
            // cTabScanSettings
            // 
            this.cTabScanSettings.Appearance = System.Windows.Forms.Appearance.Button;
            this.cTabScanSettings.Checked = true;
            this.cTabScanSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cTabScanSettings.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTabScanSettings.Location = new System.Drawing.Point(0, 0);
            this.cTabScanSettings.Name = "cTabScanSettings";
            this.cTabScanSettings.Size = new System.Drawing.Size(118, 32);
            this.cTabScanSettings.TabIndex = 0;
            this.cTabScanSettings.Text = "Scan settings";
            this.cTabScanSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cTabScanSettings.Click += new System.EventHandler(this.cTabScanSettings_Click);
            // 
            // cTabExclusion
            // 
            this.cTabExclusion.Appearance = System.Windows.Forms.Appearance.Button;
            this.cTabExclusion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cTabExclusion.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTabExclusion.Location = new System.Drawing.Point(120, 0);
            this.cTabExclusion.Name = "cTabExclusion";
            this.cTabExclusion.Size = new System.Drawing.Size(118, 32);
            this.cTabExclusion.TabIndex = 1;
            this.cTabExclusion.Text = "Exclusions";
            this.cTabExclusion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cTabExclusion.Click += new System.EventHandler(this.cTabExclusion_Click);
            // 
            // cTabSchedule
            // 
            this.cTabSchedule.Appearance = System.Windows.Forms.Appearance.Button;
            this.cTabSchedule.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cTabSchedule.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTabSchedule.Location = new System.Drawing.Point(240, 0);
            this.cTabSchedule.Name = "cTabSchedule";
            this.cTabSchedule.Size = new System.Drawing.Size(118, 32);
            this.cTabSchedule.TabIndex = 2;
            this.cTabSchedule.Text = "Schedule";
            this.cTabSchedule.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cTabSchedule.Click += new System.EventHandler(this.cTabSchedule_Click);
            // 
            // cTabGeneral
            // 
            this.cTabGeneral.Appearance = System.Windows.Forms.Appearance.Button;
            this.cTabGeneral.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cTabGeneral.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTabGeneral.Location = new System.Drawing.Point(360, 0);
            this.cTabGeneral.Name = "cTabGeneral";
            this.cTabGeneral.Size = new System.Drawing.Size(118, 32);
            this.cTabGeneral.TabIndex = 3;
            this.cTabGeneral.Text = "General";
            this.cTabGeneral.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cTabGeneral.Click += new System.EventHandler(this.cTabGeneral_Click);
            // 
            // cTabUpdateSettings
            // 
            this.cTabUpdateSettings.Appearance = System.Windows.Forms.Appearance.Button;
            this.cTabUpdateSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cTabUpdateSettings.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTabUpdateSettings.Location = new System.Drawing.Point(480, 0);
            this.cTabUpdateSettings.Name = "cTabUpdateSettings";
            this.cTabUpdateSettings.Size = new System.Drawing.Size(118, 32);
            this.cTabUpdateSettings.TabIndex = 4;
            this.cTabUpdateSettings.Text = "Update";
            this.cTabUpdateSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cTabUpdateSettings.Click += new System.EventHandler(this.cTabUpdateSettings_Click);
            // 
            // cTabMainSettings
            // 
            this.cTabMainSettings.Controls.Add(this.tpScanSettings);
            this.cTabMainSettings.Controls.Add(this.tpExclusion);
            this.cTabMainSettings.Controls.Add(this.tpSchedule);
            this.cTabMainSettings.Controls.Add(this.tpGeneral);
            this.cTabMainSettings.Controls.Add(this.tpUpdateSettings);
            this.cTabMainSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cTabMainSettings.Location = new System.Drawing.Point(0, 36);
            this.cTabMainSettings.Name = "cTabMainSettings";
            this.cTabMainSettings.Size = new System.Drawing.Size(600, 350);
            this.cTabMainSettings.TabIndex = 1;
            this.cTabMainSettings.SelectedIndex = 0;
            // 
            // tpScanSettings
            // 
            this.tpScanSettings.BackColor = System.Drawing.Color.White;
            this.tpScanSettings.Controls.Add(this.rbDeepScan);
            this.tpScanSettings.Controls.Add(this.rbCustomScan);
            this.tpScanSettings.Controls.Add(this.chkFileSystem);
            this.tpScanSettings.Controls.Add(this.chkRegistry);
            this.tpScanSettings.Controls.Add(this.chkCookies);
            this.tpScanSettings.Controls.Add(this.chkMemory);
            this.tpScanSettings.Controls.Add(this.chkWindowsSettings);
            this.tpScanSettings.Controls.Add(this.chkLstCustomPath);
            this.tpScanSettings.Controls.Add(this.cbtnCustomScanApply);
            this.tpScanSettings.Controls.Add(this.cbtnStartCustomScan);
            this.tpScanSettings.Location = new System.Drawing.Point(4, 5);
            this.tpScanSettings.Name = "tpScanSettings";
            this.tpScanSettings.Size = new System.Drawing.Size(592, 341);
            this.tpScanSettings.TabIndex = 0;
            this.tpScanSettings.Text = "ScanSettings";
            // 
            // tpExclusion
            // 
            this.tpExclusion.BackColor = System.Drawing.Color.White;
            this.tpExclusion.Controls.Add(this.chklstExclusion);
            this.tpExclusion.Controls.Add(this.cBtnExcAddFolder);
            this.tpExclusion.Controls.Add(this.cBtnExcAddFile);
            this.tpExclusion.Controls.Add(this.cBtnExcDelete);
            this.tpExclusion.Location = new System.Drawing.Point(4, 5);
            this.tpExclusion.Name = "tpExclusion";
            this.tpExclusion.Size = new System.Drawing.Size(592, 341);
            this.tpExclusion.TabIndex = 1;
            this.tpExclusion.Text = "Exclusion";
            // 
            // tpSchedule
            // 
            this.tpSchedule.BackColor = System.Drawing.Color.White;
            this.tpSchedule.Controls.Add(this.pnlScheduleType);
            this.tpSchedule.Controls.Add(this.grpSelectDay);
            this.tpSchedule.Controls.Add(this.cplScheduleDateTime);
            this.tpSchedule.Controls.Add(this.grpScheduleScanType);
            this.tpSchedule.Controls.Add(this.lblSchdeuleInfoCaption);
            this.tpSchedule.Controls.Add(this.cBtnScheduleApply);
            this.tpSchedule.Location = new System.Drawing.Point(4, 5);
            this.tpSchedule.Name = "tpSchedule";
            this.tpSchedule.Size = new System.Drawing.Size(592, 341);
            this.tpSchedule.TabIndex = 2;
            this.tpSchedule.Text = "Schedule";
            // 
            // tpGeneral
            // 
            this.tpGeneral.BackColor = System.Drawing.Color.White;
            this.tpGeneral.Controls.Add(this.chkGenScanCompress);
            this.tpGeneral.Controls.Add(this.chkGenFth);
            this.tpGeneral.Controls.Add(this.cboProgramControl);
            this.tpGeneral.Controls.Add(this.cboGenLanguage);
            this.tpGeneral.Controls.Add(this.cBtnSaveGenSettings);
            this.tpGeneral.Location = new System.Drawing.Point(4, 5);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Size = new System.Drawing.Size(592, 341);
            this.tpGeneral.TabIndex = 3;
            this.tpGeneral.Text = "General";
            // 
            // tpUpdateSettings
            // 
            this.tpUpdateSettings.BackColor = System.Drawing.Color.White;
            this.tpUpdateSettings.Controls.Add(this.chkAutoUpdate);
            this.tpUpdateSettings.Controls.Add(this.cBtnUpdateApply);
            this.tpUpdateSettings.Location = new System.Drawing.Point(4, 5);
            this.tpUpdateSettings.Name = "tpUpdateSettings";
            this.tpUpdateSettings.Size = new System.Drawing.Size(592, 341);
            this.tpUpdateSettings.TabIndex = 4;
            this.tpUpdateSettings.Text = "UpdateSettings";
            // 
            // rbDeepScan
            // 
            this.rbDeepScan.Location = new System.Drawing.Point(15, 12);
            this.rbDeepScan.Name = "rbDeepScan";
            this.rbDeepScan.Size = new System.Drawing.Size(170, 22);
            this.rbDeepScan.TabIndex = 0;
            this.rbDeepScan.Text = "Deep scan";
            this.rbDeepScan.Click += new System.EventHandler(this.rbCustomScan_Click);
            // 
            // rbCustomScan
            // 
            this.rbCustomScan.Location = new System.Drawing.Point(15, 38);
            this.rbCustomScan.Name = "rbCustomScan";
            this.rbCustomScan.Size = new System.Drawing.Size(170, 22);
            this.rbCustomScan.TabIndex = 1;
            this.rbCustomScan.Text = "Custom scan";
            this.rbCustomScan.Click += new System.EventHandler(this.rbCustomScan_Click);
            // 
            // chkFileSystem
            // 
            this.chkFileSystem.Location = new System.Drawing.Point(200, 12);
            this.chkFileSystem.Name = "chkFileSystem";
            this.chkFileSystem.Size = new System.Drawing.Size(190, 22);
            this.chkFileSystem.TabIndex = 2;
            this.chkFileSystem.Text = "File system";
            this.chkFileSystem.Click += new System.EventHandler(this.chkCookies_Click);
            // 
            // chkRegistry
            // 
            this.chkRegistry.Location = new System.Drawing.Point(200, 38);
            this.chkRegistry.Name = "chkRegistry";
            this.chkRegistry.Size = new System.Drawing.Size(190, 22);
            this.chkRegistry.TabIndex = 3;
            this.chkRegistry.Text = "Registry";
            this.chkRegistry.Click += new System.EventHandler(this.chkCookies_Click);
            // 
            // chkCookies
            // 
            this.chkCookies.Location = new System.Drawing.Point(200, 64);
            this.chkCookies.Name = "chkCookies";
            this.chkCookies.Size = new System.Drawing.Size(190, 22);
            this.chkCookies.TabIndex = 4;
            this.chkCookies.Text = "Cookies";
            this.chkCookies.Click += new System.EventHandler(this.chkCookies_Click);
            // 
            // chkMemory
            // 
            this.chkMemory.Location = new System.Drawing.Point(390, 12);
            this.chkMemory.Name = "chkMemory";
            this.chkMemory.Size = new System.Drawing.Size(190, 22);
            this.chkMemory.TabIndex = 5;
            this.chkMemory.Text = "Memory";
            this.chkMemory.Click += new System.EventHandler(this.chkCookies_Click);
            // 
            // chkWindowsSettings
            // 
            this.chkWindowsSettings.Location = new System.Drawing.Point(390, 38);
            this.chkWindowsSettings.Name = "chkWindowsSettings";
            this.chkWindowsSettings.Size = new System.Drawing.Size(190, 22);
            this.chkWindowsSettings.TabIndex = 6;
            this.chkWindowsSettings.Text = "Windows settings";
            this.chkWindowsSettings.Click += new System.EventHandler(this.chkCookies_Click);
            // 
            // chkLstCustomPath
            // 
            this.chkLstCustomPath.CheckOnClick = true;
            this.chkLstCustomPath.FormattingEnabled = true;
            this.chkLstCustomPath.Location = new System.Drawing.Point(15, 95);
            this.chkLstCustomPath.Name = "chkLstCustomPath";
            this.chkLstCustomPath.Size = new System.Drawing.Size(560, 180);
            this.chkLstCustomPath.TabIndex = 7;
            // 
            // cbtnCustomScanApply
            // 
            this.cbtnCustomScanApply.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cbtnCustomScanApply.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cbtnCustomScanApply.DownForeColor = System.Drawing.Color.White;
            this.cbtnCustomScanApply.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnCustomScanApply.ForeColor = System.Drawing.Color.White;
            this.cbtnCustomScanApply.HoverForeColor = System.Drawing.Color.White;
            this.cbtnCustomScanApply.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnCustomScanApply.NormalForeColor = System.Drawing.Color.White;
            this.cbtnCustomScanApply.Location = new System.Drawing.Point(345, 285);
            this.cbtnCustomScanApply.Name = "cbtnCustomScanApply";
            this.cbtnCustomScanApply.Size = new System.Drawing.Size(110, 30);
            this.cbtnCustomScanApply.TabIndex = 8;
            this.cbtnCustomScanApply.TabStop = false;
            this.cbtnCustomScanApply.Text = "Apply";
            this.cbtnCustomScanApply.Click += new System.EventHandler(this.cbtnCustomScanApply_Click);
            // 
            // cbtnStartCustomScan
            // 
            this.cbtnStartCustomScan.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cbtnStartCustomScan.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cbtnStartCustomScan.DownForeColor = System.Drawing.Color.White;
            this.cbtnStartCustomScan.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnStartCustomScan.ForeColor = System.Drawing.Color.White;
            this.cbtnStartCustomScan.HoverForeColor = System.Drawing.Color.White;
            this.cbtnStartCustomScan.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnStartCustomScan.NormalForeColor = System.Drawing.Color.White;
            this.cbtnStartCustomScan.Location = new System.Drawing.Point(465, 285);
            this.cbtnStartCustomScan.Name = "cbtnStartCustomScan";
            this.cbtnStartCustomScan.Size = new System.Drawing.Size(110, 30);
            this.cbtnStartCustomScan.TabIndex = 9;
            this.cbtnStartCustomScan.TabStop = false;
            this.cbtnStartCustomScan.Text = "Scan now";
            this.cbtnStartCustomScan.Click += new System.EventHandler(this.cbtnStartCustomScan_Click);
            // 
            // chklstExclusion
            // 
            this.chklstExclusion.CheckOnClick = true;
            this.chklstExclusion.FormattingEnabled = true;
            this.chklstExclusion.Location = new System.Drawing.Point(15, 12);
            this.chklstExclusion.Name = "chklstExclusion";
            this.chklstExclusion.Size = new System.Drawing.Size(560, 265);
            this.chklstExclusion.TabIndex = 0;
            // 
            // cBtnExcAddFolder
            // 
            this.cBtnExcAddFolder.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnExcAddFolder.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnExcAddFolder.DownForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFolder.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcAddFolder.ForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFolder.HoverForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFolder.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcAddFolder.NormalForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFolder.Location = new System.Drawing.Point(225, 285);
            this.cBtnExcAddFolder.Name = "cBtnExcAddFolder";
            this.cBtnExcAddFolder.Size = new System.Drawing.Size(110, 30);
            this.cBtnExcAddFolder.TabIndex = 1;
            this.cBtnExcAddFolder.TabStop = false;
            this.cBtnExcAddFolder.Text = "Add folder";
            this.cBtnExcAddFolder.Click += new System.EventHandler(this.cBtnExcAddFolder_Click);
            // 
            // cBtnExcAddFile
            // 
            this.cBtnExcAddFile.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnExcAddFile.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnExcAddFile.DownForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFile.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcAddFile.ForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFile.HoverForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFile.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcAddFile.NormalForeColor = System.Drawing.Color.White;
            this.cBtnExcAddFile.Location = new System.Drawing.Point(345, 285);
            this.cBtnExcAddFile.Name = "cBtnExcAddFile";
            this.cBtnExcAddFile.Size = new System.Drawing.Size(110, 30);
            this.cBtnExcAddFile.TabIndex = 2;
            this.cBtnExcAddFile.TabStop = false;
            this.cBtnExcAddFile.Text = "Add file";
            this.cBtnExcAddFile.Click += new System.EventHandler(this.cBtnExcAddFile_Click);
            // 
            // cBtnExcDelete
            // 
            this.cBtnExcDelete.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnExcDelete.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnExcDelete.DownForeColor = System.Drawing.Color.White;
            this.cBtnExcDelete.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcDelete.ForeColor = System.Drawing.Color.White;
            this.cBtnExcDelete.HoverForeColor = System.Drawing.Color.White;
            this.cBtnExcDelete.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnExcDelete.NormalForeColor = System.Drawing.Color.White;
            this.cBtnExcDelete.Location = new System.Drawing.Point(465, 285);
            this.cBtnExcDelete.Name = "cBtnExcDelete";
            this.cBtnExcDelete.Size = new System.Drawing.Size(110, 30);
            this.cBtnExcDelete.TabIndex = 3;
            this.cBtnExcDelete.TabStop = false;
            this.cBtnExcDelete.Text = "Delete";
            this.cBtnExcDelete.Click += new System.EventHandler(this.cBtnExcDelete_Click);
            // 
            // pnlScheduleType
            // 
            this.pnlScheduleType.Controls.Add(this.rdNoTask);
            this.pnlScheduleType.Controls.Add(this.rdOnce);
            this.pnlScheduleType.Controls.Add(this.rdDaily);
            this.pnlScheduleType.Controls.Add(this.rdWeekly);
            this.pnlScheduleType.Location = new System.Drawing.Point(15, 12);
            this.pnlScheduleType.Name = "pnlScheduleType";
            this.pnlScheduleType.Size = new System.Drawing.Size(140, 110);
            this.pnlScheduleType.TabIndex = 0;
            // 
            // rdNoTask
            // 
            this.rdNoTask.Location = new System.Drawing.Point(0, 0);
            this.rdNoTask.Name = "rdNoTask";
            this.rdNoTask.Size = new System.Drawing.Size(135, 22);
            this.rdNoTask.TabIndex = 0;
            this.rdNoTask.Text = "No schedule";
            this.rdNoTask.CheckedChanged += new System.EventHandler(this.rdNoTask_CheckedChanged);
            // 
            // rdOnce
            // 
            this.rdOnce.Location = new System.Drawing.Point(0, 26);
            this.rdOnce.Name = "rdOnce";
            this.rdOnce.Size = new System.Drawing.Size(135, 22);
            this.rdOnce.TabIndex = 1;
            this.rdOnce.Text = "Once";
            this.rdOnce.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // rdDaily
            // 
            this.rdDaily.Location = new System.Drawing.Point(0, 52);
            this.rdDaily.Name = "rdDaily";
            this.rdDaily.Size = new System.Drawing.Size(135, 22);
            this.rdDaily.TabIndex = 2;
            this.rdDaily.Text = "Daily";
            this.rdDaily.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // rdWeekly
            // 
            this.rdWeekly.Location = new System.Drawing.Point(0, 78);
            this.rdWeekly.Name = "rdWeekly";
            this.rdWeekly.Size = new System.Drawing.Size(135, 22);
            this.rdWeekly.TabIndex = 3;
            this.rdWeekly.Text = "Weekly";
            this.rdWeekly.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // grpSelectDay
            // 
            this.grpSelectDay.Controls.Add(this.chkMonday);
            this.grpSelectDay.Controls.Add(this.chkTuesday);
            this.grpSelectDay.Controls.Add(this.chkWednesday);
            this.grpSelectDay.Controls.Add(this.chkThursday);
            this.grpSelectDay.Controls.Add(this.chkFriday);
            this.grpSelectDay.Controls.Add(this.chkSaturday);
            this.grpSelectDay.Controls.Add(this.ChkSunday);
            this.grpSelectDay.Location = new System.Drawing.Point(165, 8);
            this.grpSelectDay.Name = "grpSelectDay";
            this.grpSelectDay.Size = new System.Drawing.Size(410, 75);
            this.grpSelectDay.TabIndex = 1;
            this.grpSelectDay.TabStop = false;
            this.grpSelectDay.Text = "Days";
            // 
            // chkMonday
            // 
            this.chkMonday.Location = new System.Drawing.Point(10, 20);
            this.chkMonday.Name = "chkMonday";
            this.chkMonday.Size = new System.Drawing.Size(95, 22);
            this.chkMonday.TabIndex = 0;
            this.chkMonday.Text = "Monday";
            this.chkMonday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkTuesday
            // 
            this.chkTuesday.Location = new System.Drawing.Point(110, 20);
            this.chkTuesday.Name = "chkTuesday";
            this.chkTuesday.Size = new System.Drawing.Size(95, 22);
            this.chkTuesday.TabIndex = 1;
            this.chkTuesday.Text = "Tuesday";
            this.chkTuesday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkWednesday
            // 
            this.chkWednesday.Location = new System.Drawing.Point(210, 20);
            this.chkWednesday.Name = "chkWednesday";
            this.chkWednesday.Size = new System.Drawing.Size(95, 22);
            this.chkWednesday.TabIndex = 2;
            this.chkWednesday.Text = "Wednesday";
            this.chkWednesday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkThursday
            // 
            this.chkThursday.Location = new System.Drawing.Point(310, 20);
            this.chkThursday.Name = "chkThursday";
            this.chkThursday.Size = new System.Drawing.Size(95, 22);
            this.chkThursday.TabIndex = 3;
            this.chkThursday.Text = "Thursday";
            this.chkThursday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkFriday
            // 
            this.chkFriday.Location = new System.Drawing.Point(10, 45);
            this.chkFriday.Name = "chkFriday";
            this.chkFriday.Size = new System.Drawing.Size(95, 22);
            this.chkFriday.TabIndex = 4;
            this.chkFriday.Text = "Friday";
            this.chkFriday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkSaturday
            // 
            this.chkSaturday.Location = new System.Drawing.Point(110, 45);
            this.chkSaturday.Name = "chkSaturday";
            this.chkSaturday.Size = new System.Drawing.Size(95, 22);
            this.chkSaturday.TabIndex = 5;
            this.chkSaturday.Text = "Saturday";
            this.chkSaturday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // ChkSunday
            // 
            this.ChkSunday.Location = new System.Drawing.Point(210, 45);
            this.ChkSunday.Name = "ChkSunday";
            this.ChkSunday.Size = new System.Drawing.Size(95, 22);
            this.ChkSunday.TabIndex = 6;
            this.ChkSunday.Text = "Sunday";
            this.ChkSunday.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // cplScheduleDateTime
            // 
            this.cplScheduleDateTime.BorderColor = System.Drawing.Color.DarkGray;
            this.cplScheduleDateTime.Controls.Add(this.dtPicker);
            this.cplScheduleDateTime.Controls.Add(this.timePicker);
            this.cplScheduleDateTime.Curvature = 4;
            this.cplScheduleDateTime.Location = new System.Drawing.Point(165, 90);
            this.cplScheduleDateTime.Name = "cplScheduleDateTime";
            this.cplScheduleDateTime.Size = new System.Drawing.Size(410, 40);
            this.cplScheduleDateTime.TabIndex = 2;
            // 
            // dtPicker
            // 
            this.dtPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtPicker.Location = new System.Drawing.Point(10, 8);
            this.dtPicker.Name = "dtPicker";
            this.dtPicker.Size = new System.Drawing.Size(150, 22);
            this.dtPicker.TabIndex = 0;
            this.dtPicker.ValueChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // timePicker
            // 
            this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.timePicker.ShowUpDown = true;
            this.timePicker.Location = new System.Drawing.Point(180, 8);
            this.timePicker.Name = "timePicker";
            this.timePicker.Size = new System.Drawing.Size(120, 22);
            this.timePicker.TabIndex = 1;
            this.timePicker.ValueChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // grpScheduleScanType
            // 
            this.grpScheduleScanType.Controls.Add(this.Schedule_optCompleteScan);
            this.grpScheduleScanType.Controls.Add(this.Schedule_optCustomScan);
            this.grpScheduleScanType.Location = new System.Drawing.Point(15, 140);
            this.grpScheduleScanType.Name = "grpScheduleScanType";
            this.grpScheduleScanType.Size = new System.Drawing.Size(560, 50);
            this.grpScheduleScanType.TabIndex = 3;
            this.grpScheduleScanType.TabStop = false;
            this.grpScheduleScanType.Text = "Scan";
            // 
            // Schedule_optCompleteScan
            // 
            this.Schedule_optCompleteScan.Location = new System.Drawing.Point(10, 20);
            this.Schedule_optCompleteScan.Name = "Schedule_optCompleteScan";
            this.Schedule_optCompleteScan.Size = new System.Drawing.Size(180, 22);
            this.Schedule_optCompleteScan.TabIndex = 0;
            this.Schedule_optCompleteScan.Text = "Deep scan";
            this.Schedule_optCompleteScan.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // Schedule_optCustomScan
            // 
            this.Schedule_optCustomScan.Location = new System.Drawing.Point(200, 20);
            this.Schedule_optCustomScan.Name = "Schedule_optCustomScan";
            this.Schedule_optCustomScan.Size = new System.Drawing.Size(180, 22);
            this.Schedule_optCustomScan.TabIndex = 1;
            this.Schedule_optCustomScan.Text = "Custom scan";
            this.Schedule_optCustomScan.CheckedChanged += new System.EventHandler(this.chkThursday_CheckedChanged);
            // 
            // lblSchdeuleInfoCaption
            // 
            this.lblSchdeuleInfoCaption.Location = new System.Drawing.Point(15, 200);
            this.lblSchdeuleInfoCaption.Name = "lblSchdeuleInfoCaption";
            this.lblSchdeuleInfoCaption.Size = new System.Drawing.Size(560, 70);
            this.lblSchdeuleInfoCaption.TabIndex = 4;
            this.lblSchdeuleInfoCaption.Text = "";
            // 
            // cBtnScheduleApply
            // 
            this.cBtnScheduleApply.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnScheduleApply.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnScheduleApply.DownForeColor = System.Drawing.Color.White;
            this.cBtnScheduleApply.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnScheduleApply.ForeColor = System.Drawing.Color.White;
            this.cBtnScheduleApply.HoverForeColor = System.Drawing.Color.White;
            this.cBtnScheduleApply.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnScheduleApply.NormalForeColor = System.Drawing.Color.White;
            this.cBtnScheduleApply.Location = new System.Drawing.Point(465, 285);
            this.cBtnScheduleApply.Name = "cBtnScheduleApply";
            this.cBtnScheduleApply.Size = new System.Drawing.Size(110, 30);
            this.cBtnScheduleApply.TabIndex = 5;
            this.cBtnScheduleApply.TabStop = false;
            this.cBtnScheduleApply.Text = "Apply";
            this.cBtnScheduleApply.Enabled = false;
            this.cBtnScheduleApply.Click += new System.EventHandler(this.cBtnScheduleApply_Click);
            // 
            // chkGenScanCompress
            // 
            this.chkGenScanCompress.Location = new System.Drawing.Point(15, 12);
            this.chkGenScanCompress.Name = "chkGenScanCompress";
            this.chkGenScanCompress.Size = new System.Drawing.Size(400, 22);
            this.chkGenScanCompress.TabIndex = 0;
            this.chkGenScanCompress.Text = "Scan compressed files";
            // 
            // chkGenFth
            // 
            this.chkGenFth.Location = new System.Drawing.Point(15, 40);
            this.chkGenFth.Name = "chkGenFth";
            this.chkGenFth.Size = new System.Drawing.Size(400, 22);
            this.chkGenFth.TabIndex = 1;
            this.chkGenFth.Text = "Enable the file type helper";
            // 
            // cboProgramControl
            // 
            this.cboProgramControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProgramControl.FormattingEnabled = true;
            this.cboProgramControl.Location = new System.Drawing.Point(15, 80);
            this.cboProgramControl.Name = "cboProgramControl";
            this.cboProgramControl.Size = new System.Drawing.Size(400, 22);
            this.cboProgramControl.TabIndex = 2;
            // 
            // cboGenLanguage
            // 
            this.cboGenLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGenLanguage.FormattingEnabled = true;
            this.cboGenLanguage.Location = new System.Drawing.Point(15, 115);
            this.cboGenLanguage.Name = "cboGenLanguage";
            this.cboGenLanguage.Size = new System.Drawing.Size(250, 22);
            this.cboGenLanguage.TabIndex = 3;
            // 
            // cBtnSaveGenSettings
            // 
            this.cBtnSaveGenSettings.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnSaveGenSettings.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnSaveGenSettings.DownForeColor = System.Drawing.Color.White;
            this.cBtnSaveGenSettings.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnSaveGenSettings.ForeColor = System.Drawing.Color.White;
            this.cBtnSaveGenSettings.HoverForeColor = System.Drawing.Color.White;
            this.cBtnSaveGenSettings.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnSaveGenSettings.NormalForeColor = System.Drawing.Color.White;
            this.cBtnSaveGenSettings.Location = new System.Drawing.Point(465, 285);
            this.cBtnSaveGenSettings.Name = "cBtnSaveGenSettings";
            this.cBtnSaveGenSettings.Size = new System.Drawing.Size(110, 30);
            this.cBtnSaveGenSettings.TabIndex = 4;
            this.cBtnSaveGenSettings.TabStop = false;
            this.cBtnSaveGenSettings.Text = "Save";
            this.cBtnSaveGenSettings.Click += new System.EventHandler(this.cBtnSaveGenSettings_Click);
            // 
            // chkAutoUpdate
            // 
            this.chkAutoUpdate.Location = new System.Drawing.Point(15, 12);
            this.chkAutoUpdate.Name = "chkAutoUpdate";
            this.chkAutoUpdate.Size = new System.Drawing.Size(400, 22);
            this.chkAutoUpdate.TabIndex = 0;
            this.chkAutoUpdate.Text = "Check for updates automatically";
            // 
            // cBtnUpdateApply
            // 
            this.cBtnUpdateApply.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnUpdateApply.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnUpdateApply.DownForeColor = System.Drawing.Color.White;
            this.cBtnUpdateApply.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnUpdateApply.ForeColor = System.Drawing.Color.White;
            this.cBtnUpdateApply.HoverForeColor = System.Drawing.Color.White;
            this.cBtnUpdateApply.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnUpdateApply.NormalForeColor = System.Drawing.Color.White;
            this.cBtnUpdateApply.Location = new System.Drawing.Point(465, 285);
            this.cBtnUpdateApply.Name = "cBtnUpdateApply";
            this.cBtnUpdateApply.Size = new System.Drawing.Size(110, 30);
            this.cBtnUpdateApply.TabIndex = 1;
            this.cBtnUpdateApply.TabStop = false;
            this.cBtnUpdateApply.Text = "Apply";
            this.cBtnUpdateApply.Click += new System.EventHandler(this.cBtnUpdateApply_Click);
            // 
            // cplUpdateWizard
            // 
            this.cplUpdateWizard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cplUpdateWizard.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.cplUpdateWizard.BorderColor = System.Drawing.Color.DarkGray;
            this.cplUpdateWizard.Controls.Add(this.pbUpdateArrow1);
            this.cplUpdateWizard.Controls.Add(this.clblUpdateStep1);
            this.cplUpdateWizard.Controls.Add(this.pbUpdateArrow2);
            this.cplUpdateWizard.Controls.Add(this.clblUpdateStep2);
            this.cplUpdateWizard.Controls.Add(this.pbUpdateArrow3);
            this.cplUpdateWizard.Controls.Add(this.clblUpdateStep3);
            this.cplUpdateWizard.Controls.Add(this.clblStatus);
            this.cplUpdateWizard.Controls.Add(this.prgBarUpdator);
            this.cplUpdateWizard.Controls.Add(this.clblUpdateTotalProgress);
            this.cplUpdateWizard.Controls.Add(this.prgBarTotalProgress);
            this.cplUpdateWizard.Controls.Add(this.cBtnDownloadUpdateNow);
            this.cplUpdateWizard.Controls.Add(this.cBtnUpdateStop);
            this.cplUpdateWizard.Curvature = 4;
            this.cplUpdateWizard.Location = new System.Drawing.Point(0, 390);
            this.cplUpdateWizard.Name = "cplUpdateWizard";
            this.cplUpdateWizard.Size = new System.Drawing.Size(600, 178);
            this.cplUpdateWizard.TabIndex = 2;
            // 
            // pbUpdateArrow1
            // 
            this.pbUpdateArrow1.Image = ScanEngine.Core.cResourceManager.NormalArrow;
            this.pbUpdateArrow1.Location = new System.Drawing.Point(10, 10);
            this.pbUpdateArrow1.Name = "pbUpdateArrow1";
            this.pbUpdateArrow1.Size = new System.Drawing.Size(16, 16);
            this.pbUpdateArrow1.TabIndex = 0;
            // 
            // clblUpdateStep1
            // 
            this.clblUpdateStep1.ForeColor = System.Drawing.Color.FromArgb(255, 239, 187);
            this.clblUpdateStep1.Location = new System.Drawing.Point(30, 8);
            this.clblUpdateStep1.Name = "clblUpdateStep1";
            this.clblUpdateStep1.Size = new System.Drawing.Size(170, 20);
            this.clblUpdateStep1.TabIndex = 1;
            this.clblUpdateStep1.Text = "Check for updates";
            // 
            // pbUpdateArrow2
            // 
            this.pbUpdateArrow2.Image = ScanEngine.Core.cResourceManager.NormalArrow;
            this.pbUpdateArrow2.Location = new System.Drawing.Point(205, 10);
            this.pbUpdateArrow2.Name = "pbUpdateArrow2";
            this.pbUpdateArrow2.Size = new System.Drawing.Size(16, 16);
            this.pbUpdateArrow2.TabIndex = 2;
            // 
            // clblUpdateStep2
            // 
            this.clblUpdateStep2.ForeColor = System.Drawing.Color.FromArgb(255, 239, 187);
            this.clblUpdateStep2.Location = new System.Drawing.Point(225, 8);
            this.clblUpdateStep2.Name = "clblUpdateStep2";
            this.clblUpdateStep2.Size = new System.Drawing.Size(170, 20);
            this.clblUpdateStep2.TabIndex = 3;
            this.clblUpdateStep2.Text = "Download updates";
            // 
            // pbUpdateArrow3
            // 
            this.pbUpdateArrow3.Image = ScanEngine.Core.cResourceManager.NormalArrow;
            this.pbUpdateArrow3.Location = new System.Drawing.Point(400, 10);
            this.pbUpdateArrow3.Name = "pbUpdateArrow3";
            this.pbUpdateArrow3.Size = new System.Drawing.Size(16, 16);
            this.pbUpdateArrow3.TabIndex = 4;
            // 
            // clblUpdateStep3
            // 
            this.clblUpdateStep3.ForeColor = System.Drawing.Color.FromArgb(255, 239, 187);
            this.clblUpdateStep3.Location = new System.Drawing.Point(420, 8);
            this.clblUpdateStep3.Name = "clblUpdateStep3";
            this.clblUpdateStep3.Size = new System.Drawing.Size(170, 20);
            this.clblUpdateStep3.TabIndex = 5;
            this.clblUpdateStep3.Text = "Install updates";
            // 
            // clblStatus
            // 
            this.clblStatus.ForeColor = System.Drawing.Color.White;
            this.clblStatus.Location = new System.Drawing.Point(10, 40);
            this.clblStatus.Name = "clblStatus";
            this.clblStatus.Size = new System.Drawing.Size(580, 18);
            this.clblStatus.TabIndex = 6;
            this.clblStatus.Text = "";
            // 
            // prgBarUpdator
            // 
            this.prgBarUpdator.Location = new System.Drawing.Point(10, 62);
            this.prgBarUpdator.Name = "prgBarUpdator";
            this.prgBarUpdator.Size = new System.Drawing.Size(580, 18);
            this.prgBarUpdator.TabIndex = 7;
            // 
            // clblUpdateTotalProgress
            // 
            this.clblUpdateTotalProgress.ForeColor = System.Drawing.Color.White;
            this.clblUpdateTotalProgress.Location = new System.Drawing.Point(10, 90);
            this.clblUpdateTotalProgress.Name = "clblUpdateTotalProgress";
            this.clblUpdateTotalProgress.Size = new System.Drawing.Size(580, 18);
            this.clblUpdateTotalProgress.TabIndex = 8;
            this.clblUpdateTotalProgress.Text = "";
            // 
            // prgBarTotalProgress
            // 
            this.prgBarTotalProgress.Location = new System.Drawing.Point(10, 112);
            this.prgBarTotalProgress.Name = "prgBarTotalProgress";
            this.prgBarTotalProgress.Size = new System.Drawing.Size(580, 18);
            this.prgBarTotalProgress.TabIndex = 9;
            // 
            // cBtnDownloadUpdateNow
            // 
            this.cBtnDownloadUpdateNow.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnDownloadUpdateNow.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnDownloadUpdateNow.DownForeColor = System.Drawing.Color.White;
            this.cBtnDownloadUpdateNow.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnDownloadUpdateNow.ForeColor = System.Drawing.Color.White;
            this.cBtnDownloadUpdateNow.HoverForeColor = System.Drawing.Color.White;
            this.cBtnDownloadUpdateNow.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnDownloadUpdateNow.NormalForeColor = System.Drawing.Color.White;
            this.cBtnDownloadUpdateNow.Location = new System.Drawing.Point(360, 140);
            this.cBtnDownloadUpdateNow.Name = "cBtnDownloadUpdateNow";
            this.cBtnDownloadUpdateNow.Size = new System.Drawing.Size(110, 30);
            this.cBtnDownloadUpdateNow.TabIndex = 10;
            this.cBtnDownloadUpdateNow.TabStop = false;
            this.cBtnDownloadUpdateNow.Text = "Update now";
            this.cBtnDownloadUpdateNow.Click += new System.EventHandler(this.cBtnDownloadUpdateNow_Click);
            // 
            // cBtnUpdateStop
            // 
            this.cBtnUpdateStop.BackColor = System.Drawing.Color.FromArgb(30, 57, 92);
            this.cBtnUpdateStop.DisabledForeColor = System.Drawing.Color.LightGray;
            this.cBtnUpdateStop.DownForeColor = System.Drawing.Color.White;
            this.cBtnUpdateStop.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnUpdateStop.ForeColor = System.Drawing.Color.White;
            this.cBtnUpdateStop.HoverForeColor = System.Drawing.Color.White;
            this.cBtnUpdateStop.NormalFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cBtnUpdateStop.NormalForeColor = System.Drawing.Color.White;
            this.cBtnUpdateStop.Location = new System.Drawing.Point(480, 140);
            this.cBtnUpdateStop.Name = "cBtnUpdateStop";
            this.cBtnUpdateStop.Size = new System.Drawing.Size(110, 30);
            this.cBtnUpdateStop.TabIndex = 11;
            this.cBtnUpdateStop.TabStop = false;
            this.cBtnUpdateStop.Text = "Stop";
            this.cBtnUpdateStop.Enabled = false;
            this.cBtnUpdateStop.Click += new System.EventHandler(this.cBtnUpdateStop_Click);
            // 
            // obgUpdator
            // 
            this.obgUpdator.DoWork += new System.ComponentModel.DoWorkEventHandler(this.obgUpdator_DoWork);
            this.obgUpdator.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.obgUpdator_RunWorkerCompleted);
            // 
            // oUpdator
            // 
            this.oUpdator.oShowUpdateInitializedEvent += new ScanEngine.Updator.cUpdator.delUpdateInitalized(this.oUpdator_oShowUpdateInitializedEvent);
            this.oUpdator.oShowUpdateProgress += new ScanEngine.Updator.cUpdator.delUpdateProgress(this.oUpdator_oShowUpdateProgress);
            this.oUpdator.oShowUpdateTotalInitializedEvent += new ScanEngine.Updator.cUpdator.delUpdateTotalInitialized(this.oUpdator_oShowUpdateTotalInitializedEvent);
            this.oUpdator.oShowUpdateTotalProgress += new ScanEngine.Updator.cUpdator.delUpdateTotalProgress(this.oUpdator_oShowUpdateTotalProgress);
            this.oUpdator.oShowUpdateFinishedEvent += new ScanEngine.Updator.cUpdator.delUpdateFinished(this.oUpdator_oShowUpdateFinishedEvent);
            this.oUpdator.oShowUpdateInstallEvent += new ScanEngine.Updator.cUpdator.delUpdateInstallStatus(this.oUpdator_oShowUpdateInstallEvent);
            // 
            // ucSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlSettingsTabs);
            this.Controls.Add(this.cTabMainSettings);
            this.Controls.Add(this.cplUpdateWizard);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucSettings";
            this.Size = new System.Drawing.Size(600, 568);
            ((System.ComponentModel.ISupportInitialize)(this.cbtnCustomScanApply)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnStartCustomScan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcAddFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcAddFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnExcDelete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnScheduleApply)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnSaveGenSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnUpdateApply)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUpdateArrow3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnDownloadUpdateNow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBtnUpdateStop)).EndInit();
            this.cplUpdateWizard.ResumeLayout(false);
            this.cplUpdateWizard.PerformLayout();
            this.grpScheduleScanType.ResumeLayout(false);
            this.grpScheduleScanType.PerformLayout();
            this.cplScheduleDateTime.ResumeLayout(false);
            this.cplScheduleDateTime.PerformLayout();
            this.grpSelectDay.ResumeLayout(false);
            this.grpSelectDay.PerformLayout();
            this.pnlScheduleType.ResumeLayout(false);
            this.pnlScheduleType.PerformLayout();
            this.tpUpdateSettings.ResumeLayout(false);
            this.tpUpdateSettings.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpSchedule.ResumeLayout(false);
            this.tpSchedule.PerformLayout();
            this.tpExclusion.ResumeLayout(false);
            this.tpExclusion.PerformLayout();
            this.tpScanSettings.ResumeLayout(false);
            this.tpScanSettings.PerformLayout();
            this.cTabMainSettings.ResumeLayout(false);
            this.pnlSettingsTabs.ResumeLayout(false);
            this.pnlSettingsTabs.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlSettingsTabs;
        private System.Windows.Forms.RadioButton cTabScanSettings;
        private System.Windows.Forms.RadioButton cTabExclusion;
        private System.Windows.Forms.RadioButton cTabSchedule;
        private System.Windows.Forms.RadioButton cTabGeneral;
        private System.Windows.Forms.RadioButton cTabUpdateSettings;
        private ASP.CustomControls.cTabControl cTabMainSettings;
        private System.Windows.Forms.TabPage tpScanSettings;
        private System.Windows.Forms.TabPage tpExclusion;
        private System.Windows.Forms.TabPage tpSchedule;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpUpdateSettings;
        private System.Windows.Forms.RadioButton rbDeepScan;
        private System.Windows.Forms.RadioButton rbCustomScan;
        private System.Windows.Forms.CheckBox chkFileSystem;
        private System.Windows.Forms.CheckBox chkRegistry;
        private System.Windows.Forms.CheckBox chkCookies;
        private System.Windows.Forms.CheckBox chkMemory;
        private System.Windows.Forms.CheckBox chkWindowsSettings;
        private System.Windows.Forms.CheckedListBox chkLstCustomPath;
        private System.Windows.Forms.cMultiResButton cbtnCustomScanApply;
        private System.Windows.Forms.cMultiResButton cbtnStartCustomScan;
        private System.Windows.Forms.CheckedListBox chklstExclusion;
        private System.Windows.Forms.cMultiResButton cBtnExcAddFolder;
        private System.Windows.Forms.cMultiResButton cBtnExcAddFile;
        private System.Windows.Forms.cMultiResButton cBtnExcDelete;
        private System.Windows.Forms.Panel pnlScheduleType;
        private System.Windows.Forms.RadioButton rdNoTask;
        private System.Windows.Forms.RadioButton rdOnce;
        private System.Windows.Forms.RadioButton rdDaily;
        private System.Windows.Forms.RadioButton rdWeekly;
        private System.Windows.Forms.GroupBox grpSelectDay;
        private System.Windows.Forms.CheckBox chkMonday;
        private System.Windows.Forms.CheckBox chkTuesday;
        private System.Windows.Forms.CheckBox chkWednesday;
        private System.Windows.Forms.CheckBox chkThursday;
        private System.Windows.Forms.CheckBox chkFriday;
        private System.Windows.Forms.CheckBox chkSaturday;
        private System.Windows.Forms.CheckBox ChkSunday;
        private ScanEngine.UIControls.CustomPanel cplScheduleDateTime;
        private System.Windows.Forms.DateTimePicker dtPicker;
        private System.Windows.Forms.DateTimePicker timePicker;
        private System.Windows.Forms.GroupBox grpScheduleScanType;
        private System.Windows.Forms.RadioButton Schedule_optCompleteScan;
        private System.Windows.Forms.RadioButton Schedule_optCustomScan;
        private System.Windows.Forms.cLabel lblSchdeuleInfoCaption;
        private System.Windows.Forms.cMultiResButton cBtnScheduleApply;
        private System.Windows.Forms.CheckBox chkGenScanCompress;
        private System.Windows.Forms.CheckBox chkGenFth;
        private System.Windows.Forms.ComboBox cboProgramControl;
        private System.Windows.Forms.ComboBox cboGenLanguage;
        private System.Windows.Forms.cMultiResButton cBtnSaveGenSettings;
        private System.Windows.Forms.CheckBox chkAutoUpdate;
        private System.Windows.Forms.cMultiResButton cBtnUpdateApply;
        private ScanEngine.UIControls.CustomPanel cplUpdateWizard;
        private System.Windows.Forms.PictureBox pbUpdateArrow1;
        private System.Windows.Forms.cLabel clblUpdateStep1;
        private System.Windows.Forms.PictureBox pbUpdateArrow2;
        private System.Windows.Forms.cLabel clblUpdateStep2;
        private System.Windows.Forms.PictureBox pbUpdateArrow3;
        private System.Windows.Forms.cLabel clblUpdateStep3;
        private System.Windows.Forms.cLabel clblStatus;
        private ASP.CustomControls.cProgressBar prgBarUpdator;
        private System.Windows.Forms.cLabel clblUpdateTotalProgress;
        private ASP.CustomControls.cProgressBar prgBarTotalProgress;
        private System.Windows.Forms.cMultiResButton cBtnDownloadUpdateNow;
        internal System.Windows.Forms.cMultiResButton cBtnUpdateStop;
        private System.ComponentModel.BackgroundWorker obgUpdator;
        internal ScanEngine.Updator.cUpdator oUpdator;
    }
}
