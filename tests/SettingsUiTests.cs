using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using ASP;
using ASP.UserControls;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings screen of the main window, under Xvfb: its pages are set and its buttons
    /// pressed as a user would; the message boxes they show are answered. Tasks go to a task
    /// store of the test's own. The window and the settings are the program's shared state, so
    /// these tests run alone.
    /// </summary>
    [CollectionDefinition("SettingsUi", DisableParallelization = true)]
    public class SettingsUiCollection { }

    [Collection("SettingsUi")]
    public class SettingsUiTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "settingsui-" + Guid.NewGuid().ToString("N"));
        private readonly string m_OldStore = Environment.GetEnvironmentVariable("TASKSCHEDULER_STORE");
        private readonly SynchronizationContext m_OldContext = SynchronizationContext.Current;
        private readonly List<string> m_Messages = new List<string>();

        public SettingsUiTests()
        {
            Directory.CreateDirectory(m_Folder);
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", Path.Combine(m_Folder, "tasks"));
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The program looks for its strings beside the test runner; the English ones are
            // loaded from beside the engine, as the main window's start leaves them.
            string sIni = Path.Combine(Path.GetDirectoryName(typeof(cGlobal).Assembly.Location), "AM");
            new cResourceManager(new cLanguageSettings("English", "English", "English", sIni, "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN")).LoadStringsFromIni();
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(m_OldContext);
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", m_OldStore);
            Directory.Delete(m_Folder, true);
        }

        /// <summary>The main window as a start shows it, with its settings screen in front;
        /// the update check a start makes has ended.</summary>
        private static frmMain StartMain(params string[] asArgs)
        {
            frmMain oMain = new frmMain(asArgs);
            oMain.Show();
            Application.DoEvents();
            WaitFor(Field<BackgroundWorker>(oMain, "oBgCheckForUpdate"));
            oMain.ShowScreen(5, 5);
            return oMain;
        }

        private static T Field<T>(object oOwner, string sName)
        {
            return (T)oOwner.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOwner);
        }

        private static void Call(object oOwner, string sName, params object[] aoArgs)
        {
            oOwner.GetType().GetMethod(sName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(oOwner, aoArgs);
        }

        /// <summary>Presses the screen's button: its Click handler with the button as sender.</summary>
        private static void Press(ucSettings oScreen, string sButton, string sHandler)
        {
            Call(oScreen, sHandler, Field<object>(oScreen, sButton), EventArgs.Empty);
        }

        private static void WaitFor(BackgroundWorker oWorker)
        {
            DateTime dtEnd = DateTime.Now.AddMinutes(1);
            while ((oWorker.IsBusy) && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the action; each message box it shows is noted in m_Messages and answered.
        /// </summary>
        private void Answering(DialogResult eAnswer, System.Action oAction)
        {
            using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                oTimer.Tick += (s, e) =>
                {
                    foreach (Form oBox in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                    {
                        m_Messages.Add(Field<string>(oBox, "msgbox_text"));
                        oBox.DialogResult = eAnswer;
                    }
                };
                oTimer.Start();
                oAction();
            }
        }

        /// <summary>Answers the file or folder dialog the action opens with the path, as the user's
        /// choice would.</summary>
        private static void Choosing(string sPath, System.Action oAction)
        {
            FieldInfo oOwner = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
            using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                oTimer.Tick += (s, e) =>
                {
                    foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => oOwner.DeclaringType.IsInstanceOfType(f) && f.Visible).ToList())
                    {
                        object oDialog = oOwner.GetValue(oForm);
                        if (oDialog is FileDialog)
                        {
                            // The name typed into the dialog's box, then its Open button.
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oDialog)).Text = sPath;
                            ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oDialog)).PerformClick();
                        }
                        else
                        {
                            ((FolderBrowserDialog)oDialog).SelectedPath = sPath;
                            oForm.DialogResult = DialogResult.OK;
                        }
                    }
                };
                oTimer.Start();
                oAction();
            }
        }

        private static Task OnlyTask()
        {
            return new TaskService().RootFolder.Tasks.Single();
        }

        [Fact]
        public void CustomScan_AppliedAreasAndPaths_AreSavedOnce_AndTheScanCoversJustThose()
        {
            string sChosen = Path.Combine(m_Folder, "chosen"), sOther = Path.Combine(m_Folder, "other");
            Directory.CreateDirectory(sChosen);
            Directory.CreateDirectory(sOther);
            File.WriteAllText(Path.Combine(sChosen, "a.txt"), "a");
            File.WriteAllText(Path.Combine(sOther, "b.txt"), "b");
            using (new Definitions().Spyware(501, "Test.SettingsA", 1).Crc("FilePaths", 501, Definitions.PathKey(Path.Combine(sChosen, "a.txt")))
                .Spyware(502, "Test.SettingsB", 1).Crc("FilePaths", 502, Definitions.PathKey(Path.Combine(sOther, "b.txt"))))
            {
            }

            frmMain oMain = StartMain();
            ucSettings oScreen = oMain.oSettingsUI;
            try
            {
                CheckedListBox chkPaths = Field<CheckedListBox>(oScreen, "chkLstCustomPath");
                chkPaths.Items.Clear();
                chkPaths.Items.Add("/", false);
                chkPaths.Items.Add(sChosen, true);
                chkPaths.Items.Add(sOther, false);
                Field<RadioButton>(oScreen, "rbCustomScan").Checked = true;
                Field<CheckBox>(oScreen, "chkFileSystem").Checked = true;
                foreach (string sArea in new[] { "chkRegistry", "chkCookies", "chkMemory", "chkWindowsSettings" })
                {
                    Field<CheckBox>(oScreen, sArea).Checked = false;
                }
                Press(oScreen, "cbtnCustomScanApply", "cbtnCustomScanApply_Click");
                Press(oScreen, "cbtnCustomScanApply", "cbtnCustomScanApply_Click");

                cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                cGlobal.oScanParams.CustomScanItems = new List<KeyValuePair<string, int>>();
                cGlobal.oScanSettings.GetCustomScanSettings();
                Assert.Equal(cEnums.eScanType.CustomScan, cGlobal.oScanParams.ScanType);
                Assert.False(cGlobal.oScanParams.ScanRegistry);
                Assert.Equal(new[] { "/:0", sChosen + ":1", sOther + ":0" }, cGlobal.oScanParams.CustomScanItems.Select(o => o.Key + ":" + o.Value));
                // Showing the screen again (as an update run does) keeps the scan type a command chose.
                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                oScreen.InitControl();
                Assert.True(Field<RadioButton>(oScreen, "rbCustomScan").Checked && cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan);

                oMain.oScannerUI.UseCustomScanSettings = true;
                Call(oMain.oScannerUI, "SetScanOptions");
                cScanEngine oEngine = oMain.oScannerUI.oScanEngine;
                Assert.Equal(new[] { sChosen }, oEngine.CustomFilePathList);
                Assert.False(oEngine.AllowScanRegistry || oEngine.AllowScanCookies || oEngine.AllowScanMemory);
                oEngine.DatabaseNew = true;
                oEngine.StartScan();
                Assert.Equal(new[] { "Test.SettingsA" }, oEngine.DFinalResultList.Keys);
            }
            finally
            {
                cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                cGlobal.oScanParams.ScanFileSystem = cGlobal.oScanParams.ScanRegistry = cGlobal.oScanParams.ScanCookies = cGlobal.oScanParams.ScanMemory = true;
                cGlobal.oScanSettings.SaveCustomScanSettings(false);
                oMain.Dispose();
            }
        }

        [Fact]
        public void Exclusions_FolderAndFile_AreListed_DeletingOneKeepsTheOther_WhichTheScanSkips()
        {
            string sFolder = Path.Combine(m_Folder, "excluded"), sFile = Path.Combine(m_Folder, "kept.txt");
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "inside.txt"), "inside");
            File.WriteAllText(sFile, "file");
            using (new Definitions().Spyware(511, "Test.ExcludedFolder", 1).Crc("FilePaths", 511, Definitions.PathKey(Path.Combine(sFolder, "inside.txt")))
                .Spyware(512, "Test.ExcludedFile", 1).Crc("FilePaths", 512, Definitions.PathKey(sFile)))
            {
            }

            frmMain oMain = StartMain();
            ucSettings oScreen = oMain.oSettingsUI;
            cScanEngine oEngine = oMain.oScannerUI.oScanEngine;
            try
            {
                // A folder inside a custom-scan drive may be excluded; one holding a custom-scan
                // folder may not.
                bool bInsideDrive = true, bHoldingFolder = false;
                Answering(DialogResult.OK, () =>
                {
                    bInsideDrive = oMain.CheckForExistingParentPath(sFolder, new List<string> { "/" }, true, true);
                    bHoldingFolder = oMain.CheckForExistingParentPath(m_Folder, new List<string> { sFolder }, true, true);
                });
                Assert.False(bInsideDrive);
                Assert.True(bHoldingFolder);
                Assert.Equal(new[] { "The path is already in the list.\r\n" + sFolder }, m_Messages);

                Choosing(sFolder, () => Press(oScreen, "cBtnExcAddFolder", "cBtnExcAddFolder_Click"));
                Choosing(sFile, () => Press(oScreen, "cBtnExcAddFile", "cBtnExcAddFile_Click"));
                CheckedListBox chkExclusions = Field<CheckedListBox>(oScreen, "chklstExclusion");
                Assert.Contains(sFolder, chkExclusions.Items.Cast<string>());
                Assert.Contains(sFile, chkExclusions.Items.Cast<string>());

                chkExclusions.SetItemChecked(chkExclusions.Items.IndexOf(sFile), false);
                Answering(DialogResult.Yes, () => Press(oScreen, "cBtnExcDelete", "cBtnExcDelete_Click"));
                Assert.Contains(sFile, chkExclusions.Items.Cast<string>());
                Assert.DoesNotContain(sFolder, chkExclusions.Items.Cast<string>());

                cScanEngine oScan = new cScanEngine { ScanType = cEnums.eScanType.CustomScan, CustomFilePathList = new[] { m_Folder }, DatabaseNew = true, AllowScanFileSystem = true };
                oScan.StartScan();
                Assert.Equal(new[] { "Test.ExcludedFolder" }, oScan.DFinalResultList.Keys);
            }
            finally
            {
                oEngine.RemoveFromIgnoreList(new[] { sFolder, sFile }, cEnums.eIgnoreListType.Any);
                oMain.Dispose();
            }
        }

        [Fact]
        public void Schedule_TheStoredTaskIsShown_SchedulerOpensIt_ApplyReplacesIt_APastOnceIsDropped()
        {
            string sName = cGlobal.GetProductNameFromDesc();
            DateTime dtStart = DateTime.Today.AddDays(1).AddHours(10).AddMinutes(30);
            using (TaskService ts = new TaskService())
            {
                TaskDefinition td = ts.NewTask();
                td.Triggers.Add(new WeeklyTrigger { StartBoundary = dtStart, DaysOfWeek = DaysOfTheWeek.Monday | DaysOfTheWeek.Wednesday });
                td.Actions.Add(new ExecAction(cGlobal.ASP_MANAGER_PATH, "-deepscan"));
                ts.RootFolder.RegisterTaskDefinition(sName, td);
            }

            frmMain oMain = StartMain("-scheduler");
            ucSettings oScreen = oMain.oSettingsUI;
            try
            {
                Assert.Equal(0, oMain.Controls.GetChildIndex(oScreen));
                Assert.Equal("tpSchedule", Field<TabControl>(oScreen, "cTabMainSettings").SelectedTab.Name);
                Assert.True(Field<RadioButton>(oScreen, "rdWeekly").Checked);
                Assert.Equal(new[] { "chkMonday", "chkWednesday" }, new[] { "chkMonday", "chkTuesday", "chkWednesday", "chkThursday", "chkFriday", "chkSaturday", "ChkSunday" }.Where(s => Field<CheckBox>(oScreen, s).Checked));
                Assert.True(Field<RadioButton>(oScreen, "Schedule_optCompleteScan").Checked);
                Assert.Equal(dtStart.TimeOfDay, Field<DateTimePicker>(oScreen, "timePicker").Value.TimeOfDay);
                Assert.Equal("Weekly on Monday, Wednesday at " + dtStart.ToShortTimeString() + ".", Field<Control>(oScreen, "lblSchdeuleInfoCaption").Text);

                Field<RadioButton>(oScreen, "rdDaily").Checked = true;
                Field<RadioButton>(oScreen, "Schedule_optCustomScan").Checked = true;
                Press(oScreen, "cBtnScheduleApply", "cBtnScheduleApply_Click");
                Assert.IsType<DailyTrigger>(OnlyTask().Definition.Triggers.Single());
                Assert.Equal(dtStart, OnlyTask().Definition.Triggers[0].StartBoundary);
                Assert.Equal("-customscan", ((ExecAction)OnlyTask().Definition.Actions[0]).Arguments);
                Assert.Equal(Path.GetFileName(typeof(AppManager.frmScheduleNag).Assembly.Location), Path.GetFileName(((ExecAction)OnlyTask().Definition.Actions[0]).Path));
                Assert.Equal("Daily at " + dtStart.ToShortTimeString() + ".", Field<Control>(oScreen, "lblSchdeuleInfoCaption").Text);

                Field<DateTimePicker>(oScreen, "dtPicker").Value = DateTime.Today.AddDays(-1);
                Field<RadioButton>(oScreen, "rdOnce").Checked = true;
                Press(oScreen, "cBtnScheduleApply", "cBtnScheduleApply_Click");
                Assert.Empty(new TaskService().RootFolder.Tasks);
                Assert.True(Field<RadioButton>(oScreen, "rdNoTask").Checked);
            }
            finally
            {
                oMain.Dispose();
            }
        }

        [Fact]
        public void GeneralSettings_Saved_AreReadBackByTheNextStart()
        {
            frmMain oMain = StartMain();
            try
            {
                ucSettings oScreen = oMain.oSettingsUI;
                Field<CheckBox>(oScreen, "chkAutoUpdate").Checked = false;
                Field<ComboBox>(oScreen, "cboProgramControl").SelectedIndex = 1;
                Answering(DialogResult.OK, () => Press(oScreen, "cBtnSaveGenSettings", "cBtnSaveGenSettings_Click"));
                Assert.Contains(m_Messages, s => s.Contains("The settings were saved."));
                oMain.Dispose();

                cGlobal.oScanSettings.AutoUpdate = true;
                cGlobal.oScanSettings.ExitOnClose = false;
                oMain = StartMain();
                oScreen = oMain.oSettingsUI;
                Assert.False(Field<CheckBox>(oScreen, "chkAutoUpdate").Checked);
                Assert.Equal(1, Field<ComboBox>(oScreen, "cboProgramControl").SelectedIndex);
                Assert.Same(cGlobal.oScanSettings.CurrentLangSettings, Field<ComboBox>(oScreen, "cboGenLanguage").SelectedItem);
            }
            finally
            {
                cGlobal.oScanSettings.AutoUpdate = true;
                cGlobal.oScanSettings.ExitOnClose = false;
                cGlobal.oScanSettings.SaveGeneralSettings();
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = false;
                oMain.Dispose();
            }
        }

        [Fact]
        public void UpdateWizard_ChecksDownloadsAndInstalls_StepByStep()
        {
            string sDefinitions = Path.Combine(cGlobal.DATABASE_PATH, "spyware.db");
            string sServerFolder = Path.Combine(m_Folder, "server");
            Directory.CreateDirectory(sServerFolder);
            using (new Definitions().Spyware(521, "Test.SettingsUpdate", 1))
            {
            }
            SetVersion(sDefinitions, 6);
            File.WriteAllBytes(Path.Combine(sServerFolder, "full6.rar"), StoredRar.Build("spyware.db", File.ReadAllBytes(sDefinitions)));
            using (new Definitions())
            {
            }
            SetVersion(sDefinitions, 5);

            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            int nPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            using (cServer oServer = new cServer(nPort, new cUpdateServer(sServerFolder)))
            {
                oServer.Start();
                frmMain oMain = StartMain();
                ucSettings oScreen = oMain.oSettingsUI;
                // Without the tray's balloon: Mono's balloon window outlives the main window and
                // its finalizer stops the test run's end.
                cGlobal.m_bSilentApp = true;
                try
                {
                    oScreen.oUpdator.UpdateUrl = new UriBuilder(oScreen.oUpdator.UpdateUrl) { Port = nPort }.Uri.ToString();
                    oScreen.oUpdator.LocalSavePath = Path.Combine(m_Folder, "download");
                    List<string> lsSteps = new List<string>();
                    Control[] aSteps = { Field<Control>(oScreen, "clblUpdateStep1"), Field<Control>(oScreen, "clblUpdateStep2"), Field<Control>(oScreen, "clblUpdateStep3") };
                    // The step in yellow when the updater reports its downloading and installing.
                    oScreen.oUpdator.oShowUpdateProgress += o => lsSteps.Add(aSteps.Single(c => c.ForeColor.ToArgb() == System.Drawing.Color.FromArgb(254, 204, 38).ToArgb()).Text);
                    oScreen.oUpdator.oShowUpdateInstallEvent += (s, b) => lsSteps.Add(aSteps.Single(c => c.ForeColor.ToArgb() == System.Drawing.Color.FromArgb(254, 204, 38).ToArgb()).Text);

                    Answering(DialogResult.OK, () =>
                    {
                        Press(oScreen, "cBtnDownloadUpdateNow", "cBtnDownloadUpdateNow_Click");
                        WaitFor(Field<BackgroundWorker>(oScreen, "obgUpdator"));
                    });

                    Assert.Equal(new[] { "Download", "Install" }, lsSteps.Distinct());
                    ASP.CustomControls.cProgressBar prgTotal = Field<ASP.CustomControls.cProgressBar>(oScreen, "prgBarTotalProgress");
                    Assert.Equal(prgTotal.Maximum, prgTotal.Value);
                    Assert.Equal(6u, cGlobal.DATABASE_VERSION);
                    Assert.True(Field<Control>(oScreen, "cBtnDownloadUpdateNow").Enabled);
                }
                finally
                {
                    cGlobal.m_bSilentApp = false;
                    oMain.Dispose();
                }
            }
        }

        private static void SetVersion(string sDefinitions, uint nVersion)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + sDefinitions))
            {
                oConnection.Open();
                string sTable = cStrings.Get(1427678), sField = cStrings.Get(1427712);
                new SQLiteCommand(string.Format("CREATE TABLE IF NOT EXISTS {0}({1} INTEGER); DELETE FROM {0}; INSERT INTO {0} VALUES ({2})", sTable, sField, nVersion), oConnection).ExecuteNonQuery();
            }
        }

        [Fact]
        public void IPMTask_CreatedInTheStore_ByTheRegistryFlagAtStart_AndDeleteRemovesIt()
        {
            cGlobal.SetUserAppDataRegistryValue(cGlobal.SR_IPM_KEY_VAL, 1, Microsoft.Win32.RegistryValueKind.DWord);
            frmMain oMain = StartMain();
            try
            {
                Assert.Equal(cGlobal.SR_IPM_SCHEDULE_NAME_NEW, OnlyTask().Name);
                Assert.IsType<DailyTrigger>(OnlyTask().Definition.Triggers.Single());
                Assert.Equal(cGlobal.SR_IPM_MODE_AUTOSTART, ((ExecAction)OnlyTask().Definition.Actions[0]).Arguments);
                Assert.Equal(0, Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue(cGlobal.SR_IPM_KEY_VAL)));

                oMain.oSettingsUI.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Delete);
                Assert.Empty(new TaskService().RootFolder.Tasks);
                oMain.oSettingsUI.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Create);
                Assert.Equal(cGlobal.SR_IPM_SCHEDULE_NAME_NEW, OnlyTask().Name);
            }
            finally
            {
                oMain.Dispose();
            }
        }
    }
}
