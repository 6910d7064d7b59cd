/*
 * A settings screen hosted by frmMain with four pages. The scan page holds the scan type, the
 * areas and the path list, saved to cGlobal.oScanParams and the settings database. The exclusion
 * page holds the scan engine's ignore list. The schedule page mirrors one Windows Task Scheduler
 * task into a SQLite table. InitControl fills every page each time the screen is shown. The
 * schedule moves one way: Apply rewrites the task, SaveScheduleFromTaskScheduler finds that task
 * through DisplayPresentSchedules and rewrites the table row, and LoadSchedule fills the page from
 * the row, removing a one-time task whose time has passed. Most handlers write errors to the log
 * file rather than showing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using ScanEngine.Data;
using Microsoft.Win32.TaskScheduler;
using System.Linq;
using Microsoft.Win32;
using System.Data;
using System.Data.SQLite;

namespace ASP.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Provides the log writer used in every catch block and the application data folder that
        /// holds the schedule database and the UID file.
        /// </summary>
        private CUtils oUtils = new CUtils();
        /// <summary>
        /// One SQLite helper shared by all schedule methods; each of them calls CreateConnection
        /// before querying, and LoadSchedule closes the connection once its reader is done.
        /// </summary>
        private cSQliteFunction oDbf = new cSQliteFunction();

        /// <summary>
        /// The drives a deep scan covers, each enabled (1); the scan page's path list starts from
        /// them while no scan paths were saved.
        /// </summary>
        private List<KeyValuePair<string, int>> oLsDeepScanList = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// Set to true when LoadSchedule reads a stored schedule type above zero; the code shown
        /// never resets it to false.
        /// </summary>
        private bool b_mScheduleExists;
        /// <summary>
        /// Raised by every schedule control change through the shared changed handler, and lowered
        /// again whenever LoadSchedule refills the page.
        /// </summary>
        private bool bUpdateSchedule;

        /// <summary>
        /// The settings screen is a direct child of the main window.
        /// </summary>
        private frmMain ofrmMainObj
        {
            // Every method here relies on this cast or casts Parent the same way, so hosting the
            // control in any other container throws InvalidCastException when these members run.
            get { return (frmMain)Parent; }
        }

        /// <summary>
        /// Loads every page from the settings as they are now. frmMain calls it each time the
        /// settings screen is shown.
        /// </summary>
        public void InitControl()
        {
            try
            {
                // The saved settings are shown; the scan type that a command or button chose for
                // the next scan is kept.
                cEnums.eScanType eNextScanType = cGlobal.oScanParams.ScanType;
                // GetCustomScanSettings reloads cGlobal.oScanParams from storage, ScanType
                // included. That is why the pending type was copied aside first and is put back
                // right after the radio is set from the stored one.
                cGlobal.oScanSettings.GetCustomScanSettings();
                rbCustomScan.Checked = cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan;
                cGlobal.oScanParams.ScanType = eNextScanType;
                // Exactly one radio ends up checked: deep whenever the stored type is anything
                // other than custom.
                rbDeepScan.Checked = !rbCustomScan.Checked;
                chkFileSystem.Checked = cGlobal.oScanParams.ScanFileSystem;
                chkRegistry.Checked = cGlobal.oScanParams.ScanRegistry;
                chkCookies.Checked = cGlobal.oScanParams.ScanCookies;
                chkMemory.Checked = cGlobal.oScanParams.ScanMemory;
                chkWindowsSettings.Checked = cGlobal.oScanParams.ScanWindowsSettings;
                // Emptying the path list makes the call below rebuild it from the saved paths,
                // instead of keeping entries left over from an earlier showing of the screen.
                chkLstCustomPath.Items.Clear();
                // Runs the shared radio handler directly. When deep is checked it also ticks every
                // area box, overriding the saved area flags loaded just above.
                rbCustomScan_Click(this, EventArgs.Empty);

                // The exclusion list is rebuilt from the scan engine's ignore list, so entries
                // added elsewhere appear here too.
                RefillExclusionList();
                // The schedule shown is the one in the task store, copied into the schedule
                // database first.
                SaveScheduleFromTaskScheduler();

                chkAutoUpdate.Checked = cGlobal.oScanSettings.AutoUpdate;
                chkGenScanCompress.Checked = cGlobal.oScanSettings.ScanCompressedFile;
                chkGenFth.Checked = cGlobal.FILEHELPER_ENABLED;
                LoadGeneralSettings();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failure part way leaves the remaining pages showing
                // whatever they held before.
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }

        #region Tab Events
        // The tab strip of cTabMainSettings is hidden; these buttons show its pages.
        void cTabScanSettings_Click(object sender, EventArgs e)
        {
            cTabMainSettings.ShowTab("ScanSettings");
        }
        void cTabExclusion_Click(object sender, EventArgs e)
        {
            cTabMainSettings.ShowTab("Exclusion");
        }
        /// <summary>
        /// Also called by frmMain, with null arguments, to open the schedule for "-scheduler".
        /// </summary>
        public void cTabSchedule_Click(object sender, EventArgs e)
        {
            // Checking the button keeps the tab strip in step when frmMain opens this page by
            // calling the method rather than through a click.
            cTabSchedule.Checked = true;
            cTabMainSettings.ShowTab("Schedule");
        }
        void cTabGeneral_Click(object sender, EventArgs e)
        {
            cTabMainSettings.ShowTab("General");
        }
        #endregion

        #region Click Events
        /// <summary>
        /// Shared by both scan-type radios, and run when an area change switches to custom. A deep
        /// scan covers every area, so choosing it checks them all. The path list is filled here
        /// when it is empty: from the saved scan paths or, while none were saved, from the drives,
        /// all checked.
        /// </summary>
        void rbCustomScan_Click(object sender, EventArgs e)
        {
            try
            {
                if (rbDeepScan.Checked)
                {
                    // Setting the boxes from code raises their changed events but not their Click
                    // handlers, so the area click handler does not run here.
                    chkFileSystem.Checked = chkRegistry.Checked = chkCookies.Checked = chkMemory.Checked = chkWindowsSettings.Checked = true;
                }
                // A non-empty list is left alone, so the user's unsaved edits to it survive
                // switching between the two radios.
                if (chkLstCustomPath.Items.Count == 0)
                {
                    if (cGlobal.oScanParams.CustomScanItems.Count == 0)
                    {
                        oLsDeepScanList.Clear();
                        // All serves as a loop over the drive roots, and it stops at the first
                        // drive for which AddDeepScanPath returns false.
                        Environment.GetLogicalDrives().All(AddDeepScanPath);
                        // Every collected drive then becomes an entry in the path list.
                        oLsDeepScanList.ForEach(AddCustomScanItem);
                    }
                    else
                    {
                        // With saved paths present, they are listed instead of the drives.
                        cGlobal.oScanParams.CustomScanItems.ForEach(AddCustomPathToList);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Stores the scan page in cGlobal.oScanParams and the settings database: the scan type,
        /// the areas, and every listed path with its check mark (1 checked, 0 not), so unchecked
        /// paths stay listed.
        /// </summary>
        void SaveScanSettings()
        {
            try
            {
                // The type saved here replaces the pending next-scan type that InitControl
                // preserved.
                cGlobal.oScanParams.ScanType = rbCustomScan.Checked ? cEnums.eScanType.CustomScan : cEnums.eScanType.DeepScan;
                cGlobal.oScanParams.ScanFileSystem = chkFileSystem.Checked;
                cGlobal.oScanParams.ScanRegistry = chkRegistry.Checked;
                cGlobal.oScanParams.ScanCookies = chkCookies.Checked;
                cGlobal.oScanParams.ScanMemory = chkMemory.Checked;
                cGlobal.oScanParams.ScanWindowsSettings = chkWindowsSettings.Checked;
                // Each list position becomes a pair of its text and its check mark. For example,
                // entries C:\ (checked) and D:\ (unchecked) give [(C:\, 1), (D:\, 0)].
                cGlobal.oScanParams.CustomScanItems = Enumerable.Range(0, chkLstCustomPath.Items.Count)
                    .Select(i => new KeyValuePair<string, int>(chkLstCustomPath.Items[i].ToString(), chkLstCustomPath.GetItemChecked(i) ? 1 : 0)).ToList();
                cGlobal.oScanSettings.SaveCustomScanSettings();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        void cbtnCustomScanApply_Click(object sender, EventArgs e)
        {
            try
            {
                // With no path checked nothing is saved at all, and the message is shown instead.
                if (chkLstCustomPath.CheckedItems.Count == 0)
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("S_CUSTOM_PATH_EXCS"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    SaveScanSettings();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Used to Start Custom Scan and other scanner
        /// </summary>
        void cbtnStartCustomScan_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving happens before validation, so the choices are stored even when the checks
                // below refuse to start the scan.
                SaveScanSettings();

                // A custom scan with no area ticked has nothing to scan. A deep scan skips this
                // check, because its radio handler ticks every area.
                if (rbCustomScan.Checked && !chkCookies.Checked && !chkFileSystem.Checked && !chkRegistry.Checked && !chkMemory.Checked && !chkWindowsSettings.Checked)
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("SELECT_ANY_OPTION"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Beyond this point the only remaining check is that a file system scan has at
                // least one checked path. After that, the scanner is told to use the custom
                // settings and is shown through ShowScanner(false).
                if (rbCustomScan.Checked || rbDeepScan.Checked)
                {
                    if (chkFileSystem.Checked)
                    {
                        if (chkLstCustomPath.Items.Count == 0 || chkLstCustomPath.CheckedItems.Count == 0)
                        {
                            MessageBoxEx.Show(this, cResourceManager.LoadString("S_CUSTOM_PATH_EXCS"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                }
                //as we need only specific things to be scanned for Memory / Cookie scan
                ((frmMain)Parent).oScannerUI.UseCustomScanSettings = true;
                ((frmMain)Parent).ShowScanner(false);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        void chkCookies_Click(object sender, EventArgs e)
        {
            // Unticking an area makes the scan no longer a deep one, which by definition covers
            // every area.
            if (!(sender as CheckBox).Checked)
            {
                if (!rbCustomScan.Checked)
                {
                    // The radio is switched before the shared handler runs. This way the handler
                    // sees deep unchecked and does not tick all the areas again, which would undo
                    // the user's click.
                    rbCustomScan.Checked = true;
                    rbCustomScan_Click(sender, e);
                }
            }
            // Every click is stored at once, whether or not the type changed.
            SaveScanSettings();
        }
        /// <summary>
        /// Used to add folder for exclusion in exclusion node
        /// </summary>
        void cBtnExcAddFolder_Click(object sender, EventArgs e)
        {
            try
            {
                // The engine sets this out value to true when it refuses the entry, and the
                // message below then reports the path as already present.
                bool bError = false;
                System.Windows.Forms.FolderBrowserDialog oFolderbd = new System.Windows.Forms.FolderBrowserDialog();

                // A cancelled dialog adds nothing and shows no message.
                if (oFolderbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //check for parent folder
                    if (!((frmMain)Parent).CheckForExistingParentPath(oFolderbd.SelectedPath, ((frmMain)Parent).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder), false))
                    {
                        // The folder reaches the ignore list only when the check against existing
                        // folder exclusions and then the check against the scan path list both
                        // return false.
                        if (!((frmMain)Parent).CheckForExistingParentPath(oFolderbd.SelectedPath, chkLstCustomPath.Items.Cast<string>().ToList(), true, true))
                        {
                            ((frmMain)Parent).oScannerUI.oScanEngine.AddToIgnoreList(oFolderbd.SelectedPath, cEnums.eIgnoreListType.Folder, true, out bError);
                            // The list is reread from the engine rather than appended to, so it
                            // reflects exactly what the engine stored.
                            if (!bError)
                            {
                                RefillExclusionList();
                            }
                            else
                            {
                                MessageBoxEx.Show(this, cResourceManager.LoadString("S_CUSTOM_PATH_EXIST"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Used to add file for exclusion in exclusion node
        /// </summary>
        void cBtnExcAddFile_Click(object sender, EventArgs e)
        {
            try
            {
                bool bError = false;
                OpenFileDialog oFilebd = new OpenFileDialog();
                // Files are added without the parent-folder checks that folders go through; only
                // the engine's own refusal is reported.
                if (oFilebd.ShowDialog() == DialogResult.OK)
                {
                    ((frmMain)Parent).oScannerUI.oScanEngine.AddToIgnoreList(oFilebd.FileName, cEnums.eIgnoreListType.Files, true, out bError);
                    if (!bError)
                    {
                        RefillExclusionList();
                    }
                    else
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString("S_CUSTOM_PATH_EXIST"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // The dialog is released only when ShowDialog returns normally; an exception skips
                // this line and goes straight to the log.
                oFilebd.Dispose();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Used to Delete the Exclusion Items
        /// </summary>
        void cBtnExcDelete_Click(object sender, EventArgs e)
        {
            try
            {
                chklstExclusion.Items.Cast<string>().ToArray().All(item => !item.EndsWith("db"));
                // Only ticked entries are removed. Because RefillExclusionList ticks every entry,
                // Delete removes the whole list unless the user unticks some first.
                if (chklstExclusion.CheckedItems.Count > 0)
                {
                    if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString("T_DELETE_CUSTOM_PATH_EXCS"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        ((frmMain)Parent).oScannerUI.oScanEngine.RemoveFromIgnoreList(chklstExclusion.CheckedItems.Cast<string>().ToArray(), cEnums.eIgnoreListType.Any);
                        // Deleted exclusion paths are also taken out of the scan path list. That
                        // list change is stored only when the scan page is next saved.
                        foreach (string oChecked in chklstExclusion.CheckedItems)
                        {
                            chkLstCustomPath.Items.Remove(oChecked);
                        }
                        RefillExclusionList();
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("S_CUSTOM_PATH_EXCS"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        public void RefillExclusionList()
        {
            try
            {
                // Folders are listed first and files after, in the order the engine returns them.
                chklstExclusion.Items.Clear();
                chklstExclusion.Items.AddRange(((frmMain)Parent).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder).ToArray());
                chklstExclusion.Items.AddRange(((frmMain)Parent).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Files).ToArray());
                for (int i = 0; i < chklstExclusion.Items.Count; i++)
                {
                    // Every entry starts ticked, which makes Delete act on all of them by default.
                    chklstExclusion.SetItemChecked(i, true);
                }
                // Delete is disabled on an empty list, so its handler never sees an empty
                // collection from an enabled button.
                cBtnExcDelete.Enabled = chklstExclusion.Items.Count > 0;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        #endregion

        #region Schedule Settings

        /// <summary>
        /// Shared by the schedule radios, the weekday boxes, the scan choice and the date and time
        /// pickers: days can be chosen only for a weekly schedule and a date and time for any
        /// schedule, and any change enables Apply.
        /// </summary>
        private void chkThursday_CheckedChanged(object sender, EventArgs e)
        {
            // The radio state is read on every change, so the day group follows whichever schedule
            // radio is now checked.
            grpSelectDay.Enabled = rdWeekly.Checked;
            // A date and time apply to once, daily and weekly alike; only the no-schedule radio
            // disables them.
            cplScheduleDateTime.Enabled = dtPicker.Enabled = timePicker.Enabled = !rdNoTask.Checked;
            // Apply is enabled even when the change comes from code, which is why LoadSchedule
            // disables it again after filling the page.
            bUpdateSchedule = cBtnScheduleApply.Enabled = true;
        }

        /// <summary>
        /// The schedule summary under the schedule page: i_Schedule is the stored trigger type
        /// (Time, Daily or Weekly; anything else, such as 8, means no schedule), daysOfWeekValue
        /// the sum of the weekly trigger's DaysOfTheWeek flags.
        /// </summary>
        string GetScheduleSettingString(int i_Schedule, int daysOfWeekValue, DateTime dtScheduleDateTime)
        {
            // Only three stored values produce a schedule text. SaveScheduleFromTaskScheduler
            // stores the trigger type cast to int, and this switch compares against the same
            // casts.
            switch (i_Schedule)
            {
                case (int)TaskTriggerType.Time:
                    return string.Format(cResourceManager.LoadString(SimpleAV_Strings.SCHEDULE_ONCE), dtScheduleDateTime.ToShortDateString(), dtScheduleDateTime.ToShortTimeString());
                case (int)TaskTriggerType.Daily:
                    return string.Format(cResourceManager.LoadString(SimpleAV_Strings.SCHEDULE_DAILY), dtScheduleDateTime.ToShortTimeString());
                case (int)TaskTriggerType.Weekly:
                    DayTranslator oDayTranslator = new DayTranslator();
                    oDayTranslator.arrTranslatedDays = new List<string>();
                    // The days are visited Monday first, whatever their flag order, so the text
                    // lists them from Monday through Sunday.
                    foreach (DaysOfTheWeek oDay in new[] { DaysOfTheWeek.Monday, DaysOfTheWeek.Tuesday, DaysOfTheWeek.Wednesday, DaysOfTheWeek.Thursday, DaysOfTheWeek.Friday, DaysOfTheWeek.Saturday, DaysOfTheWeek.Sunday })
                    {
                        // For example, Monday and Wednesday ticked in Apply give 1 << 1 plus 1 <<
                        // 3, which is 10. Here, 10 shares a bit with Monday and with Wednesday and
                        // with no other day, so only those two are translated.
                        if ((daysOfWeekValue & (int)oDay) != 0)
                        {
                            oDayTranslator.TranslateDay(oDay.ToString());
                        }
                    }
                    // The names TranslateDay collected are joined with commas. An empty weekly
                    // selection gives an empty day part in the text.
                    return string.Format(cResourceManager.LoadString(SimpleAV_Strings.SCHEDULE_WEEKLY), string.Join(", ", oDayTranslator.arrTranslatedDays), dtScheduleDateTime.ToShortTimeString());
                default:
                    return cResourceManager.LoadString(SimpleAV_Strings.SCHEDULE_NONE);
            }
        }

        /// <summary>
        /// Keeps the IPM task, cGlobal.SR_IPM_SCHEDULE_NAME_NEW, in the task store: Create
        /// registers it (again), a daily start of this program in IPM mode; Delete removes it;
        /// Generate_UID writes the program's UID file, client.xml in the application data folder,
        /// when it is missing. frmMain uses no other state.
        /// </summary>
        public void CreateOrUpdateIPMSchedular(eIPMScheduleStatus oStatus)
        {
            try
            {
                // Any status other than the three cases does nothing.
                switch (oStatus)
                {
                    case eIPMScheduleStatus.Create:
                        using (TaskService ts = new TaskService())
                        {
                            TaskDefinition td = ts.NewTask();
                            // An interactive token runs the task in the session of the logged-on
                            // user, so it starts only while that user is logged on.
                            td.Principal.LogonType = TaskLogonType.InteractiveToken;
                            using (DailyTrigger trigger = new DailyTrigger())
                            {
                                // A start of now makes the first run happen at this time of day,
                                // and each later run daily at the same time.
                                trigger.StartBoundary = DateTime.Now;
                                td.Triggers.Add(trigger);
                            }
                            // The action starts this same executable with the IPM autostart
                            // argument, not the manager executable that the scan schedule uses.
                            td.Actions.Add(new ExecAction(Application.ExecutablePath, cGlobal.SR_IPM_MODE_AUTOSTART));
                            ts.RootFolder.RegisterTaskDefinition(cGlobal.SR_IPM_SCHEDULE_NAME_NEW, td);
                        }
                        break;
                    case eIPMScheduleStatus.Delete:
                        new cTaskScheduler().DeleteSchedule(cGlobal.SR_IPM_SCHEDULE_NAME_NEW);
                        break;
                    case eIPMScheduleStatus.Generate_UID:
                        // The UID file is written once. An existing file is kept, so the generated
                        // GUID stays the same across calls.
                        string sUidFile = Path.Combine(oUtils.getAppDataApplicationPath(), "client.xml");
                        if (!File.Exists(sUidFile))
                        {
                            File.WriteAllText(sUidFile, Guid.NewGuid().ToString());
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Apply: the schedule chosen replaces the product's task in the task store (no schedule
        /// removes it) - once at the date and time chosen, daily at that time, or weekly on the
        /// days ticked - starting the reminder with a deep or a custom scan; the page is then read
        /// back from the store.
        /// </summary>
        void cBtnScheduleApply_Click(object sender, EventArgs e)
        {
            try
            {
                cTaskScheduler oTaskScheduler = new cTaskScheduler();
                // The task named after the product is removed first. Choosing no schedule
                // therefore only removes it, and any other choice replaces it rather than adding a
                // second task.
                oTaskScheduler.DeleteSchedule(cGlobal.GetProductNameFromDesc());
                if (!rdNoTask.Checked)
                {
                    // The date part of the date picker is joined with the time of day of the time
                    // picker. For example, a picked day at 00:00 plus 14:30 from the time picker
                    // gives that day at 14:30.
                    DateTime dtStart = dtPicker.Value.Date + timePicker.Value.TimeOfDay;
                    CheckBox[] aDays = { ChkSunday, chkMonday, chkTuesday, chkWednesday, chkThursday, chkFriday, chkSaturday };
                    cTaskScheduler.TriggerSettings oTriggerSettings = new cTaskScheduler.TriggerSettings();
                    oTriggerSettings.b_Once = rdOnce.Checked;
                    oTriggerSettings.b_Daily = rdDaily.Checked;
                    oTriggerSettings.b_Weekly = rdWeekly.Checked;
                    // The one-time part is marked active and dated dtStart whichever radio is
                    // chosen; the three boolean flags above carry the choice.
                    oTriggerSettings.OneTimeOnly.Active = true;
                    oTriggerSettings.OneTimeOnly.Date = dtStart;
                    // Sunday is the lowest DaysOfTheWeek flag, Saturday the highest.
                    oTriggerSettings.iWeekCount = Enumerable.Range(0, aDays.Length).Where(i => aDays[i].Checked).Sum(i => 1 << i);
                    // This is a static field, set here before CreateSchedule runs, so every
                    // cTaskScheduler sees the same value.
                    cTaskScheduler.timePicker = dtStart;
                    using (TaskService ts = new TaskService())
                    {
                        TaskDefinition td = ts.NewTask();
                        // DisplayPresentSchedules later tells the scan type apart only by finding
                        // customscan or deepscan in the text of this first action.
                        td.Actions.Add(new ExecAction(cGlobal.ASP_MANAGER_PATH, Schedule_optCustomScan.Checked ? AppSettings.CMDCustomScan : AppSettings.CMDDeapScan));
                        // The definition, with its action already added, goes to CreateSchedule
                        // together with the trigger settings before it is registered.
                        oTaskScheduler.CreateSchedule(ref oTriggerSettings, ref td);
                        // Registering under the product name is what lets DisplayPresentSchedules
                        // match the task later by its name.
                        ts.RootFolder.RegisterTaskDefinition(cGlobal.GetProductNameFromDesc(), td);
                    }
                }
                // The page is rebuilt from the task store instead of from the controls, so it
                // shows what was actually registered.
                SaveScheduleFromTaskScheduler();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }

        void SaveSchedule(int AddedValue, DateTime dtScheduleDateTime)
        {
            try
            {
                // The table lives in the schedule database file under the application data folder,
                // the same file the other schedule methods open.
                oDbf.CreateConnection(oUtils.getAppDataApplicationPath(), cDataType.cScheduleDbFile, false, true);

                // In the only call shown, the caller has just checked the no-schedule radio. The
                // value is then 0 and the table is only emptied.
                int iSchedule = rdNoTask.Checked ? 0 : rdOnce.Checked ? 1 : rdDaily.Checked ? 2 : rdWeekly.Checked ? 3 : 4;

                int i_Mon = chkMonday.Checked ? 1 : 0;
                int i_Tue = chkTuesday.Checked ? 1 : 0;
                int i_Wed = chkWednesday.Checked ? 1 : 0;
                int i_Thu = chkThursday.Checked ? 1 : 0;
                int i_Fri = chkFriday.Checked ? 1 : 0;
                int i_Sat = chkSaturday.Checked ? 1 : 0;
                int i_Sun = ChkSunday.Checked ? 1 : 0;
                int i_CompleteScan = Schedule_optCompleteScan.Checked ? 1 : 0;
                // The table is created when it is missing, and its existence is checked again
                // afterwards, so a failed create leads to no delete or insert.
                if (!oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                {
                    string sQuery = "CREATE TABLE [tbl_DBSchedule] "
                        + "(Schedule_Default Varchar(1),Sch_Mon Varchar(1), "
                        + "Sch_Tue varchar(1), Sch_Wed Varchar(1), Sch_Thu varchar(1), "
                        + "Sch_Fri Varchar(1), Sch_sat Varchar(1),Sch_sun Varchar(1), "
                        + "Sch_AddedValue Varchar(10), ScanType Varchar(1), "
                        + "Last_Scan_Date Varchar(50))";
                    oDbf.deleteData(sQuery);
                }
                if (oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                {
                    // All rows are deleted before any insert, so the table holds at most one
                    // schedule row.
                    oDbf.deleteData("DELETE FROM " + cDataType.TableSchoduleSettings + "");
                    // A zero schedule leaves the table empty, which LoadSchedule reads as no
                    // schedule.
                    if (iSchedule != 0)
                    {
                        oDbf.deleteData("INSERT INTO  " + cDataType.TableSchoduleSettings + "  "
                                            + "(Schedule_Default ,Sch_Mon, "
                                            + "Sch_Tue,Sch_Wed,Sch_Thu, "
                                            + "Sch_Fri,Sch_Sat,Sch_Sun,Sch_AddedValue, ScanType, Last_Scan_Date)   "
                                            +
                                            "VALUES ('" + iSchedule + "','" + i_Mon + "'," +
                                            " '" + i_Tue + "','" + i_Wed + "'," +
                                            " '" + i_Thu + "','" + i_Fri + "'," +
                                            " '" + i_Sat + "','" + i_Sun + "', '" + AddedValue + "', '" + i_CompleteScan + "', '" + dtScheduleDateTime.ToString() + "')");
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        public void SaveScheduleFromTaskScheduler()
        {
            try
            {
                // This value stays 0 for once and daily triggers, and becomes the weekday flag sum
                // for weekly ones; it is stored in Sch_AddedValue.
                int daysOfWeek_Number = 0;
                DateTime triggerStartBoundary = new DateTime();
                cEnums.eScanType oScanType = cEnums.eScanType.None;
                // This returns the first trigger of the product's task and sets oScanType from the
                // task's action. It returns null when no such task exists or the lookup fails.
                Trigger trigger = DisplayPresentSchedules(ref oScanType);
                // With no task, the stored row is removed, so the page shows no schedule.
                if (trigger == null)
                {
                    oDbf.CreateConnection(oUtils.getAppDataApplicationPath(), cDataType.cScheduleDbFile, false, true);
                    if (oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                    {
                        oDbf.deleteData("DELETE FROM " + cDataType.TableSchoduleSettings + "");
                    }
                }
                else
                {
                    oDbf.CreateConnection(oUtils.getAppDataApplicationPath(), cDataType.cScheduleDbFile, false, true);
                    int iTask_Monday = 0, iTask_Tuesday = 0, iTask_Wednesday = 0, iTask_Thursday = 0,
                        iTask_Friday = 0, iTask_Saturday = 0, iTask_Sunday = 0;
                    // The trigger type is stored cast to int, and LoadSchedule and
                    // GetScheduleSettingString compare it against the same casts.
                    int iSchedule = (int)trigger.TriggerType;
                    triggerStartBoundary = trigger.StartBoundary;
                    // Once and daily triggers record only the weekday of their start. LoadSchedule
                    // reads the day columns only for weekly schedules, so these flags do not
                    // affect the page.
                    if (trigger.TriggerType == TaskTriggerType.Daily || trigger.TriggerType == TaskTriggerType.Time)
                    {
                        switch (triggerStartBoundary.DayOfWeek)
                        {
                            case DayOfWeek.Friday:
                                iTask_Friday = 1;
                                break;
                            case DayOfWeek.Monday:
                                iTask_Monday = 1;
                                break;
                            case DayOfWeek.Saturday:
                                iTask_Saturday = 1;
                                break;
                            case DayOfWeek.Sunday:
                                iTask_Sunday = 1;
                                break;
                            case DayOfWeek.Thursday:
                                iTask_Thursday = 1;
                                break;
                            case DayOfWeek.Tuesday:
                                iTask_Tuesday = 1;
                                break;
                            case DayOfWeek.Wednesday:
                                iTask_Wednesday = 1;
                                break;
                            default: break;
                        }
                    }
                    else
                    {
                        // The flags enum prints as a comma-separated list of day names, or as All
                        // when all seven bits are set.
                        string sDayOfWeek = (trigger as WeeklyTrigger).DaysOfWeek.ToString();
                        // All is handled on its own because its text holds no day names, so the
                        // Contains tests below would match nothing.
                        if (sDayOfWeek.Equals("All"))
                        {
                            int iSetOneForValue = 1;
                            iTask_Sunday = iSetOneForValue;
                            iTask_Saturday = iSetOneForValue;
                            iTask_Friday = iSetOneForValue;
                            iTask_Thursday = iSetOneForValue;
                            iTask_Wednesday = iSetOneForValue;
                            iTask_Tuesday = iSetOneForValue;
                            iTask_Monday = iSetOneForValue;

                            daysOfWeek_Number = (int)DaysOfTheWeek.All;
                        }
                        else
                        {
                            // Each day found in the text adds its flag. For example, the text
                            // Monday, Friday gives the Monday flag plus the Friday flag.
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Monday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Monday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Tuesday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Tuesday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Wednesday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Wednesday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Thursday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Thursday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Friday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Friday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Saturday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Saturday;
                            }
                            if (sDayOfWeek.Contains(DaysOfTheWeek.Sunday.ToString()))
                            {
                                daysOfWeek_Number += (int)DaysOfTheWeek.Sunday;
                            }
                            // Each day column gets 1 when its name appears in the text and 0
                            // otherwise.
                            iTask_Monday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Monday.ToString()));
                            iTask_Tuesday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Tuesday.ToString()));
                            iTask_Wednesday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Wednesday.ToString()));
                            iTask_Thursday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Thursday.ToString()));
                            iTask_Friday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Friday.ToString()));
                            iTask_Saturday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Saturday.ToString()));
                            iTask_Sunday = Convert.ToInt32(sDayOfWeek.Contains(DaysOfTheWeek.Sunday.ToString()));
                        }
                    }

                    // Only a deep scan is stored as 1. Custom, and the QuickScan default when
                    // neither word is found, are both stored as 0, which LoadSchedule shows as
                    // custom.
                    int iTask_DeepScan = Convert.ToInt32(oScanType == cEnums.eScanType.DeepScan);

                    if (!oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                    {
                        string sQuery = "CREATE TABLE [tbl_DBSchedule] "
                            + "(Schedule_Default Varchar(1),Sch_Mon Varchar(1), "
                            + "Sch_Tue varchar(1), Sch_Wed Varchar(1), Sch_Thu varchar(1), "
                            + "Sch_Fri Varchar(1), Sch_sat Varchar(1),Sch_sun Varchar(1), "
                            + "Sch_AddedValue Varchar(10), ScanType Varchar(1), "
                            + "Last_Scan_Date Varchar(50))";
                        oDbf.deleteData(sQuery);
                    }
                    if (oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                    {
                        oDbf.deleteData("DELETE FROM " + cDataType.TableSchoduleSettings + "");
                        // A trigger type that casts to 0 is not stored, and the page then shows no
                        // schedule.
                        if (iSchedule != 0)
                        {
                            oDbf.deleteData("INSERT INTO  " + cDataType.TableSchoduleSettings + "  "
                                    + "(Schedule_Default ,Sch_Mon, "
                                    + "Sch_Tue,Sch_Wed,Sch_Thu, "
                                    + "Sch_Fri,Sch_Sat,Sch_Sun,Sch_AddedValue, ScanType, Last_Scan_Date)   "
                                    +
                                    "VALUES ('" + iSchedule + "','" + iTask_Monday + "'," +
                                    " '" + iTask_Tuesday + "','" + iTask_Wednesday + "'," +
                                    " '" + iTask_Thursday + "','" + iTask_Friday + "'," +
                                    " '" + iTask_Saturday + "','" + iTask_Sunday + "', '" + daysOfWeek_Number + "', '" + iTask_DeepScan + "', '" + (triggerStartBoundary).ToString() + "')");
                        }
                    }
                }
                // The page is always filled from the table, even when the table was just emptied.
                LoadSchedule();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        public Trigger DisplayPresentSchedules(ref ScanEngine.Core.cEnums.eScanType oScanType)
        {
            Trigger trig = null;
            try
            {
                bool break_loop = false;
                // The caller's value is overwritten at once, so a found task whose action names
                // neither scan type reports QuickScan.
                oScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;

                // Only the root folder's tasks are searched; tasks inside subfolders are not
                // visited.
                TaskFolder tf = (new TaskService()).RootFolder;
                //The Loop is used because to find existance of the schedule any one should match to get result
                foreach (Task t in tf.Tasks)
                {
                    foreach (Trigger trigger in t.Definition.Triggers)
                    {
                        // A task matches when its name equals the product name, ignoring case. A
                        // matching task with no triggers is passed over, because this test runs
                        // inside the trigger loop.
                        if (t.Path.ToLower().Contains(cGlobal.GetProductNameFromDesc().ToLower()) && t.Name.ToLower() == cGlobal.GetProductNameFromDesc().ToLower())
                        {
                            trig = trigger;
                            if (t.Definition.Actions.Count > 0)
                            {
                                // Only the first action's text is searched, lower-cased, so
                                // customscan is tested before deepscan.
                                string sSource = t.Definition.Actions[0].ToString().ToLower();
                                if (sSource.Contains("customscan"))
                                {
                                    oScanType = ScanEngine.Core.cEnums.eScanType.CustomScan;
                                }
                                else if (sSource.Contains("deepscan"))
                                {
                                    oScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                                }
                                //set the next scheduled date for scan
                                cGlobal.oRegSettings.PbScheduleTime = t.NextRunTime;
                            }
                            // The search stops at the first matching trigger, so only one trigger
                            // of one task is ever returned.
                            break_loop = true;
                            break;
                        }
                    }
                    if (break_loop)
                        break;
                }
                tf = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
            // The result is null when nothing matched or when an exception was logged part way
            // through.
            return trig;
        }
        void LoadSchedule()
        {
            int i_Schedule = 0;
            // These defaults remain when the table is missing or empty, showing no schedule and a
            // complete scan.
            rdNoTask.Checked = true;
            Schedule_optCompleteScan.Checked = true;
            try
            {
                oDbf.CreateConnection(oUtils.getAppDataApplicationPath(), cDataType.cScheduleDbFile, false, true);
                if (oDbf.doesTableExist(cDataType.TableSchoduleSettings))
                {
                    // The leading constant shifts each stored column up by one index: column 1 is
                    // the schedule type, 2 to 8 are Monday to Sunday, 9 the day sum, 10 the scan
                    // type and 11 the date and time.
                    string sSelQuery = "SELECT 0, * FROM " + cDataType.TableSchoduleSettings + "";
                    SQLiteDataReader oReader = oDbf.SelectDataReader(sSelQuery);
                    while (oReader.Read())
                    {
                        // DBNull is not null, so these tests pass for empty columns too, and the
                        // Convert calls then handle DBNull themselves.
                        if (oReader[1] != null)
                        {
                            i_Schedule = Convert.ToInt32(oReader[1]);
                            if (i_Schedule > 0)
                            {
                                b_mScheduleExists = true;
                            }
                            switch (i_Schedule)
                            {
                                case (int)TaskTriggerType.Time:
                                    rdOnce.Checked = true;
                                    break;
                                case (int)TaskTriggerType.Daily:
                                    rdDaily.Checked = true;
                                    break;
                                case (int)TaskTriggerType.Weekly:
                                    rdWeekly.Checked = true;
                                    break;
                                default:
                                    rdNoTask.Checked = true;
                                    break;
                            }
                        }

                        int daysOfWeekValue = 0;
                        // The day boxes and the day sum are read only for weekly schedules; for
                        // other types the boxes keep their previous state and the sum stays 0.
                        if (rdWeekly.Checked)
                        {
                            if (oReader[2] != null)
                            {
                                chkMonday.Checked = Convert.ToInt32(oReader[2]) == 1 ? true : false;
                            }
                            if (oReader[3] != null)
                            {
                                chkTuesday.Checked = Convert.ToInt32(oReader[3]) == 1 ? true : false;
                            }
                            if (oReader[4] != null)
                            {
                                chkWednesday.Checked = Convert.ToInt32(oReader[4]) == 1 ? true : false;
                            }
                            if (oReader[5] != null)
                            {
                                chkThursday.Checked = Convert.ToInt32(oReader[5]) == 1 ? true : false;
                            }
                            if (oReader[6] != null)
                            {
                                chkFriday.Checked = Convert.ToInt32(oReader[6]) == 1 ? true : false;
                            }
                            if (oReader[7] != null)
                            {
                                chkSaturday.Checked = Convert.ToInt32(oReader[7]) == 1 ? true : false;
                            }
                            if (oReader[8] != null)
                            {
                                ChkSunday.Checked = Convert.ToInt32(oReader[8]) == 1 ? true : false;
                            }
                            // This is the flag sum written by SaveScheduleFromTaskScheduler,
                            // passed on to GetScheduleSettingString to name the days.
                            daysOfWeekValue = Convert.ToInt32(oReader[9]);
                        }
                        if (oReader[10] != null)
                        {
                            // A stored 1 means deep, which selects the complete-scan radio already
                            // set at the top; any other value selects custom.
                            Schedule_optCustomScan.Checked = Convert.ToInt32(oReader[10]) == 1 ? false : true;
                        }
                        // When no date is stored, the current time stands in for it, both in the
                        // text and in the expiry test below.
                        DateTime dtRecordedDateTime = DateTime.Now;
                        if (oReader[11] != null)
                        {
                            dtRecordedDateTime = Convert.ToDateTime(oReader[11]);
                            dtPicker.Value = dtRecordedDateTime;
                            timePicker.Value = dtRecordedDateTime;
                        }

                        //if we have schedule once ,Check for missing schedule by checking with the date time
                        if (i_Schedule == (int)TaskTriggerType.Time)
                        {
                            try
                            {
                                // A positive difference means the recorded time has already
                                // passed. For example, recorded 09:00 and now 09:01 gives 60
                                // seconds, and the one-time task is removed.
                                if (DateTime.Now.Subtract(dtRecordedDateTime).TotalSeconds > 0)
                                {
                                    cTaskScheduler oTaskScheduler = new cTaskScheduler();
                                    oTaskScheduler.DeleteSchedule(cGlobal.GetProductNameFromDesc());
                                    rdNoTask.Checked = true;
                                    // The row is cleared through the same connection, which the
                                    // open reader would keep locked.
                                    oReader.Close();
                                    // The no-schedule radio was just checked, so this call only
                                    // empties the table.
                                    SaveSchedule(0, dtRecordedDateTime);
                                    // The nested load finds no row, shows the no-schedule text and
                                    // disables Apply. The return below then skips the rest of this
                                    // outer pass.
                                    LoadSchedule();
                                    ((System.Data.Common.DbConnection)oDbf.oConnection).Close();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
                            }
                        }
                        //Arrange the display text in UI
                        lblSchdeuleInfoCaption.Text = GetScheduleSettingString(i_Schedule, daysOfWeekValue, dtRecordedDateTime) + ".";
                    }
                    ((System.Data.Common.DbConnection)oDbf.oConnection).Close();
                }

                // The radios set above raised the shared changed handler. These three lines undo
                // the enabled Apply and the raised update flag, so a freshly loaded page shows
                // nothing waiting to be applied.
                cplScheduleDateTime.Enabled = !rdNoTask.Checked;
                cBtnScheduleApply.Enabled = false;
                bUpdateSchedule = false;
                //By default if there is no schedule then set the Values
                {
                    // Zero means either no row was read or the stored type was zero. Passing 8
                    // selects the no-schedule text through the switch's default case.
                    if (i_Schedule == 0)
                    {
                        lblSchdeuleInfoCaption.Text = GetScheduleSettingString(8, 0, DateTime.MinValue);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0:U} + {1}", this, ex.Message));
            }
        }
        #endregion
    }
}
