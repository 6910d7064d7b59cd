using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ASP;
using ASP.Forms;
using ASP.Nags;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The help menu, registration, feedback, log sending and trial nag under Xvfb, against the
    /// licence and web-service parts of the server stand-in (stubs/Servers), started here on a free
    /// port of 127.0.0.1 with a folder for what the service stores; the program's settings are
    /// pointed at that port. Modal windows are answered by a timer (Answering).
    /// </summary>
    public class HelpUiTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "helpui-" + Guid.NewGuid().ToString("N"));
        private readonly cServer m_Server;
        private readonly Dictionary<string, string> m_OldSettings = new Dictionary<string, string>();

        public HelpUiTests()
        {
            Directory.CreateDirectory(m_Folder);
            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            int nPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            m_Server = new cServer(nPort, new cWebService(Path.Combine(m_Folder, "service")), new cLicenseServer());
            m_Server.Start();
            SetSetting("LicenseServerUrl", m_Server.Prefix + "license");
            SetSetting("WebServiceUrl", m_Server.Prefix + "service");
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, string> oSetting in m_OldSettings)
            {
                SetSetting(oSetting.Key, oSetting.Value);
            }
            m_Server.Dispose();
            Directory.Delete(m_Folder, true);
        }

        /// <summary>Changes a setting of the test domain's configuration for this test. Mono builds
        /// AppSettings afresh from the loaded configuration at each read, so the setting is changed
        /// there (the configuration system's loaded Configuration).</summary>
        private void SetSetting(string sKey, string sValue)
        {
            object oSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Configuration oConfiguration = (Configuration)oSystem.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oSystem);
            if (!m_OldSettings.ContainsKey(sKey))
            {
                m_OldSettings[sKey] = ConfigurationManager.AppSettings[sKey];
            }
            oConfiguration.AppSettings.Settings[sKey].Value = sValue;
        }

        /// <summary>The requests the web service stored, oldest first.</summary>
        private List<XElement> Stored(string sCall)
        {
            string sService = Path.Combine(m_Folder, "service");
            return Directory.Exists(sService)
                ? Directory.GetFiles(sService, "*-" + sCall + ".xml").OrderBy(f => f, StringComparer.Ordinal).Select(XElement.Load).ToList()
                : new List<XElement>();
        }

        private static string Field(XElement oRequest, string sName)
        {
            return oRequest.Elements("field").Where(e => (string)e.Attribute("name") == sName).Select(e => e.Value).SingleOrDefault();
        }

        private static T Member<T>(object oObject, string sName)
        {
            return (T)oObject.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oObject);
        }

        private static void Click(object oForm, string sButton)
        {
            Member<Button>(oForm, sButton).PerformClick();
        }

        /// <summary>
        /// Runs oCall (and waits until bDone, when given) while a timer on this thread answers the
        /// windows it opens: each message box is recorded (text and kind) and closed with its first
        /// button; every other new form is handed once to oOnForm, after the timer's turn, so that
        /// what it opens is answered too. Returns the message boxes in order.
        /// </summary>
        private static List<Tuple<string, MessageBoxIcon>> Answering(Action oCall, Action<Form> oOnForm = null, Func<bool> bDone = null)
        {
            List<Tuple<string, MessageBoxIcon>> lsShown = new List<Tuple<string, MessageBoxIcon>>();
            HashSet<Form> hsSeen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                oTimer.Tick += (s, e) =>
                {
                    foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !hsSeen.Contains(f)).ToList())
                    {
                        hsSeen.Add(oForm);
                        if (oForm.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
                        {
                            lsShown.Add(Tuple.Create(Member<string>(oForm, "msgbox_text"), AlertOf(oForm)));
                            Member<Button[]>(oForm, "buttons")[0].PerformClick();
                        }
                        else if (oOnForm != null)
                        {
                            oForm.BeginInvoke(oOnForm, oForm);
                        }
                    }
                };
                oTimer.Start();
                oCall();
                DateTime dtEnd = DateTime.Now.AddSeconds(30);
                while (bDone != null && !bDone() && DateTime.Now < dtEnd)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Application.DoEvents();
            }
            return lsShown;
        }

        /// <summary>The icon a message box was given, from its kind of alert (None for a box
        /// without one).</summary>
        private static MessageBoxIcon AlertOf(Form oMessageBox)
        {
            MessageBoxIcon eIcon;
            return Enum.TryParse(Convert.ToString(oMessageBox.GetType().GetField("alert_type", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oMessageBox)), out eIcon) ? eIcon : MessageBoxIcon.None;
        }

        private static frmMain StartMain()
        {
            frmMain oMain = new frmMain(new string[0]);
            oMain.Show();
            Application.DoEvents();
            return oMain;
        }

        [Fact]
        public void HelpMenu_RaisesTheClickedItem_AboutLeadsToRegistration()
        {
            using (frmHelp oHelp = new frmHelp())
            {
                List<cEnums.eOpenHelpMenuItem> lsItems = Enum.GetValues(typeof(cEnums.eOpenHelpMenuItem)).Cast<cEnums.eOpenHelpMenuItem>().ToList();
                List<cEnums.eOpenHelpMenuItem> lsRaised = new List<cEnums.eOpenHelpMenuItem>();
                oHelp.oOpenForm_CloseMe_Event += lsRaised.Add;
                oHelp.Show();
                foreach (cEnums.eOpenHelpMenuItem eItem in lsItems)
                {
                    ((Button)oHelp.Controls.Find("btn" + eItem, true).Single()).PerformClick();
                }
                Assert.Equal(lsItems, lsRaised);
            }

            frmMain oMain = StartMain();
            try
            {
                List<string> lsOpened = new List<string>();
                Answering(() => oMain.ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.AboutDialog), oForm =>
                {
                    lsOpened.Add(oForm.GetType().Name);
                    if (oForm is frmAboutUs)
                    {
                        Click(oForm, "btnRegister");
                    }
                    else if (oForm is frmRegisterNag)
                    {
                        Click(oForm, "btnClose");
                    }
                });
                Assert.Equal(new[] { "frmAboutUs", "frmRegisterNag" }, lsOpened.Where(s => s != "frmShowTransDialog"));
            }
            finally
            {
                oMain.Dispose();
            }
        }

        [Fact]
        public void Registration_TheServerRefusesTheKey_TheCopyStaysUnregistered()
        {
            frmMain oMain = StartMain();
            try
            {
                List<Tuple<string, MessageBoxIcon>> lsShown = Answering(() => oMain.ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog), oForm =>
                {
                    if (oForm is frmRegisterNag)
                    {
                        Member<TextBox>(oForm, "txtKey").Text = "ABCD1234EFGH";
                        Click(oForm, "btnRegister");
                        Assert.False(((frmRegisterNag)oForm).RestartApplication);
                        Click(oForm, "btnClose");
                    }
                });

                Assert.Equal(APIController.GetActivationMessege(LICENSE_STATUS.DISABLED), lsShown.Single().Item1);
                Assert.False(cGlobal.cRegDetails.IsRegistered);
            }
            finally
            {
                oMain.Dispose();
            }
        }

        /// <summary>The feedback form of the kind, shown, with the file and e-mail filled in.</summary>
        private static frmSubmitFeedback Feedback(cFoundItems oItem, cEnums.eFeedbackType eType, string sFile, string sEmail)
        {
            frmSubmitFeedback oForm = new frmSubmitFeedback(oItem, eType);
            oForm.Show();
            Application.DoEvents();
            if (sFile != null)
            {
                Member<TextBox>(oForm, "txtFile").Text = sFile;
            }
            Member<TextBox>(oForm, "txtEmail").Text = sEmail;
            Member<RichTextBox>(oForm, "txtDescription").Text = "found by the help tests";
            return oForm;
        }

        /// <summary>Submits the form; the worker's answer closes it.</summary>
        private static List<Tuple<string, MessageBoxIcon>> Submit(frmSubmitFeedback oForm)
        {
            SynchronizationContext oContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                return Answering(() => Click(oForm, "btnSubmit"), null, () => oForm.IsDisposed);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oContext);
            }
        }

        [Fact]
        public void SubmitSample_TheServerStoresFileAndFields_ABadEmailAndABigFileAreRefused()
        {
            string sSample = Path.Combine(m_Folder, "sample.txt");
            File.WriteAllText(sSample, "sample content");
            string sBig = Path.Combine(m_Folder, "big.bin");
            File.WriteAllBytes(sBig, new byte[5 * 1024 * 1024 + 1]);

            using (frmSubmitFeedback oForm = Feedback(null, cEnums.eFeedbackType.SubmitSample, sSample, "not-an-address"))
            {
                Assert.Single(Answering(() => Click(oForm, "btnSubmit")));
                Member<TextBox>(oForm, "txtFile").Text = sBig;
                Member<TextBox>(oForm, "txtEmail").Text = "user@example.com";
                Assert.Single(Answering(() => Click(oForm, "btnSubmit")));
                Assert.False(oForm.IsDisposed);
                Assert.Empty(Stored("SubmitSample"));

                Member<TextBox>(oForm, "txtFile").Text = sSample;
                Assert.Equal(MessageBoxIcon.Information, Submit(oForm).Single().Item2);
            }

            XElement oRequest = Stored("SubmitSample").Single();
            Assert.Equal("sample.txt", Field(oRequest, "FileName"));
            Assert.Equal("sample content", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Field(oRequest, "FileData"))));
            Assert.Equal("user@example.com", Field(oRequest, "Email"));
            Assert.Equal("found by the help tests", Field(oRequest, "Description"));
        }

        /// <summary>Writes a scan log of the items (by spyware name and file) and records it as the
        /// newest log, as the end of a scan does.</summary>
        private string SaveLog(string sName, params string[] asItems)
        {
            Dictionary<string, List<cFoundItems>> dLog = asItems.ToDictionary(s => s, s => new List<cFoundItems> { new cFoundItems { SpywareName = s, FoundArea = cEnums.eScanArea.FileSystem, Value_1 = "/tmp/" + s.ToLower() } });
            string sLog = Path.Combine(m_Folder, sName + ".dat");
            new cSerializer().SerializeToXML(dLog, sLog);
            cGlobal.oScanSettings.SaveLastScanLogDetails(sLog, asItems.Length, 0, false, 2, asItems.Length, "00:00:01");
            return sLog;
        }

        [Fact]
        public void SendLogs_AfterAScan_OnlyTheNewItemsAndTheStartupListAreSent()
        {
            frmMain oMain = new frmMain(new string[0]);
            bool bAutoSendLogs = cGlobal.oScanSettings.AutoSendLogs;
            List<string> lsLogs = new List<string>();
            string sRun = @"Software\Microsoft\Windows\CurrentVersion\Run";
            try
            {
                cGlobal.oScanSettings.AutoSendLogs = true;
                cGlobal.STARTUP_MANAGER_LOGS_ENABLED = true;
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sRun).SetValue("Test.LogStartup", "/bin/true");
                MethodInfo oSendLogs = typeof(frmMain).GetMethod("obgSendLogs_DoWork", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo oLogName = typeof(frmMain).GetField("m_CurrentLogName", BindingFlags.NonPublic | BindingFlags.Instance);

                lsLogs.Add(SaveLog("earlier", "Test.Old"));
                lsLogs.Add(SaveLog("current", "Test.Old", "Test.New"));
                oLogName.SetValue(oMain, lsLogs.Last());
                oSendLogs.Invoke(oMain, new object[] { null, new DoWorkEventArgs(null) });

                XElement oRequest = Stored("SendLog").Single();
                Assert.Contains("Test.New", Field(oRequest, "Log"));
                Assert.DoesNotContain("Test.Old", Field(oRequest, "Log"));
                Assert.Contains("Name=\"Test.LogStartup\"", Field(oRequest, "StartupItems"));

                lsLogs.Add(SaveLog("again", "Test.Old", "Test.New"));
                oLogName.SetValue(oMain, lsLogs.Last());
                oSendLogs.Invoke(oMain, new object[] { null, new DoWorkEventArgs(null) });
                Assert.Single(Stored("SendLog"));
            }
            finally
            {
                cGlobal.oScanSettings.AutoSendLogs = bAutoSendLogs;
                cGlobal.STARTUP_MANAGER_LOGS_ENABLED = false;
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sRun).DeleteValue("Test.LogStartup", false);
                lsLogs.ForEach(s => cGlobal.oScanSettings.DeleteLog(s));
                oMain.Dispose();
            }
        }
    }
}
