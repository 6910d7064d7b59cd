using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.StartupManager;
using Xunit;
using STARTUP_PROGRAM = ScanEngine.StartupManager.cSMGlobal.STARTUP_PROGRAM;

namespace Tests
{
    public class ScheduleTests : IDisposable
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunOnceKey = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
        private static readonly RegistryKey[] Hives = { Registry.CurrentUser, Registry.LocalMachine };

        // Item names start with m_Id; the folder name has capitals, since paths keep their case here.
        private readonly string m_Id = "SchedJob" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly string m_Folder;
        private readonly string m_Startup;
        private readonly string m_Program;
        private readonly string m_Backup = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), cSMGlobal.sBackupsStartupFilesPath);
        private readonly string m_OldStore = Environment.GetEnvironmentVariable("TASKSCHEDULER_STORE");
        private readonly string m_OldXdg = Environment.GetEnvironmentVariable("XDG_CONFIG_DIRS");
        // The first part of each Run key, backup key and the backup folder that was not there before.
        private readonly string[][] m_NewKeys;
        private readonly string m_NewFolder;

        public ScheduleTests()
        {
            m_NewKeys = Hives.Select(o => new[] { RunKey, RunOnceKey, cSMGlobal.sRegistryPath }.Select(s => FirstMissing(s, '\\', k => o.OpenSubKey(k) != null)).ToArray()).ToArray();
            m_NewFolder = FirstMissing(m_Backup, '/', Directory.Exists);
            m_Folder = Path.Combine(Path.GetTempPath(), m_Id);
            // The all-users Startup folder is the XDG autostart folder (stubs/win32/shell.c).
            m_Startup = Path.Combine(m_Folder, "xdg", "autostart");
            Directory.CreateDirectory(m_Startup);
            m_Program = Path.Combine(m_Folder, "Tool.exe");
            File.WriteAllText(m_Program, "");
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", Path.Combine(m_Folder, "tasks"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_DIRS", Path.Combine(m_Folder, "xdg"));
        }

        private static string FirstMissing(string sPath, char cSeparator, Func<string, bool> fExists)
        {
            string sMissing = null;
            for (string s = sPath; s.Length > 0 && !fExists(s); s = s.Substring(0, Math.Max(0, s.LastIndexOf(cSeparator))))
                sMissing = s;
            return sMissing;
        }

        private static bool HasValues(RegistryKey oKey)
        {
            return oKey != null && (oKey.ValueCount > 0 || oKey.GetSubKeyNames().Any(s => HasValues(oKey.OpenSubKey(s))));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", m_OldStore);
            Environment.SetEnvironmentVariable("XDG_CONFIG_DIRS", m_OldXdg);
            for (int i = 0; i < Hives.Length; i++)
            {
                foreach (string sKey in new[] { RunKey, RunOnceKey })
                {
                    using (RegistryKey oKey = Hives[i].OpenSubKey(sKey, true))
                    {
                        foreach (string sValue in oKey?.GetValueNames().Where(s => s.StartsWith(m_Id) || s == cGlobal.ASP_STARTUP_SCHEDULE_NAME) ?? new string[0])
                            oKey.DeleteValue(sValue);
                    }
                }

                using (RegistryKey oBackup = Hives[i].OpenSubKey(cSMGlobal.sRegistryPath, true))
                {
                    foreach (string sGuid in oBackup?.GetSubKeyNames() ?? new string[0])
                    {
                        if (oBackup.OpenSubKey(sGuid).GetValueNames().Any(s => s.StartsWith(m_Id)))
                            oBackup.DeleteSubKeyTree(sGuid);
                    }
                }

                foreach (string sKey in m_NewKeys[i].Where(s => s != null && !HasValues(Hives[i].OpenSubKey(s))))
                    Hives[i].DeleteSubKeyTree(sKey, false);
            }

            foreach (string sFile in Directory.Exists(m_Backup) ? Directory.GetFiles(m_Backup, m_Id + "*") : new string[0])
                File.Delete(sFile);
            if (m_NewFolder != null && Directory.Exists(m_NewFolder) && Directory.GetFiles(m_NewFolder, "*", SearchOption.AllDirectories).Length == 0)
                Directory.Delete(m_NewFolder, true);
            Directory.Delete(m_Folder, true);
        }

        private static STARTUP_PROGRAM Item(List<STARTUP_PROGRAM> lsList, string sItem)
        {
            return lsList.SingleOrDefault(o => o.Item == sItem);
        }

        private static void SetValue(RegistryKey oHive, string sKey, string sName, string sCommand)
        {
            using (RegistryKey oKey = oHive.CreateSubKey(sKey))
                oKey.SetValue(sName, sCommand);
        }

        private void AddTask(string sName, Trigger oTrigger, string sArguments, bool bEnabled = true)
        {
            TaskService oService = new TaskService();
            TaskDefinition oDefinition = oService.NewTask();
            oDefinition.Triggers.Add(oTrigger);
            oDefinition.Actions.Add(new ExecAction(m_Program, sArguments));
            oService.RootFolder.RegisterTaskDefinition(sName, oDefinition).Enabled = bEnabled;
        }

        private string AddStartupFile(string sName)
        {
            string sFile = Path.Combine(m_Startup, sName);
            File.WriteAllText(sFile, "");
            return sFile;
        }

        [Fact]
        public void StartupList_ListsRunKeysTasksAndStartupFolder()
        {
            SetValue(Registry.CurrentUser, RunKey, m_Id + "Cu", "\"" + m_Program + "\" /min");
            SetValue(Registry.LocalMachine, RunKey, m_Id + "Lm", m_Program);
            SetValue(Registry.CurrentUser, RunKey, m_Id + "Gone", Path.Combine(m_Folder, "Gone.exe"));
            AddTask(m_Id + "Daily", new DailyTrigger(), "/scan");
            AddTask(m_Id + "Logon", new LogonTrigger(), "", false);
            AddTask(m_Id + "Weekly", new WeeklyTrigger(), "");
            string sFile = AddStartupFile(m_Id + "Start.exe");
            // A shortcut whose program is not there yet.
            string sLink = Path.Combine(m_Startup, m_Id + "Later.lnk");
            IWshRuntimeLibrary.IWshShortcut oLink = (IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShellClass().CreateShortcut(sLink);
            oLink.TargetPath = Path.Combine(m_Folder, "Later.exe");
            oLink.Save();

            List<STARTUP_PROGRAM> lsList = new cStartupManager().GetStatupInfo();

            STARTUP_PROGRAM oCu = Item(lsList, m_Id + "Cu");
            Assert.Equal(cSMGlobal.eScheduleLocation.Registry, oCu.ScheduleLocation);
            Assert.Equal(cSMGlobal.HKEY_CURRENT_USER, oCu.RegistryHive);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oCu.Status);
            Assert.Equal("\"" + m_Program + "\" /min", oCu.Command);
            Assert.Equal(m_Program, oCu.FilePath);
            Assert.False(oCu.InvalidPath);

            STARTUP_PROGRAM oLm = Item(lsList, m_Id + "Lm");
            Assert.Equal(cSMGlobal.HKEY_LOCAL_MACHINE, oLm.RegistryHive);
            Assert.Equal(m_Program, oLm.Command);
            Assert.False(oLm.InvalidPath);
            // A program that is not there is still listed, marked so that it cannot be disabled.
            Assert.True(Item(lsList, m_Id + "Gone").InvalidPath);

            STARTUP_PROGRAM oDaily = Item(lsList, m_Id + "Daily");
            Assert.Equal(cSMGlobal.eScheduleLocation.TaskScheduler, oDaily.ScheduleLocation);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oDaily.Status);
            Assert.Equal(m_Program + " /scan", oDaily.Command);
            Assert.Equal(cSMGlobal.eCurrentStatus.Disabled, Item(lsList, m_Id + "Logon").Status);
            Assert.Null(Item(lsList, m_Id + "Weekly"));

            STARTUP_PROGRAM oFile = Item(lsList, m_Id + "Start.exe");
            Assert.Equal(cSMGlobal.eScheduleLocation.Path, oFile.ScheduleLocation);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oFile.Status);
            Assert.Equal(sFile, oFile.Command);
            Assert.Equal(m_Startup, oFile.SchedulePath);
            Assert.False(oFile.InvalidPath);
            Assert.True(Item(lsList, m_Id + "Later.lnk").InvalidPath);
            Assert.True(File.Exists(sLink));
        }

        [Fact]
        public void DisableAndEnable_MoveItemsToTheirBackupsAndBack()
        {
            SetValue(Registry.CurrentUser, RunKey, m_Id + "Cu", m_Program + " /min");
            AddTask(m_Id + "Logon", new LogonTrigger(), "/a");
            string sFile = AddStartupFile(m_Id + "Start.exe");
            // Files whose names hold the item's name stay where they are.
            string[] asOthers = { AddStartupFile(m_Id + "Start.exe.old"), AddStartupFile(m_Id + "Start.exe.bak") };
            string[] asItems = { m_Id + "Cu", m_Id + "Logon", m_Id + "Start.exe" };
            cStartupManager oManager = new cStartupManager();

            foreach (string sItem in asItems)
                Assert.Equal(cSMGlobal.eResult.SUCCESS, oManager.DisableItem(Item(oManager.GetStatupInfo(), sItem)));

            List<STARTUP_PROGRAM> lsList = oManager.GetStatupInfo();
            Assert.All(asItems, s => Assert.Equal(cSMGlobal.eCurrentStatus.Disabled, Item(lsList, s).Status));
            Assert.Equal(m_Program + " /min", Item(lsList, m_Id + "Cu").Command);
            Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue(m_Id + "Cu"));
            Assert.Equal(TaskState.Disabled, new TaskService().GetTask(m_Id + "Logon").State);
            Assert.False(File.Exists(sFile));
            Assert.True(File.Exists(Path.Combine(m_Backup, m_Id + "Start.exe")));
            Assert.All(asOthers, s => Assert.True(File.Exists(s)));

            // A backup whose Run key is gone cannot be enabled, and stays disabled.
            using (RegistryKey oBackup = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true))
            {
                string sGuid = oBackup.GetSubKeyNames().Single(s => oBackup.OpenSubKey(s).GetValue(m_Id + "Cu") != null);
                SetValue(oBackup, sGuid, cSMGlobal.sKeyScheduleLocation, @"HKEY_CURRENT_USER\Software\" + m_Id + @"\Run");
                Assert.Equal(cSMGlobal.eResult.FAIL, oManager.EnableItem(Item(oManager.GetStatupInfo(), m_Id + "Cu")));
                SetValue(oBackup, sGuid, cSMGlobal.sKeyScheduleLocation, @"HKEY_CURRENT_USER\" + RunKey);
            }

            foreach (string sItem in asItems)
                Assert.Equal(cSMGlobal.eResult.SUCCESS, oManager.EnableItem(Item(oManager.GetStatupInfo(), sItem)));

            lsList = oManager.GetStatupInfo();
            Assert.All(asItems, s => Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, Item(lsList, s).Status));
            Assert.Equal(m_Program + " /min", Registry.CurrentUser.OpenSubKey(RunKey).GetValue(m_Id + "Cu"));
            Assert.Equal(TaskState.Ready, new TaskService().GetTask(m_Id + "Logon").State);
            Assert.True(File.Exists(sFile));
        }

        [Fact]
        public void RemoveItem_DeletesItemsFromTheirPlaces()
        {
            SetValue(Registry.CurrentUser, RunKey, m_Id + "Cu", m_Program);
            SetValue(Registry.LocalMachine, RunKey, m_Id + "Off", m_Program);
            AddTask(m_Id + "Daily", new DailyTrigger(), "");
            string sFile = AddStartupFile(m_Id + "Start.exe");
            string[] asItems = { m_Id + "Cu", m_Id + "Off", m_Id + "Daily", m_Id + "Start.exe" };
            cStartupManager oManager = new cStartupManager();
            Assert.Equal(cSMGlobal.eResult.SUCCESS, oManager.DisableItem(Item(oManager.GetStatupInfo(), m_Id + "Off")));

            List<STARTUP_PROGRAM> lsList = oManager.GetStatupInfo();
            Assert.All(asItems, s => Assert.True(oManager.RemoveItem(Item(lsList, s))));

            lsList = oManager.GetStatupInfo();
            Assert.All(asItems, s => Assert.Null(Item(lsList, s)));
            Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue(m_Id + "Cu"));
            Assert.Null(new TaskService().GetTask(m_Id + "Daily"));
            Assert.False(File.Exists(sFile));
        }

        [Fact]
        public void AddInStartupList_RegistersALogonTaskOrRunValue()
        {
            cStartupManager oManager = new cStartupManager();
            oManager.AddInStartupList(m_Id + "Task", m_Program, "/bg", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.Run);
            oManager.AddInStartupList(m_Id + "Once", m_Program, "", cSMGlobal.eUserType.AllUsers, cSMGlobal.eStartType.RunOnce);
            // A manager used only to add is disposed without a list.
            cStartupManager oAdder = new cStartupManager();
            oAdder.AddInStartupList(m_Id + "Args", m_Program, "/bg", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.RunOnce);
            oAdder.Dispose();

            List<STARTUP_PROGRAM> lsList = oManager.GetStatupInfo();
            // Run goes to a logon task where the OS major version is above 5, else to the Run key.
            STARTUP_PROGRAM oTask = Item(lsList, m_Id + "Task");
            Assert.Equal(Environment.OSVersion.Version.Major > 5 ? cSMGlobal.eScheduleLocation.TaskScheduler : cSMGlobal.eScheduleLocation.Registry, oTask.ScheduleLocation);
            Assert.StartsWith(m_Program, oTask.Command);
            STARTUP_PROGRAM oOnce = Item(lsList, m_Id + "Once");
            Assert.Equal(cSMGlobal.HKEY_LOCAL_MACHINE, oOnce.RegistryHive);
            Assert.EndsWith(@"\runonce", oOnce.SchedulePath, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(m_Program, oOnce.Command);
            Assert.Equal("\"" + m_Program + "\" /bg", Item(lsList, m_Id + "Args").Command);

            // The product's own entry: no Task Scheduler service here, so the HKLM Run value.
            cScanSettings oSettings = new cScanSettings();
            oSettings.AddInStartupList();
            STARTUP_PROGRAM oOwn = Item(oManager.GetStatupInfo(), cGlobal.ASP_STARTUP_SCHEDULE_NAME);
            Assert.Equal(cSMGlobal.HKEY_LOCAL_MACHINE, oOwn.RegistryHive);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oOwn.Status);
            Assert.Equal("\"" + System.Windows.Forms.Application.ExecutablePath + "\" /" + cGlobal.STARTUP_SWITCH, oOwn.Command);
            Assert.False(oOwn.InvalidPath);

            oSettings.RemoveFromStartupList();
            Assert.Null(Item(oManager.GetStatupInfo(), cGlobal.ASP_STARTUP_SCHEDULE_NAME));
        }

        [Fact]
        public void Schedules_RegisterTheirTriggers_AndDeleteScheduleRemovesThem()
        {
            cTaskScheduler oScheduler = new cTaskScheduler();
            TaskService oService = new TaskService();
            DateTime dtAt = new DateTime(2031, 3, 4, 8, 30, 0);
            cTaskScheduler.timePicker = dtAt;
            cTaskScheduler.TriggerSettings[] aSettings = { new cTaskScheduler.TriggerSettings(), new cTaskScheduler.TriggerSettings(), new cTaskScheduler.TriggerSettings() };
            aSettings[0].b_Once = true;
            aSettings[0].OneTimeOnly.Date = dtAt.AddDays(1);
            aSettings[0].OneTimeOnly.Active = true;
            aSettings[1].b_Daily = true;
            aSettings[2].b_Weekly = true;
            aSettings[2].iWeekCount = (int)(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday);

            for (int i = 0; i < aSettings.Length; i++)
            {
                TaskDefinition oDefinition = oService.NewTask();
                oDefinition.Actions.Add(new ExecAction(m_Program, "/s"));
                Assert.True(oScheduler.CreateSchedule(ref aSettings[i], ref oDefinition));
                oService.RootFolder.RegisterTaskDefinition(m_Id + i, oDefinition);
            }

            Trigger oOnce = oService.GetTask(m_Id + "0").Definition.Triggers.Single();
            Assert.IsType<TimeTrigger>(oOnce);
            Assert.Equal(dtAt.AddDays(1), oOnce.StartBoundary);
            Assert.True(oOnce.Enabled);
            Assert.Equal(dtAt, Assert.IsType<DailyTrigger>(oService.GetTask(m_Id + "1").Definition.Triggers.Single()).StartBoundary);
            WeeklyTrigger oWeekly = Assert.IsType<WeeklyTrigger>(oService.GetTask(m_Id + "2").Definition.Triggers.Single());
            Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, oWeekly.DaysOfWeek);
            Assert.Equal(dtAt, oWeekly.StartBoundary);

            Assert.True(oScheduler.DeleteSchedule(m_Id + "1"));
            Assert.Null(oService.GetTask(m_Id + "1"));
            Assert.NotNull(oService.GetTask(m_Id + "0"));
        }
    }
}
