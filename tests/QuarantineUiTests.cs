using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASP;
using ASP.UserControls;
using ScanEngine;
using ScanEngine.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The quarantine, shields and cleaner screens of the main window, created under Xvfb; their
    /// buttons are pressed as a user would.
    /// </summary>
    public class QuarantineUiTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "quarui-" + Guid.NewGuid().ToString("N"));

        public QuarantineUiTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private static T Field<T>(object oOwner, string sName)
        {
            return (T)oOwner.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOwner);
        }

        /// <summary>
        /// Lists each file under a spyware of its own, scans the folder and quarantines what the
        /// scan finds, reporting the quarantine's progress to oProgress.
        /// </summary>
        private void Quarantine(cScanEngine oEngine, cScanEngine.delShowQuarantineProgress oProgress, params string[] asFiles)
        {
            using (Definitions oDefinitions = new Definitions())
            {
                for (int i = 0; i < asFiles.Length; i++)
                {
                    File.WriteAllText(asFiles[i], "payload " + i);
                    oDefinitions.Spyware(300 + i, "Test.QuarantineUi" + i, 2).Crc("FilePaths", 300 + i, Definitions.PathKey(asFiles[i]));
                }
            }

            oEngine.ScanType = cEnums.eScanType.CustomScan;
            oEngine.CustomFilePathList = new[] { m_Folder };
            oEngine.DatabaseNew = oEngine.AllowScanFileSystem = true;
            oEngine.StartScan();
            Assert.Equal(asFiles.Length, oEngine.TotalItemsFound);
            oEngine.oShowQuarantineProgressEvent += oProgress;
            oEngine.AllowQuarantine = true;
            oEngine.RemoveSpywares(false);
        }

        private static List<ListViewItem> Rows(ucQuarantine oScreen)
        {
            return Field<ListView>(oScreen, "lvQuarantine").Items.Cast<ListViewItem>().ToList();
        }

        /// <summary>
        /// Checks the row of the item, presses the button and waits until the screen has listed
        /// the quarantine again.
        /// </summary>
        private static void Press(ucQuarantine oScreen, string sItem, string sButton)
        {
            Rows(oScreen).Single(oRow => oRow.SubItems[1].Text == sItem).Checked = true;
            Field<Button>(oScreen, sButton).PerformClick();
            System.ComponentModel.BackgroundWorker bgWorker = Field<System.ComponentModel.BackgroundWorker>(oScreen, "bgQuarantine");
            while (bgWorker.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        [Fact]
        public void QuarantineScreen_Lists_RestoresOne_DeletesAnother()
        {
            string sFirst = Path.Combine(m_Folder, "first.txt");
            string sSecond = Path.Combine(m_Folder, "second.txt");
            Quarantine(new cScanEngine(), oProgress => { }, sFirst, sSecond);

            SynchronizationContext oContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (Form oForm = new Form())
                {
                    ucQuarantine oScreen = new ucQuarantine();
                    oForm.Controls.Add(oScreen);
                    oForm.Show();
                    oScreen.InitControl();
                    Assert.Contains(Rows(oScreen), oRow => oRow.SubItems[1].Text == sFirst && oRow.SubItems[0].Text == "Test.QuarantineUi0");
                    Assert.Contains(Rows(oScreen), oRow => oRow.SubItems[1].Text == sSecond);

                    Press(oScreen, sFirst, "btnRestore");
                    Assert.Equal("payload 0", File.ReadAllText(sFirst));
                    Assert.DoesNotContain(Rows(oScreen), oRow => oRow.SubItems[1].Text == sFirst);

                    Press(oScreen, sSecond, "btnDelete");
                    Assert.DoesNotContain(Rows(oScreen), oRow => oRow.SubItems[1].Text == sSecond);
                    Assert.False(File.Exists(sSecond));
                    Assert.DoesNotContain(new cScanEngine().GetGroupedQuarantineList().Tables[0].Rows.Cast<System.Data.DataRow>(), r => Convert.ToString(r["SpywareName"]) == "Test.QuarantineUi1");
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oContext);
            }
        }

        private static Dictionary<string, long> StoredShields()
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(cGlobal.DATABASE_PATH, "AppSettings.db")))
            using (SQLiteCommand oCommand = new SQLiteCommand("SELECT ShieldType, IsEnabled FROM Tbl_ShieldSettings", oConnection))
            {
                oConnection.Open();
                Dictionary<string, long> dStored = new Dictionary<string, long>();
                using (SQLiteDataReader oReader = oCommand.ExecuteReader())
                {
                    while (oReader.Read())
                    {
                        dStored.Add(oReader.GetString(0), oReader.GetInt64(1));
                    }
                }
                return dStored;
            }
        }

        /// <summary>
        /// A shield's switch is saved in the row of its name. The copy here is unregistered (the
        /// licence check stays in force), so after a restart the settings read both shields as
        /// off and the screen shows them off and locked.
        /// </summary>
        [Fact]
        public void Shields_OnAndOffAreSaved_AndAnUnregisteredCopyReadsThemOff()
        {
            cScanSettings oSettings = new cScanSettings();
            try
            {
                Assert.True(oSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, true));
                Assert.Equal(new Dictionary<string, long> { { "HostFileMonitor", 0 }, { "IEHomePageMonitor", 1 } }, StoredShields());

                Assert.False(new cScanSettings().IEHomeScanEnabled);
                using (Form oForm = new Form())
                {
                    ucShields oScreen = new ucShields();
                    oForm.Controls.Add(oScreen);
                    oForm.Show();
                    oScreen.InitControl();
                    CheckBox chkIEHome = Field<CheckBox>(oScreen, "chkIEHomeShield");
                    Assert.False(chkIEHome.Checked);
                    Assert.False(chkIEHome.Enabled);
                }
            }
            finally
            {
                oSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, false);
            }
            Assert.Equal(0, StoredShields()["IEHomePageMonitor"]);
        }

        /// <summary>
        /// The main window shows a clean's progress reports on the cleaner screen: the share done
        /// in its progress bar and the item in its label.
        /// </summary>
        [Fact]
        public void Clean_TheCleanerScreenShowsTheShareDoneAndTheItem()
        {
            string sFirst = Path.Combine(m_Folder, "one.txt");
            string sSecond = Path.Combine(m_Folder, "two.txt");
            List<Tuple<int, string>> lsReports = new List<Tuple<int, string>>();
            using (frmMain oMain = new frmMain(new string[0]))
            using (System.Windows.Forms.Timer oYes = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // The main window asks before it cleans; the answer is yes.
                oYes.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                oYes.Start();
                // Read after the main window's own handler has shown the report on the screen.
                Quarantine(oMain.oScannerUI.oScanEngine, oProgress => lsReports.Add(Tuple.Create(oMain.oCleanerUI.prgBarClean.Value, oMain.oCleanerUI.clblCleanItem.Text)), sFirst, sSecond);
            }

            Assert.Equal(new[] { 50, 100 }, lsReports.Select(t => t.Item1));
            Assert.Equal(new[] { sFirst, sSecond }.OrderBy(s => s), lsReports.Select(t => t.Item2).OrderBy(s => s));
        }
    }
}
