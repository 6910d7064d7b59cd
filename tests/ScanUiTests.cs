using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASP;
using ASP.Nags;
using ASP.UserControls;
using Microsoft.Win32;
using ScanDll;
using cGlobal = ScanEngine.cGlobal;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scan jobs of the main window, created under Xvfb: scans started as the page's button
    /// and the command line start them, the clean, the last results after a restart, the stop, and
    /// the commands a second start hands over. The scans are custom scans of the test's folder
    /// (the saved custom scan settings), as -customscan runs them.
    /// </summary>
    public class ScanUiTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ScanUi-" + Guid.NewGuid().ToString("N"));
        private readonly string m_Alpha, m_Beta;
        private readonly SynchronizationContext m_Context = SynchronizationContext.Current;
        private readonly bool m_AutoUpdate = cGlobal.oScanSettings.AutoUpdate;

        public ScanUiTests()
        {
            Directory.CreateDirectory(m_Folder);
            m_Alpha = Path.Combine(m_Folder, "alpha.exe");
            m_Beta = Path.Combine(m_Folder, "beta.exe");
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            cGlobal.b_SCAN_STARTED = cGlobal.b_UPDATER_RUNNING = cGlobal.m_bIsAppBusy = cGlobal.m_IsMessageDisplayed = false;
            cGlobal.m_bRunningForPowerBundle = cGlobal.m_bSilentPowerBundle = false;
            InstalledHoursAgo(1);
        }

        public void Dispose()
        {
            cGlobal.oScanSettings.AutoUpdate = m_AutoUpdate;
            cGlobal.oScanSettings.SaveGeneralSettings();
            cGlobal.m_bRunningForPowerBundle = false;
            SynchronizationContext.SetSynchronizationContext(m_Context);
            Directory.Delete(m_Folder, true);
        }

        private static void InstalledHoursAgo(int nHours)
        {
            cGlobal.oRegSettings.FirstInstallDate = DateTime.Now.AddHours(-nHours).ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static T Field<T>(object oOwner, string sName)
        {
            return (T)oOwner.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOwner);
        }

        private static ucScanner Scanner(frmMain oMain)
        {
            return oMain.oScannerUI;
        }

        private static bool Busy(frmMain oMain, string sWorker)
        {
            return Field<BackgroundWorker>(oMain, sWorker).IsBusy;
        }

        /// <summary>Lets the window's messages run until bDone holds (at most a minute).</summary>
        private static void Wait(Func<bool> bDone)
        {
            DateTime dtEnd = DateTime.Now.AddMinutes(1);
            while (!bDone() && DateTime.Now < dtEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(bDone());
        }

        private static bool ScanDone(frmMain oMain)
        {
            return !cGlobal.m_bIsAppBusy && !Busy(oMain, "obgScanner") && !Busy(oMain, "obgLoadResults");
        }

        /// <summary>
        /// Two infected files in the folder, known by their signature (threat level 1) and by their
        /// MD5 (threat level 3), and a database of version nVersion.
        /// </summary>
        private void Infect(uint nVersion = 5)
        {
            File.Copy(typeof(ScanUiTests).Assembly.Location, m_Alpha, true);
            byte[] abPe = File.ReadAllBytes(typeof(ScanUiTests).Assembly.Location);
            int nSection = BitConverter.ToInt32(abPe, 0x3C) + 24 + BitConverter.ToUInt16(abPe, BitConverter.ToInt32(abPe, 0x3C) + 20);
            abPe[nSection + 39] |= 0x80;
            File.WriteAllBytes(m_Beta, abPe);
            using (new Definitions()
                .Spyware(501, "Test.ScanUi.Alpha", 1).Crc("FileSignature", 501, Signature(m_Alpha))
                .Spyware(502, "Test.ScanUi.Beta", 3).Crc("Md5", 502, Signature(m_Beta)))
            {
            }
            SetVersion(nVersion);
        }

        private static ulong Signature(string sFile)
        {
            cScanFile oScan = new cScanFile { FileName = sFile };
            oScan.ScanFile();
            return oScan.SignatureType == eSignatureType.Md5 ? oScan.Md5Signature : oScan.Signature;
        }

        private static void SetVersion(uint nVersion)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(cGlobal.DATABASE_PATH, "spyware.db")))
            {
                oConnection.Open();
                string sTable = cStrings.Get(1427678), sField = cStrings.Get(1427712);
                new SQLiteCommand(string.Format("CREATE TABLE IF NOT EXISTS {0}({1} INTEGER); DELETE FROM {0}; INSERT INTO {0} VALUES ({2})", sTable, sField, nVersion), oConnection).ExecuteNonQuery();
            }
        }

        /// <summary>The saved custom scan: the file system of the test's folder.</summary>
        private void SaveCustomScan()
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(cGlobal.DATABASE_PATH, "AppSettings.db")))
            {
                oConnection.Open();
                new SQLiteCommand("DELETE FROM Tbl_ScanItems", oConnection).ExecuteNonQuery();
            }
            cGlobal.oScanParams.ScanType = cEnums.eScanType.CustomScan;
            cGlobal.oScanParams.ScanFileSystem = true;
            cGlobal.oScanParams.ScanRegistry = cGlobal.oScanParams.ScanCookies = cGlobal.oScanParams.ScanMemory = cGlobal.oScanParams.ScanWindowsSettings = false;
            cGlobal.oScanParams.CustomScanItems = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>> { new System.Collections.Generic.KeyValuePair<string, int>(m_Folder, 1) };
            Assert.True(cGlobal.oScanSettings.SaveCustomScanSettings(true));
        }

        /// <summary>The main window as the program makes it, without its splash picture.</summary>
        private static frmMain NewMain(params string[] asArgs)
        {
            frmMain oMain = new frmMain(asArgs);
            SplashScreen.CloseSplashScreen();
            return oMain;
        }

        /// <summary>A scan as the page's Scan now button starts it, with the saved custom scan.</summary>
        private void Scan(frmMain oMain)
        {
            SaveCustomScan();
            Scanner(oMain).UseCustomScanSettings = true;
            oMain.ShowScanner(false);
            Wait(() => ScanDone(oMain));
        }

        /// <summary>Closes the forms of type T as they are shown (modal ones too) and counts them.</summary>
        private static System.Windows.Forms.Timer CloseWhenShown<T>(Action oClosed) where T : Form
        {
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 100 };
            oTimer.Tick += (s, e) =>
            {
                foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => f is T && f.Visible).ToList())
                {
                    oClosed();
                    oForm.Close();
                }
            };
            oTimer.Start();
            return oTimer;
        }

        [Fact]
        public void ScanNow_ListsTheItemsWithTheirThreatLevels_AndCountsThem()
        {
            Infect();
            using (frmMain oMain = NewMain())
            {
                Scan(oMain);

                string sPage = Scanner(oMain).webScaner.DocumentText;
                Assert.Contains("Test.ScanUi.Alpha</td><td>1<", sPage);
                Assert.Contains("Test.ScanUi.Beta</td><td>3<", sPage);
                Assert.Contains(m_Beta, sPage);
                Assert.Equal(2, Scanner(oMain).TotalItemCount);
                Assert.Equal(2, Scanner(oMain).oScanEngine.DFinalResultList.Values.Sum(l => l.Count));
                Assert.Equal(1, Scanner(oMain).TotalThreatLevel);

                cLastScanLogDetails oLog = cGlobal.oScanSettings.ShowLastScanLogDetails();
                Assert.Equal(2, oLog.FoundItem);
                Assert.True(File.Exists(oLog.LogPath));
            }
        }

        /// <summary>How often the quarantine list holds the file.</summary>
        private static int Quarantined(string sFile)
        {
            System.Collections.Generic.List<cFoundItems> lsItems = new System.Collections.Generic.List<cFoundItems>();
            cScanEngine oEngine = new cScanEngine();
            oEngine.OnQuarantineListReceived += lsReceived => lsItems.AddRange(lsReceived);
            oEngine.RaiseQuarantineListEvent();
            return lsItems.Count(oItem => oItem.DisplayValue == sFile);
        }

        [Fact]
        public void Clean_QuarantinesOrDeletesAsChosen_AndTheItemsLeaveTheResults()
        {
            using (frmMain oMain = NewMain())
            {
                cScanEngine oEngine = Scanner(oMain).oScanEngine;
                oEngine.oAskForConfirmationEvent -= oMain.oScanEngine_oAskForConfirmationEvent;
                oEngine.oAskForConfirmationEvent += sQuestion => true;

                foreach (bool bQuarantine in new[] { true, false })
                {
                    Infect();
                    Scan(oMain);
                    int nFixed = cGlobal.oScanSettings.ShowLastScanLogDetails().CurrentFixedCount;
                    int nQuarantined = Quarantined(m_Beta);
                    oMain.CleanFoundItems(bQuarantine);
                    Wait(() => !Busy(oMain, "oBgCLeaner") && !cGlobal.m_bIsAppBusy && oEngine.DFinalResultList.Count == 0);

                    Assert.False(File.Exists(m_Alpha));
                    Assert.False(File.Exists(m_Beta));
                    Assert.Equal(nFixed + 2, cGlobal.oScanSettings.ShowLastScanLogDetails().CurrentFixedCount);
                    Assert.True(oMain.IsControlAtFront(oMain.oFinishCleanUI));
                    Assert.Equal(nQuarantined + (bQuarantine ? 1 : 0), Quarantined(m_Beta));
                }
            }
        }

        [Fact]
        public void LastResults_AfterARestart_ShowTheLastScansItems()
        {
            Infect();
            using (frmMain oMain = NewMain())
            {
                Scan(oMain);
            }

            using (frmMain oMain = NewMain())
            {
                oMain.LoadLastScanResults();

                ucResultScreen oResults = oMain.oResultScreenUI;
                Assert.True(oMain.IsControlAtFront(oResults));
                string sPage = Field<WebBrowser>(oResults, "webResultScreen").DocumentText;
                Assert.Contains("Test.ScanUi.Alpha", sPage);
                Assert.Contains(m_Alpha, sPage);
                Assert.Equal(2, Scanner(oMain).TotalItemCount);
                Assert.All(Scanner(oMain).oScanEngine.DFinalResultList, oEntry => Assert.All(oEntry.Value, oItem => Assert.Equal(oEntry.Key, oItem.SpywareName)));
            }
        }

        /// <summary>
        /// An unregistered copy scans and cleans during its first 24 hours; afterwards the scan
        /// button and the clean give the nag instead.
        /// </summary>
        [Fact]
        public void AfterTheFreeDay_ScanAndCleanGiveTheNag()
        {
            Infect();
            InstalledHoursAgo(48);
            int nNags = 0;
            using (frmMain oMain = NewMain())
            using (CloseWhenShown<AfterFree24HoursCleanNag>(() => nNags++))
            {
                Scanner(oMain).UseCustomScanSettings = true;
                oMain.ShowScanner(false);
                Assert.Equal(1, nNags);
                Assert.False(Busy(oMain, "obgScanner"));
                Assert.False(cGlobal.b_SCAN_STARTED);

                oMain.CleanFoundItems(true);
                Assert.Equal(2, nNags);
                Assert.False(Busy(oMain, "oBgCLeaner"));
                Assert.True(File.Exists(m_Alpha));
            }
        }

        /// <summary>
        /// -customscan with auto-update on: the start runs the settings screen's update first (the
        /// database's version 6 holds the signatures, version 5 none), then the custom scan finds
        /// the files.
        /// </summary>
        [Fact]
        public void CommandLine_CustomScanWithAutoUpdate_UpdatesThenScans()
        {
            string sServer = Path.Combine(m_Folder, "server");
            Directory.CreateDirectory(sServer);
            Infect(6);
            File.WriteAllBytes(Path.Combine(sServer, "full6.rar"), StoredRar.Build("spyware.db", File.ReadAllBytes(Path.Combine(cGlobal.DATABASE_PATH, "spyware.db"))));
            using (new Definitions().Spyware(501, "Test.ScanUi.Alpha", 1))
            {
            }
            SetVersion(5);
            SaveCustomScan();
            cGlobal.oScanSettings.AutoUpdate = true;
            cGlobal.oScanSettings.SaveGeneralSettings();

            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            int nPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            using (cServer oServer = new cServer(nPort, new cUpdateServer(sServer)))
            using (frmMain oMain = NewMain("-customscan"))
            {
                oServer.Start();
                cUpdator oUpdator = oMain.oSettingsUI.oUpdator;
                oUpdator.UpdateUrl = new UriBuilder(oUpdator.UpdateUrl) { Port = nPort }.Uri.ToString();
                oMain.Show();
                Wait(() => Scanner(oMain).oScanEngine.DFinalResultList != null && ScanDone(oMain));

                Assert.Equal(6u, cGlobal.DATABASE_VERSION);
                Assert.Equal(m_Alpha, Scanner(oMain).oScanEngine.DFinalResultList["Test.ScanUi.Alpha"].Single().Value_1);
                // The shown window's tray icon is taken away while the display is still there.
                Field<NotifyIcon>(oMain, "notifyMainApp").Visible = false;
            }
        }

        /// <summary>
        /// A running scan stops from the page's Stop button and from the stop command a second
        /// start hands over (the arguments in the registry, then the window's message).
        /// </summary>
        [Fact]
        public void Stop_FromThePage_AndFromTheStopCommand()
        {
            Infect();
            for (int i = 0; i < 6000; i++)
            {
                File.WriteAllText(Path.Combine(m_Folder, "file" + i + ".txt"), "clean " + i);
            }
                        MethodInfo oWndProc = typeof(frmMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            SaveCustomScan();

            using (frmMain oMain = NewMain())
            {
                foreach (Action<frmMain> oStop in new Action<frmMain>[]
                {
                    o => Scanner(o).StopScan(),
                    o =>
                    {
                        cGlobal.SetUserAppDataRegistryValue(AppSettings.ProductBackupRegKey, "-stop", RegistryValueKind.String);
                        oWndProc.Invoke(o, new object[] { Message.Create(IntPtr.Zero, cWin32APIs.WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero) });
                    },
                })
                {
                    Scanner(oMain).UseCustomScanSettings = true;
                    Scanner(oMain).oScanEngine.FileScanCount = 0;
                    oMain.ShowScanner(false);
                    Wait(() => Scanner(oMain).oScanEngine.FileScanCount > 0);
                    oStop(oMain);
                    Wait(() => ScanDone(oMain));

                    Assert.True(Scanner(oMain).BStop);
                    Assert.InRange(cGlobal.oScanSettings.ShowLastScanLogDetails().ObjectScanned, 1, 6000);
                }
            }
        }
    }
}
