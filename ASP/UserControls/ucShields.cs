using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;

namespace ASP.UserControls
{
    /// <summary>
    /// The shields screen of the main window: the hosts-file shield and the Internet Explorer
    /// home-page shield, switched on and off in the shield settings (registered copies only, as
    /// cScanSettings.GetShieldSettings says), and the monitors behind them: each notices a change
    /// of what it watches, asks the user whether to keep it, puts the old content back when not,
    /// and records the answer as a shield event.
    /// </summary>
    public class ucShields : UserControl
    {
        /// <summary>
        /// The key and value of Internet Explorer's start page (current user).
        /// </summary>
        private const string IE_MAIN_KEY = @"Software\Microsoft\Internet Explorer\Main";
        private const string IE_START_PAGE_VALUE = "Start Page";

        private System.ComponentModel.IContainer components = null;
        private cLabel clblShieldsTitle;
        private CheckBox chkHostShield;
        private CheckBox chkIEHomeShield;
        private cLabel clblShieldStatus;
        private Timer tmrIEHomeMonitor;

        /// <summary>
        /// The start page as it was last seen (or accepted); null while the monitor is off.
        /// </summary>
        private string m_sIEStartPage;
        private bool m_bAskingIEStartPage;

        /// <summary>
        /// The hosts-file monitor: the watcher and the content last seen (or accepted).
        /// </summary>
        private FileSystemWatcher m_oHostWatcher;
        private string m_sHostsContent;
        private bool m_bAskingHosts;

        /// <summary>
        /// Set while the check boxes are filled from the settings, so that filling them saves
        /// nothing.
        /// </summary>
        private bool m_bLoading;

        public ucShields()
        {
            InitializeComponent();
            clblShieldsTitle.Text = cResourceManager.LoadString("UI_SHIELDS");
            chkHostShield.Text = cResourceManager.LoadString("UI_HOST_FILE_SHIELD");
            chkIEHomeShield.Text = cResourceManager.LoadString("UI_IE_HOME_PAGE_SHIELD");
        }

        private static bool IsRegistered
        {
            get { return cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired; }
        }

        /// <summary>
        /// Opens the screen: reads the shield settings, shows them, and runs the monitors they
        /// switch on. It may be called from any thread.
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

                cGlobal.oScanSettings.GetShieldSettings();

                m_bLoading = true;
                chkHostShield.Checked = cGlobal.oScanSettings.HostShieldEnabled;
                chkIEHomeShield.Checked = cGlobal.oScanSettings.IEHomeScanEnabled;
                m_bLoading = false;

                chkHostShield.Enabled = chkIEHomeShield.Enabled = IsRegistered;
                clblShieldStatus.Text = IsRegistered ? string.Empty : cResourceManager.LoadString("UI_SHIELDS_REGISTERED_ONLY");

