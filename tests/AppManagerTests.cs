using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using AppManager;
using ScanEngine;
using ScanEngine.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scheduled-scan reminder, created under Xvfb; its buttons and its timeout are driven by
    /// calling the handlers the form wires. Every way out ends in Application.Exit, which closes
    /// all forms of the process, so these tests run alone.
    /// </summary>
    [CollectionDefinition("AppManager", DisableParallelization = true)]
    public class AppManagerCollection { }

    [Collection("AppManager")]
    public class AppManagerTests
    {
        private static readonly string[] asArgs = { "-deepscan" };

        /// <summary>The form with its strings (AM.ini beside the engine, not beside the test
        /// runner) and with its one-minute timer stopped.</summary>
        private static frmScheduleNag NewReminder()
        {
            string sIni = Path.Combine(Path.GetDirectoryName(typeof(cGlobal).Assembly.Location), "AM");
            cGlobal.oScanSettings.CurrentLangSettings = new cLanguageSettings("English", "English", "English", sIni, "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN");
            new cResourceManager(cGlobal.oScanSettings.CurrentLangSettings).LoadStringsFromIni();
            frmScheduleNag oForm = new frmScheduleNag(asArgs);
            Field<System.Timers.Timer>(oForm, "oCloseTimer").Stop();
            return oForm;
        }

        private static T Field<T>(frmScheduleNag oForm, string sName)
        {
            return (T)typeof(frmScheduleNag).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
        }

        /// <summary>Calls a handler as its event would, then lets the quit message that
        /// Application.Exit posts be taken.</summary>
        private static void Raise(frmScheduleNag oForm, string sHandler, object oArgs)
        {
            typeof(frmScheduleNag).GetMethod(sHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new[] { null, oArgs });
            Application.DoEvents();
        }

        /// <summary>What the log gained while the action ran.</summary>
        private static string Logged(Action oAction)
        {
            long nStart = File.Exists(cGlobal.FILE_PATH) ? new FileInfo(cGlobal.FILE_PATH).Length : 0;
            oAction();
            using (FileStream fs = new FileStream(cGlobal.FILE_PATH, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(nStart, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd();
            }
        }

        [Fact]
        public void Reminder_TabMovesOnFromTheScanButton()
        {
            frmScheduleNag oForm = NewReminder();
            oForm.Show();
            cMultiResButton oButton = Field<cMultiResButton>(oForm, "cBtnCustomScan");
            oForm.ActiveControl = oButton;
            Message oTab = Message.Create(oButton.Handle, 0x100, (IntPtr)Keys.Tab, IntPtr.Zero);
            oButton.PreProcessMessage(ref oTab);
            Assert.NotSame(oButton, oForm.ActiveControl);
            oForm.Close();
        }

        [Fact]
        public void Reminder_ShowsAtTheTaskbarCorner_WithItsTextsAndChoices()
        {
            frmScheduleNag oForm = NewReminder();
            oForm.Show();
            System.Drawing.Rectangle rScreen = Screen.PrimaryScreen.Bounds;
            Assert.Equal(rScreen.Width - oForm.Width, oForm.Left);
            Assert.Equal(rScreen.Height - 40 - oForm.Height, oForm.Top);
            Assert.Equal("Scheduled scan", Field<Label>(oForm, "lblSchTitle").Text);
            ComboBox cbo = Field<ComboBox>(oForm, "cboSchedule");
            Assert.Equal("Scan now", cbo.Items[0].ToString());
            Assert.StartsWith("Remind me in ", cbo.Items[1].ToString());
            Assert.Equal("Later", cbo.Items[cbo.Items.Count - 1].ToString());
            oForm.Close();
        }

        [Fact]
        public void Postpone_ClosesTheReminder_AndRegistersNoTaskInThePast()
        {
            string sOldStore = Environment.GetEnvironmentVariable("TASKSCHEDULER_STORE");
            Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                frmScheduleNag oForm = NewReminder();
                Field<ComboBox>(oForm, "cboSchedule").SelectedIndex = 1;
                Raise(oForm, "cBtnCustomScan_Click", EventArgs.Empty);
                Assert.True(oForm.IsDisposed);
                Assert.True(cGlobal.ALLOW_APPLICATION_TO_CLOSE);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TASKSCHEDULER_STORE", sOldStore);
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = false;
            }
        }

        [Fact]
        public void Now_StartsTheUpdateProgramBesideTheMainProgram_WithTheScansArguments_AndCloses()
        {
            // The update program is stood for by a script that records its arguments.
            string sFolder = Path.Combine(Path.GetTempPath(), "Reminder-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            string sUpdate = Path.Combine(sFolder, "AppManagerUpdate.exe"), sRecord = Path.Combine(sFolder, "args");
            File.WriteAllText(sUpdate, "#!/bin/sh\necho \"$@\" > \"" + sRecord + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + sUpdate + "\"").WaitForExit();
            cGlobal.m_ASP_PATH = Path.Combine(sFolder, "ASP.exe");
            try
            {
                frmScheduleNag oForm = NewReminder();
                Raise(oForm, "cBtnCustomScan_Click", EventArgs.Empty);
                Assert.True(oForm.IsDisposed);
                for (int i = 0; i < 50 && (!File.Exists(sRecord) || new FileInfo(sRecord).Length == 0); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal("-deepscan", File.ReadAllText(sRecord).Trim());
            }
            finally
            {
                cGlobal.m_ASP_PATH = string.Empty;
                Directory.Delete(sFolder, true);
            }
        }

        [Fact]
        public void LaterAndTimeout_CallTheFinalisation_WhichFailsQuietly_AndClose()
        {
            frmScheduleNag oLater = NewReminder();
            ComboBox cbo = Field<ComboBox>(oLater, "cboSchedule");
            cbo.SelectedIndex = cbo.Items.Count - 1;
            Assert.Contains("helper.dll", Logged(() => Raise(oLater, "cBtnCustomScan_Click", EventArgs.Empty)));
            Assert.True(oLater.IsDisposed);

            frmScheduleNag oTimedOut = NewReminder();
            Assert.Contains("helper.dll", Logged(() => Raise(oTimedOut, "oCloseTimer_Elapsed", null)));
            Assert.True(oTimedOut.IsDisposed);
        }

        [Fact]
        public void WithTheMainProgramRunning_TheReminderHandsOnInsteadOfPostponing()
        {
            // Mono's named mutexes are seen only inside one process, so the running main program
            // is stood for by holding, here, the mutex that isApplicationRunning asks for.
            using (Mutex oRunning = new Mutex(false, SettingsKeys.TransformString("Z_CgPLr7LvcjlDyovLzuGEJhBGlK7LZNPY_qvuLvgUG", 0xA47A)))
            {
                frmScheduleNag oForm = NewReminder();
                Assert.Contains("Win32Exception", Logged(oForm.Show));
                Field<ComboBox>(oForm, "cboSchedule").SelectedIndex = 1;
                Assert.Contains("Win32Exception", Logged(() => Raise(oForm, "cBtnCustomScan_Click", EventArgs.Empty)));
                Assert.False(cGlobal.ALLOW_APPLICATION_TO_CLOSE);
                Assert.True(oForm.IsDisposed);
            }
        }
    }
}
