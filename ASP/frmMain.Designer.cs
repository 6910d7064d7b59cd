using System.Collections.Generic;
using System.Windows.Forms;
using ASP.Forms;
using ASP.Nags;
using ASP.UserControls;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace ASP
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The arguments the program was started with (or, later, those a second start handed
        /// over), as given; HAS_CMD_PARAM tells whether there are any.
        /// </summary>
        internal List<string> COMMAND_LINE_PARAM;
        internal bool HAS_CMD_PARAM;

        /// <summary>
        /// Started by the startup entry ("/" + STARTUP_SWITCH) at logon; cleared once the page has
        /// loaded.
        /// </summary>
        internal bool LAUNCHED_FROM_STARTUP;

        /// <summary>
        /// The splash picture is up while the page loads.
        /// </summary>
        private bool m_bShowSplash;

        internal CUtils oUtils = new CUtils();
        internal cSerializer oSerializer = new cSerializer();

        /// <summary>
        /// The window is hidden with only its tray icon left.
        /// </summary>
        internal bool minimizedToTray;

        /// <summary>
        /// The icon the tray animation shows now (1 to 3).
        /// </summary>
        private int m_bIconFlag;

        /// <summary>
        /// The last scan found only items of the normal kind (none of threat level 0), so the
        /// plain result notice is enough.
        /// </summary>
        private bool bShowNormalNagOnly;

        /// <summary>
        /// The controls are locked for a signature update.
        /// </summary>
        private bool m_DiableControlsForUpdate;

        /// <summary>
        /// Name of the last scan's result log.
        /// </summary>
        private string m_CurrentLogName = string.Empty;

        /// <summary>
        /// The page's tab that was last shown (not counting the registration).
        /// </summary>
        private int sSelectedMainTab = 1;

        /// <summary>
        /// Above 0 while a licence check runs.
        /// </summary>
        private int iCheckForActivtaion;

        /// <summary>
        /// State of a question the engine asks the user.
        /// </summary>
        private bool isQuestionAsked;
        private bool IncreaseQuestionCount;

        /// <summary>
        /// Keeps the support hint from showing again for a second; made on the first mouse move
        /// over the title.
        /// </summary>
        private System.Timers.Timer supprtNagtimer;

        /// <summary>
        /// Made when the help menu is first opened (FrmShowHelp).
        /// </summary>
        private frmHelp ofrmHelp;

        private frmShowTransDialog oShowProgressTrans;

        /// <summary>
        /// Starts the main window with the program's arguments: the language and its strings, the
        /// splash picture while the page loads (unless the program runs silently or from the
        /// startup entry), the language menu, the tray animation, and the scan engine's reports
        /// wired to the window.
        /// </summary>
        public frmMain(string[] args)
        {
            // The screens read their strings (the chosen language's file beside the program) when
            // they are made.
            LoadLanguage();

            COMMAND_LINE_PARAM = new List<string>(args ?? new string[0]);
            HAS_CMD_PARAM = COMMAND_LINE_PARAM.Count > 0;
            LAUNCHED_FROM_STARTUP = COMMAND_LINE_PARAM.Contains("/" + cGlobal.STARTUP_SWITCH);

            m_bShowSplash = !cGlobal.MAKE_SILENT && !LAUNCHED_FROM_STARTUP;
            if (m_bShowSplash)
            {
                SplashScreen.ShowSplashScreen();
            }

            InitializeComponent();

            Text = cGlobal.GetProductNameFromDesc();
            notifyMainApp.Text = Text;
            oShowProgressTrans = new frmShowTransDialog();

            foreach (cLanguageSettings oLanguage in cGlobal.oScanSettings.LanguageDetails ?? new List<cLanguageSettings>())
            {
                ToolStripMenuItem oItem = new ToolStripMenuItem(oLanguage.DisplayName);
                oItem.Checked = cGlobal.oScanSettings.CurrentLangSettings != null && oLanguage.LangIdentifier == cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier;
                cmLanguage.Items.Add(oItem);
            }

            InitializeTrayAnimation();

            cScanEngine oScanEngine = oScannerUI.oScanEngine;
            oScanEngine.oShowScanInitializedEvent += oScanEngine_oShowScanInitializedEvent;
            oScanEngine.oShowScanFinishedEvent += oScanEngine_oShowScanFinishedEvent;
            oScanEngine.oShowScanProgress += oScanEngine_oShowScanProgress;
            oScanEngine.oShowUpdateProgress += oScanEngine_oShowUpdateProgress;
            oScanEngine.oFileFoundEventArgs += oScanEngine_oFileFoundEventArgs;
            oScanEngine.oMemoryFoundEventArgs += oScanEngine_oMemoryFoundEventArgs;
            oScanEngine.oCookieFoundEventArgs += oScanEngine_oCookieFoundEventArgs;
            oScanEngine.oRegistryFoundEventArgs += oScanEngine_oRegistryFoundEventArgs;
            oScanEngine.oWinSettingsFoundEventArgs += oScanEngine_oWinSettingsFoundEventArgs;
            oScanEngine.oShowScanResultProgressEvent += oScanEngine_oShowScanResultProgressEvent;
            oScanEngine.oInitializeScanResultEvent += oScanEngine_oInitializeScanResultEvent;
            oScanEngine.oScanResultLoadCompleteEvent += oScanEngine_oScanResultLoadCompleteEvent;
            oScanEngine.oAddtoIgnoreList_UpdatingEvent += oScanEngine_oAddtoIgnoreList_UpdatingEvent;
            oScanEngine.oRemoveFromIgnoreList_UpdatingEvent += oScanEngine_oRemoveFromIgnoreList_UpdatingEvent;
            oScanEngine.oShowQuarantineProgressEvent += DisplayQuarantineStatus;
            oScanEngine.oShowDeleteProgressEvent += DisplayQuarantineStatus;
            oScanEngine.oAskForConfirmationEvent += oScanEngine_oAskForConfirmationEvent;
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.webMainWindow = new System.Windows.Forms.WebBrowser();
            this.tlblitle = new System.Windows.Forms.Label();
            this.oLiveSupportTip = new System.Windows.Forms.ToolTip(this.components);
            this.notifyMainApp = new System.Windows.Forms.NotifyIcon(this.components);
            this.NotifyIconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmLanguage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.oTimerUpdateCheck = new System.Timers.Timer();
            this.oTimerShowResultToaster = new System.Timers.Timer();
            this.oTimerPowerBundleSilentCheck = new System.Timers.Timer();
            this.oTimerActivationCheck = new System.Timers.Timer();
            this.oTimer = new System.Timers.Timer();
            this.oBgUpdater = new System.ComponentModel.BackgroundWorker();
            this.oBgCheckForUpdate = new System.ComponentModel.BackgroundWorker();
            this.obgScanner = new System.ComponentModel.BackgroundWorker();
            this.obgLoadResults = new System.ComponentModel.BackgroundWorker();
            this.obgSendLogs = new System.ComponentModel.BackgroundWorker();
            this.oBgCheckActivation = new System.ComponentModel.BackgroundWorker();
            this.oBgCLeaner = new System.ComponentModel.BackgroundWorker();
            this.oBgCleanerOptional = new System.ComponentModel.BackgroundWorker();
            this.oBgDownloadPBUpdates = new System.ComponentModel.BackgroundWorker();
            this.oHomeUI = new ASP.UserControls.ucHome();
            this.oScannerUI = new ASP.UserControls.ucScanner();
            this.oSettingsUI = new ASP.UserControls.ucSettings();
            this.oScanStatus = new ASP.UserControls.ucScanStatus();
            this.oQuarantineUI = new ASP.UserControls.ucQuarantine();
            this.oShieldsUI = new ASP.UserControls.ucShields();
            this.oCleanerUI = new ASP.UserControls.ucCleaner();
            this.oResultScreenUI = new ASP.UserControls.ucResultScreen();
            this.oFinishUI = new ASP.UserControls.ucFinish();
            this.oFinishCleanUI = new ASP.UserControls.ucFinishClean();
            this.oStartupManagerUI = new ASP.UserControls.ucStartupManager();
            this.NotifyIconContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerUpdateCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerShowResultToaster)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerPowerBundleSilentCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerActivationCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // webMainWindow
            // 
            this.webMainWindow.AllowWebBrowserDrop = false;
            this.webMainWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webMainWindow.Location = new System.Drawing.Point(0, 0);
            this.webMainWindow.MinimumSize = new System.Drawing.Size(20, 20);
            this.webMainWindow.Name = "webMainWindow";
            this.webMainWindow.ScrollBarsEnabled = false;
            this.webMainWindow.Size = new System.Drawing.Size(800, 600);
            this.webMainWindow.TabIndex = 0;
            this.webMainWindow.WebBrowserShortcutsEnabled = false;
            this.webMainWindow.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webMainWindow_DocumentCompleted);
            this.webMainWindow.VisibleChanged += new System.EventHandler(this.webMainWindow_VisibleChanged);
            this.webMainWindow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webMainWindow_PreviewKeyDown);
            // 
            // tlblitle
            // 
            this.tlblitle.BackColor = System.Drawing.Color.Transparent;
            this.tlblitle.Location = new System.Drawing.Point(200, 0);
            this.tlblitle.Name = "tlblitle";
            this.tlblitle.Size = new System.Drawing.Size(600, 32);
            this.tlblitle.TabIndex = 1;
            this.tlblitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tlblitle_MouseDown);
            this.tlblitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tlblitle_MouseMove);
            // 
            // notifyMainApp
            // 
            this.notifyMainApp.ContextMenuStrip = this.NotifyIconContextMenu;
            this.notifyMainApp.DoubleClick += new System.EventHandler(this.notifyMainApp_DoubleClick);
            this.notifyMainApp.BalloonTipClicked += new System.EventHandler(this.notifyMainApp_BalloonTipClicked);
            // 
            // NotifyIconContextMenu
            // 
            this.NotifyIconContextMenu.Enabled = false;
            this.NotifyIconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.NotifyIconContextMenu.Name = "NotifyIconContextMenu";
            this.NotifyIconContextMenu.Size = new System.Drawing.Size(104, 54);
            // 
            // showToolStripMenuItem
            // 
            this.showToolStripMenuItem.Name = "showToolStripMenuItem";
            this.showToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.showToolStripMenuItem.Text = "Show";
            this.showToolStripMenuItem.Click += new System.EventHandler(this.showToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(100, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // cmLanguage
            // 
            this.cmLanguage.Name = "cmLanguage";
            this.cmLanguage.Size = new System.Drawing.Size(61, 4);
            this.cmLanguage.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmLanguage_ItemClicked);
            // 
            // oTimerUpdateCheck
            // 
            this.oTimerUpdateCheck.Interval = 3600000D;
            this.oTimerUpdateCheck.Elapsed += new System.Timers.ElapsedEventHandler(this.oTimerUpdateCheck_Elapsed);
            // 
            // oTimerShowResultToaster
            // 
            this.oTimerShowResultToaster.Interval = 1000D;
            this.oTimerShowResultToaster.SynchronizingObject = this;
            // 
            // oTimerPowerBundleSilentCheck
            // 
            this.oTimerPowerBundleSilentCheck.Interval = 1000D;
            this.oTimerPowerBundleSilentCheck.SynchronizingObject = this;
            // 
            // oTimerActivationCheck
            // 
            this.oTimerActivationCheck.Enabled = true;
            this.oTimerActivationCheck.Interval = 3600000D;
            this.oTimerActivationCheck.Elapsed += new System.Timers.ElapsedEventHandler(this.oTimerActivationCheck_Elapsed);
            // 
            // oTimer
            // 
            this.oTimer.SynchronizingObject = this;
            // 
            // oBgUpdater
            // 
            this.oBgUpdater.DoWork += new System.ComponentModel.DoWorkEventHandler(this.oBgUpdator_DoWork);
            this.oBgUpdater.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgUpdater_RunWorkerCompleted);
            // 
            // oBgCheckForUpdate
            // 
            this.oBgCheckForUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.oBgCheckForUpdate_DoWork);
            this.oBgCheckForUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgCheckForUpdate_RunWorkerCompleted);
            // 
            // obgScanner
            // 
            this.obgScanner.DoWork += new System.ComponentModel.DoWorkEventHandler(this.obgScanner_DoWork);
            this.obgScanner.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.obgScanner_RunWorkerCompleted);
            // 
            // obgLoadResults
            // 
            this.obgLoadResults.DoWork += new System.ComponentModel.DoWorkEventHandler(this.obgLoadResults_DoWork);
            // 
            // obgSendLogs
            // 
            this.obgSendLogs.DoWork += new System.ComponentModel.DoWorkEventHandler(this.obgSendLogs_DoWork);
            this.obgSendLogs.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.obgSendLogs_RunWorkerCompleted);
            // 
            // oBgCheckActivation
            // 
            this.oBgCheckActivation.DoWork += new System.ComponentModel.DoWorkEventHandler(this.l_oBgCheckActivation_DoWork);
            // 
            // oBgCLeaner
            // 
            this.oBgCLeaner.DoWork += new System.ComponentModel.DoWorkEventHandler(this.oBgCLeaner_DoWork);
            this.oBgCLeaner.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgCleaner_RunWorkerCompleted);
            // 
            // oBgCleanerOptional
            // 
            this.oBgCleanerOptional.DoWork += new System.ComponentModel.DoWorkEventHandler(this.oBgCleanerOptional_DoWork);
            this.oBgCleanerOptional.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgCleaner_RunWorkerCompleted);
            // 
            // oBgDownloadPBUpdates
            // 
            this.oBgDownloadPBUpdates.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.oBgDownloadPBUpdates_RunWorkerCompleted);
            // 
            // oHomeUI
            // 
            this.oHomeUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oHomeUI.Location = new System.Drawing.Point(200, 32);
            this.oHomeUI.Name = "oHomeUI";
            this.oHomeUI.Size = new System.Drawing.Size(600, 568);
            this.oHomeUI.TabIndex = 2;
            // 
            // oScannerUI
            // 
            this.oScannerUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oScannerUI.Location = new System.Drawing.Point(200, 32);
            this.oScannerUI.Name = "oScannerUI";
            this.oScannerUI.Size = new System.Drawing.Size(600, 568);
            this.oScannerUI.TabIndex = 3;
            this.oScannerUI.Visible = false;
            // 
            // oSettingsUI
            // 
            this.oSettingsUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oSettingsUI.Location = new System.Drawing.Point(200, 32);
            this.oSettingsUI.Name = "oSettingsUI";
            this.oSettingsUI.Size = new System.Drawing.Size(600, 568);
            this.oSettingsUI.TabIndex = 4;
            this.oSettingsUI.Visible = false;
            // 
            // oScanStatus
            // 
            this.oScanStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oScanStatus.Location = new System.Drawing.Point(200, 32);
            this.oScanStatus.Name = "oScanStatus";
            this.oScanStatus.Size = new System.Drawing.Size(600, 568);
            this.oScanStatus.TabIndex = 5;
            this.oScanStatus.Visible = false;
            // 
            // oQuarantineUI
            // 
            this.oQuarantineUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oQuarantineUI.Location = new System.Drawing.Point(200, 32);
            this.oQuarantineUI.Name = "oQuarantineUI";
            this.oQuarantineUI.Size = new System.Drawing.Size(600, 568);
            this.oQuarantineUI.TabIndex = 6;
            this.oQuarantineUI.Visible = false;
            // 
            // oShieldsUI
            // 
            this.oShieldsUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oShieldsUI.Location = new System.Drawing.Point(200, 32);
            this.oShieldsUI.Name = "oShieldsUI";
            this.oShieldsUI.Size = new System.Drawing.Size(600, 568);
            this.oShieldsUI.TabIndex = 7;
            this.oShieldsUI.Visible = false;
            // 
            // oCleanerUI
            // 
            this.oCleanerUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oCleanerUI.Location = new System.Drawing.Point(200, 32);
            this.oCleanerUI.Name = "oCleanerUI";
            this.oCleanerUI.Size = new System.Drawing.Size(600, 568);
            this.oCleanerUI.TabIndex = 8;
            this.oCleanerUI.Visible = false;
            // 
            // oResultScreenUI
            // 
            this.oResultScreenUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oResultScreenUI.Location = new System.Drawing.Point(200, 32);
            this.oResultScreenUI.Name = "oResultScreenUI";
            this.oResultScreenUI.Size = new System.Drawing.Size(600, 568);
            this.oResultScreenUI.TabIndex = 9;
            this.oResultScreenUI.Visible = false;
            // 
            // oFinishUI
            // 
            this.oFinishUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oFinishUI.Location = new System.Drawing.Point(200, 32);
            this.oFinishUI.Name = "oFinishUI";
            this.oFinishUI.Size = new System.Drawing.Size(600, 568);
            this.oFinishUI.TabIndex = 10;
            this.oFinishUI.Visible = false;
            // 
            // oFinishCleanUI
            // 
            this.oFinishCleanUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oFinishCleanUI.Location = new System.Drawing.Point(200, 32);
            this.oFinishCleanUI.Name = "oFinishCleanUI";
            this.oFinishCleanUI.Size = new System.Drawing.Size(600, 568);
            this.oFinishCleanUI.TabIndex = 11;
            this.oFinishCleanUI.Visible = false;
            // 
            // oStartupManagerUI
            // 
            this.oStartupManagerUI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oStartupManagerUI.Location = new System.Drawing.Point(200, 32);
            this.oStartupManagerUI.Name = "oStartupManagerUI";
            this.oStartupManagerUI.Size = new System.Drawing.Size(600, 568);
            this.oStartupManagerUI.TabIndex = 12;
            this.oStartupManagerUI.Visible = false;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.tlblitle);
            this.Controls.Add(this.oHomeUI);
            this.Controls.Add(this.oScannerUI);
            this.Controls.Add(this.oSettingsUI);
            this.Controls.Add(this.oScanStatus);
            this.Controls.Add(this.oQuarantineUI);
            this.Controls.Add(this.oShieldsUI);
            this.Controls.Add(this.oCleanerUI);
            this.Controls.Add(this.oResultScreenUI);
            this.Controls.Add(this.oFinishUI);
            this.Controls.Add(this.oFinishCleanUI);
            this.Controls.Add(this.oStartupManagerUI);
            this.Controls.Add(this.webMainWindow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::ASP.Properties.Resources.ASP;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmMain_HelpRequested);
            this.NotifyIconContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.oTimerUpdateCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerShowResultToaster)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerPowerBundleSilentCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimerActivationCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.oTimer)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.WebBrowser webMainWindow;
        private System.Windows.Forms.Label tlblitle;
        private System.Windows.Forms.ToolTip oLiveSupportTip;
        private System.Windows.Forms.NotifyIcon notifyMainApp;
        private System.Windows.Forms.ContextMenuStrip NotifyIconContextMenu;
        private System.Windows.Forms.ToolStripMenuItem showToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmLanguage;
        internal System.Timers.Timer oTimerUpdateCheck;
        private System.Timers.Timer oTimerShowResultToaster;
        private System.Timers.Timer oTimerPowerBundleSilentCheck;
        private System.Timers.Timer oTimerActivationCheck;
        private System.Timers.Timer oTimer;
        private System.ComponentModel.BackgroundWorker oBgUpdater;
        private System.ComponentModel.BackgroundWorker oBgCheckForUpdate;
        private System.ComponentModel.BackgroundWorker obgScanner;
        private System.ComponentModel.BackgroundWorker obgLoadResults;
        private System.ComponentModel.BackgroundWorker obgSendLogs;
        private System.ComponentModel.BackgroundWorker oBgCheckActivation;
        private System.ComponentModel.BackgroundWorker oBgCLeaner;
        private System.ComponentModel.BackgroundWorker oBgCleanerOptional;
        private System.ComponentModel.BackgroundWorker oBgDownloadPBUpdates;
        internal ASP.UserControls.ucHome oHomeUI;
        internal ASP.UserControls.ucScanner oScannerUI;
        internal ASP.UserControls.ucSettings oSettingsUI;
        internal ASP.UserControls.ucScanStatus oScanStatus;
        internal ASP.UserControls.ucQuarantine oQuarantineUI;
        internal ASP.UserControls.ucShields oShieldsUI;
        internal ASP.UserControls.ucCleaner oCleanerUI;
        internal ASP.UserControls.ucResultScreen oResultScreenUI;
        internal ASP.UserControls.ucFinish oFinishUI;
        internal ASP.UserControls.ucFinishClean oFinishCleanUI;
        internal ASP.UserControls.ucStartupManager oStartupManagerUI;
    }
}
