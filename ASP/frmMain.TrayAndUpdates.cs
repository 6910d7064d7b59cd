/*
 * Manages the main window's close, hide-to-tray and restore behaviour, the tray icon's balloons
 * and menu actions, and background work that checks for updates, runs them, rechecks activation,
 * switches language and checks free disk space. frmMain_FormClosing intercepts every close: unless
 * cGlobal.ALLOW_APPLICATION_TO_CLOSE is set or Windows or Task Manager is ending the process, the
 * window is hidden to the tray instead. For updates, oBgCheckForUpdate_DoWork asks
 * oSettingsUI.oUpdator for a status, decides whether to ask the user, and starts oBgUpdater with a
 * pair of flags; oBgUpdator_DoWork unpacks them and ShowUpdaterUI switches to the settings tab and
 * starts the settings screen's download. State is shared through cGlobal flags (b_SCAN_STARTED,
 * b_UPDATER_RUNNING, m_bSilentApp, m_bSilentPowerBundle) and the form fields minimizedToTray and
 * m_DiableControlsForUpdate. Worker-thread code reaches controls through UIThread delegates.
 */
using HomeClientExports;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace ASP
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Ends in one of three ways: cancel and hide to the tray, cancel after a busy message, or
        /// let the close proceed after reporting the stopped state to HomeClient. A Windows
        /// shutdown or Task Manager close skips both the busy check and the nag and goes straight
        /// to the stopped-state report.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Example: with ALLOW_APPLICATION_TO_CLOSE false and the user clicking the close
                // box, the close is cancelled and the window goes to the tray. With the same flag
                // and a WindowsShutDown reason, control passes to the else branch.
                if (!cGlobal.ALLOW_APPLICATION_TO_CLOSE && e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.TaskManagerClosing)
                {
                    // Cancelling keeps the process and its tray icon alive, so the app can be
                    // restored later from the icon.
                    e.Cancel = true;
                    MinimizeAppToTray();
                }
                else
                {
                    // Only closes not started by Windows or Task Manager get the busy check and
                    // the on-close nag.
                    if (e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.TaskManagerClosing)
                    {
                        if (cGlobal.isAppBusy())
                        {
                            // The third tray-menu item is disabled while the message box is open
                            // and enabled again afterwards. The count check keeps a shorter menu
                            // from throwing on index 2.
                            if (this.NotifyIconContextMenu.Items.Count > 2)
                            {
                                NotifyIconContextMenu.Items[2].Enabled = false;
                            }
                           
                            // The message key defaults to LBL_CLOSING_AFTER_SCAN when the app is
                            // busy but neither flag below is set. A started scan switches it to
                            // LBL_CLOSING_AFTER_PROCESS, and otherwise a running updater switches
                            // it to LBL_CLOSING_AFTER_UPDATE.
                            string sResName = ("LBL_CLOSING_AFTER_SCAN");
                            
                            if (cGlobal.b_SCAN_STARTED)
                            {
                                sResName =("LBL_CLOSING_AFTER_PROCESS");
                            }
                            else if (cGlobal.b_UPDATER_RUNNING)
                            {
                                sResName = ("LBL_CLOSING_AFTER_UPDATE");
                            }
                            System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString(sResName), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            if (this.NotifyIconContextMenu.Items.Count > 2)
                            {
                                NotifyIconContextMenu.Items[2].Enabled = true;
                            }
                            // A busy close is always cancelled, and the early return skips the
                            // stopped-state report at the end.
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            // The nag is considered only when this user registry value reads 0; 0
                            // is passed as the default value.
                            int iExitApp = Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue(strings.INSTALEER_EXIT_PN, 0));
                            if (iExitApp == 0)
                            {
                                // The result is kept in the bShowNormalNagOnly field. When it is
                                // true the on-close nag is skipped and the close goes ahead.
                                // Otherwise a false return from ShowOnCloseNag cancels the close.
                                bShowNormalNagOnly = CheckForNormalResultToasterCase();
                                if (!bShowNormalNagOnly)
                                {
                                    if (!ShowOnCloseNag())
                                    {
                                        e.Cancel = true;
                                    }
                                }
                            }
                        }
                    }
                    // Runs only when nothing above cancelled the close. It reports
                    // RPC_STATE_STOPPED with EXIT_CODE_OK and hides the tray icon, so the icon
                    // does not stay in the tray after the form is gone.
                    if (!e.Cancel)
                    {
                        HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_STOPPED, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                        if (notifyMainApp.Visible == true)
                        {
                            notifyMainApp.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and e.Cancel keeps whatever value it held
                // when the exception was thrown.
                oUtils.WriteToFile(String.Format("{0}.frmMain_FormClosing:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Hides the form and sets minimizedToTray in both modes. Outside silent power-bundle mode
        /// the tray icon is shown along with a balloon, which ShowNotifyIcon suppresses when
        /// m_bSilentApp is set. In silent power-bundle mode no balloon is shown.
        /// </summary>
        public void MinimizeAppToTray()
        {
            try
            {
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    minimizedToTray = true;
                    this.Hide();
                    notifyMainApp.Visible = true;
                    ShowNotifyIcon(3, cGlobal.GetProductNameFromDesc(), cResourceManager.LoadString("MSG_SYSTRAY_TEXT"), ToolTipIcon.Info);
                }
                else
                {
                    minimizedToTray = true;
                    this.Hide();
                    // Silent mode: the icon is made visible only when the first command-line
                    // parameter matches CMD_PARAM_UPDATE, compared case-insensitively. With no
                    // parameters it is hidden. With any other first parameter its visibility is
                    // left unchanged.
                    if (COMMAND_LINE_PARAM.Count > 0)
                    {
                        if (COMMAND_LINE_PARAM[0].ToLower() == cGlobal.CMD_PARAM_UPDATE.ToLower())
                            notifyMainApp.Visible = true;
                    }
                    else
                    {
                        notifyMainApp.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.MinimizeAppToTray:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Restores the window and ends both silent modes. If the browser control has no document
        /// yet, the window is not shown. In that case, when CURRENT_PARAM_LIST holds parameters,
        /// RPC_STATE_DB_UPDATE_FAILED is reported instead.
        /// </summary>
        public void ShowWindow()
        {
            try
            {
                bool isReady = true;
                // The readiness check goes through UIThread because it touches the browser
                // control. Its result comes back through the captured isReady flag.
                this.webMainWindow.UIThread(delegate
                {
                    if (this.webMainWindow.Document == null)
                    {
                        isReady = false;
                    }
                });
                if (!isReady)
                {
                    if (cGlobal.CURRENT_PARAM_LIST.Count > 0)
                    {
                        HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_DB_UPDATE_FAILED, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    }
                    return;
                }

                // The readiness check runs before this marshalling, so a call from a worker thread
                // checks once there and again after Invoke re-enters on the UI thread.
                if (this.InvokeRequired)
                {
                    Invoke(new MethodInvoker(this.ShowWindow));
                    return;
                }

                // Clearing both silent flags makes later balloons appear, since ShowNotifyIcon
                // checks m_bSilentApp. It also makes a later MinimizeAppToTray take its normal
                // path.
                cGlobal.m_bSilentApp = false;
                cGlobal.m_bSilentPowerBundle = false;
                this.ShowInTaskbar = true;
                // Restoring from the tray or the minimized state also sets WindowState back to
                // Normal and clears minimizedToTray, so the next close or minimize starts from a
                // consistent state.
                if (minimizedToTray || WindowState == FormWindowState.Minimized)
                {
                    if (notifyMainApp.Visible == false)
                    {
                        notifyMainApp.Visible = true;
                    }
                    notifyMainApp.Text = cGlobal.GetProductNameFromDesc();
                    // Setting TopMost to true around Show and then back to false brings the window
                    // above other windows without leaving it pinned on top.
                    this.TopMost = true;
                    this.Show();
                    this.WindowState = FormWindowState.Normal;

                    minimizedToTray = false;
                    this.TopMost = false;

                    // Other open windows are closed only on this restore-from-tray path, not when
                    // the form was already visible.
                    CloseIfOtherWindowsOpen(null);
                }
                else
                {
                    this.TopMost = true;
                    this.Show();
                    this.TopMost = false;
                    if (notifyMainApp.Visible == false)
                    {
                        notifyMainApp.Visible = true;
                    }
                    notifyMainApp.Text = cGlobal.GetProductNameFromDesc();
                    // An already visible window is raised with the native handle, since Show alone
                    // does not bring it to the foreground.
                    ScanEngine.cWin32APIs.ShowToFront(this.Handle);
                }
                // Once the window is shown, the power-bundle silent check timer is stopped.
                oTimerPowerBundleSilentCheck.Enabled = false;
                // Pending messages are processed here, so the window paints before this method
                // returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.ShowWindow:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// This overload does nothing in silent app mode. The five-argument overload has no such
        /// check, and callers that use it directly show balloons even when m_bSilentApp is set.
        /// </summary>
        public void ShowNotifyIcon(int timeout, string sTitle, string sText, ToolTipIcon oIcon)
        {
            if (!cGlobal.m_bSilentApp)
            {
                ShowNotifyIcon(timeout, sTitle, sText, string.Empty, oIcon);
            }
        }

        public void ShowNotifyIcon(int timeout, string sTitle, string sText, string sNotifyToolTopText, ToolTipIcon oIcon)
        {
            try
            {
                // An empty tooltip argument leaves the icon's current text in place. An exception
                // from the icon, such as text longer than NotifyIcon accepts, is logged and no
                // balloon is shown.
                if (!string.IsNullOrEmpty(sNotifyToolTopText))
                {
                    notifyMainApp.Text = sNotifyToolTopText;
                }
                notifyMainApp.BalloonTipText = sText;
                notifyMainApp.BalloonTipTitle = sTitle;
                notifyMainApp.BalloonTipIcon = oIcon;
                // The timeout value is passed unchanged to NotifyIcon.ShowBalloonTip. For example,
                // MinimizeAppToTray passes 3.
                notifyMainApp.ShowBalloonTip(timeout);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.ShowNotifyIcon:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// The tray menu's show command goes through the same path as a double-click, including the
        /// document-readiness check.
        /// </summary>
        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowWindow();
            Application.DoEvents();
        }

        /// <summary>
        /// Exit proceeds only when no scan is started and no updater is running. When ExitOnClose
        /// is false, ALLOW_APPLICATION_TO_CLOSE is set first so FormClosing lets the close through
        /// instead of hiding to the tray. When ExitOnClose is true the flag is left as it is, and
        /// FormClosing decides from its current value.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ((cGlobal.b_SCAN_STARTED == false && cGlobal.b_UPDATER_RUNNING == false))
            {
                CloseIfOtherWindowsOpen(null);
                if (cGlobal.oScanSettings.ExitOnClose == false)
                {
                    cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                }
                Close();
            }
            else
            {
                // Busy path: the third tray item is disabled while the window is brought up and
                // the message is shown. The message is the scan one if a scan has started,
                // otherwise the update one. The item is enabled again after the box closes.
                if (this.NotifyIconContextMenu.Items.Count > 2)
                {
                    NotifyIconContextMenu.Items[2].Enabled = false;
                }
                ShowWindow();
                System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString(cGlobal.b_SCAN_STARTED ? "LBL_CANCEL_BEFORE_CLOSE_SCAN" : "LBL_CANCEL_BEFORE_CLOSE_UPDATE"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                
                if (this.NotifyIconContextMenu.Items.Count > 2)
                {
                    NotifyIconContextMenu.Items[2].Enabled = true;
                }
            }
        }

        /// <summary>
        /// e.Argument is either a bool, meaning show only with bStartScan false, or an object[]
        /// whose first two elements are converted to bools. Example: new object[] { true, false }
        /// calls ShowUpdaterUI(true, false). Any other argument type leaves both false. A null
        /// argument throws at GetType, and the exception is caught and logged.
        /// </summary>
        private void oBgUpdator_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The flag is reset before each run, and ShowUpdaterUI sets it again only when it
                // goes ahead with an update.
                m_DiableControlsForUpdate = false;
                Type oType = (Type)e.Argument.GetType();
                bool oParam1 = false;
                bool oParam2 = false;
                if (oType == typeof(bool))
                {
                    oParam1 = Convert.ToBoolean(e.Argument);
                }
                else if (oType == typeof(object[]))
                {
                    oParam1 = Convert.ToBoolean(((object[])(e.Argument))[0]);
                    oParam2 = Convert.ToBoolean(((object[])(e.Argument))[1]);
                }

                ShowUpdaterUI(oParam1, oParam2, sender, e);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.oBgUpdator_DoWork:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Usually runs on a worker thread, so every control access goes through UIThread. The
        /// update runs when bShow is true or when DATABASE_VERSION is 0. Example: bShow false with
        /// DATABASE_VERSION 0 still starts the update. Otherwise the update button is simply
        /// enabled again.
        /// </summary>
        public void ShowUpdaterUI(bool bShow, bool bStartScan, object sender, EventArgs e)
        {
            oSettingsUI.UIThread(delegate
            {
                oSettingsUI.BringToFront();
            });

            if (bShow == true || cGlobal.DATABASE_VERSION == 0)
            {
                oSettingsUI.UIThread(delegate
                {
                    // The update button stays disabled for the run, so the user cannot start a
                    // second download while this one is in progress.
                    oSettingsUI.btnUpdate.Enabled = false;
                });
                m_DiableControlsForUpdate = true;
                DiableEnableControls(true, (int)eMenuIndex.Settings);
                // sSelectedMainTab is kept in step with the tab the page is told to select just
                // below.
                sSelectedMainTab = (int)eMenuIndex.Settings;
                this.webMainWindow.UIThread(delegate
                {
                    webMainWindow.Document.InvokeScript("SelectTabNo", new object[] { (int)eMenuIndex.Settings });
                    // The page runs no script, so the settings screen, where the update shows its
                    // steps, is shown here.
                    ShowScreen((int)eMenuIndex.Settings, (int)eMenuIndex.Settings);
                });
                // The settings screen runs the update; its completion starts the scan when one is
                // to follow. The worker is passed as the sender, as the button's own click would
                // clear StartScanAfterUpdate.
                oSettingsUI.UIThread(delegate
                {
                    oSettingsUI.StartScanAfterUpdate = bStartScan;
                    oSettingsUI.cBtnDownloadUpdateNow_Click(sender, e);
                });
            }
            else
            {
                // No update requested and a database already present: the update button is enabled
                // again.
                oSettingsUI.UIThread(delegate
                {
                    oSettingsUI.btnUpdate.Enabled = true;
                });
            }
        }

        /// <summary>
        /// The completion handler does no work, so the worker's result and any error it reports are
        /// not examined here.
        /// </summary>
        private void oBgUpdater_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.oBgUpdater_RunWorkerCompleted:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns true whenever b_UPDATER_RUNNING is set and false otherwise, after showing the
        /// switch-blocked message. Both branches set m_DiableControlsForUpdate and move focus to
        /// the update button. They differ only in whether DiableEnableControls is passed true or
        /// false.
        /// </summary>
        public bool CheckForUpdaterRunning()
        {
            bool bIsRunning = false;
            try
            {
                if (cGlobal.b_UPDATER_RUNNING == true)
                {
                    if (DialogResult.OK == System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("LBL_CANCEL_BEFORE_SWITCH_UPDATE"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information))
                    {
                        bIsRunning = true;
                        m_DiableControlsForUpdate = true;
                        DiableEnableControls(true, (int)eMenuIndex.Settings);
                        oSettingsUI.UIThread(delegate
                        {
                            oSettingsUI.btnUpdate.Focus();
                        });
                    }
                    else
                    {
                        m_DiableControlsForUpdate = true;
                        DiableEnableControls(false, (int)eMenuIndex.Settings);
                        bIsRunning = true;
                        oSettingsUI.UIThread(delegate
                        {
                            oSettingsUI.btnUpdate.Focus();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.CheckForUpdaterRunning:{1}\r\n", this.Name, ex.Message));
            }
            return bIsRunning;
        }

        /// <summary>
        /// When an update is running, the settings screen is raised on top after the window is
        /// restored, so its progress is what the user sees.
        /// </summary>
        private void notifyMainApp_DoubleClick(object sender, EventArgs e)
        {
            ShowWindow();
            if (cGlobal.b_UPDATER_RUNNING == true)
            {
                oSettingsUI.BringToFront();
            }
        }

        /// <summary>
        /// Like the double-click handler, but during an update it also calls DiableEnableControls
        /// for the settings tab before raising that screen.
        /// </summary>
        private void notifyMainApp_BalloonTipClicked(object sender, EventArgs e)
        {
            ShowWindow();
            if (cGlobal.b_UPDATER_RUNNING == true)
            {
                DiableEnableControls(true, (int)eMenuIndex.Settings);
                oSettingsUI.BringToFront();
            }
        }

        /// <summary>
        /// Each tick of this System.Timers handler starts one run of the activation-check worker.
        /// </summary>
        private void oTimerActivationCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            oBgCheckActivation.RunWorkerAsync();
        }

        /// <summary>
        /// The counter keeps runs from overlapping: a call that finds it above zero returns at
        /// once. Otherwise the counter is raised for the length of the wrapped check.
        /// oBgCheckActivation_DoWork catches its own exceptions, so the decrement is reached once
        /// that check returns.
        /// </summary>
        private void l_oBgCheckActivation_DoWork(object sender, DoWorkEventArgs e)
        {
            if (iCheckForActivtaion > 0)
            {
                return;
            }
            Interlocked.Increment(ref iCheckForActivtaion);
            
            oUtils.WriteToFile("Checking for Activation...");

            oBgCheckActivation_DoWork(sender, e);

            oUtils.WriteToFile("Checking for Activation...Released");

            Interlocked.Decrement(ref iCheckForActivtaion);
        }

        /// <summary>
        /// Acts only when the stored registration is marked registered or expired. After a
        /// two-second pause it registers again with the stored key. Any result other than the text
        /// of LICENSE_STATUS.ACTIVE restarts the application and stops the activation timer. In
        /// every other case nothing happens.
        /// </summary>
        private void oBgCheckActivation_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (cGlobal.cRegDetails.IsRegistered == true || cGlobal.cRegDetails.IsExpired == true)
                {
                    IntPtr oHandle = IntPtr.Zero;
                    // BringToFront touches the form, so it runs through UIThread.
                    this.UIThread(delegate
                    {
                        this.BringToFront();
                        oHandle = this.Handle;
                    });

                    System.Threading.Thread.Sleep(2000);
              
                    string strResultMessage = APIControllerNew.RegisterApplicationUsingKey(cGlobal.cRegDetails.Key);
                    if (strResultMessage != Convert.ToString(LICENSE_STATUS.ACTIVE))
                    {
                        RestartApplication();
                        this.oTimerActivationCheck.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.oBgCheckActivation_DoWork:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Clicking the language that is already current, compared case-insensitively, only hides
        /// the menu. After a Yes, the choice is saved to settings and the registry, and the app
        /// restarts.
        /// </summary>
        private void cmLanguage_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                cmLanguage.Hide();
                string sLanguageName = e.ClickedItem.Text;
                if (cGlobal.oScanSettings.CurrentLangSettings.DisplayName.ToLower() == sLanguageName.ToLower())
                {
                    return;
                }
                if (DialogResult.Yes == System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("DLG_MSG_CHANGE_LANG"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    // The match uses Contains, so the first LanguageDetails entry whose display
                    // name contains the clicked text is chosen. If no entry matches, First throws
                    // and the exception is logged, and no setting has changed yet.
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(m => m.DisplayName.ToLower().Contains(sLanguageName.ToLower())).First();
                    cGlobal.oScanSettings.LanguagePref = (int)cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier;
                    cGlobal.oScanSettings.LanguageCode = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();
                    cGlobal.oScanSettings.SaveGeneralSettings();

                    cGlobal.oScanSettings.SetLanguageInRegistry();
                    // Application.Restart raises FormClosing with a reason other than shutdown or
                    // Task Manager. Setting this flag first keeps FormClosing from turning that
                    // close into a hide-to-tray.
                    cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                    cGlobal.m_bSilentPowerBundle = false;
                    cGlobal.CURRENT_PARAM_LIST.Clear();
                    // Both user registry values are written as DWORD 1 before the restart.
                    cGlobal.SetUserAppDataRegistryValue(strings.INSTALEER_ALLOW_START_PN, 1, Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(strings.INSTALEER_ALLOW_END_PN, 1, Microsoft.Win32.RegistryValueKind.DWord);

                    if (oSettingsUI != null)
                    {
                        // The IPM schedule is deleted only when the settings screen exists.
                        oSettingsUI.CreateOrUpdateIPMSchedular(ASP.UserControls.ucSettings.eIPMScheduleStatus.Delete);
                    }

                    Application.Restart();
                    // Environment.Exit(-1) ends the current process right after Restart has
                    // launched the new one, so nothing after this line runs.
                    System.Environment.Exit(-1);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.cmLanguage_ItemClicked:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Clears the updater's previous status list, then asks for the update status. A non-null
        /// argument is read as the silent-call-from-scan flag; a null argument means false. A
        /// status not listed in the switch below changes nothing, and b_UPDATER_RUNNING keeps its
        /// value.
        /// </summary>
        private void oBgCheckForUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (oSettingsUI.oUpdator.LsLastUpdateCheckedStatus != null)
                {
                    oSettingsUI.oUpdator.LsLastUpdateCheckedStatus.Clear();
                }
                cEnums.eUpdateStatus oUpdateStatus = oSettingsUI.oUpdator.CheckForUpdate(false);
                bool bSilentACallFromScan = false;
                if (e.Argument != null)
                {
                    bSilentACallFromScan = Convert.ToBoolean(e.Argument);
                }
                switch (oUpdateStatus)
                {
                    case cEnums.eUpdateStatus.NewAppUpdateAvailable:
                    case cEnums.eUpdateStatus.NewUpdateAvailable:
                    case cEnums.eUpdateStatus.NewAppUpDateOpenBrowser:
                    case cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory:
                    case cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory:
                        DialogResult odlgRes = DialogResult.No;
                        // While a scan is running, no update is offered or started; the updater
                        // flag is just cleared.
                        if (cGlobal.b_SCAN_STARTED == false)
                        {
                            Action Action = delegate
                            {
                                WindowState = FormWindowState.Normal;
                                oSettingsUI.BringToFront();
                                this.BringToFront();
                            };
                            this.UIThread(Action);
                          
                            // The user is asked only when this stays true. It is cleared for the
                            // two mandatory statuses, for NewUpdateAvailable while minimized to
                            // the tray, and for NewUpdateAvailable with DATABASE_VERSION 0. In
                            // each of those cases oBgUpdater starts without a prompt.
                            bool bCheckForMinimized = true;
                            if (oUpdateStatus == cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory || oUpdateStatus == cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory)
                            {
                                bCheckForMinimized = false;
                            }
                            if (minimizedToTray == true && oUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable)
                            {
                                bCheckForMinimized = false;
                            }
                            if ((cGlobal.DATABASE_VERSION == 0 && oUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable))
                            {
                                bCheckForMinimized = false;
                            }
                            if (bCheckForMinimized == true)
                            {
                                if (cGlobal.m_bSilentPowerBundle == true)
                                {
                                    // In silent power-bundle mode the window is shown first, so
                                    // the question is asked over a visible window.
                                    ShowWindow();
                                }
                                cGlobal.m_AskMessageForOpenURLUpdate = false;                          
                                this.UIThread(delegate
                                {
                                    odlgRes = System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("MSG_NEW_UPDATE_AVAILABLE"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                });
                                if (odlgRes == DialogResult.Yes)
                                {
                                    // The second flag asks for a scan after the update. Example:
                                    // silent false and AutoScan true gives { true, true }. A
                                    // silent call from a scan gives { true, false } whatever
                                    // AutoScan says.
                                    oBgUpdater.RunWorkerAsync(new object[] { true, !bSilentACallFromScan && cGlobal.oScanSettings.AutoScan });
                                }
                                else
                                {
                                    // On No, the updater flag is cleared. With AutoScan on and no
                                    // silent call, a deep scan with default rather than custom
                                    // settings starts right away.
                                    cGlobal.b_UPDATER_RUNNING = false;
                                    if (cGlobal.oScanSettings.AutoScan == true && bSilentACallFromScan == false)
                                    {
                                        oScannerUI.UseCustomScanSettings = false;
                                        cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                        ShowScanner(false);
                                    }
                                }
                            }
                            else
                            {
                                // With no database yet (version 0), the update always runs with a
                                // scan after it. Otherwise the scan follows only when AutoScan is
                                // on and the call was not a silent one from a scan.
                                if (cGlobal.DATABASE_VERSION == 0)
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                else
                                    oBgUpdater.RunWorkerAsync(new object[] { true, !bSilentACallFromScan && cGlobal.oScanSettings.AutoScan });
                            }
                        }
                        else
                        {
                            cGlobal.b_UPDATER_RUNNING = false;
                        }
                        break;
                    // Up to date: the window is restored and the updater flag cleared. A silent
                    // call from a scan shows the up-to-date message and sets
                    // btnScan.CausesValidation, but only with AutoScan on. Otherwise AutoScan
                    // starts a deep scan with default settings.
                    case cEnums.eUpdateStatus.UptoDate:
                        Action DoWork = delegate
                        {
                            WindowState = FormWindowState.Normal;
                            oSettingsUI.BringToFront();
                            this.BringToFront();
                        };
                        this.UIThread(DoWork);
                        cGlobal.b_UPDATER_RUNNING = false;
                        if (bSilentACallFromScan == true)
                        {
                            this.UIThread(delegate
                            {
                                if (cGlobal.oScanSettings.AutoScan == true)
                                {
                                    System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("MSG_UPTODATE"), this.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    oSettingsUI.btnScan.CausesValidation = true;
                                }
                            });
                        }
                        else
                        {
                            if (cGlobal.oScanSettings.AutoScan == true && bSilentACallFromScan == false)
                            {
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                ShowScanner(false);
                            }
                        }
                        break;
                    // Same handling as the up-to-date case, except the window is not restored
                    // first and the message reports a connection error.
                    case cEnums.eUpdateStatus.ConnectionError:
                        cGlobal.b_UPDATER_RUNNING = false;
                        if (bSilentACallFromScan == true)
                        {
                            this.UIThread(delegate
                            {
                                if (cGlobal.oScanSettings.AutoScan == true)
                                {
                                    System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("MSG_CONNECTION_ERROR_OCCURED"), this.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    oSettingsUI.btnScan.CausesValidation = true;
                                }
                            });
                        }
                        else
                        {
                            if (cGlobal.oScanSettings.AutoScan == true && bSilentACallFromScan == false)
                            {
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                ShowScanner(false);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.oBgCheckForUpdate_DoWork:{1}\r\n", this.Name, ex.Message));
            }
        }

        private void oBgCheckForUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.oBgSilentUpdate_RunWorkerCompleted:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Follows the same settings-tab steps as ShowUpdaterUI's update path, but always with no
        /// scan afterwards. It passes the product value as the sender of the download handler.
        /// Unlike ShowUpdaterUI, it does not disable btnUpdate and does not call ShowScreen.
        /// </summary>
        public void DownloadPowerBundleUpdates(cEnums.ePBProducts oDownloadProduct)
        {
            try
            {
                this.oSettingsUI.UIThread(delegate
                {
                    oSettingsUI.BringToFront();
                });
            
                m_DiableControlsForUpdate = true;
                DiableEnableControls(true, (int)eMenuIndex.Settings);
                sSelectedMainTab = (int)eMenuIndex.Settings;
                this.webMainWindow.UIThread(delegate
                {
                    webMainWindow.Document.InvokeScript("SelectTabNo", new object[] { (int)eMenuIndex.Settings });
                });
                // The settings screen's update checks and fetches the product's updates when it
                // is given the product.
                this.oSettingsUI.UIThread(delegate
                {
                    oSettingsUI.StartScanAfterUpdate = false;
                    oSettingsUI.cBtnDownloadUpdateNow_Click(oDownloadProduct, EventArgs.Empty);
                });
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.DownloadPowerBundleUpdates:{1}\r\n", this.Name, ex.Message));
            }
        }

        private void oBgDownloadPBUpdates_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Alt+F4 exits the whole application when ALLOW_APPLICATION_TO_CLOSE is set; otherwise it
        /// hides the window to the tray. Application.Exit still raises FormClosing, and with the
        /// flag set that handler runs its busy check and nag. The F1 check below runs whether or
        /// not Alt is held.
        /// </summary>
        public void webMainWindow_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.Alt)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.F4:
                            {
                                if (cGlobal.ALLOW_APPLICATION_TO_CLOSE)
                                {
                                    Application.Exit();
                                }
                                else
                                {
                                    MinimizeAppToTray();
                                }
                            }
                            break;
                    }
                }
                switch (e.KeyCode)
                {
                    case Keys.F1:
                        {
                            frmMain_HelpRequested(sender, null);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.ucManager_PreviewKeyDown:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Opens the help location built from ASP_CHM_PATH with Process.Start. hlpevent is not
        /// read, so callers may pass null, as the key handler does. A failure to start, such as no
        /// registered handler, is logged.
        /// </summary>
        void frmMain_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                Process.Start(cGlobal.CombineUrl_new(cGlobal.ASP_CHM_PATH,true));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}.frmMain_HelpRequested:{1}\r\n", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// When the app is busy, reports RPC_STATE_APPLICATION_BUSY with the form's handle narrowed
        /// to 32 bits, brings the window up and returns true. Otherwise nothing is reported and
        /// false is returned.
        /// </summary>
        public bool INFORM_BUSY_TO_PB()
        {
            bool bShownMessage = false;
            if (cGlobal.isAppBusy())
            {
                HomeClient.RpcSetStateInfo_(Convert.ToUInt32(this.Handle.ToInt32()), HomeClient.RPC_STATES.RPC_STATE_APPLICATION_BUSY, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                bShownMessage = true;
                ShowWindow();
            }
            return bShownMessage;
        }

        /// <summary>
        /// Passing 0 makes the full overload use cGlobal.MIN_DISK_REQUIREMENT.
        /// </summary>
        public bool CheckMinimumDiskSpace(bool bCloseApp)
        {
            return CheckMinimumDiskSpace(bCloseApp, 0);
        }

        /// <summary>
        /// Checks the root of the drive that holds the app-data folder; for example a path under
        /// C:\Users gives C:\. If bCloseApp is set and space is short, the process ends after the
        /// message, so false is returned only on the non-closing path. A size of 0 is replaced by
        /// MIN_DISK_REQUIREMENT.
        /// </summary>
        public bool CheckMinimumDiskSpace(bool bCloseApp, ulong SizeInMb)
        {
            if (SizeInMb == 0)
            {
                SizeInMb = cGlobal.MIN_DISK_REQUIREMENT;
            }
            if (!ScanEngine.cWin32APIs.IsMinDiskAvalaible(Directory.GetDirectoryRoot(oUtils.getAppDataApplicationPath()), SizeInMb))
            {
                if (bCloseApp)
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("LBL_LOW_DISK_STORAGE_CLOSE"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Application.Exit();
                    // Environment.Exit(1) ends the process even if Application.Exit returns while
                    // forms are still open.
                    Environment.Exit(1);
                }
                else
                {
                    System.Windows.Forms.MessageBoxEx.Show(this, cResourceManager.LoadString("LBL_LOW_DISK_STORAGE"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forwards to the four-argument overload with false as its last argument.
        /// </summary>
        public bool CheckForExistingParentPath(string sNewPath, List<string> PathsToCompare, bool bFromCustomScan)
        {
           return CheckForExistingParentPath(sNewPath, PathsToCompare, bFromCustomScan, false);
        }
    }
}
