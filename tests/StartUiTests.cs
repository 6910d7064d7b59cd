using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using ASP;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window as a start opens it, under Xvfb: its page, its screens, its tray and its
    /// language. The strings files are looked for beside the test runner, so the texts are not
    /// checked here. The window and the program's state are shared, so these tests run alone.
    /// </summary>
    [CollectionDefinition("StartUi", DisableParallelization = true)]
    public class StartUiCollection { }

    [Collection("StartUi")]
    public class StartUiTests
    {
        /// <summary>The main window shown as Program.Main shows it: Load runs LoadMain, which
        /// returns once the page has loaded.</summary>
        private static frmMain StartMain(params string[] asArgs)
        {
            frmMain oMain = new frmMain(asArgs);
            oMain.Show();
            Application.DoEvents();
            return oMain;
        }

        private static T Field<T>(frmMain oMain, string sName)
        {
            return (T)typeof(frmMain).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oMain);
        }

        [Fact]
        public void Start_LoadsThePage_AndShowsTheHomeScreen_AndTheTrayIcon()
        {
            frmMain oMain = StartMain();
            try
            {
                Assert.Equal(WebBrowserReadyState.Complete, oMain.webMainWindow.ReadyState);
                Assert.True(oMain.Visible);
                Assert.True(oMain.oHomeUI.Visible);
                Assert.Equal(0, oMain.Controls.GetChildIndex(oMain.oHomeUI));
                Assert.True(Field<NotifyIcon>(oMain, "notifyMainApp").Visible);
                Assert.Equal(cGlobal.oScanSettings.CurrentLangSettings.DisplayName, oMain.webMainWindow.Document.GetElementById("lblHomeLanguage").GetAttribute("title"));
            }
            finally
            {
                oMain.Dispose();
            }
        }

        [Fact]
        public void Tabs_BringTheirScreenToTheFront()
        {
            frmMain oMain = StartMain();
            try
            {
                foreach (Tuple<int, int, Control> oTab in new[]
                {
                    Tuple.Create(2, 2, (Control)oMain.oScanStatus),
                    Tuple.Create(3, 3, (Control)oMain.oQuarantineUI),
                    Tuple.Create(4, 4, (Control)oMain.oShieldsUI),
                    Tuple.Create(5, 5, (Control)oMain.oSettingsUI),
                    Tuple.Create(10, 2, (Control)oMain.oCleanerUI),
                    Tuple.Create(1, 1, (Control)oMain.oHomeUI)
                })
                {
                    oMain.ShowScreen(oTab.Item1, oTab.Item2);
                    Assert.True(oTab.Item3.Visible);
                    Assert.Equal(0, oMain.Controls.GetChildIndex(oTab.Item3));
                }
            }
            finally
            {
                oMain.Dispose();
            }
        }

        [Fact]
        public void Close_HidesToTheTray_Show_BringsItBack_Exit_Closes()
        {
            frmMain oMain = StartMain();
            NotifyIcon oTray = Field<NotifyIcon>(oMain, "notifyMainApp");
            try
            {
                cGlobal.oScanSettings.ExitOnClose = false;
                oMain.CloseMain();
                Assert.False(oMain.IsDisposed);
                Assert.False(oMain.Visible);
                Assert.True(oMain.minimizedToTray);
                Assert.True(oTray.Visible);

                Field<ToolStripMenuItem>(oMain, "showToolStripMenuItem").PerformClick();
                Assert.True(oMain.Visible);
                Assert.False(oMain.minimizedToTray);

                Field<ToolStripMenuItem>(oMain, "exitToolStripMenuItem").PerformClick();
                Assert.True(oMain.IsDisposed);
                Assert.False(oTray.Visible);
            }
            finally
            {
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = false;
                oMain.Dispose();
            }
        }

        [Fact]
        public void Language_TheSavedOneIsStartedIn_AndCheckedInTheLanguageList()
        {
            cGlobal.oScanSettings.LanguageCode = "de";
            cGlobal.oScanSettings.SetLanguageInRegistry();
            frmMain oMain = null;
            try
            {
                oMain = StartMain();
                Assert.Equal(cEnums.LanguageIdentifier.Lang_German__Standard_, cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier);

                oMain.ShowLanguageList();
                ContextMenuStrip cmLanguage = Field<ContextMenuStrip>(oMain, "cmLanguage");
                Assert.True(cmLanguage.Visible);
                Assert.Equal(cGlobal.oScanSettings.LanguageDetails.Count, cmLanguage.Items.Count);
                Assert.Equal("Deutsch", cmLanguage.Items.Cast<ToolStripMenuItem>().Single(oItem => oItem.Checked).Text);
                cmLanguage.Close();
            }
            finally
            {
                cGlobal.oScanSettings.LanguageCode = "en";
                cGlobal.oScanSettings.SetLanguageInRegistry();
                oMain?.Dispose();
            }
        }

        [Fact]
        public void SecondStart_ItsArgumentsReachTheRunningWindow_WhichShowsItself()
        {
            frmMain oMain = StartMain();
            try
            {
                oMain.MinimizeAppToTray();
                Assert.False(oMain.Visible);

                // What a second start leaves before it posts the message (WinSingleInstance).
                cGlobal.SetUserAppDataRegistryValue(AppSettings.ProductBackupRegKey, "-show", RegistryValueKind.String);
                object[] aoMessage = { Message.Create(oMain.Handle, cWin32APIs.WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero) };
                typeof(frmMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oMain, aoMessage);

                Assert.Equal(new[] { "-show" }, oMain.COMMAND_LINE_PARAM);
                Assert.True(oMain.Visible);
            }
            finally
            {
                cGlobal.m_bRunningForPowerBundle = false;
                oMain.Dispose();
            }
        }
    }
}
