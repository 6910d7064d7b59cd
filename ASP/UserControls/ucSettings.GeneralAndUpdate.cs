/*
 * Handles the general and update parts of the settings page: it loads and saves general options
 * and drives a signature update through a BackgroundWorker. cBtnDownloadUpdateNow_Click sets
 * bShowUpToDateMsg, disables controls and starts obgUpdator. Its DoWork calls UpdateSignatures,
 * which asks oUpdator for the update status and starts a download when one is found. While
 * oUpdator works, its event handlers pass progress to the UI through UIThread, report it to
 * HomeClient, and move the three-step wizard through SetWizardState. The finished handler and
 * RunWorkerCompleted both re-enable controls, and the completion handler then either opens the
 * scanner or signals a string update; cBtnUpdateStop_Click pauses oUpdator while it asks, and the
 * finished handler waits for that pause to end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using System.Threading;
using ScanEngine.Updator;
using ScanEngine.Utils;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System.ServiceProcess;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Web.Security;
using System.Security.AccessControl;
using HomeClientExports;
using ScanEngine.HomeClient;
using System.Security;

namespace ASP.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Set by frmMain when a scan is to follow the update in progress.
        /// </summary>
        public bool StartScanAfterUpdate;
        /// <summary>
        /// True for a run started by the update button, by a help-menu item, or while
        /// DATABASE_VERSION is 0. It makes UpdateSignatures show the up-to-date message, makes both
        /// end handlers re-enable the controls disabled at the start, and keeps RunWorkerCompleted
        /// away from its exit check.
        /// </summary>
        private bool bShowUpToDateMsg;
        /// <summary>
        /// Set to true by oUpdator_oShowUpdateFinishedEvent when a run ends.
        /// </summary>
        private bool ShowUpateMSG;
        /// <summary>
        /// Title sent with each HomeClient update progress report. The initialize event clears it,
        /// and the first progress event of the run loads it from GENERAL_UPDATE.
        /// </summary>
        private string sUpdateProgressTitle;
        /// <summary>
        /// Last state passed to SetWizardState. oUpdator_oShowUpdateProgress moves the total bar
        /// from item progress only while this is CheckUpdates.
        /// </summary>
        private eWizardState currentWizardState;

        /// <summary>
        /// frmMain's names for the update wizard's "update now" button and the scan page's start
        /// button.
        /// </summary>
        internal cMultiResButton btnUpdate => cBtnDownloadUpdateNow;
        internal cMultiResButton btnScan => cbtnStartCustomScan;

        /// <summary>
        /// Shows the update page. ClickUpdateSettingsTab calls it with null arguments.
        /// </summary>
        void cTabUpdateSettings_Click(object sender, EventArgs e)
        {
            cTabUpdateSettings.Checked = true;
            cTabMainSettings.ShowTab("UpdateSettings");
        }

        /// <summary>
        /// Puts the saved internet (proxy) settings in force for the program's web requests that
        /// do not load them themselves, as the updater does.
        /// </summary>
        void ApplyInternetSettings()
        {
            try
            {
                // The proxy from LoadProxySettings replaces the process-wide default, so later
                // WebRequest objects that set no proxy of their own use it. If loading throws, the
                // previous default stays in force and the error is only logged.
                System.Net.WebRequest.DefaultWebProxy = cGlobal.oScanSettings.LoadProxySettings();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Picking the no-task option disables the schedule controls and clears every weekday box.
        /// In both cases the shared day handler chkThursday_CheckedChanged runs afterwards, so it
        /// sees the boxes as they now are.
        /// </summary>
        private void rdNoTask_CheckedChanged(object sender, EventArgs e)
        {
            if (rdNoTask.Checked)
            {
                // Inside this branch !rdNoTask.Checked is false, so all four controls are
                // disabled. This handler does not enable them again when the option is cleared.
                grpSelectDay.Enabled = cplScheduleDateTime.Enabled = dtPicker.Enabled = timePicker.Enabled = !rdNoTask.Checked;
                chkMonday.Checked = chkTuesday.Checked = chkWednesday.Checked = chkThursday.Checked = chkFriday.Checked = chkSaturday.Checked = ChkSunday.Checked = false;
            }
            chkThursday_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Fills the general page from cGlobal.oScanSettings. It can be called again: the
        /// close-option list is cleared first, and the language list is bound only once.
        /// </summary>
        public void LoadGeneralSettings()
        {
            try
            {
                cboProgramControl.Items.Clear();
                // The product-name placeholder in each loaded string is replaced with the
                // product's name before the string is added.
                cboProgramControl.Items.Add(cResourceManager.LoadString(SimpleAV_Strings.GENERAL_WINDOW_CLOSE_OPTION_1).Replace(cResourceManager.STRING_PRODUCT_NAME, cGlobal.GetProductNameFromDesc()));   //Only close window, App should still run in system tray
                cboProgramControl.Items.Add(cResourceManager.LoadString(SimpleAV_Strings.GENERAL_WINDOW_CLOSE_OPTION_2).Replace(cResourceManager.STRING_PRODUCT_NAME, cGlobal.GetProductNameFromDesc()));//Close window and exit application

                // ExitOnClose false selects index 0 and true selects index 1.
                // cBtnSaveGenSettings_Click turns the index back into the flag with
                // Convert.ToBoolean, so the two items must keep this order.
                cboProgramControl.SelectedIndex = Convert.ToInt32(cGlobal.oScanSettings.ExitOnClose);

                // The language list is bound on the first call only; later calls just change the
                // selection.
                if (cboGenLanguage.DataSource == null)
                {
                    cboGenLanguage.DataSource = cGlobal.oScanSettings.LanguageDetails;
                    // NameEn is the text shown, and LangIdentifier becomes SelectedValue, which
                    // the save handler converts to int and compares with the current language.
                    cboGenLanguage.DisplayMember = "NameEn";
                    cboGenLanguage.ValueMember = "LangIdentifier";
                }

                cboGenLanguage.SelectedItem = cGlobal.oScanSettings.CurrentLangSettings;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Writes the general page into oScanSettings. Auto-update and close behaviour are set
        /// first. A changed language is saved only after the user agrees to restart, and the
        /// process then restarts. Without a language change, the file type helper is applied, the
        /// settings are saved and a confirmation is shown.
        /// </summary>
        private void cBtnSaveGenSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // One checkbox sets both the saved AutoUpdate flag and the main form's periodic
                // update-check timer, so unchecking it also stops the timer.
                ofrmMainObj.oTimerUpdateCheck.Enabled = cGlobal.oScanSettings.AutoUpdate = chkAutoUpdate.Checked;
                // Index 1 converts to true (exit on close) and index 0 to false. The same value
                // also sets ALLOW_APPLICATION_TO_CLOSE for the running session.
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = cGlobal.oScanSettings.ExitOnClose = Convert.ToBoolean(cboProgramControl.SelectedIndex);


                cGlobal.oScanSettings.ScanCompressedFile = chkGenScanCompress.Checked;
                // SelectedValue is the LangIdentifier of the chosen item. The restart question
                // comes up only when it differs from the current language.
                if (Convert.ToInt32(cboGenLanguage.SelectedValue) != (int)cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier)
                {
                    cGlobal.oScanSettings.LanguagePref = Convert.ToInt32(cboGenLanguage.SelectedValue);
                    // The id came from the combo box bound to LanguageDetails, so First() finds
                    // the matching entry.
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(oLang => (int)oLang.LangIdentifier == cGlobal.oScanSettings.LanguagePref).First();
                    // LanguageCode is the lower-cased abbreviation; for example NameAbbv "EN"
                    // gives "en".
                    cGlobal.oScanSettings.LanguageCode = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();

                    if (MessageBoxEx.Show(this, cResourceManager.LoadString(SimpleAV_Strings.CONFIRMATION_ON_APPLICATION_RESTART), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // The file type helper setting, the general settings and the registry
                        // language are all written before the restart, because Environment.Exit
                        // below ends the process and control never returns here.
                        cGlobal.FILEHELPER_ENABLED = chkGenFth.Checked;
                        ofrmMainObj.SetFileTypehelperSettings();
                        cGlobal.oScanSettings.SaveGeneralSettings();
                        cGlobal.oScanSettings.SetLanguageInRegistry();

                        // Before restarting, the running instance is allowed to close, the silent
                        // flag and the current parameter list are cleared, and
                        // REGISTRY_APP_INT_RESTART is set to 1 as a DWORD in the user app-data
                        // registry.
                        cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                        cGlobal.m_bSilentPowerBundle = false;
                        cGlobal.CURRENT_PARAM_LIST.Clear();
                        cGlobal.SetUserAppDataRegistryValue(cGlobal.REGISTRY_APP_INT_RESTART, 1, RegistryValueKind.DWord);
                        // Application.Restart launches a new instance, and Environment.Exit(1)
                        // then ends this one at once with exit code 1.
                        Application.Restart();
                        Environment.Exit(1);
                    }
                }
                else
                {
                    cGlobal.FILEHELPER_ENABLED = chkGenFth.Checked;
                    ofrmMainObj.SetFileTypehelperSettings();
                    // The confirmation appears only when SaveGeneralSettings returns true; a false
                    // result produces no message.
                    if (cGlobal.oScanSettings.SaveGeneralSettings())
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString(SimpleAV_Strings.CONFIRMATION_SETTINGS_SAVE), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }


            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Starts an update run on obgUpdator and passes the sender as the worker argument, so
        /// UpdateSignatures can tell a product enum apart from other callers. A button click, a
        /// help-menu item, or any call while DATABASE_VERSION is 0 counts as a visible run: the
        /// updater is marked running, controls are disabled and the up-to-date message is allowed.
        /// </summary>
        public void cBtnDownloadUpdateNow_Click(object sender, EventArgs e)
        {
            try
            {
                bShowUpToDateMsg = false;
                if (sender is cMultiResButton || cGlobal.DATABASE_VERSION == 0 || sender is cEnums.eOpenHelpMenuItem)
                {
                    cGlobal.b_UPDATER_RUNNING = true;
                    bShowUpToDateMsg = true;

                    ofrmMainObj.DiableEnableControls(true, 5);
                }
                // A button click also disables the button and clears StartScanAfterUpdate, so this
                // run goes on to a scan only if the flag is set again. RunWorkerCompleted
                // re-enables cBtnDownloadUpdateNow.
                if (sender is cMultiResButton)
                {
                    (sender as cMultiResButton).Enabled = StartScanAfterUpdate = false;
                }
                // RunWorkerAsync throws InvalidOperationException if the worker is already busy;
                // that exception is caught and logged below.
                obgUpdator.RunWorkerAsync(sender);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the worker thread, which is why every UI change in UpdateSignatures and the
        /// updater events goes through UIThread.
        /// </summary>
        private void obgUpdator_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                cGlobal.b_UPDATER_RUNNING = true;
                UpdateSignatures(e);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Runs after DoWork returns. The process exits when all of these hold: the run is a
        /// background run, has no database, or the window is in the tray; the update button is
        /// enabled; no database exists; and the silent flag is set. Otherwise the button and
        /// controls are re-enabled, and HomeClient is told either to enable stopping before the
        /// scanner opens or to update strings.
        /// </summary>
        private void obgUpdator_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {


                // For example, a timer-started run (bShowUpToDateMsg false) that still leaves
                // DATABASE_VERSION at 0 with m_bSilentPowerBundle true ends the process here. The
                // same run with a database goes on to re-enable the controls.
                if (!bShowUpToDateMsg || cGlobal.DATABASE_VERSION == 0 || ofrmMainObj.minimizedToTray == true)
                {
                    if (cBtnDownloadUpdateNow.Enabled)
                    {
                        ofrmMainObj.webMainWindow.UIThread(delegate                        
                        {
                            if (cGlobal.DATABASE_VERSION == 0 && cGlobal.m_bSilentPowerBundle)
                            {
                                Application.Exit();
                                Environment.Exit(1);
                            }
                        });
                        if (cGlobal.DATABASE_VERSION == 0 && cGlobal.m_bSilentPowerBundle)
                        {
                            Application.Exit();
                            Environment.Exit(1);
                            return;
                        }
                    }
                }
                // The button is re-enabled on every path that does not exit. This includes runs
                // started from the button, where cBtnDownloadUpdateNow_Click had disabled it.
                cBtnDownloadUpdateNow.UIThread(delegate
                {
                    cBtnDownloadUpdateNow.Enabled = true;
                });
                ofrmMainObj.webMainWindow.UIThread(delegate
                {
                    // Controls are re-enabled only when they were disabled for an update, either
                    // because the main form's DiableControlsForUpdate is set or because this was a
                    // visible run.
                    if (ofrmMainObj.DiableControlsForUpdate || bShowUpToDateMsg)
                    {
                        ofrmMainObj.DiableEnableControls(false, 5);
                    }
                });
                // The scan follows only if a signature database now exists. HomeClient is told to
                // enable stopping before ShowScanner(false) is called.
                if (StartScanAfterUpdate == true && cGlobal.DATABASE_VERSION > 0)
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_ENABLE_STOP_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                    ofrmMainObj.ShowScanner(false);
                }
                else
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        #region oUpdator Progress Bar Event Handle
        /// <summary>
        /// The total bar gets one more step than TotalItemCount, and the label starts at 1. For
        /// example, 3 items give a range of 0 to 4 and the text "&lt;total&gt; 1/4".
        /// oUpdator_oShowUpdateInstallEvent fills that last step by setting the bar to its Maximum.
        /// </summary>
        private void oUpdator_oShowUpdateTotalInitializedEvent(cProgressArgs oProgress, bool PrintInNewLine)
        {


            prgBarTotalProgress.UIThread(delegate
            {
                prgBarTotalProgress.Value = 0;
                prgBarTotalProgress.Minimum = 0;
                prgBarTotalProgress.Maximum = oProgress.TotalItemCount + 1;
            });
            clblUpdateTotalProgress.UIThread(delegate
            {
                clblUpdateTotalProgress.Text = string.Format("{0} {1}/{2}", cGlobal.oScanSettings.CurrentLangSettings.StringTotalProgress, 1, oProgress.TotalItemCount + 1);
            });
            // Outside silent mode, DoEvents processes pending window messages so the updated bar
            // and label are painted.
            if (cGlobal.m_bSilentPowerBundle == false)
            {
                Application.DoEvents();
            }
        }

        private void oUpdator_oShowUpdateTotalProgress(cProgressArgs oProgress)
        {
            prgBarTotalProgress.UIThread(delegate
            {
                // The bar changes only while it is below Maximum, so once install has filled it,
                // later reports leave it full. The label divides by TotalItemCount + 1; for
                // example, item 2 of 3 shows 2/4.
                if (prgBarTotalProgress.Value < prgBarTotalProgress.Maximum)
                {
                    prgBarTotalProgress.Value = oProgress.TotalItemProgress;
                }
            });
            clblUpdateTotalProgress.UIThread(delegate
            {
                clblUpdateTotalProgress.Text = string.Format("{0} {1}/{2}", cGlobal.oScanSettings.CurrentLangSettings.StringTotalProgress, oProgress.TotalItemProgress, oProgress.TotalItemCount + 1);
            });
            if (cGlobal.m_bSilentPowerBundle == false)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Handles per-item progress. It shows the status text, moves the total bar while checking,
        /// recolours or advances the item bar according to ItemStatus, and sends the total label
        /// plus the message to HomeClient.
        /// </summary>
        private void oUpdator_oShowUpdateProgress(cProgressArgs oProgress)
        {
            try
            {
                clblStatus.UIThread(delegate
                {
                    clblStatus.Text = cGlobal.oScanSettings.CurrentLangSettings.StringScanStatus + oProgress.CustomMessage;
                });
                prgBarTotalProgress.UIThread(delegate
                {
                    // While updates are being checked, ItemProgress drives the total bar. In the
                    // other states only oShowUpdateTotalProgress moves it.
                    if (currentWizardState == eWizardState.CheckUpdates)
                    {
                        if (prgBarTotalProgress.Value < prgBarTotalProgress.Maximum)
                        {
                            prgBarTotalProgress.Value = oProgress.ItemProgress;
                        }
                    }
                });
                prgBarUpdator.UIThread(delegate
                {
                    // Fail fills the bar in red and Complete fills it in green. InProgress
                    // switches to a new, larger range when TotalSize exceeds Maximum, and
                    // otherwise advances the bar to ItemProgress.
                    switch (oProgress.ItemStatus)
                    {
                        case cEnums.eItemStatus.Fail:
                            {
                                prgBarUpdator.Value = prgBarUpdator.Maximum;
                                prgBarUpdator.ForeColor = Color.Red;
                                prgBarUpdator.ProgressColor1 = prgBarUpdator.ProgressColor2 = Color.Red;
                                break;
                            }
                        case cEnums.eItemStatus.Complete:
                            {
                                prgBarUpdator.Value = prgBarUpdator.Maximum;
                                prgBarUpdator.ForeColor = Color.Green;
                                prgBarUpdator.ProgressColor1 = prgBarUpdator.ProgressColor2 = Color.Green;
                                break;
                            }
                        case cEnums.eItemStatus.InProgress:
                            {
                                // Example: with Maximum 0 left by initialization and a first
                                // report of TotalSize 5000, the range becomes 0 to 5000 with Value
                                // 0. Later reports set Value to ItemProgress while it is below
                                // 5000. An item whose TotalSize is not above the current Maximum
                                // reuses the existing range.
                                if (prgBarUpdator.Maximum < oProgress.TotalSize)
                                {
                                    prgBarUpdator.Maximum = oProgress.TotalSize;
                                    prgBarUpdator.Value = 0;
                                    prgBarUpdator.ForeColor = Color.Black;
                                    prgBarUpdator.ProgressColor1 = prgBarUpdator.ProgressColor2 = Color.FromArgb(118, 214, 143);
                                }
                                else if (prgBarUpdator.Value < prgBarUpdator.Maximum)
                                {
                                    prgBarUpdator.Value = oProgress.ItemProgress;
                                }
                                break;
                            }
                    }
                });
                // The title is loaded once per run: the initialize event clears it and the first
                // progress event fills it.
                if (string.IsNullOrEmpty(sUpdateProgressTitle))
                {
                    sUpdateProgressTitle = cResourceManager.LoadString(SimpleAV_Strings.GENERAL_UPDATE);
                }
                // The HomeClient text repeats the total label followed by the item message, for
                // example "<total> 2/4 <message>".
                string sUpdateProgressMsg = string.Format("{0} {1}", clblUpdateTotalProgress.Text, oProgress.CustomMessage);

                // Every progress report first tells HomeClient that stopping is disabled, then
                // sends the update title and text.
                HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                HomeClient.RpcSetProgress_(0, (int)HomeClient.RPC_PROGRESS_TYPE.RPC_PROGRESS_TYPE_UPDATE, sUpdateProgressTitle, sUpdateProgressMsg, string.Empty, 0, 0, 0);

                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Handles the install phase. The stop button is disabled, the wizard moves to its third
        /// step, the total bar is filled, and the item bar moves forward by 125 on a fixed 0 to
        /// 4000 scale for each install message.
        /// </summary>
        private void oUpdator_oShowUpdateInstallEvent(string sMessage, bool PrintInNewLine)
        {
            try
            {
                cBtnUpdateStop.UIThread(delegate
                {
                    cBtnUpdateStop.Enabled = false;
                });
                SetWizardState(eWizardState.InstallUpdates);

                prgBarUpdator.UIThread(delegate
                {
                    prgBarUpdator.Minimum = 0;
                    // Starting from 0, each call adds 125, so 31 calls reach 3875; from then on
                    // the bar stays at 3875 on later install messages.
                    prgBarUpdator.Maximum = 4000;
                    if (prgBarUpdator.Value >= 4000 - 125)
                    {
                        prgBarUpdator.Value = 4000 - 125;
                    }
                    else
                    {
                        prgBarUpdator.Value += 125;
                    }
                });
                clblStatus.UIThread(delegate
                {
                    clblStatus.Text = cGlobal.oScanSettings.CurrentLangSettings.StringScanStatus + sMessage;
                });
                prgBarTotalProgress.UIThread(delegate
                {
                    if (prgBarTotalProgress.Value < prgBarTotalProgress.Maximum)
                    {
                        // Once install starts, the total bar is set to its Maximum (TotalItemCount
                        // + 1), so the label reads, for example, 4/4.
                        prgBarTotalProgress.Value = prgBarTotalProgress.Maximum;
                    }
                });
                clblUpdateTotalProgress.UIThread(delegate
                {
                    clblUpdateTotalProgress.Text = cGlobal.oScanSettings.CurrentLangSettings.StringTotalProgress + prgBarTotalProgress.Value + "/" + prgBarTotalProgress.Maximum;
                });
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    Application.DoEvents();
                }

                HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                // HomeClient gets the installing title, with the installer's message as the text.
                HomeClient.RpcSetProgress_(0, (int)HomeClient.RPC_PROGRESS_TYPE.RPC_PROGRESS_TYPE_UPDATE, cResourceManager.LoadString(SimpleAV_Strings.MESSAGE_INSTALLING), sMessage, string.Empty, 0, 0, 0);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Handles the start of a run. The stop button is enabled only if the updater is neither
        /// paused nor stopped, both bars switch to marquee with an empty range, the title is
        /// cleared and the label reset to 0/0. HomeClient is then told that a scan started and
        /// stopping is disabled, and is sent the connecting text.
        /// </summary>
        private void oUpdator_oShowUpdateInitializedEvent(string sMessage, bool PrintInNewLine)
        {
            try
            {
                if (oUpdator.Pause == false && oUpdator.Stop == false)
                {
                    cBtnUpdateStop.UIThread(delegate
                    {
                        cBtnUpdateStop.Enabled = true;
                    });
                }
                prgBarUpdator.UIThread(delegate
                {
                    prgBarUpdator.Minimum = 0;
                    prgBarUpdator.Maximum = 0;
                    prgBarUpdator.Marquee = true;
                });
                prgBarTotalProgress.UIThread(delegate
                {
                    prgBarTotalProgress.Minimum = 0;
                    prgBarTotalProgress.Maximum = 0;
                    prgBarTotalProgress.Marquee = true;
                });
                sUpdateProgressTitle = string.Empty;
                clblStatus.UIThread(delegate
                {
                    clblStatus.Text = cGlobal.oScanSettings.CurrentLangSettings.StringScanStatus + sMessage;
                });
                clblUpdateTotalProgress.UIThread(delegate
                {
                    clblUpdateTotalProgress.Text = cGlobal.oScanSettings.CurrentLangSettings.StringTotalProgress + " 0/0";
                });

                // Marks the updater as running; oUpdator_oShowUpdateFinishedEvent clears the flag
                // again.
                cGlobal.b_UPDATER_RUNNING = true;
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    Application.DoEvents();
                }
                // The three HomeClient messages go out in this order. Thread.Sleep(0) between them
                // only gives up the rest of the current time slice.
                HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCAN_STARTED, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                Thread.Sleep(0);
                HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                Thread.Sleep(0);
                HomeClient.RpcSetProgress_(0, (int)HomeClient.RPC_PROGRESS_TYPE.RPC_PROGRESS_TYPE_UPDATE, cResourceManager.LoadString(SimpleAV_Strings.MESSAGE_CONNECTING), sMessage, string.Empty, 0, 0, 0);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Handles the end of a run. It waits while a stop confirmation holds the updater paused,
        /// then clears the running flag, stops the tray animation, re-enables the update tab and
        /// drops the progress object. A failed run with the window visible shows an error unless
        /// the run is silent, was stopped, or has a scan to follow with an existing database. The
        /// failure is also reported to HomeClient as DB_UPDATE_FAILED.
        /// </summary>
        private void oUpdator_oShowUpdateFinishedEvent(string sMessage, bool PrintInNewLine, bool bSucess)
        {
            try
            {
                // Checks Pause every 200 ms. cBtnUpdateStop_Click sets Pause back to false after
                // its dialog closes, so Stop is read below only after the user has answered, and a
                // confirmed stop suppresses the error box.
                while (oUpdator.Pause == true)
                {
                    Thread.Sleep(200);
                }
                cGlobal.b_UPDATER_RUNNING = false;
                ofrmMainObj.StopTrayAnimation();
                cTabUpdateSettings.UIThread(delegate
                {
                    cTabUpdateSettings.Enabled = true;
                });
                oUpdator.oUpdateProgressClass = null;

                if ((bSucess == false && ofrmMainObj.minimizedToTray == false))
                {

                    // Example: a failed manual run (StartScanAfterUpdate false) shows the error. A
                    // failed run meant to come before a scan shows nothing when a database exists,
                    // but still shows the error when DATABASE_VERSION is 0.
                    if (!cGlobal.m_bSilentPowerBundle && (StartScanAfterUpdate == false || cGlobal.DATABASE_VERSION == 0))
                    {
                        if (oUpdator.Stop == false)
                        {
                            this.UIThread(delegate
                            {
                                MessageBoxEx.Show(this, sMessage, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                            });
                        }
                    }
                    HomeClient.RpcSetProgress_(0, (int)HomeClient.RPC_PROGRESS_TYPE.RPC_PROGRESS_TYPE_UPDATE, sMessage, string.Empty, string.Empty, 0, 0, 0);
                    // HomeClient first receives the failure text, and one second later the
                    // DB_UPDATE_FAILED state.
                    System.Threading.Thread.Sleep(1000);
                    HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_DB_UPDATE_FAILED,
                        HomeClient.EXIT_CODES.EXIT_CODE_OK,(int)eExitCodes.SAV_EXIT_SUCCESS);
                }                
                // Uses the same re-enable rule as obgUpdator_RunWorkerCompleted.
                if (ofrmMainObj.DiableControlsForUpdate || bShowUpToDateMsg)
                {
                    ofrmMainObj.DiableEnableControls(false, 5);
                }
                ShowUpateMSG = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        #endregion
        /// <summary>
        /// Runs on the worker thread. It sets the first wizard step, clears Stop, disables the
        /// update tab and shows the General page, then asks oUpdator for the status and acts on it.
        /// It returns true unless an exception was caught.
        /// </summary>
        public bool UpdateSignatures(System.ComponentModel.DoWorkEventArgs sender)
        {
            bool bSucess = false;
            try
            {
                SetWizardState(eWizardState.CheckUpdates);
                oUpdator.Stop = false;
                cTabUpdateSettings.UIThread(delegate
                {
                    cTabUpdateSettings.Enabled = false;
                });
                cTabMainSettings.UIThread(delegate
                {
                    cTabMainSettings.ShowTab("General");
                });
                cEnums.eUpdateStatus oStatus = ScanEngine.Core.cEnums.eUpdateStatus.None;
                // A worker argument of type ePBProducts makes the check use CheckForUpdateForPB
                // for that product. Any other argument, or null, uses CheckForUpdate.
                if (sender.Argument != null)
                {
                    if (sender.Argument is cEnums.ePBProducts)
                    {
                        // Parsing the value's own name gives back the same enum value that a
                        // direct cast would.
                        cEnums.ePBProducts oProduct = (cEnums.ePBProducts)Enum.Parse(typeof(cEnums.ePBProducts), sender.Argument.ToString());
                        oStatus = oUpdator.CheckForUpdateForPB(true, oProduct);
                    }
                    else
                    {
                        oStatus = oUpdator.CheckForUpdate();
                    }
                }
                else
                {
                    oStatus = oUpdator.CheckForUpdate();
                }
                // For the statuses that open a browser, the download starts after a Yes, or at
                // once when m_AskMessageForOpenURLUpdate is false. A No ends the run through the
                // finished handler with success true, so no error box appears.
                if (oStatus == cEnums.eUpdateStatus.NewAppUpDateOpenBrowser || oStatus == cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory)
                {
                    DialogResult odlgRes = DialogResult.No;
                    if (cGlobal.m_AskMessageForOpenURLUpdate)
                    {
                        ofrmMainObj.ShowWindow();
                        // odlgRes is set inside this delegate, so the Yes check below depends on
                        // UIThread having run the delegate before it returns.
                        this.UIThread(delegate
                        {
                            odlgRes = MessageBoxEx.Show(this, cResourceManager.LoadString(SimpleAV_Strings.MESSAGE_SETTING_NOT_UPDATED) + "\n\r" + cResourceManager.LoadString(SimpleAV_Strings.MESSAGE_REDIRECTING), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        });
                    }
                    else
                    {
                        odlgRes = DialogResult.Yes;
                    }
                    if (odlgRes == DialogResult.Yes)
                    {
                        ofrmMainObj.StartTrayAnimation();
                        SetWizardState(eWizardState.DownloadUpdates);
                        oUpdator.StartDownloadUpdates();
                    }
                    else
                    {
                        oUpdator_oShowUpdateFinishedEvent(string.Empty, true, true);
                    }
                }
                else if (oStatus == cEnums.eUpdateStatus.NewUpdateAvailable || oStatus == cEnums.eUpdateStatus.NewAppUpdateAvailable || oStatus == cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory)
                {
                    ofrmMainObj.StartTrayAnimation();
                    SetWizardState(eWizardState.DownloadUpdates);
                    oUpdator.StartDownloadUpdates();
                }
                else if (oStatus == cEnums.eUpdateStatus.UptoDate && bShowUpToDateMsg == true)
                {
                    this.UIThread(delegate
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString(SimpleAV_Strings.MESSAGE_AVCURRENT), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    });

                }
                bSucess = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
                bSucess = false;
            }
            return bSucess;
        }

        /// <summary>
        /// Handles the stop button. In silent mode it sets Stop directly. When the current
        /// parameters share an entry with PB_CMD_PARAM_LIST, it clears them, stops the updater and
        /// reports SCANNED to HomeClient without asking. Otherwise it pauses the updater while a
        /// Yes/No box asks for confirmation, stops on Yes or re-enables the button on No, and then
        /// clears Pause.
        /// </summary>
        public void cBtnUpdateStop_Click(object sender, EventArgs e)
        {
            try
            {
                cBtnUpdateStop.UIThread(delegate
                {
                    cBtnUpdateStop.Enabled = false;
                });
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    // One shared entry between the two lists is enough to stop without asking.
                    if (cGlobal.CURRENT_PARAM_LIST.Intersect(cGlobal.PB_CMD_PARAM_LIST).ToList().Count() > 0)
                    {
                        cGlobal.CURRENT_PARAM_LIST.Clear();
                        oUpdator.Stop = true;
                        HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCANNED, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                    }
                    else
                    {
                        // Pause stays set while the dialog is open, so
                        // oUpdator_oShowUpdateFinishedEvent waits and then reads the final Stop
                        // value.
                        oUpdator.Pause = true;
                        if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString(SimpleAV_Strings.CONFIRMATION_STOP_UPDATE), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCANNED, HomeClient.EXIT_CODES.EXIT_CODE_OK, (int)eExitCodes.SAV_EXIT_SUCCESS);
                            oUpdator.Stop = true;
                            Application.DoEvents();
                        }
                        else
                        {
                            cBtnUpdateStop.Enabled = true;
                            Application.DoEvents();
                        }
                        oUpdator.Pause = false;
                    }
                }
                else
                {
                    oUpdator.Stop = true;
                }                
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Shows the three wizard steps for a state. A finished step is formatted with a check-mark
        /// argument and drawn in the normal colour. The current step uses the selected colour. Each
        /// case sets its own arrow images.
        /// </summary>
        public void SetWizardState(eWizardState oWizardState)
        {
            try
            {
                currentWizardState = oWizardState;
                // Both colours are opaque RGB values: a pale tone for normal steps and a stronger
                // tone for the selected step.
                Color oNormalColor = Color.FromArgb(255, 239, 187), oSelectedColor = Color.FromArgb(254, 204, 38);
                Font oNormalFont = new Font(clblUpdateStep1.Font.Name, (float)cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                Font oSelectedFont = new Font(clblUpdateStep1.Font.Name, (float)cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
                switch (oWizardState)
                {
                    case eWizardState.CheckUpdates:
                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.Text = cResourceManager.LoadString(SimpleAV_Strings.STEP1);
                        });
                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.ForeColor = oSelectedColor;
                        });
                        pbUpdateArrow1.UIThread(delegate
                        {
                            pbUpdateArrow1.Image = ScanEngine.Core.cResourceManager.SelectedArrow;
                        });


                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.Text = cResourceManager.LoadString(SimpleAV_Strings.STEP2);
                        });
                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow2.UIThread(delegate
                        {
                            pbUpdateArrow2.Image = ScanEngine.Core.cResourceManager.NormalArrow;
                        });


                        clblUpdateStep3.UIThread(delegate
                        {
                            clblUpdateStep3.Text = cResourceManager.LoadString(SimpleAV_Strings.STEP3);
                        });
                        clblUpdateStep3.UIThread(delegate
                        {
                            clblUpdateStep3.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow3.UIThread(delegate
                        {
                            pbUpdateArrow3.Image = ScanEngine.Core.cResourceManager.NormalArrow;
                        });
                        break;
                    case eWizardState.DownloadUpdates:
                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.Text = String.Format(cResourceManager.LoadString(SimpleAV_Strings.STEP1), "\u2714");
                        });
                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow1.UIThread(delegate
                        {
                            pbUpdateArrow1.Image = ScanEngine.Core.cResourceManager.SelectedArrow;
                        });


                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.Text = cResourceManager.LoadString(SimpleAV_Strings.STEP2);
                        });
                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.ForeColor = oSelectedColor;
                        });
                        pbUpdateArrow2.UIThread(delegate
                        {
                            pbUpdateArrow2.Image = ScanEngine.Core.cResourceManager.NormalArrow;
                        });

                        clblUpdateStep3.UIThread(delegate
                        {
                            clblUpdateStep3.Text = cResourceManager.LoadString(SimpleAV_Strings.STEP3);
                        });
                        clblUpdateStep3.UIThread(delegate
                        {
                            clblUpdateStep3.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow3.UIThread(delegate
                        {
                            pbUpdateArrow3.Image = ScanEngine.Core.cResourceManager.NormalArrow;
                        });
                        break;
                    case eWizardState.InstallUpdates:

                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.Text = String.Format(cResourceManager.LoadString(SimpleAV_Strings.STEP1), "\u2714");
                        });
                        clblUpdateStep1.UIThread(delegate
                        {
                            clblUpdateStep1.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow1.UIThread(delegate
                        {
                            pbUpdateArrow1.Image = ScanEngine.Core.cResourceManager.SelectedArrow;
                        });

                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.Text = string.Format(cResourceManager.LoadString(SimpleAV_Strings.STEP2), "\u2714");
                        });
                        clblUpdateStep2.UIThread(delegate
                        {
                            clblUpdateStep2.ForeColor = oNormalColor;
                        });
                        pbUpdateArrow2.UIThread(delegate
                        {
                            pbUpdateArrow2.Image = ScanEngine.Core.cResourceManager.SelectedArrow;
                        });

                        clblUpdateStep3.UIThread(delegate
                        {
                            // STEP3 gets "x" as its format argument once installing begins.
                            clblUpdateStep3.Text = string.Format(cResourceManager.LoadString(SimpleAV_Strings.STEP3), "x");
                        });
                        clblUpdateStep3.UIThread(delegate
                        {
                            clblUpdateStep3.ForeColor = oSelectedColor;
                        });
                        pbUpdateArrow3.UIThread(delegate
                        {
                            pbUpdateArrow3.Image = ScanEngine.Core.cResourceManager.SelectedArrow;
                        });
                        break;
                }
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Applies the update page. AutoUpdate is saved as 1 or 0 through SaveUpdateSettings, and
        /// the update-check timer is turned on when it is enabled but left unchanged when it is
        /// disabled. The proxy settings are then applied.
        /// </summary>
        private void cBtnUpdateApply_Click(object sender, EventArgs e)
        {
            try
            {
                cGlobal.oScanSettings.AutoUpdate = chkAutoUpdate.Checked;
                cGlobal.oScanSettings.SaveUpdateSettings(Convert.ToInt32(cGlobal.oScanSettings.AutoUpdate));
                if (cGlobal.oScanSettings.AutoUpdate)
                {
                    ofrmMainObj.oTimerUpdateCheck.Enabled = true;
                }
                ApplyInternetSettings();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}. Exception Message :{1}", this, ex.Message));
            }
        }
    }
}
