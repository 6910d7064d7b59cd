/*
 * Chooses which panel of the main form is shown, starts scans, and acts on commands sent by a
 * second launch of the program. A second launch posts WM_SHOWFIRSTINSTANCE; WndProc then reads a
 * pipe-separated argument list from the per-user registry and passes it to
 * SingleInstance_OnMessageReceivedEvent. That method dispatches on the first argument to
 * ShowScanner, ShowScreen, the result loaders or settings actions. ShowScanner checks its
 * preconditions, locks the UI through DiableEnableControls and starts obgScanner; when that worker
 * completes, obgLoadResults unlocks the UI and may start the cleaner worker. The methods share
 * state through cGlobal flags such as b_SCAN_STARTED, b_UPDATER_RUNNING and m_bIsAppBusy, and
 * reach the UI thread through UIThread or BeginInvoke.
 */
using ASP.Nags;
using ASP.UserControls;
using HomeClientExports;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace ASP
{
    public partial class frmMain : Form
    {
        public void MinimizeMain()
        {
            // The tray tooltip gets the product name before the window is minimized; DoEvents then
            // processes the queued messages so the minimize has happened before the caller
            // continues.
            notifyMainApp.Text = cGlobal.GetProductNameFromDesc();
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            Application.DoEvents();
        }

        //checks if the buttons need to be disabled when any scans are getting executed
        public void DiableEnableControls(bool Disable, int nDisableTabIdToSetSelected)
        {
            try
            {
                // Disable locks the UI for a running job and moves the hosted page to
                // nDisableTabIdToSetSelected; false unlocks it and moves the page back to
                // sSelectedMainTab. The busy flag is set before any UI call, so it stays set even
                // if a later step throws into the catch.
                if (Disable)
                {
                    cGlobal.m_bIsAppBusy = true;
                    webMainWindow.UIThread(() =>
                    {
                        // Calls the NavigateTabByURL script function in the hosted web page,
                        // passing the tab id as its single argument.
                        webMainWindow.Document.InvokeScript("NavigateTabByURL", new object[] { nDisableTabIdToSetSelected });
                    });

                    // The settings Stop button is enabled here only while the updater runs, and
                    // the unlock branch turns it gray and disables it.
                    if (cGlobal.b_UPDATER_RUNNING)
                    {
                        oSettingsUI.UIThread(() =>
                        {
                            oSettingsUI.cBtnUpdateStop.BackColor = Color.FromArgb(30,57,92);
                            oSettingsUI.cBtnUpdateStop.Enabled = true;
                        });
                    }

                    // ShowScanner sets b_SCAN_STARTED before it calls this method with true, so on
                    // that path the tray menu is left as it is.
                    if (!cGlobal.b_SCAN_STARTED)
                    {
                        NotifyIconContextMenu.UIThread(() =>
                        {
                            // The tray items are addressed by position, so reordering the context
                            // menu changes which entries these lines switch. While busy, item 3 is
                            // enabled and items 2, 4 and 5 are disabled; the unlock branch
                            // reverses all four.
                            NotifyIconContextMenu.Items[2].Enabled = false;
                            NotifyIconContextMenu.Items[3].Enabled = true;
                            NotifyIconContextMenu.Items[4].Enabled = false;
                            NotifyIconContextMenu.Items[5].Enabled = false;
                        });
                    }
                }
                else
                {
                    cGlobal.m_bIsAppBusy = false;
                    webMainWindow.UIThread(() =>
                    {
                        // sSelectedMainTab is the tab that ShowScreen last recorded, so the page
                        // returns to the screen that was open before the lock.
                        webMainWindow.Document.InvokeScript("NavigateTabByURL", new object[] { sSelectedMainTab });
                    });
                    oSettingsUI.UIThread(() =>
                    {
                        oSettingsUI.cBtnUpdateStop.BackColor = Color.Gray;
                        oSettingsUI.cBtnUpdateStop.Enabled = false;
                    });
                    NotifyIconContextMenu.UIThread(() =>
                    {
                        NotifyIconContextMenu.Items[2].Enabled = true;
                        NotifyIconContextMenu.Items[3].Enabled = false;
                        NotifyIconContextMenu.Items[4].Enabled = true;
                        NotifyIconContextMenu.Items[5].Enabled = true;
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failure partway through can leave the busy
                // flag and the controls in different states.
                oUtils.WriteToFile(string.Format("{0}.DiableEnableControls Error: {1}", this, ex.Message.ToString()));
            }
        }

        //show the requested tab
        public void ShowScreen(int sTableIdToShow, int SelectTabNo)
        {
            try
            {
                // Only the ids in this array are handled. The loop stops at the matching id, and
                // each branch ends with break. An id that is not in the array still runs the
                // SelectTabNo script and can update sSelectedMainTab, but shows nothing. For
                // example, ShowScreen(2, 2) from ShowScanner selects page tab 2, records 2, and
                // brings the scan status panel to the front.
                int[] iTabArray = new Int32[] { 1, 2, 4, 5, 3, 6, 10, 7, 8 };

                // Ids 7 and 8 run an action rather than showing a panel, so the page's tab
                // selection is left alone for them.
                if (sTableIdToShow != 7 && sTableIdToShow != 8)
                    webMainWindow.Document.InvokeScript("SelectTabNo", new object[] { SelectTabNo });

                // When SelectTabNo is 6, the previous sSelectedMainTab is kept. The registration
                // branch relies on this to reload the tab that was open before the dialog.
                if (SelectTabNo != 6)
                    sSelectedMainTab = sTableIdToShow;
                foreach (int I in iTabArray)
                {
                    if (I.Equals(sTableIdToShow))
                    {
                        //Home Tab
                        if (I.Equals(1))
                        {
                            // Panels are not hidden when another is shown. Which one the user sees
                            // depends only on the z-order set by BringToFront, and
                            // IsControlAtFront reads that same order.
                            oHomeUI.Visible = true;
                            oHomeUI.loadDetails();
                            oHomeUI.BringToFront();
                            break;
                        }
                        //Scan Status tab
                        if (I.Equals(2))
                        {
                            oScanStatus.Visible = true;
                            oScanStatus.LoadAllDetails();
                            oScanStatus.BringToFront();
                            break;
                        }
						//Settings
                        if (I.Equals(5))
                        {
                            oSettingsUI.Visible = true;
                            oSettingsUI.InitControl();
                            oSettingsUI.BringToFront();
                            break;
                        }						
						//Quarantine Manager
                        if (I.Equals(3))
                        {
                            oQuarantineUI.Visible = true;
                            oQuarantineUI.InitControl();
                            oQuarantineUI.BringToFront();
                            break;
                        }						
						//Registration
                        if (I.Equals(6))
                        {
                            // The nag form receives the main form by ref. Its RestartApplication
                            // property is read after Progress_Show and Progress_Close have run.
                            Form oMainFrm = this;
                            frmRegisterNag oFrmKey = new frmRegisterNag(ref oMainFrm);
                            Progress_Show(oFrmKey, true);
                            Progress_Close(oFrmKey);
                            // The dialog either triggers a restart or has the page reload the
                            // remembered tab. Both paths leave the loop.
                            if (oFrmKey.RestartApplication)
                            {
                                RestartApplication();
                                break;
                            }
                            else
                            {
                                webMainWindow.Document.InvokeScript("ReloadTab", new object[] { sSelectedMainTab });
                                break;
                            }
                        }
                        //Cleaner
                        if (I.Equals(10))
                        {
                            oCleanerUI.Visible = true;
                            oCleanerUI.InitControl();
                            oCleanerUI.BringToFront();
                            // The browser cleaner opens over the cleaner screen where the showbc
                            // value turns it on; a trial copy asked to register goes on there.
                            cGlobal.BROWSER_CLEANER_ENABLED = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_BROWSER_CLEANER_ENABLED, 0)) == "1";
                            // The setting is read again on every visit to the cleaner tab, so a
                            // change takes effect without a restart. Only the string "1" counts as
                            // on, and the default 0 converts to "0".
                            if (cGlobal.BROWSER_CLEANER_ENABLED)
                            {
                                BrowserCleaner.frmAddonsNewUI oFrmAddons = new BrowserCleaner.frmAddonsNewUI();
                                Progress_Show(oFrmAddons, true);
                                Progress_Close(oFrmAddons);
                                // The registration dialog opens only after the add-ons form has
                                // gone through Progress_Close.
                                if (oFrmAddons.ShowRegistrationNag)
                                    ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog);
                            }
                            break;
                        }
                        //Shields
                        if (I.Equals(4))
                        {
                            oShieldsUI.Visible = true;
                            oShieldsUI.InitControl();
                            oShieldsUI.BringToFront();
                            break;
                        }
                        //Buy Now
                        if (I.Equals(7))
                        {
                            cGlobal.PowerBundleBuyNow();
                            break;
                        }
                        //Launch ASO
                        if (I.Equals(8))
                        {
                            oHomeUI.LaunchASOLink();
                            break;
                        }
                    }
                }
                // Message pumping is skipped in silent power-bundle mode.
                if (!cGlobal.m_bSilentPowerBundle)
                    Application.DoEvents();
            }
            catch (Exception ex)
            {
                // The log line includes the requested screen id, so it shows which screen failed.
                oUtils.WriteToFile(string.Format("{0}.ShowScreen Error: {1} -> {2}", this, sTableIdToShow, ex.Message.ToString()));
            }
        }

        //open the scanner UI
        public void ShowScanner(object PromptConfirmationMsg)
        {
            try
            {
                // A true result ends the call without starting a scan.
                if (ShowNagAfterFreeDay())
                {
                    return;
                }
                if (InvokeRequired)
                {
                    // BeginInvoke queues the call on the UI thread and returns at once, so a
                    // caller on another thread does not wait for the scan to start.
                    this.BeginInvoke(new Action<object>(ShowScanner), PromptConfirmationMsg);
                }
                else
                {
                    try
                    {
                        //check disk space
                        if (!CheckMinimumDiskSpace(false, 200))
                            return;

                        // A running updater blocks the scan; CheckForUpdaterRunning gives the
                        // result that decides this.
                        if (CheckForUpdaterRunning()) return;
                        // A DATABASE_VERSION of 0 is treated as a missing virus database. In
                        // power-bundle mode the update starts without asking. Otherwise the user
                        // is asked. Either way ScanType is set to QuickScan before the updater
                        // worker starts, and this call returns without scanning.
                        if (cGlobal.DATABASE_VERSION == 0)
                        {
                            if (cGlobal.m_bRunningForPowerBundle)
                            {
                                cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                                oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                return;
                            }
                            else
                            {
                                if (MessageBoxEx.Show(this, cResourceManager.LoadString("Virus database file is missing - cannot start scan. Do you want to start update?"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                }
                            }
                            return;
                        }
                        // These flags are reset before the worker starts. obgLoadResults_DoWork
                        // later reads BStop to tell a stopped scan from a completed one.
                        cGlobal.b_SCAN_STARTED = true;
                        oScannerUI.BStop = false;

                        //release from memory
                        GC.Collect();

                        // RunWorkerAsync on a busy BackgroundWorker throws
                        // InvalidOperationException, so a second request while a scan runs returns
                        // here.
                        if (obgScanner.IsBusy)
                        {
                            return;
                        }

                        try
                        {
                            // The form handle is cast to uint and identifies this window in the
                            // HomeClient calls that follow. These report, in order, scan started,
                            // an initial progress of 1, and scanning. A failure here is logged,
                            // and the scan still goes ahead.
                            uint oHandle = 0;
                            this.UIThread(() =>
                            {
                                oHandle = (uint)((Form)this).Handle.ToInt32();
                            });
                            HomeClient.RpcSetStateInfo_(oHandle, HomeClient.RPC_STATES.RPC_STATE_SCAN_STARTED, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                            HomeClient.RpcSetProgress_(oHandle, 1, "", "", 0, 0, 0);
                            HomeClient.RpcSetStateInfo_(oHandle, HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("{0}.ShowScanner: {1}", this.Name, ex.Message));
                        }

                        // The order matters here. The UI is locked on tab 2 first, then the scan
                        // options are applied before the worker starts so that the worker uses
                        // them, and only then is the scan status screen brought forward.
                        DiableEnableControls(true, 2);
                        oScannerUI.SetScanOptions();
                        obgScanner.RunWorkerAsync(null);

                        ShowScreen(2, 2);
                        oScannerUI.Visible = true;
                        oHomeUI.SendToBack();
                        oScannerUI.BringToFront();

                        // If the engine has already set AbortScan, the scan is stopped at once on
                        // the scanner control's thread.
                        if (this.oScannerUI.oScanEngine.AbortScan) oScannerUI.UIThread(() =>
                        {
                            oScannerUI.StopScan();
                        });
                    }
                    catch (Exception exi)
                    {
                        oUtils.WriteToFile(string.Format("{0}.ShowScanner: {1}", this.Name, exi.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.ShowScanner: {1}", this.Name, ex.Message));
            }
        }

        //on messege from antoher instance
        protected override void WndProc(ref Message m)
        {
            try
            {
                // The message carries no arguments itself. They are read from the
                // ProductBackupRegKey value and split on '|' into CURRENT_PARAM_LIST. The return
                // here keeps this message from the default handler.
                if (m.Msg == cWin32APIs.WM_SHOWFIRSTINSTANCE)
                {
                    cGlobal.CURRENT_PARAM_LIST = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(AppSettings.ProductBackupRegKey, string.Empty)).Split('|').ToList();
                    this.SingleInstance_OnMessageReceivedEvent(cGlobal.CURRENT_PARAM_LIST.ToArray());
                    HideLiveSupportNag();
                    return;
                }
                else if (m.Msg == 28) //WM_ACTIVATEAPP
                {
                    // On activation, the default handling runs first, then the live-support nag is
                    // hidden.
                    base.WndProc(ref m);
                    HideLiveSupportNag();
                }
            }
            catch (Exception ex)
            {
                // The log records the message number that was being handled when the error
                // occurred.
                oUtils.WriteToFile(string.Format("{0}.WndProc: {1}", m.Msg.ToString(), ex.Message));
            }

            base.WndProc(ref m);
        }

        public void CloseIfOtherWindowsOpen(FormCollection oColl)
        {
            try
            {
                // A null collection means every open form.
                if (oColl == null)
                    oColl = Application.OpenForms;
                // Closing a form changes Application.OpenForms, which would break the running
                // foreach. So the loop closes one visible form whose Name differs from the main
                // form's, stops, and recurses on a fresh collection. This repeats until no such
                // form is found, and the recursion goes one level deeper for each form closed.
                foreach (Form oFrm in oColl)
                {
                    if (!oFrm.IsDisposed && !(oFrm == null) && oFrm.Visible && !(oFrm.Name == this.Name) && !oFrm.IsDisposed && !(oFrm == null))
                    {
                        oFrm.UIThread(() =>
                        {
                            oFrm.Visible = false;
                            oFrm.Close();
                        });
                        oColl = Application.OpenForms;
                        CloseIfOtherWindowsOpen(oColl);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.CloseIfOtherWindowsOpen: {1}", this.Name, ex.Message));
            }
        }

        //msg invoked from another instance and recieved in current instance
        //analyse and launch accordingly.
        public void SingleInstance_OnMessageReceivedEvent(string[] sParams)
        {
            try
            {
                // A call from another thread is re-posted to the UI thread with the same array.
                // The finally block below still clears CURRENT_PARAM_LIST, but that does not
                // affect the posted array, because WndProc built it with ToArray.
                if (InvokeRequired)
                {
                    this.BeginInvoke(new Action<string[]>(SingleInstance_OnMessageReceivedEvent), new object[] { sParams });
                }
                else
                {
                    // The arguments are lower-cased once here. A null array then throws at ToList,
                    // and an empty one throws at sParams[0] below before the Length test is
                    // reached; the catch logs both.
                    if (sParams != null)
                    {
                        sParams = sParams.Select(s => s.ToLower()).ToArray();
                    }

                    COMMAND_LINE_PARAM = sParams.ToList();

                    
                    // These commands come from the power bundle, and the flag set here changes
                    // later behaviour, for example the database-missing path in ShowScanner.
                    if (sParams[0] == AppSettings.CMDShowMe || sParams[0] == AppSettings.CMDDeapScanSilent || sParams[0] == AppSettings.CMDUpdateSilent || sParams[0] == AppSettings.CMDResultScreen || sParams[0] == AppSettings.CMDResultScreenFullView || sParams[0] == AppSettings.CMDStop)
                    {
                        cGlobal.m_bRunningForPowerBundle = true;
                    }

                    //hanlde based on passed argument
                    if (sParams.Length > 0)
                    {
                        // Interactive scan commands run only when neither a scan nor the updater
                        // is running, and the user is asked first if the app is busy.
                        // QuickScanSilent and DeepScanCPUSilent both fall to the quick-scan
                        // branch. For DeepScanCPUSilent, COMMAND_LINE_PARAM still holds the
                        // command, so obgLoadResults_DoWork starts the cleaner after the scan.
                        if (sParams[0].ToLower() == AppSettings.CMDDeapScan || sParams[0].ToLower() == AppSettings.CMDCustomScan || sParams[0].ToLower() == AppSettings.CMDQuickScanSilent || sParams[0].ToLower() == AppSettings.CMDDeepScanCPUSilent)
                        {
                            if (!cGlobal.b_SCAN_STARTED && !cGlobal.b_UPDATER_RUNNING)
                            {
                                DialogResult opt = DialogResult.No;
                                if (cGlobal.isAppBusy())
                                {
                                    opt = MessageBoxEx.Show(this, cResourceManager.LoadString("Are you sure you want to switch to Scan?"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                }
                                else
                                {
                                    opt = DialogResult.Yes;
                                }

                                if (opt == DialogResult.Yes)
                                {
                                    this.CloseIfOtherWindowsOpen(null);
                                    ShowWindow();
                                    if (sParams[0].ToLower() == AppSettings.CMDDeapScan)
                                    {
                                        oScannerUI.UseCustomScanSettings = false;
                                        cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                    }
                                    else if (sParams[0].ToLower() == AppSettings.CMDCustomScan)
                                    {
                                        oScannerUI.UseCustomScanSettings = true;
                                        cGlobal.oScanParams.ScanType = cEnums.eScanType.CustomScan;
                                    }
                                    else
                                    {
                                        oScannerUI.UseCustomScanSettings = false;
                                        cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                                    }
                                    ShowScanner(false);
                                }
                            }
                            else
                            {
                                // While a scan or update is running, a scan command only brings
                                // the window forward.
                                ShowWindow();
                            }
                        }
                        else if (sParams[0] == AppSettings.CMDStealthScan)
                        {
                            // A stealth scan skips the busy check and the prompt, and always runs
                            // as a deep scan with default settings.
                            oScannerUI.UseCustomScanSettings = false;
                            cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                            ShowScanner(false);
                        }
                        else if (sParams[0].ToLower() == AppSettings.CMDDeapScanSilent)
                        {
                            //if PB informs app busy then wait...
                            if (!INFORM_BUSY_TO_PB())
                            {
                                // In silent power-bundle mode the window is hidden and a check
                                // timer is started before the scan. ScanType is not set here, so
                                // the scan uses whatever type was set last.
                                if (cGlobal.m_bSilentPowerBundle)
                                {
                                    oTimerPowerBundleSilentCheck.Enabled = true;
                                    HideMainWindow();
                                }
                                oScannerUI.UseCustomScanSettings = true;
                                ShowScanner(false);
                            }
                        }
                        else if (sParams.Length > 0 && sParams[0].ToLower() != AppSettings.CMDStealthScanSilent)
                        {
                            // This else-if excludes StealthScanSilent, so that command matches no
                            // branch and does nothing.
                            if (sParams[0].ToLower() == AppSettings.CMDUpdateSilent)
                            {
                                //if PB informs app busy then wait...
                                if (!INFORM_BUSY_TO_PB())
                                {
                                    // The schedule is re-read from the Task Scheduler before the
                                    // settings screen (id 5) opens on its schedule sub-tab.
                                    oSettingsUI.SaveScheduleFromTaskScheduler();
                                    ShowScreen(5, 5);
                                    oSettingsUI.cTabSchedule_Click(this, null);
                                    ShowWindow();
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDResultScreen)
                            {
                                // Opening results makes the app non-silent. If the results panel
                                // is already in front, the window is only shown. Otherwise the
                                // last results load only when ParseDateToTimeInHours returns less
                                // than 24.
                                cGlobal.m_bSilentApp = false;
                                cGlobal.m_bSilentPowerBundle = false;
                                oUtils.WriteToFile(AppSettings.CMDResultScreen + ":" + sParams[0]);
                                if (!IsControlAtFront(oResultScreenUI))
                                {
                                    //if PB informs app busy then wait...
                                    if (!INFORM_BUSY_TO_PB())
                                    {
                                        if (ParseDateToTimeInHours() < 24) 
                                        {
                                            LoadLastScanResults();    
                                        }                                      
                                    }
                                }
                                else
                                {
                                    ShowWindow();
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDResultScreenFullView)
                            {
                                // The full-view variant has no 24-hour check and passes true as
                                // the second argument to LoadLastScanResults.
                                cGlobal.m_bSilentApp = false;
                                cGlobal.m_bSilentPowerBundle = false;
                                oUtils.WriteToFile(AppSettings.CMDResultScreen + ":" + sParams[0]);
                                if (!IsControlAtFront(oResultScreenUI))
                                {
                                    //if PB informs app busy then wait...
                                    if (!INFORM_BUSY_TO_PB())
                                    {
                                        LoadLastScanResults(false,true);
                                    }                                    
                                }
                                else
                                {
                                    ShowWindow();
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDShowMe)
                            {
                                ShowWindow();
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDStop)
                            {
                                // One stop command can end both a running scan and a running
                                // update, but neither is touched while m_IsMessageDisplayed is
                                // set.
                                if (cGlobal.b_SCAN_STARTED && !cGlobal.m_IsMessageDisplayed)
                                {
                                    oScannerUI.StopScan();
                                }
                                if (cGlobal.b_UPDATER_RUNNING && !cGlobal.m_IsMessageDisplayed)
                                {
                                    oSettingsUI.cBtnUpdateStop_Click(this, null);
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDScheduleChange)
                            {
                                oSettingsUI.SaveScheduleFromTaskScheduler();
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDARM)
                            {
                                // The message filled by GetArmStatus is not used; only a true
                                // result matters, and it restarts the application.
                                string sMsg = string.Empty;
                                //check arm status
                                if (Program.GetArmStatus(true, ref sMsg))
                                {
                                    RestartApplication();
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDActRegistration)
                            {
                                // The registration dialog opens only when the app is idle;
                                // otherwise the window is just shown.
                                if (!cGlobal.isAppBusy())
                                {
                                    ShowWindow();
                                    ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog);
                                }
                                else
                                {
                                    ShowWindow();
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDShieldRegMonitor)
                            {
                                oUtils.WriteToFile(sParams[0]);
                                oUtils.WriteToFile(sParams[0] + " received for SP");

                                // Both shield commands are logged twice and act only for a
                                // registered copy that has not expired.
                                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                                {
                                    oShieldsUI.StopRegistryMonitor(false);
                                }
                            }
                            else if (sParams.Length > 0 && sParams[0].ToLower() == AppSettings.CMDShieldHomePage)
                            {
                                oUtils.WriteToFile(sParams[0]);
                                oUtils.WriteToFile(sParams[0] + " received for HP");

                                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                                {
                                    oShieldsUI.InitIEHomeMonitor();
                                }
                            }
                            else
                            {
                                // Any other command only brings the window forward.
                                ShowWindow();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.SingleInstance_OnMessageReceivedEvent: {1}", this, ex.Message));
            }
            finally
            {
                // CURRENT_PARAM_LIST is cleared on every path, including the re-post and exception
                // paths.
                cGlobal.CURRENT_PARAM_LIST.Clear();
            }
        }

        /// <summary>
        /// Checks if given control is first control on form to dispkay.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsControlAtFront(Control control)
        {
            try
            {
                // The method walks up the parent chain. At every level the control must have child
                // index 0, which is the front of the z-order in Windows Forms. It returns true
                // only after reaching a parentless ancestor with index 0 at each level. A control
                // that has no parent to begin with, or an exception, returns false.
                while (control.Parent != null)
                {
                    if (control.Parent.Controls.GetChildIndex(control) == 0)
                    {
                        control = control.Parent;
                        if (control.Parent != null)
                            continue;
                        else
                            return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.IsControlAtFront: {1}", this, ex.Message));
            }
            return false;
        }

        #region back ground worker executions
        //scanner is completed
        private void obgScanner_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The results worker is started without reading e, so it runs whether the scan
            // completed, was cancelled or threw.
            obgLoadResults.RunWorkerAsync();
        }

        //invoke the scanner in seprate threader
        private void obgScanner_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, and the event args are passed by ref into StartScan.
            oScannerUI.StartScan(ref e);
        }

        //after scanner completed execution load the results
        private void obgLoadResults_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The engine's StartScan has loaded the results and reported them already; loading
                // them again would report and log the scan a second time.
                DiableEnableControls(false, 2);
                // The cleaner worker starts only for a registered, unexpired copy, only when the
                // user did not stop the scan, and only when the scan was launched with the
                // DeepScanCPUSilent command.
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired && !oScannerUI.BStop)
                {
                    if (COMMAND_LINE_PARAM.Count > 0 && COMMAND_LINE_PARAM.Contains(AppSettings.CMDDeepScanCPUSilent))
                    {
                        oBgCLeaner.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.obgLoadResults_DoWork: {1}", this.Name, ex.Message));
            }
        }
        #endregion

        //load the result screen first after scan is completed
        public void LoadLastScanResults_24HourCHK()
        {
            // An unregistered copy sees the last results only while ParseDateToTimeInHours returns
            // less than 24; after that it gets the after-24-hours nag with StartFreeClean off. A
            // registered copy always loads the results.
            if (!cGlobal.cRegDetails.IsRegistered)
            {
                if (ParseDateToTimeInHours() < 24)
                {
                    LoadLastScanResults(false, false);
                }
                else
                {
                    AfterFree24HoursCleanNag oFrmAFter24Clean = new AfterFree24HoursCleanNag();
                    oFrmAFter24Clean.StartFreeClean = false;
                    Progress_Show(oFrmAFter24Clean, true);
                    Progress_Close(oFrmAFter24Clean);
                }
            }
            else
            {
                LoadLastScanResults(false, false);
            }
        }

        public void LoadLastScanResults()
        {
            // Delegates with both flags false, the same call that the 24-hour check makes.
            LoadLastScanResults(false,false);
        }
    }
}
