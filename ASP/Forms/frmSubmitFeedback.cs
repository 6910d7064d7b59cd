/*
 * Shows a borderless dialog that either reports a scan result as a false positive or uploads a
 * file chosen by the user as a sample, depending on the feedback type given to the constructor.
 * The constructor fills the labels and, for a false-positive report, puts the found item into the
 * read-only file box. Submitting validates the optional email and, for samples, the file, then
 * disables the inputs, starts an MCI animation in picboxAvi and hands the values to one of two
 * BackgroundWorkers as a string array. Each worker calls cServiceManager off the UI thread. Its
 * completion handler then stops the animation, shows success or failure and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.UIControls;
using ScanEngine.Utils;

namespace ASP.Forms
{
	public class frmSubmitFeedback : Form
	{
		/// <summary>
		/// Chosen once in the parameterized constructor; it decides both the label texts and which
		/// worker btnSubmit_Click starts.
		/// </summary>
		private cEnums.eFeedbackType m_eFeedbackType;

		/// <summary>
		/// Only read by bgReportFP_DoWork; null when the default constructor is used or a caller
		/// passes null.
		/// </summary>
		private cFoundItems m_FoundItems;

		private cWinResExtractor oResExtractor;

		private cServiceManager oServiceManager;

		/// <summary>
		/// Upload limit in bytes: 5242880 = 5 × 1024 × 1024, which matches the literal 5 passed to
		/// the size-limit message in btnSubmit_Click.
		/// </summary>
		private long MaxFileSizeToUpload;

		public const string VideoAlias = "myScanVideo";
		/// <summary>
		/// Set by PlayScanningAvi and cleared by StopScanningAvi, so stop commands are sent only
		/// after a play sequence and a second stop does nothing.
		/// </summary>
		private bool bAviRunning;
		private IContainer components;
		private CustomPanel cplMain;

		private Button btnSubmit;

		private cLabel lblBrief;

		private cLabel clblSelectFile;

		private cLabel clblEmail;

		private cLabel clblDetails;

		private RichTextBox txtDescription;

		private TextBox txtFile;

		private TextBox txtEmail;

		private cLabel clblTopDesc;

		private PictureBox pictureBox1;

		private PictureBox pictureBox3;

		private PictureBox pbleftmiddle;

		private PictureBox pbrightmiddle;

		private PictureBox pbbottomleft;

		private PictureBox pbbottommiddle;

		private PictureBox pbbottomright;

		private Button btnBrowse;

		private TransparentLabel clblTopTitle;

		private Panel panel1;

		private cButton cBtnClose;

		private PictureBox pictureBox2;

		private BackgroundWorker bgSubmitSample;

		private cLabel clblPleaseWait;

		private Panel pnlUpload;

		private PictureBox picboxAvi;

		private BackgroundWorker bgReportFP;

		public frmSubmitFeedback()
		{
			// The service manager and size limit are set before InitializeComponent, so both exist
			// for every constructor path, including the chained one below.
			oServiceManager = new cServiceManager();
			MaxFileSizeToUpload = 5242880L;
			InitializeComponent();
			pictureBox2.Image = ConvertFromIconToBitmap(Properties.Resources.ASP, new Size(16, 16));
		}

		/// <summary>
		/// Draws the icon scaled into a new bitmap of exactly sz, e.g. 16×16 for the title bar, and
		/// returns it to the caller.
		/// </summary>
		public static Bitmap ConvertFromIconToBitmap(Icon ic, Size sz)
		{
			Bitmap bitmap = new Bitmap(sz.Width, sz.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.DrawIcon(ic, new Rectangle(0, 0, sz.Width, sz.Height));
			}
			return bitmap;
		}

		/// <summary>
		/// Chains to this() first, so all controls exist before their texts are set here; any
		/// failure is only logged and the form still opens.
		/// </summary>
		public frmSubmitFeedback(cFoundItems oItems, cEnums.eFeedbackType oFeedbackType)
			: this()
		{
			try
			{
				m_eFeedbackType = oFeedbackType;
				m_FoundItems = oItems;
				clblTopDesc.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(332004004 ^ 333214002));
				clblEmail.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(1529722976 << 6 ^ -881106028));
				clblSelectFile.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(1296621617 ^ 1297881117));
				lblBrief.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(-189662523 ^ -190549639));
				btnSubmit.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(830180745 >> 2 ^ 206268598));
				clblPleaseWait.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(-640795099 ^ -639912481));
				// SubmitFeedback changes nothing, so it keeps the designer texts and its submit
				// button does nothing.
				switch (oFeedbackType)
				{
				case cEnums.eFeedbackType.ReportFalsePositive:
					clblTopTitle.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(913851602 ^ 913164492));
					clblDetails.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(-1359317250 ^ -1360004424));
					// With a found item the path is fixed: txtFile is read-only and browse is
					// disabled, so the report always describes that item.
					if (oItems != null)
					{
						switch (oItems.FoundArea)
						{
						case cEnums.eScanArea.Cookies:
							txtFile.Text = oItems.Value_1;
							break;
						case cEnums.eScanArea.Registry:
							// Registry items combine three values into one line; RegistryValueData
							// below adds a fourth. Cookies, file-system and memory items show
							// Value_1 alone.
							txtFile.Text = string.Format(cStringDecryptor.Decrypt(1293561741 ^ 1292821395), oItems.Value_1, oItems.Value_2, oItems.Value_3);
							break;
						case cEnums.eScanArea.FileSystem:
							txtFile.Text = oItems.Value_1;
							break;
						case cEnums.eScanArea.RegistryValueData:
							txtFile.Text = string.Format(cStringDecryptor.Decrypt(2045070895 ^ 2045821507), oItems.Value_1, oItems.Value_2, oItems.Value_3, oItems.Value_4);
							break;
						case cEnums.eScanArea.Memory:
							txtFile.Text = oItems.Value_1;
							break;
						case cEnums.eScanArea.None:
							break;
						}
						btnBrowse.Enabled = false;
					}
					break;
				// The sample case sets only the labels; the path comes later from the browse
				// dialog, since txtFile cannot be typed into.
				case cEnums.eFeedbackType.SubmitSample:
					clblTopTitle.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(304424206 ^ 305179036));
					clblDetails.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(-160294736 ^ -160983938));
					clblSelectFile.Text = cResourceManager.LoadString(cStringDecryptor.Decrypt(1321313547 ^ 1322526723));
					break;
				case cEnums.eFeedbackType.SubmitFeedback:
					break;
				}
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1753245483 ^ 1754655261), this, ex.Message));
			}
		}

		/// <summary>
		/// Hides the progress panel until a submit starts. It also loads the frame edge bitmaps
		/// from the resource DLL, which must be initialised before the lookups and is freed after
		/// them.
		/// </summary>
		private void frmSubmitFeedback_Load(object sender, EventArgs e)
		{
			try
			{
				pnlUpload.Visible = false;
				oResExtractor = new cWinResExtractor();
				oResExtractor.InitializeResourceDll();
				pbleftmiddle.Image = oResExtractor.GetBMPFromResource(cStringDecryptor.Decrypt(160091984 ^ 161432276), cStringDecryptor.Decrypt(unchecked(790430833 - -2137326850) ^ -1365801765));
				pbrightmiddle.Image = oResExtractor.GetBMPFromResource(cStringDecryptor.Decrypt(1842524340 ^ 1841773830), cStringDecryptor.Decrypt(1753245483 ^ 1754655363));
				pbbottomleft.Image = oResExtractor.GetBMPFromResource(cStringDecryptor.Decrypt(~302258597 ^ -303142014), cStringDecryptor.Decrypt(423588183 >> 3 ^ 53633922));
				pbbottommiddle.BackgroundImage = oResExtractor.GetBMPFromResource(cStringDecryptor.Decrypt(unchecked(1909594533 + -782704109) ^ 1128232372), cStringDecryptor.Decrypt(830180745 >> 2 ^ 206270154));
				pbbottomright.Image = oResExtractor.GetBMPFromResource(cStringDecryptor.Decrypt(2110620417 ^ 2111311167), cStringDecryptor.Decrypt(~-406009650 ^ 405191321));
				oResExtractor.FreeResourceDll();
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1186715316 >> 3 ^ 146994338), this, ex.Message));
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The chosen path is only copied into txtFile here; existence and size are checked on
		/// submit.
		/// </summary>
		private void btnBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					txtFile.Text = openFileDialog.FileName;
				}
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(288566522 ^ 287744566), this, ex.Message));
			}
		}

		/// <summary>
		/// Runs on the UI thread and starts at most one worker. Every validation failure shows a
		/// message and returns with the form still enabled.
		/// </summary>
		private void btnSubmit_Click(object sender, EventArgs e)
		{
			try
			{
				// An empty email is allowed; only a non-empty one must pass IsEmailAddressValid.
				string text = txtEmail.Text.Trim();
				if (!string.IsNullOrEmpty(text) && !cGlobal.oUtils.IsEmailAddressValid(text))
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(-556001399 ^ -557213537)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				switch (m_eFeedbackType)
				{
				case cEnums.eFeedbackType.ReportFalsePositive:
					cplMain.Enabled = false;
					btnSubmit.Enabled = false;
					pnlUpload.Visible = true;
					PlayScanningAvi(picboxAvi.Handle);
					// Array order is email then description, which is the order bgReportFP_DoWork
					// reads.
					bgReportFP.RunWorkerAsync(new string[2] { text, txtDescription.Text.Trim() });
					break;
				case cEnums.eFeedbackType.SubmitSample:
				{
					string text2 = txtFile.Text.Trim();
					if (string.IsNullOrEmpty(text2))
					{
						MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(~436308515 ^ -437519728)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					if (!File.Exists(text2))
					{
						MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(~-1897625975 ^ 1896805892)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					// FileShare.ReadWrite lets the size be read even while another process has the
					// file open for writing.
					FileStream fileStream = new FileStream(text2, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					// A file of exactly 5242880 bytes passes; 5242881 is rejected.
					if (fileStream.Length > MaxFileSizeToUpload)
					{
						fileStream.Close();
						MessageBoxEx.Show(this, string.Format(cResourceManager.LoadString(cStringDecryptor.Decrypt(-2085439892 ^ -2086192690)), 5), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					fileStream.Close();
					cplMain.Enabled = false;
					btnSubmit.Enabled = false;
					pnlUpload.Visible = true;
					PlayScanningAvi(picboxAvi.Handle);
					// Order is path, email, description, matching the indexes read in
					// bgSubmitSample_DoWork.
					bgSubmitSample.RunWorkerAsync(new string[3] { text2, text, txtDescription.Text.Trim() });
					break;
				}
				case cEnums.eFeedbackType.SubmitFeedback:
					break;
				}
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1567578080 ^ 1568332076), this, ex.Message));
			}
		}

		private void cBtnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Runs on a worker thread, so it touches no controls. If anything throws, the error is
		/// logged and e.Result stays null.
		/// </summary>
		private void bgSubmitSample_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				string[] array = (string[])e.Argument;
				string text = string.Empty;
				string text2 = array[0];
				FileStream fileStream = new FileStream(text2, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				long length = fileStream.Length;
				// The whole file is read in one call; the int cast holds because btnSubmit_Click
				// limited the size to 5 MB.
				byte[] array2 = new byte[length];
				fileStream.Read(array2, 0, (int)length);
				fileStream.Close();
				// Only the bare file name is sent with the bytes, not the directory.
				string fileName = Path.GetFileName(text2);
				e.Result = oServiceManager.SubmitSamplesOnServer(array2, fileName, array[1], array[2], out text);
				// The completed handler always tries to close the form, so the cleared service
				// manager is not meant to serve a second submit.
				oServiceManager = null;
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1884346209 ^ 1883592883), this, ex.Message));
			}
		}

		/// <summary>
		/// Back on the UI thread: re-enables and clears the inputs before reporting, then closes
		/// the form whatever the result.
		/// </summary>
		private void bgSubmitSample_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				StopScanningAvi();
				cplMain.Enabled = true;
				btnSubmit.Enabled = true;
				pnlUpload.Visible = false;
				txtDescription.Text = (txtEmail.Text = (txtFile.Text = string.Empty));
				// A null result from a failed DoWork converts to false, so exceptions end in the
				// failure message.
				if (Convert.ToBoolean(e.Result))
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(-2145147904 ^ -2143931352)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(~781873052 ^ -781189083)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				Close();
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1518279876 ^ 1516932262), this, ex.Message));
			}
		}

		/// <summary>
		/// Sends m_FoundItems with the email (index 0) and description (index 1); the out text is
		/// discarded.
		/// </summary>
		private void bgReportFP_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				string[] array = (string[])e.Argument;
				string text = string.Empty;
				e.Result = oServiceManager.ReportFalsePositives(m_FoundItems, array[0], array[1], out text);
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(~543388089 ^ -544661866), this, ex.Message));
			}
		}

		/// <summary>
		/// Mirrors bgSubmitSample_RunWorkerCompleted: restores the inputs, reports success or
		/// failure, then closes.
		/// </summary>
		private void bgReportFP_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				StopScanningAvi();
				cplMain.Enabled = true;
				btnSubmit.Enabled = true;
				pnlUpload.Visible = false;
				txtDescription.Text = (txtEmail.Text = (txtFile.Text = string.Empty));
				if (Convert.ToBoolean(e.Result))
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(-1553237107 ^ -1551963227)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString(cStringDecryptor.Decrypt(249608232 ^ 250947694)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				Close();
			}
			catch (Exception ex)
			{
				cGlobal.oUtils.WriteToFile(string.Format(cStringDecryptor.Decrypt(1580304288 ^ 1579423422), this, ex.Message));
			}
		}

		/// <summary>
		/// Returns the MCI reply text; the 512-character buffer bounds how much of the reply is
		/// kept.
		/// </summary>
		private string SendMCIString(string mciString, IntPtr hWndCallback)
		{
			StringBuilder stringBuilder = new StringBuilder(512);
			try
			{
				int num = cWin32APIs.mciSendString(mciString, stringBuilder, stringBuilder.Capacity, hWndCallback);
				// A non-zero return code is turned into its error text with mciGetErrorString,
				// using a fresh 256-character buffer.
				if (num != 0)
				{
					stringBuilder = new StringBuilder(256);
					cWin32APIs.mciGetErrorString(num, stringBuilder, stringBuilder.Capacity);
					throw new ApplicationException(stringBuilder.ToString());
				}
				return stringBuilder.ToString();
			}
			catch (Exception)
			{
				// The exception never leaves this method: the catch returns whatever the current
				// buffer holds, which after an MCI error is the error text.
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Plays the default animation file, resolved under Application.StartupPath by the overload
		/// below.
		/// </summary>
		public void PlayScanningAvi(IntPtr PictureBoxHandle)
		{
			PlayScanningAvi(PictureBoxHandle, cStringDecryptor.Decrypt(-1583627266 >> 2 ^ -395091589));
		}

		/// <summary>
		/// Sends four MCI commands in order: open the file, attach it to the given window handle,
		/// size it to picboxAvi's width and height at 0,0, then play.
		/// </summary>
		public void PlayScanningAvi(IntPtr PictureBoxHandle, string sAviName)
		{
			string mciString = string.Empty;
			try
			{
				mciString = string.Format(cStringDecryptor.Decrypt(1351717857 ^ -1850283884 ^ -1053627709), Path.Combine(Application.StartupPath, sAviName), cStringDecryptor.Decrypt(~-2084618086 ^ 2085957257));
				SendMCIString(mciString, IntPtr.Zero);
				mciString = string.Format(cStringDecryptor.Decrypt(538090762 ^ 537333516), cStringDecryptor.Decrypt(~-465848045 ^ 466736896), PictureBoxHandle);
				SendMCIString(mciString, IntPtr.Zero);
				mciString = string.Format(cStringDecryptor.Decrypt(-1315946862 >> 5 ^ -40299574), cStringDecryptor.Decrypt(-188476280 ^ -187595420), 0, 0, picboxAvi.Width, picboxAvi.Height);
				SendMCIString(mciString, IntPtr.Zero);
				mciString = string.Format(cStringDecryptor.Decrypt(-2085439892 ^ -2086198028), cStringDecryptor.Decrypt(229089313 ^ 229781965));
				SendMCIString(mciString, IntPtr.Zero);
				// Failed MCI commands do not throw here, so this flag records that the sequence
				// was sent, not that playback began.
				bAviRunning = true;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends two commands, the first to the same device as the play command, and only when
		/// bAviRunning is set; errors are swallowed so completion handlers can always continue.
		/// </summary>
		public void StopScanningAvi()
		{
			try
			{
				if (bAviRunning)
				{
					string mciString = string.Format(cStringDecryptor.Decrypt(1321313547 ^ 1322530737), cStringDecryptor.Decrypt(229089313 ^ 229781965));
					SendMCIString(mciString, IntPtr.Zero);
					mciString = string.Format(cStringDecryptor.Decrypt(-1184209748 ^ -1182796190), cStringDecryptor.Decrypt(672546523 ^ 671330103));
					SendMCIString(mciString, IntPtr.Zero);
					bAviRunning = false;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Disposes the designer container's components along with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: with no window border, the corner and edge picture boxes draw the frame
		/// and cBtnClose closes the form. Here the two workers get their DoWork and
		/// RunWorkerCompleted handlers, txtFile is made read-only and txtDescription is capped at
		/// 255 characters.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSubmit = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pbleftmiddle = new System.Windows.Forms.PictureBox();
			this.pbrightmiddle = new System.Windows.Forms.PictureBox();
			this.pbbottomleft = new System.Windows.Forms.PictureBox();
			this.pbbottommiddle = new System.Windows.Forms.PictureBox();
			this.pbbottomright = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.cBtnClose = new System.Windows.Forms.cButton();
			this.bgSubmitSample = new System.ComponentModel.BackgroundWorker();
			this.pnlUpload = new System.Windows.Forms.Panel();
			this.picboxAvi = new System.Windows.Forms.PictureBox();
			this.clblPleaseWait = new System.Windows.Forms.cLabel();
			this.clblTopTitle = new ScanEngine.UIControls.TransparentLabel();
			this.clblTopDesc = new System.Windows.Forms.cLabel();
			this.cplMain = new CustomPanel();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtDescription = new System.Windows.Forms.RichTextBox();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblBrief = new System.Windows.Forms.cLabel();
			this.clblSelectFile = new System.Windows.Forms.cLabel();
			this.clblEmail = new System.Windows.Forms.cLabel();
			this.clblDetails = new System.Windows.Forms.cLabel();
			this.bgReportFP = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbleftmiddle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbrightmiddle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottomleft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottommiddle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottomright)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cBtnClose)).BeginInit();
			this.pnlUpload.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picboxAvi)).BeginInit();
			this.cplMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSubmit
			// 
			this.btnSubmit.Location = new System.Drawing.Point(489, 382);
			this.btnSubmit.Name = "btnSubmit";
			this.btnSubmit.Size = new System.Drawing.Size(105, 23);
			this.btnSubmit.TabIndex = 0;
			this.btnSubmit.Text = "Submit";
			this.btnSubmit.UseCompatibleTextRendering = true;
			this.btnSubmit.UseVisualStyleBackColor = true;
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::ASP.Properties.Resources.Top_Left_Corner;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(6, 28);
			this.pictureBox1.TabIndex = 8;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = global::ASP.Properties.Resources.Top_Right_Corner;
			this.pictureBox3.Location = new System.Drawing.Point(612, 0);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(6, 28);
			this.pictureBox3.TabIndex = 10;
			this.pictureBox3.TabStop = false;
			// 
			// pbleftmiddle
			// 
			this.pbleftmiddle.BackColor = System.Drawing.Color.Transparent;
			this.pbleftmiddle.Location = new System.Drawing.Point(0, 27);
			this.pbleftmiddle.Name = "pbleftmiddle";
			this.pbleftmiddle.Size = new System.Drawing.Size(6, 394);
			this.pbleftmiddle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbleftmiddle.TabIndex = 11;
			this.pbleftmiddle.TabStop = false;
			// 
			// pbrightmiddle
			// 
			this.pbrightmiddle.Location = new System.Drawing.Point(612, 27);
			this.pbrightmiddle.Name = "pbrightmiddle";
			this.pbrightmiddle.Size = new System.Drawing.Size(6, 394);
			this.pbrightmiddle.TabIndex = 12;
			this.pbrightmiddle.TabStop = false;
			// 
			// pbbottomleft
			// 
			this.pbbottomleft.Location = new System.Drawing.Point(0, 421);
			this.pbbottomleft.Name = "pbbottomleft";
			this.pbbottomleft.Size = new System.Drawing.Size(6, 6);
			this.pbbottomleft.TabIndex = 13;
			this.pbbottomleft.TabStop = false;
			// 
			// pbbottommiddle
			// 
			this.pbbottommiddle.BackColor = System.Drawing.Color.Transparent;
			this.pbbottommiddle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pbbottommiddle.Location = new System.Drawing.Point(6, 421);
			this.pbbottommiddle.Name = "pbbottommiddle";
			this.pbbottommiddle.Size = new System.Drawing.Size(606, 6);
			this.pbbottommiddle.TabIndex = 14;
			this.pbbottommiddle.TabStop = false;
			// 
			// pbbottomright
			// 
			this.pbbottomright.Location = new System.Drawing.Point(612, 421);
			this.pbbottomright.Name = "pbbottomright";
			this.pbbottomright.Size = new System.Drawing.Size(6, 6);
			this.pbbottomright.TabIndex = 15;
			this.pbbottomright.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.BackgroundImage = global::ASP.Properties.Resources.top_middle;
			this.panel1.Controls.Add(this.pictureBox2);
			this.panel1.Controls.Add(this.cBtnClose);
			this.panel1.Location = new System.Drawing.Point(6, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(606, 28);
			this.panel1.TabIndex = 1;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Location = new System.Drawing.Point(9, 7);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(16, 16);
			this.pictureBox2.TabIndex = 18;
			this.pictureBox2.TabStop = false;
			// 
			// cBtnClose
			// 
			this.cBtnClose.DialogResult = System.Windows.Forms.DialogResult.None;
			this.cBtnClose.DisabledFont = null;
			this.cBtnClose.DisabledForeColor = System.Drawing.Color.Empty;
			this.cBtnClose.DisabledIcon = null;
			this.cBtnClose.DisabledImage = null;
			this.cBtnClose.DownFont = null;
			this.cBtnClose.DownForeColor = System.Drawing.Color.Empty;
			this.cBtnClose.DownIcon = null;
			this.cBtnClose.DownImage = global::ASP.Properties.Resources.btn_close_d;
			this.cBtnClose.HoverFont = null;
			this.cBtnClose.HoverForeColor = System.Drawing.Color.Empty;
			this.cBtnClose.HoverIcon = null;
			this.cBtnClose.HoverImage = global::ASP.Properties.Resources.btn_close_h;
			this.cBtnClose.IconLeft = 0f;
			this.cBtnClose.IconTop = 0f;
			this.cBtnClose.Location = new System.Drawing.Point(575, 5);
			this.cBtnClose.Name = "cBtnClose";
			this.cBtnClose.NormalFont = null;
			this.cBtnClose.NormalForeColor = System.Drawing.Color.Empty;
			this.cBtnClose.NormalIcon = null;
			this.cBtnClose.NormalImage = global::ASP.Properties.Resources.btn_close_n;
			this.cBtnClose.Size = new System.Drawing.Size(31, 17);
			this.cBtnClose.TabIndex = 18;
			this.cBtnClose.TabStop = false;
			this.cBtnClose.TextLeft = 0f;
			this.cBtnClose.TextTop = 0f;
			this.cBtnClose.UseIconLeft = false;
			this.cBtnClose.UseIconTop = false;
			this.cBtnClose.UseTextLeft = false;
			this.cBtnClose.UseTextTop = false;
			this.cBtnClose.Click += new System.EventHandler(this.cBtnClose_Click);
			// 
			// bgSubmitSample
			// 
			this.bgSubmitSample.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgSubmitSample_DoWork);
			this.bgSubmitSample.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgSubmitSample_RunWorkerCompleted);
			// 
			// pnlUpload
			// 
			this.pnlUpload.Controls.Add(this.picboxAvi);
			this.pnlUpload.Controls.Add(this.clblPleaseWait);
			this.pnlUpload.Location = new System.Drawing.Point(19, 365);
			this.pnlUpload.Name = "pnlUpload";
			this.pnlUpload.Size = new System.Drawing.Size(355, 48);
			this.pnlUpload.TabIndex = 19;
			// 
			// picboxAvi
			// 
			this.picboxAvi.Location = new System.Drawing.Point(14, 7);
			this.picboxAvi.Name = "picboxAvi";
			this.picboxAvi.Size = new System.Drawing.Size(25, 36);
			this.picboxAvi.TabIndex = 18;
			this.picboxAvi.TabStop = false;
			// 
			// clblPleaseWait
			// 
			this.clblPleaseWait.AlternateFont = null;
			this.clblPleaseWait.AutoSize = true;
			this.clblPleaseWait.Location = new System.Drawing.Point(46, 18);
			this.clblPleaseWait.MainFont = null;
			this.clblPleaseWait.Name = "clblPleaseWait";
			this.clblPleaseWait.Size = new System.Drawing.Size(155, 18);
			this.clblPleaseWait.TabIndex = 17;
			this.clblPleaseWait.Text = "Please wait while uploading sample...";
			this.clblPleaseWait.UseCompatibleTextRendering = true;
			// 
			// clblTopTitle
			// 
			this.clblTopTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.clblTopTitle.ForeColor = System.Drawing.Color.White;
			this.clblTopTitle.Location = new System.Drawing.Point(37, 8);
			this.clblTopTitle.Name = "clblTopTitle";
			this.clblTopTitle.Size = new System.Drawing.Size(524, 19);
			this.clblTopTitle.TabIndex = 16;
			this.clblTopTitle.TabStop = false;
			this.clblTopTitle.Text = "Report False Positive:";
			// 
			// clblTopDesc
			// 
			this.clblTopDesc.AlternateFont = null;
			this.clblTopDesc.AutoEllipsis = true;
			this.clblTopDesc.Location = new System.Drawing.Point(26, 39);
			this.clblTopDesc.MainFont = null;
			this.clblTopDesc.Name = "clblTopDesc";
			this.clblTopDesc.Size = new System.Drawing.Size(562, 46);
			this.clblTopDesc.TabIndex = 7;
			this.clblTopDesc.Text = "cLabel6";
			this.clblTopDesc.UseCompatibleTextRendering = true;
			// 
			// cplMain
			// 
			this.cplMain.BackColor = System.Drawing.Color.WhiteSmoke;
			this.cplMain.BorderColor = System.Drawing.Color.DarkGray;
			this.cplMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cplMain.Controls.Add(this.btnBrowse);
			this.cplMain.Controls.Add(this.txtDescription);
			this.cplMain.Controls.Add(this.txtFile);
			this.cplMain.Controls.Add(this.txtEmail);
			this.cplMain.Controls.Add(this.lblBrief);
			this.cplMain.Controls.Add(this.clblSelectFile);
			this.cplMain.Controls.Add(this.clblEmail);
			this.cplMain.Controls.Add(this.clblDetails);
			this.cplMain.Curvature = 1;
			this.cplMain.Location = new System.Drawing.Point(25, 91);
			this.cplMain.Name = "cplMain";
			this.cplMain.Size = new System.Drawing.Size(569, 267);
			this.cplMain.TabIndex = 0;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(520, 52);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(29, 23);
			this.btnBrowse.TabIndex = 0;
			this.btnBrowse.Text = " ...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(21, 161);
			this.txtDescription.MaxLength = 255;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(528, 87);
			this.txtDescription.TabIndex = 2;
			this.txtDescription.Text = "";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(180, 54);
			this.txtFile.Name = "txtFile";
			this.txtFile.ReadOnly = true;
			this.txtFile.Size = new System.Drawing.Size(334, 21);
			this.txtFile.TabIndex = 5;
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(180, 88);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(369, 21);
			this.txtEmail.TabIndex = 1;
			// 
			// lblBrief
			// 
			this.lblBrief.AlternateFont = null;
			this.lblBrief.AutoSize = true;
			this.lblBrief.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblBrief.Location = new System.Drawing.Point(18, 138);
			this.lblBrief.MainFont = null;
			this.lblBrief.Name = "lblBrief";
			this.lblBrief.Size = new System.Drawing.Size(184, 18);
			this.lblBrief.TabIndex = 3;
			this.lblBrief.Text = "Brief Description (Optional)";
			this.lblBrief.UseCompatibleTextRendering = true;
			// 
			// clblSelectFile
			// 
			this.clblSelectFile.AlternateFont = null;
			this.clblSelectFile.Location = new System.Drawing.Point(18, 57);
			this.clblSelectFile.MainFont = null;
			this.clblSelectFile.Name = "clblSelectFile";
			this.clblSelectFile.Size = new System.Drawing.Size(156, 28);
			this.clblSelectFile.TabIndex = 2;
			this.clblSelectFile.Text = "Select file";
			this.clblSelectFile.UseCompatibleTextRendering = true;
			// 
			// clblEmail
			// 
			this.clblEmail.AlternateFont = null;
			this.clblEmail.Location = new System.Drawing.Point(18, 94);
			this.clblEmail.MainFont = null;
			this.clblEmail.Name = "clblEmail";
			this.clblEmail.Size = new System.Drawing.Size(156, 34);
			this.clblEmail.TabIndex = 1;
			this.clblEmail.Text = "Email";
			this.clblEmail.UseCompatibleTextRendering = true;
			// 
			// clblDetails
			// 
			this.clblDetails.AlternateFont = null;
			this.clblDetails.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.clblDetails.Location = new System.Drawing.Point(18, 12);
			this.clblDetails.MainFont = null;
			this.clblDetails.Name = "clblDetails";
			this.clblDetails.Size = new System.Drawing.Size(531, 29);
			this.clblDetails.TabIndex = 0;
			this.clblDetails.Text = "Details:-";
			this.clblDetails.UseCompatibleTextRendering = true;
			// 
			// bgReportFP
			// 
			this.bgReportFP.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgReportFP_DoWork);
			this.bgReportFP.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgReportFP_RunWorkerCompleted);
			// 
			// frmSubmitFeedback
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(618, 427);
			this.Controls.Add(this.pnlUpload);
			this.Controls.Add(this.clblTopTitle);
			this.Controls.Add(this.pbbottomright);
			this.Controls.Add(this.pbbottommiddle);
			this.Controls.Add(this.pbbottomleft);
			this.Controls.Add(this.pbrightmiddle);
			this.Controls.Add(this.pbleftmiddle);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.clblTopDesc);
			this.Controls.Add(this.btnSubmit);
			this.Controls.Add(this.cplMain);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSubmitFeedback";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Submit Feedback";
			this.Load += new System.EventHandler(this.frmSubmitFeedback_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbleftmiddle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbrightmiddle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottomleft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottommiddle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbbottomright)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cBtnClose)).EndInit();
			this.pnlUpload.ResumeLayout(false);
			this.pnlUpload.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picboxAvi)).EndInit();
			this.cplMain.ResumeLayout(false);
			this.cplMain.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