                ApplyHostMonitor();
                InitIEHomeMonitor();
            }
            catch (Exception ex)
            {
                m_bLoading = false;
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitControl : {1}", this, ex.Message));
            }
        }

        private void chkHostShield_CheckedChanged(object sender, EventArgs e)
        {
            SaveShield(cEnums.eShieldType.HostFileMonitor, chkHostShield.Checked);
            ApplyHostMonitor();
        }

        private void chkIEHomeShield_CheckedChanged(object sender, EventArgs e)
        {
            SaveShield(cEnums.eShieldType.IEHomePageMonitor, chkIEHomeShield.Checked);
            InitIEHomeMonitor();
        }

        private void SaveShield(cEnums.eShieldType eShield, bool bEnabled)
        {
            try
            {
                if (m_bLoading || !IsRegistered)
                {
                    return;
                }
                cGlobal.oScanSettings.SetShieldSettings(eShield, bEnabled);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.SaveShield : {1}", this, ex.Message));
            }
        }

        #region Internet Explorer home page

        /// <summary>
        /// Starts the home-page monitor when the shield is on (and the copy registered), taking
        /// the current start page as the one to keep; else stops it. The registry gives no change
        /// notice here, so the value is read again every two seconds. It may be called from any
        /// thread.
        /// </summary>
        public void InitIEHomeMonitor()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(InitIEHomeMonitor));
                    return;
                }

                if (!IsRegistered || !cGlobal.oScanSettings.IEHomeScanEnabled)
                {
                    StopIEHomeMonitor();
                    return;
                }

                m_sIEStartPage = ReadIEStartPage();
                tmrIEHomeMonitor.Start();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitIEHomeMonitor : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Stops the registry (home-page) monitor. With bStopOnly false it is started again as
        /// the shield settings, read anew, say (another copy of the program changed them).
        /// </summary>
        public void StopRegistryMonitor(bool bStopOnly)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<bool>(StopRegistryMonitor), bStopOnly);
                    return;
                }

                StopIEHomeMonitor();
                if (!bStopOnly)
                {
                    cGlobal.oScanSettings.GetShieldSettings();
                    InitIEHomeMonitor();
                }
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.StopRegistryMonitor : {1}", this, ex.Message));
            }
        }

        private void StopIEHomeMonitor()
        {
            tmrIEHomeMonitor.Stop();
            m_sIEStartPage = null;
        }

        private static string ReadIEStartPage()
        {
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN_KEY))
            {
                return oKey == null ? string.Empty : Convert.ToString(oKey.GetValue(IE_START_PAGE_VALUE, string.Empty));
            }
        }

        private void tmrIEHomeMonitor_Tick(object sender, EventArgs e)
        {
            if (m_bAskingIEStartPage || m_sIEStartPage == null)
            {
                return;
            }

            try
            {
                string sNewPage = ReadIEStartPage();
                if (string.Equals(sNewPage, m_sIEStartPage, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                cRegMonArgs oChange = new cRegMonArgs
                {
                    RegistryKey = string.Format(@"{0}\{1}\{2}", Registry.CurrentUser.Name, IE_MAIN_KEY, IE_START_PAGE_VALUE),
                    OldRegValue = m_sIEStartPage,
                    NewRegValue = sNewPage,
                    Action = "Changed"
                };
                OnIEStartPageChanged(oChange);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.tmrIEHomeMonitor_Tick : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// A changed start page: the user keeps it, or the old one is written back; either answer
        /// is recorded as an event of the home-page shield.
        /// </summary>
        private void OnIEStartPageChanged(cRegMonArgs oChange)
        {
            m_bAskingIEStartPage = true;
            try
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0} : {1} {2} -> {3}", this, oChange.RegistryKey, oChange.OldRegValue, oChange.NewRegValue));

                string sQuestion = string.Format("{0}\r\n{1}\r\n{2}", cResourceManager.LoadString("UI_IE_HOME_PAGE_CHANGED"), oChange.OldRegValue, oChange.NewRegValue);
                bool bAllow = MessageBoxEx.Show(this, sQuestion, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;

                if (bAllow)
                {
                    m_sIEStartPage = oChange.NewRegValue;
                }
                else
                {
                    Registry.SetValue(string.Format(@"{0}\{1}", Registry.CurrentUser.Name, IE_MAIN_KEY), IE_START_PAGE_VALUE, oChange.OldRegValue ?? string.Empty, RegistryValueKind.String);
                }
                cGlobal.oScanSettings.AddShieldEvent(cEnums.eShieldType.IEHomePageMonitor, bAllow ? 1 : 0, oChange.NewRegValue ?? string.Empty);
            }
            finally
            {
                m_bAskingIEStartPage = false;
            }
        }

        #endregion

        #region Hosts file

        /// <summary>
        /// The hosts file of the system.
        /// </summary>
        private static string HostsFilePath
        {
            get { return Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM), "drivers", "etc", "hosts"); }
        }

        /// <summary>
        /// Watches the hosts file while its shield is on (and the copy registered), else stops
        /// watching.
        /// </summary>
        private void ApplyHostMonitor()
        {
            try
            {
                if (!IsRegistered || !cGlobal.oScanSettings.HostShieldEnabled)
                {
                    if (m_oHostWatcher != null)
                    {
                        m_oHostWatcher.EnableRaisingEvents = false;
                        m_oHostWatcher.Dispose();
                        m_oHostWatcher = null;
                    }
                    return;
                }

                if (m_oHostWatcher != null)
                {
                    return;
                }

                string sHosts = HostsFilePath;
                if (!File.Exists(sHosts))
                {
                    cGlobal.oUtils.WriteToFile(string.Format("{0}.ApplyHostMonitor : no hosts file at {1}", this, sHosts));
                    return;
                }

                m_sHostsContent = File.ReadAllText(sHosts);
                m_oHostWatcher = new FileSystemWatcher(Path.GetDirectoryName(sHosts), Path.GetFileName(sHosts));
                m_oHostWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName;
                m_oHostWatcher.SynchronizingObject = this;
                m_oHostWatcher.Changed += oHostWatcher_Changed;
                m_oHostWatcher.Created += oHostWatcher_Changed;
                m_oHostWatcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.ApplyHostMonitor : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// A changed hosts file: the user keeps the change, or the content last kept is written
        /// back; either answer is recorded as an event of the hosts-file shield.
        /// </summary>
        private void oHostWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (m_bAskingHosts)
            {
                return;
            }

            m_bAskingHosts = true;
            try
            {
                string sNewContent = File.ReadAllText(e.FullPath);
                if (sNewContent == m_sHostsContent)
                {
                    return;
                }

                bool bAllow = MessageBoxEx.Show(this, cResourceManager.LoadString("UI_HOST_FILE_CHANGED"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
                if (bAllow)
                {
                    m_sHostsContent = sNewContent;
                }
                else
                {
                    m_oHostWatcher.EnableRaisingEvents = false;
                    File.WriteAllText(e.FullPath, m_sHostsContent);
                    m_oHostWatcher.EnableRaisingEvents = true;
                }
                cGlobal.oScanSettings.AddShieldEvent(cEnums.eShieldType.HostFileMonitor, bAllow ? 1 : 0, e.FullPath);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.oHostWatcher_Changed : {1}", this, ex.Message));
            }
            finally
            {
                m_bAskingHosts = false;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_oHostWatcher != null)
                {
                    m_oHostWatcher.Dispose();
                    m_oHostWatcher = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.clblShieldsTitle = new System.Windows.Forms.cLabel();
            this.chkHostShield = new System.Windows.Forms.CheckBox();
            this.chkIEHomeShield = new System.Windows.Forms.CheckBox();
            this.clblShieldStatus = new System.Windows.Forms.cLabel();
            this.tmrIEHomeMonitor = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // clblShieldsTitle
            // 
            this.clblShieldsTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.clblShieldsTitle.Location = new System.Drawing.Point(20, 15);
            this.clblShieldsTitle.Name = "clblShieldsTitle";
            this.clblShieldsTitle.Size = new System.Drawing.Size(560, 22);
            this.clblShieldsTitle.TabIndex = 0;
            this.clblShieldsTitle.UseCompatibleTextRendering = true;
            // 
            // chkHostShield
            // 
            this.chkHostShield.Location = new System.Drawing.Point(30, 55);
            this.chkHostShield.Name = "chkHostShield";
            this.chkHostShield.Size = new System.Drawing.Size(540, 24);
            this.chkHostShield.TabIndex = 1;
            this.chkHostShield.UseVisualStyleBackColor = true;
            this.chkHostShield.CheckedChanged += new System.EventHandler(this.chkHostShield_CheckedChanged);
            // 
            // chkIEHomeShield
            // 
            this.chkIEHomeShield.Location = new System.Drawing.Point(30, 90);
            this.chkIEHomeShield.Name = "chkIEHomeShield";
            this.chkIEHomeShield.Size = new System.Drawing.Size(540, 24);
            this.chkIEHomeShield.TabIndex = 2;
            this.chkIEHomeShield.UseVisualStyleBackColor = true;
            this.chkIEHomeShield.CheckedChanged += new System.EventHandler(this.chkIEHomeShield_CheckedChanged);
            // 
            // clblShieldStatus
            // 
            this.clblShieldStatus.Location = new System.Drawing.Point(30, 130);
            this.clblShieldStatus.Name = "clblShieldStatus";
            this.clblShieldStatus.Size = new System.Drawing.Size(540, 40);
            this.clblShieldStatus.TabIndex = 3;
            this.clblShieldStatus.UseCompatibleTextRendering = true;
            // 
            // tmrIEHomeMonitor
            // 
            this.tmrIEHomeMonitor.Interval = 2000;
            this.tmrIEHomeMonitor.Tick += new System.EventHandler(this.tmrIEHomeMonitor_Tick);
            // 
            // ucShields
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.clblShieldsTitle);
            this.Controls.Add(this.chkHostShield);
            this.Controls.Add(this.chkIEHomeShield);
            this.Controls.Add(this.clblShieldStatus);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucShields";
            this.Size = new System.Drawing.Size(600, 568);
            this.ResumeLayout(false);
        }
    }
}
