using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        #region Fields

        /// <summary>
        /// The add-ons of the browsers as the last listing found them.
        /// </summary>
        private cBrowsers oBrowsers;
        private cScanEngine oScanEngine;
        private CUtils oUtils;
        private ASP.frmShowTransDialog oShowProgressTrans;

        private enumBrowser oDefaultBrowser = enumBrowser.None;
        private int nInfectionCount;
        private DataTable oDisableAddonTable;

        /// <summary>
        /// The white list and safe lists, shared with cBrowserCleanerGlobal.CanAddItemToList.
        /// </summary>
        private DataTable oAddonWhiteList = cBrowserCleanerGlobal.oAddonWhiteList;
        private DataTable oAddonSafeList = cBrowserCleanerGlobal.oAddonSafeList;
        private DataTable oAddonSafeLikeList = cBrowserCleanerGlobal.oAddonSafeLikeList;

        private Font fntTreeViewCategoryNodeFont;
        private Font fntTreeViewAddonNodeFont;

        /// <summary>
        /// The band of rows (top and bottom) the tooltip was last shown for.
        /// </summary>
        private int nCurrentY1;
        private int nCurrentY2;

        private string IEName;
        private string FireFoxName;
        private string GoogleChromeName;
        private string OperaName;
        private string SafariName;

        /// <summary>
        /// Set when the user chose to register in the trial prompt; the form then closes and its
        /// opener shows the registration.
        /// </summary>
        public bool ShowRegistrationNag { get; set; }

        #endregion

        public frmAddonsNewUI()
        {
            InitializeComponent();

            oUtils = new CUtils();
            oBrowsers = new cBrowsers();

            fntTreeViewCategoryNodeFont = new Font(tvList.Font, FontStyle.Bold);
            fntTreeViewAddonNodeFont = new Font(tvList.Font, FontStyle.Regular);

            IEName = cBrowserCleanerGlobal.strInternetExplorer;
            FireFoxName = cBrowserCleanerGlobal.strMozillaFirefox;
            GoogleChromeName = cBrowserCleanerGlobal.strGoogleChrome;
            OperaName = cBrowserCleanerGlobal.strOpera;
            SafariName = cBrowserCleanerGlobal.strSafari;

            this.Text = ScanEngine.cGlobal.GetProductNameFromDesc();
            this.btnMaximize.MiddleImage = GetBMPFromResource("BrowserCleaner.Resources.cleanup_max_maximize_a.bmp", "BrowserCleaner.Resources.cleanup_max_maximize_a_hot.bmp");

            // The lists are filled again for each form, so their rows are not loaded twice.
            oAddonWhiteList.Clear();
            oAddonSafeList.Clear();
            oAddonSafeLikeList.Clear();
            LoadWhiteListDatabase();
            LoadSafeListDatabase();
            LoadSafeListForLikeDatabase();
        }

        #region Windows Form Designer generated code

        private IContainer components = null;

        private Panel pTitle;
        private Label lblTitle;
        private cMultiResButton btnClose;
        private cMultiResButton btnMinimize;
        private cMultiResButton btnMaximize;
        private Label lblDescription;
        private LinkLabel lnkRefresh;
        private TreeView tvList;
        private ImageList imgList;
        private CheckBox chkEnableDisableAll;
        private Panel pContainer;
        private PictureBox picHomePage;
        private CheckBox chkSetHomePage;
        private TextBox txtHomePage;
        private LinkLabel lblUseDefault;
        private CheckBox chkSetSearchengine;
        private ComboBox cmbSearchEngines;
        private Button btnApply;
        private Button btnCleanInfections;
        private ToolTip toolTip1;
        private BackgroundWorker backgroundWorker1;

        private void InitializeComponent()
        {
            this.components = new Container();
            this.pTitle = new Panel();
            this.lblTitle = new Label();
            this.btnClose = new cMultiResButton();
            this.btnMinimize = new cMultiResButton();
            this.btnMaximize = new cMultiResButton();
            this.lblDescription = new Label();
            this.lnkRefresh = new LinkLabel();
            this.tvList = new TreeView();
            this.imgList = new ImageList(this.components);
            this.chkEnableDisableAll = new CheckBox();
            this.pContainer = new Panel();
            this.picHomePage = new PictureBox();
            this.chkSetHomePage = new CheckBox();
            this.txtHomePage = new TextBox();
            this.lblUseDefault = new LinkLabel();
            this.chkSetSearchengine = new CheckBox();
            this.cmbSearchEngines = new ComboBox();
            this.btnApply = new Button();
            this.btnCleanInfections = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.backgroundWorker1 = new BackgroundWorker();
            this.pTitle.SuspendLayout();
            this.pContainer.SuspendLayout();
            ((ISupportInitialize)(this.picHomePage)).BeginInit();
            ((ISupportInitialize)(this.btnClose)).BeginInit();
            ((ISupportInitialize)(this.btnMinimize)).BeginInit();
            ((ISupportInitialize)(this.btnMaximize)).BeginInit();
            this.SuspendLayout();
            //
            // pTitle
            //
            this.pTitle.BackColor = Color.FromArgb(45, 62, 80);
            this.pTitle.Controls.Add(this.lblTitle);
            this.pTitle.Controls.Add(this.btnMinimize);
            this.pTitle.Controls.Add(this.btnMaximize);
            this.pTitle.Controls.Add(this.btnClose);
            this.pTitle.Dock = DockStyle.Top;
            this.pTitle.Location = new Point(0, 0);
            this.pTitle.Name = "pTitle";
            this.pTitle.Size = new Size(780, 34);
            this.pTitle.TabIndex = 0;
            this.pTitle.MouseDown += new MouseEventHandler(this.frmAddonsNewUI_MouseDown);
            //
            // lblTitle
            //
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(12, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Browser Cleaner";
            this.lblTitle.MouseDown += new MouseEventHandler(this.frmAddonsNewUI_MouseDown);
            //
            // btnMinimize
            //
            this.btnMinimize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMinimize.Cursor = Cursors.Hand;
            this.btnMinimize.ForeColor = Color.White;
            this.btnMinimize.Location = new Point(678, 4);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new Size(30, 26);
            this.btnMinimize.TabIndex = 1;
            this.btnMinimize.TabStop = false;
            this.btnMinimize.Text = "_";
            this.btnMinimize.Click += new EventHandler(this.btnMinimize_Click);
            //
            // btnMaximize
            //
            this.btnMaximize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMaximize.Cursor = Cursors.Hand;
            this.btnMaximize.ForeColor = Color.White;
            this.btnMaximize.Location = new Point(712, 4);
            this.btnMaximize.Name = "btnMaximize";
            this.btnMaximize.Size = new Size(30, 26);
            this.btnMaximize.TabIndex = 2;
            this.btnMaximize.TabStop = false;
            this.btnMaximize.Text = "[ ]";
            this.btnMaximize.Click += new EventHandler(this.btnMaximize_Click);
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.Cursor = Cursors.Hand;
            this.btnClose.ForeColor = Color.White;
            this.btnClose.Location = new Point(746, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(30, 26);
            this.btnClose.TabIndex = 3;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "X";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // lblDescription
            //
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new Point(12, 46);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Untick an add-on to disable it, tick it to enable it again, then apply.";
            //
            // lnkRefresh
            //
            this.lnkRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkRefresh.AutoSize = true;
            this.lnkRefresh.Location = new Point(714, 46);
            this.lnkRefresh.Name = "lnkRefresh";
            this.lnkRefresh.TabIndex = 4;
            this.lnkRefresh.TabStop = true;
            this.lnkRefresh.Text = "Refresh";
            this.lnkRefresh.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRefresh_LinkClicked);
            //
            // tvList
            //
            this.tvList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tvList.CheckBoxes = true;
            this.tvList.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.tvList.FullRowSelect = true;
            this.tvList.HideSelection = false;
            this.tvList.ItemHeight = 22;
            this.tvList.Location = new Point(12, 68);
            this.tvList.Name = "tvList";
            this.tvList.ShowLines = false;
            this.tvList.Size = new Size(756, 318);
            this.tvList.TabIndex = 5;
            this.tvList.DrawNode += new DrawTreeNodeEventHandler(this.tvList_DrawNode);
            this.tvList.AfterCheck += new TreeViewEventHandler(this.tvList_AfterCheck);
            this.tvList.MouseMove += new MouseEventHandler(this.tvList_MouseMove);
            this.tvList.MouseLeave += new EventHandler(this.tvList_MouseLeave);
            this.tvList.MouseClick += new MouseEventHandler(this.tvList_MouseClick);
            //
            // imgList
            //
            this.imgList.ColorDepth = ColorDepth.Depth32Bit;
            this.imgList.ImageSize = new Size(16, 16);
            this.imgList.TransparentColor = Color.Transparent;
            //
            // chkEnableDisableAll
            //
            this.chkEnableDisableAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.chkEnableDisableAll.AutoSize = true;
            this.chkEnableDisableAll.Location = new Point(12, 392);
            this.chkEnableDisableAll.Name = "chkEnableDisableAll";
            this.chkEnableDisableAll.TabIndex = 6;
            this.chkEnableDisableAll.Text = "Apply the change to the same add-on in all browsers";
            this.chkEnableDisableAll.UseVisualStyleBackColor = true;
            //
            // pContainer
            //
            this.pContainer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pContainer.Controls.Add(this.picHomePage);
            this.pContainer.Controls.Add(this.chkSetHomePage);
            this.pContainer.Controls.Add(this.txtHomePage);
            this.pContainer.Controls.Add(this.lblUseDefault);
            this.pContainer.Controls.Add(this.chkSetSearchengine);
            this.pContainer.Controls.Add(this.cmbSearchEngines);
            this.pContainer.Location = new Point(12, 418);
            this.pContainer.Name = "pContainer";
            this.pContainer.Size = new Size(756, 76);
            this.pContainer.TabIndex = 7;
            this.pContainer.Paint += new PaintEventHandler(this.pContainer_Paint);
            //
            // picHomePage
            //
            this.picHomePage.Location = new Point(10, 22);
            this.picHomePage.Name = "picHomePage";
            this.picHomePage.Size = new Size(32, 32);
            this.picHomePage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picHomePage.TabStop = false;
            //
            // chkSetHomePage
            //
            this.chkSetHomePage.AutoSize = true;
            this.chkSetHomePage.Location = new Point(58, 10);
            this.chkSetHomePage.Name = "chkSetHomePage";
            this.chkSetHomePage.TabIndex = 0;
            this.chkSetHomePage.Text = "Set home page";
            this.chkSetHomePage.UseVisualStyleBackColor = true;
            this.chkSetHomePage.CheckedChanged += new EventHandler(this.chkSetHomePage_CheckedChanged);
            //
            // txtHomePage
            //
            this.txtHomePage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtHomePage.Location = new Point(200, 8);
            this.txtHomePage.Name = "txtHomePage";
            this.txtHomePage.Size = new Size(440, 20);
            this.txtHomePage.TabIndex = 1;
            this.txtHomePage.TextChanged += new EventHandler(this.txtHomePage_TextChanged);
            //
            // lblUseDefault
            //
            this.lblUseDefault.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblUseDefault.AutoSize = true;
            this.lblUseDefault.Location = new Point(652, 11);
            this.lblUseDefault.Name = "lblUseDefault";
            this.lblUseDefault.TabIndex = 2;
            this.lblUseDefault.TabStop = true;
            this.lblUseDefault.Text = "Use default";
            this.lblUseDefault.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblUseDefault_LinkClicked);
            this.lblUseDefault.MouseEnter += new EventHandler(this.lblUseDefault_MouseEnter);
            this.lblUseDefault.MouseLeave += new EventHandler(this.lblUseDefault_MouseLeave);
            //
            // chkSetSearchengine
            //
            this.chkSetSearchengine.AutoSize = true;
            this.chkSetSearchengine.Location = new Point(58, 44);
            this.chkSetSearchengine.Name = "chkSetSearchengine";
            this.chkSetSearchengine.TabIndex = 3;
            this.chkSetSearchengine.Text = "Set search engine";
            this.chkSetSearchengine.UseVisualStyleBackColor = true;
            this.chkSetSearchengine.CheckedChanged += new EventHandler(this.chkSetSearchengine_CheckedChanged);
            //
            // cmbSearchEngines
            //
            this.cmbSearchEngines.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbSearchEngines.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbSearchEngines.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSearchEngines.ItemHeight = 16;
            this.cmbSearchEngines.Location = new Point(200, 42);
            this.cmbSearchEngines.Name = "cmbSearchEngines";
            this.cmbSearchEngines.Size = new Size(440, 22);
            this.cmbSearchEngines.TabIndex = 4;
            this.cmbSearchEngines.DrawItem += new DrawItemEventHandler(this.cmbSearchEngines_DrawItem);
            this.cmbSearchEngines.SelectedIndexChanged += new EventHandler(this.cmbSearchEngines_SelectedIndexChanged);
            //
            // btnApply
            //
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.Enabled = false;
            this.btnApply.Location = new Point(518, 506);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(110, 30);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            //
            // btnCleanInfections
            //
            this.btnCleanInfections.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCleanInfections.Location = new Point(638, 506);
            this.btnCleanInfections.Name = "btnCleanInfections";
            this.btnCleanInfections.Size = new Size(130, 30);
            this.btnCleanInfections.TabIndex = 9;
            this.btnCleanInfections.Text = "Clean Infections";
            this.btnCleanInfections.UseVisualStyleBackColor = true;
            this.btnCleanInfections.Visible = false;
            this.btnCleanInfections.Click += new EventHandler(this.btnCleanInfections_Click);
            this.btnCleanInfections.MouseEnter += new EventHandler(this.btnCleanInfections_MouseEnter);
            this.btnCleanInfections.MouseLeave += new EventHandler(this.btnCleanInfections_MouseLeave);
            //
            // backgroundWorker1
            //
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            //
            // frmAddonsNewUI
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(780, 548);
            this.Controls.Add(this.btnCleanInfections);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.pContainer);
            this.Controls.Add(this.chkEnableDisableAll);
            this.Controls.Add(this.tvList);
            this.Controls.Add(this.lnkRefresh);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MinimumSize = new Size(640, 480);
            this.Name = "frmAddonsNewUI";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new FormClosingEventHandler(this.frmAddonsNewUI_FormClosing);
            this.Shown += new EventHandler(this.frmAddonsNewUI_Shown);
            this.SizeChanged += new EventHandler(this.frmAddonsNewUI_SizeChanged);
            this.MouseDown += new MouseEventHandler(this.frmAddonsNewUI_MouseDown);
            this.pTitle.ResumeLayout(false);
            this.pTitle.PerformLayout();
            this.pContainer.ResumeLayout(false);
            this.pContainer.PerformLayout();
            ((ISupportInitialize)(this.picHomePage)).EndInit();
            ((ISupportInitialize)(this.btnClose)).EndInit();
            ((ISupportInitialize)(this.btnMinimize)).EndInit();
            ((ISupportInitialize)(this.btnMaximize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
