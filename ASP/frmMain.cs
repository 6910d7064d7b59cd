/*
 * Part of the main form: it loads the embedded HTML interface into a web browser control, fills
 * the page with localized strings, and acts on the command-line parameters by starting scans,
 * updates or schedules. frmMain_Load calls LoadMain. LoadMain sets up the browser, loads the page
 * and pumps messages until the document is complete. Then webMainWindow_DocumentCompleted injects
 * script text and calls page functions, one of which receives the array from GetStrings. Shared
 * state sits in cGlobal flags and settings: the busy checks, the silent power-bundle flag,
 * registration details and the current language. These decide which windows, timers and background
 * workers run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System.Security.Permissions;
using static HomeClientExports.HomeClient;
using System.Linq;
using Microsoft.Win32;
using Xceed.FileSystem;
using Xceed.Compression;

namespace ASP
{
    /// <summary>
    /// This class implements the functionality needed for the main window of
    /// this application.
    /// </summary>
    public partial class frmMain
    {
        // EVENTS DECLARATION
        #region "EVENTS DECLARATION"
        private void oTimerUpdateCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer starts an update run only when the application is not busy and is
            // minimized to the tray. It raises the ask-for-URL flag first, then starts oBgUpdater
            // with a plain false argument. If that worker is still running, RunWorkerAsync throws
            // InvalidOperationException and the catch below logs it.
            try
            {
                if (cGlobal.isAppBusy() == false)
                {
                    
                    if (minimizedToTray)
                    {
                        cGlobal.m_AskMessageForOpenURLUpdate =  true;
                        oBgUpdater.RunWorkerAsync(false);
                    }                    
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : oTimerUpdateCheck_Elapsed : Error : " + ex.Message);
            }
        }
        #endregion

        #region "METHODS"
        /// <summary>
        /// Builds the ordered list of labels that webMainWindow_DocumentCompleted passes to the
        /// page's SetProductString. The page reads each string by its position, so every branch
        /// adds the same number of entries. A full run gives 16 strings: 7 counter labels, the
        /// database date, the version label, the date-invalid flag, 3 consultancy slots, 2 messages
        /// and 1 registration message. If a step throws, the catch logs it and the strings gathered
        /// so far are returned.
        /// </summary>
        internal string[] GetStrings()
        {
            #region "LocalVariables"
            List<string> strItems = new List<string>();
            #endregion

            try
            { 
                #region "Get scan statistics"
                cGlobal.PHONE_NO_ENABLED = false;
                strItems.Add(cResourceManager.LoadString("UI_SCANNED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_INFECTED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_TREATED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_QUARANTINED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_UNTREATED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_DELETED_ITEMS"));
                strItems.Add(cResourceManager.LoadString("UI_EXCLUDED_ITEMS"));
                bool IsDateInvalid = false;
                // DateInStringFormat formats DATABASE_DATE and reports through IsDateInvalid
                // whether the date could be used; that flag shapes the next two entries.
                strItems.Add(String.Format("{0} {1}", cResourceManager.LoadString("UI_DATABASE_DATE"), oHomeUI.DateInStringFormat(cGlobal.DATABASE_DATE, true, out IsDateInvalid)));
                // When the date is invalid, the version label becomes an empty string rather than
                // being dropped, so the slot is kept.
                strItems.Add(IsDateInvalid ? string.Empty : cResourceManager.LoadString("UI_DATABASE_VERSION"));
                // bool.ToString yields "True" or "False", so the page receives the invalid-date
                // flag as text in its own slot.
                strItems.Add(IsDateInvalid.ToString());
                // Each of the three branches below adds exactly three entries, so the two messages
                // that follow always sit at the same positions.
                if (cGlobal.PHONE_NO_ENABLED)
                {

                    // English gets three consultancy strings; any other language gets an empty
                    // first slot, then the local-consultant and dialer-time texts.
                    if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv == "en")
                    {
                        strItems.Add(cResourceManager.LoadString("UI_FREE_CONSULTANCY_IN_ENGLISH"));
                        strItems.Add(cResourceManager.LoadString("CHECK_MALWARE_INFECTION_ON_COMPUTER"));
                        strItems.Add(cResourceManager.LoadString("CHECK_MALWARE_INFECTION_FULL_SYSTEM"));
                    }

                    else
                    {
                        strItems.Add(string.Empty);

                        strItems.Add(cResourceManager.LoadString("UI_CALL_US_LOCAL_CONSULTANT_SUPPORT"));
                        strItems.Add(cResourceManager.LoadString("CHECK_MALWARE_INFECTION_FULL_SYSTEM_BUT_DIALERS_TIME_RECOMMANDED"));
                    }

                }
                else
                {

                    strItems.Add(string.Empty);
                    strItems.Add(string.Empty);
                    strItems.Add(string.Empty);
                }
                strItems.Add(cResourceManager.LoadString("UI_MOST_LEGITIMATE_APPLICATIONS"));
                strItems.Add(cResourceManager.LoadString("UI_REGISTERED_FOR_PRODUCT_MSG"));
                // An unregistered or expired copy gets one of two purchase messages, chosen by
                // whether ParseDateToTimeInHours returns less than 24. A registered, unexpired
                // copy gets an empty string so the last slot still exists.
                if (cGlobal.cRegDetails.IsRegistered == false || cGlobal.cRegDetails.IsExpired == true)
                {
                    // Check date in hours
                    if (ParseDateToTimeInHours() < 24)
                    {
                        strItems.Add(cResourceManager.LoadString("UI_RESULT_BUY_NOW_MSG"));
                    }
                    else
                    {
                        strItems.Add(cResourceManager.LoadString("UI_RESULT_PURCHASE_LICENSE"));
                    }
                }
                else
                {
                    strItems.Add("");
                }
                #endregion
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : GetStrings : Error : " + ex.Message);
            }
            return strItems.ToArray();
        }

        /// <summary>
        /// This procedure call the updater application for the main soft and
        /// its components.
        /// </summary>
        public void LoadUpdater()
        {

            // Opens the update dialog through the help-form handler, and only while the
            // application is not busy; otherwise the call does nothing.
            if (cGlobal.isAppBusy() == false)
            {
                ofrmHelp_oOpenForm_CloseMe_Event(ScanEngine.Core.cEnums.eOpenHelpMenuItem.UpdateDialog);
            }
        }

        /// <summary>
        /// Fills the page element with id JSDisableSelection with the DisableSelection resource
        /// text. The page must contain that element: otherwise GetElementById returns null and the
        /// exception reaches the caller's catch.
        /// </summary>
        private  void InjectsJavaScriptsInMain()
        {
            // Inject the java script programatically
            HtmlElement head = webMainWindow.Document.GetElementsByTagName("head")[0];
            HtmlElement script = webMainWindow.Document.CreateElement("script");
            webMainWindow.Document.GetElementById("JSDisableSelection").InnerText = ASP.Properties.Resources.DisableSelection;
        }

        /// <summary>
        /// Runs when the browser finishes loading the page. It closes the splash screen, enables
        /// the tray menu, injects script text, then configures the page by calling its script
        /// functions and editing elements. An exception at any step is logged, and the steps after
        /// it are skipped.
        /// </summary>
        private void webMainWindow_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                cGlobal.m_IsMessageDisplayed = false;                
                SplashScreen.CloseSplashScreen();
                NotifyIconContextMenu.Enabled = true;                
                InjectsJavaScriptsInMain();
                
                // Passes the current language abbreviation, for example "en", to the page's
                // setCurrentThemeResource function.
                webMainWindow.Document.InvokeScript("setCurrentThemeResource", new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() });
                // The string[] from GetStrings is used as InvokeScript's object[] argument list,
                // so each entry arrives as a separate script argument, 16 of them on a full run.
                webMainWindow.Document.InvokeScript("SetProductString", GetStrings());
                showToolStripMenuItem.Text = cResourceManager.LoadString("_Show");
                exitToolStripMenuItem.Text = cResourceManager.LoadString("_Exit");


                // Only a registered, unexpired copy hides the two banner elements and shows the
                // power-bundle tab; other copies leave the page as loaded.
                if ((cGlobal.cRegDetails.IsRegistered == true) && (cGlobal.cRegDetails.IsExpired == false))
                {
                    webMainWindow.Document.GetElementById("AdobeBanner").Style = "display: none";
                    webMainWindow.Document.GetElementById("DisableAds").Style = "display: none";
                    ShowPowerBundleTab();
                }

                // The language image path is built from the current language's HTMLImageName under
                // /images/lang/, and the language's display name becomes the label's tooltip.
                webMainWindow.Document.GetElementById("imgLang").SetAttribute("src", "/images/lang/" + cGlobal.oScanSettings.CurrentLangSettings.HTMLImageName);
                webMainWindow.Document.GetElementById("lblHomeLanguage").SetAttribute("title", cGlobal.oScanSettings.CurrentLangSettings.DisplayName);




                if (LAUNCHED_FROM_STARTUP == true)
                {
                    notifyMainApp.Visible = true;
                    Application.DoEvents();
                }

                // Cleared after the first handling, so a later document load does not show the
                // tray icon for the startup case again.
                LAUNCHED_FROM_STARTUP = false;

                ShowScreen(1, 1);

                // HideMainWindow sets m_bSilentPowerBundle, so once the window has been hidden for
                // a silent run, this handler does not bring it back.
                if (cGlobal.m_bSilentPowerBundle == false)
                {
                    notifyMainApp.Visible = true;
                    ShowWindow();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : DocumentCompleted : Error : " + ex.Message);
            }

        }

        /// <summary>
        /// The flag is set before hiding so that webMainWindow_DocumentCompleted, which checks it,
        /// keeps the window hidden. DoEvents lets the hide be processed at once.
        /// </summary>
        private void HideMainWindow()
        {
            try
            {
                cGlobal.m_bSilentPowerBundle = true;
                this.Hide();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : HideMainWindow : Error : " + ex.Message);
            }
        }
        /// <summary>
        /// This procedure loads all the necessary elements to make the user
        /// interface works.
        /// </summary>
        internal void LoadMain()
        {
            // Sets up the browser, loads the main page, waits for it, then decides from the
            // command line, registration and settings what to run. Finally it syncs the startup
            // entry, the update timer and the task worker. ClearTempDir and the tray refresh run
            // even when the busy check below returns early.
            try
            {
                oUtils.ClearTempDir();
                AutoResponse.RefreshTaskbarNotificationArea();

                // Returns without loading the UI if a scan is running, the updater is running or
                // the application is marked busy.
                if ((cGlobal.b_SCAN_STARTED == true) || (cGlobal.b_UPDATER_RUNNING == true) || (cGlobal.m_bIsAppBusy == true))
                {
                    return;
                }

                // No need to check if the virus database is up to date since a
                // background worker will make the verification and if need be
                // load the updater software
                m_DiableControlsForUpdate = false;
                oSettingsUI.StartScanAfterUpdate = false;
                webMainWindow.AllowWebBrowserDrop = false;
                webMainWindow.IsWebBrowserContextMenuEnabled = true;
                webMainWindow.WebBrowserShortcutsEnabled = false;
                // Making this form the scripting object lets page script call its public methods,
                // such as LoadUpdater, ShowLanguageList or CloseMain.
                webMainWindow.ObjectForScripting = this;
                webMainWindow.ScriptErrorsSuppressed = cGlobal.SUPRESS_JAVASCRIPT_ERRORS;
                
                // Load Default menu UI
                webMainWindow.DocumentText = ASP.Properties.Resources.mainscreen;

                // Don't show splash screen
                if (cGlobal.MAKE_SILENT)
                {
                    // In silent mode the result toaster timer is enabled for silent or startup
                    // launches. A startup launch with AutoScan switches it off again just below.
                    if (cGlobal.m_bSilentApp || LAUNCHED_FROM_STARTUP)
                    {
                        oTimerShowResultToaster.Enabled = true;

                    }

                    if (LAUNCHED_FROM_STARTUP && cGlobal.oScanSettings.AutoScan)
                    {
                        oTimerShowResultToaster.Stop();
                        oTimerShowResultToaster.Enabled = false;
                    }
                }

                // Wait until the document is loaded in the web browser
                while (webMainWindow.ReadyState != WebBrowserReadyState.Complete)
                {
                    // Pumps window messages until the page reports Complete; without DoEvents the
                    // page would never finish loading on this thread. It sleeps 100 ms per pass
                    // only while m_bShowSplash is set.
                    if (m_bShowSplash)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    Application.DoEvents();
                }
                // The window is shown first so the admin-rights message box appears over a visible
                // main window.
                if (cUAC.AmElevated() == false)
                {
                    ShowWindow();
                    // If the program does not have admin rights, then show the message
                    MessageBoxEx.Show(this, cResourceManager.LoadString("ADMIN_PRIV_NOT_GRANTED"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                CheckMinimumDiskSpace(true);


                try
                {
                    // Reports the initialized state with the form's window handle. It has its own
                    // try, so a failure here is logged without stopping the rest of LoadMain.
                    HomeClientExports.HomeClient.RpcSetStateInfo_((uint)(int)Handle, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_INITIALIZED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(this + " Method : LoadMain : Error : " + ex.Message);
                }

                #region "check for specific scan (DBV) and run that scan"
                // The "--k" parameter writes the UID to the registry and ensures the IPM schedule
                // task exists, whether or not a key follows.
                if (COMMAND_LINE_PARAM.Contains("--k"))
                {
                    writeGUIDInRegistry();
                    // Only a command line of exactly two entries, "--k" and a key, tries
                    // registration. The key is stored, and the application restarts only when the
                    // returned status equals the name of LICENSE_STATUS.ACTIVE.
                    if (COMMAND_LINE_PARAM.Count == 2)
                    {
                        string key = COMMAND_LINE_PARAM[1];
                        if (string.IsNullOrEmpty(key) == false)
                        {
                            string registrationStatus = APIControllerNew.RegisterApplicationUsingKey(key);
                            oUtils.WriteToFile(" return value" + "registrationStatus" + registrationStatus);
                            if (registrationStatus == Convert.ToString(ScanEngine.Core.LICENSE_STATUS.ACTIVE))
                            {
                                cGlobal.cRegDetails.Key = key;
                                APIControllerNew.WriteSecureKeyData(key);
                                RestartApplication();
                            }
                        }
                    }
                    if(!oUtils.IsTaskExists(cGlobal.SR_IPM_SCHEDULE_NAME_NEW)){
                        oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Create);
                    }
                }
                // A one-shot request: when the user registry value is 1, the schedule is created
                // and the value is reset to 0, so the next start does not repeat it.
                if (Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue(cGlobal.SR_IPM_KEY_VAL)) == 1)
                {
                    oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Create);
                    cGlobal.SetUserAppDataRegistryValue(cGlobal.SR_IPM_KEY_VAL, 0, RegistryValueKind.DWord);
                }
                // For a registered, unexpired copy with an existing task, the task is deleted and
                // created again.
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired &&  oUtils.IsTaskExists(cGlobal.SR_IPM_SCHEDULE_NAME_NEW))
                {
                    oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Delete);
                    oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Create);
                }
                // A database version of 0 or a "--k" launch picks a quick scan, unless "-show",
                // "-scheduler" or "-uninstall" is also present. Silent power-bundle runs hide the
                // window first.
                if ((cGlobal.DATABASE_VERSION == 0 || COMMAND_LINE_PARAM.Contains("--k")) && !COMMAND_LINE_PARAM.Contains("-show") && !COMMAND_LINE_PARAM.Contains("-scheduler") && !COMMAND_LINE_PARAM.Contains("-uninstall"))
                {
                    if (cGlobal.m_bSilentPowerBundle)
                    {
                        this.HideMainWindow();
                    }
                    cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                }
                #endregion
                else
                {
                    // Check if a command line param is there
                    if (HAS_CMD_PARAM)
                    {
                        // A power bundle parameter is passed to the application
                        if (COMMAND_LINE_PARAM.Count > 0)
                        {
                            // These first parameters mark the run as a power-bundle run before the
                            // dispatch below.
                            if (COMMAND_LINE_PARAM[0] == "-autostart" || COMMAND_LINE_PARAM[0] == "-customscan" || COMMAND_LINE_PARAM[0] == "-scheduler" || COMMAND_LINE_PARAM[0] == "-lastscanresults" || COMMAND_LINE_PARAM[0] == "-unregister")
                            {
                                cGlobal.m_bRunningForPowerBundle = true;
                            }
                            // Deep scan: with AutoUpdate on, the background updater starts with {
                            // true, true }; otherwise the scanner opens directly with
                            // ShowScanner(false). The custom, extraction and quick scan branches
                            // below follow the same update-or-scan choice.
                            if (COMMAND_LINE_PARAM[0] == "-deepscan" || COMMAND_LINE_PARAM[0] == "/2")
                            {
                                // Deep scan
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                                if (cGlobal.oScanSettings.AutoUpdate) // Check if auto update setting is turn on 
                                {
                                    // If yes, then start the auto update process
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                }
                                else
                                {
                                    // if not then call up the scan, calling the update engine will do inually
                                    ShowScanner(false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-customscan")
                            {
                                // Custom scan
                                if ((cGlobal.m_bSilentPowerBundle == true) && (this.Visible == true))
                                {
                                    // The window is hidden only when the run is silent and the
                                    // window is currently visible.
                                    this.HideMainWindow();
                                }
                                oScannerUI.UseCustomScanSettings = true;
                                if (cGlobal.oScanSettings.AutoUpdate) // Check if auto update setting is turn on 
                                {
                                    // If yes, then start the auto update process
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                }
                                else
                                {
                                    // if not then call up the scan, calling the update engine will do inually
                                    ShowScanner(false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-extractionmode")
                            {
                                // Extraction mode uses the custom scan settings and sets the scan
                                // type to CustomScan.
                                oScannerUI.UseCustomScanSettings = true;
                                cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.CustomScan;
                                if (cGlobal.oScanSettings.AutoUpdate) // Check if auto update setting is turn on 
                                {
                                    // If yes, then start the auto update process
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                }
                                else
                                {
                                    // if not then call up the scan, calling the update engine will do inually
                                    ShowScanner(false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == "/3" || COMMAND_LINE_PARAM[0] == "-scanresults")
                            {
                                // Quick scan
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                                if (cGlobal.oScanSettings.AutoUpdate) // Check if auto update setting is turn on
                                {
                                    // If yes, then start the auto update process
                                    oBgUpdater.RunWorkerAsync(new object[] { true, true });
                                }
                                else
                                {
                                    // if not then call up the scan, calling the update engine will do inually
                                    ShowScanner(false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-lastscanresults")
                            {
                                // Loads the last scan results only when ParseDateToTimeInHours
                                // returns less than 24; otherwise this parameter does nothing.
                                if (ParseDateToTimeInHours() < 24)
                                {
                                    LoadLastScanResults();
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == cGlobal.SR_IPM_MODE_AUTOSTART)
                            {
                                // Do nothing
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-scheduler")
                            {
                                // Saves the schedule read from the task scheduler, switches to
                                // screen 5 and opens the schedule tab by calling its click handler
                                // with null event arguments.
                                oSettingsUI.SaveScheduleFromTaskScheduler();
                                ShowScreen(5, 5);
                                oSettingsUI.cTabSchedule_Click(this, null);
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-autostart" || COMMAND_LINE_PARAM[0] == "/4")
                            {
                                // Deep scan
                                oScannerUI.UseCustomScanSettings = false;
                                // "-autostart" and "/4" both select a deep scan. "-autostart"
                                // marks a power-bundle run, while "/4" minimizes to the tray.
                                cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                                if (COMMAND_LINE_PARAM[0] == "-autostart")
                                {
                                    cGlobal.m_bRunningForPowerBundle = true;
                                }
                                else
                                {
                                    this.MinimizeAppToTray();
                                }
                                // With both settings on, the updater runs and is told to scan
                                // afterwards. With only AutoUpdate on, only the update check runs.
                                // With only AutoScan on, the scanner opens. With neither, nothing
                                // starts.
                                if (cGlobal.oScanSettings.AutoUpdate && cGlobal.oScanSettings.AutoScan)
                                {
                                    // If yes, then start the auto update process
                                    oBgUpdater.RunWorkerAsync(new object[] { true, cGlobal.oScanSettings.AutoScan });
                                }
                                else if (cGlobal.oScanSettings.AutoUpdate)
                                {
                                    // If yes, then start the auto update process
                                    oBgCheckForUpdate.RunWorkerAsync();
                                }
                                else if (cGlobal.oScanSettings.AutoScan)
                                {
                                    // if not then call up the scan, calling the update engine will do inually
                                    ShowScanner(false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == cGlobal.SR_IPM_MODE_REMOVE_BR_EXT)
                            {
                                // Silent Browser Cleanup
                                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "en" && !cGlobal.cRegDetails.IsRegistered)
                                {
                                    // For English and an unregistered copy, the browser-cleanup
                                    // parameter only minimizes to the tray; otherwise it loads the
                                    // last results in browser-cleanup form.
                                    this.MinimizeAppToTray();
                                }
                                else
                                {
                                    // Browser cleanup
                                    LoadLastScanResults(true, false);
                                }
                            }
                            else if (COMMAND_LINE_PARAM[0] == "-show")
                            {
                                ShowWindow();

                                // Just show UI       
                                ShowScreen(6, 6);
                            }
                        }
                    }
                    else
                    {
                        // Just load the UI
                        ShowWindow();
                        // With no parameters the window is shown. AutoUpdate takes precedence:
                        // when both AutoUpdate and AutoScan are on, only the update check starts
                        // here.
                        if (cGlobal.oScanSettings.AutoUpdate) // Check if auto update setting is turn on
                        {
                            // If yes, then start the auto update process
                            oBgCheckForUpdate.RunWorkerAsync();
                        }
                        else if (cGlobal.oScanSettings.AutoScan)
                        {
                            // if not then call up the scan, calling the update engine will do inually
                            oScannerUI.UseCustomScanSettings = false;
                            cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                            ShowScanner(false);
                        }
                    }
                }

                // The startup-list entry is added or removed on every load, so it follows the
                // saved AutoLaunch setting.
                if (cGlobal.oScanSettings.AutoLaunch)
                {
                    cGlobal.oScanSettings.AddInStartupList();
                }
                else
                {
                    cGlobal.oScanSettings.RemoveFromStartupList();
                }
                // The periodic update timer runs only while AutoUpdate is on.
                oTimerUpdateCheck.Enabled = cGlobal.oScanSettings.AutoUpdate;
                if (oUtils.IsTaskExists(cGlobal.SR_IPM_SCHEDULE_NAME_NEW))
                {
                    // A Thread created this way is a foreground thread by default, so it keeps the
                    // process alive until RunIPMTaskWorker returns.
                    Thread t = new Thread(new ThreadStart(RunIPMTaskWorker));
                    t.Start();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : LoadMain : Error : " + ex.Message);
            }
        }
        /// <summary>
        /// Asks the settings control to generate the UID. It then reads client.xml from the
        /// application-data path and stores the file's whole text as cGlobal.UID and in the common
        /// registry.
        /// </summary>
        void writeGUIDInRegistry()
        {
            try
            {
                // Create the UID
                oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Generate_UID);
                // A missing or empty client.xml leaves both cGlobal.UID and the registry value
                // unchanged.
                string CommonAppDataPath = System.IO.Path.Combine(oUtils.getAppDataApplicationPath(), "client.xml");
                if (File.Exists(CommonAppDataPath))
                {
                    string _appPath = File.ReadAllText(CommonAppDataPath);
                    if (!string.IsNullOrEmpty(_appPath))
                    {
                        cGlobal.UID = _appPath;
                        cGlobal.SetCommonAppDataRegistryValue(cGlobal.SR_IPM_UID_KEY, cGlobal.UID, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : writeGUIDInRegistry : Error : " + ex.Message);
            }
        }
        /// <summary>
        /// The languages the program offers, each with its strings file beside the program (AM.ini
        /// for English, AM_XX.ini for the others); the one in use is the language last saved
        /// (LanguageCode in the registry, else LanguagePref), and its strings are loaded.
        /// </summary>
        private void LoadLanguage()
        {
            try
            {
                // The list order matters, because the lookup below takes the first entry that
                // matches.
                cGlobal.oScanSettings.LanguageDetails = new List<cLanguageSettings>
                {
                    new cLanguageSettings("English", "English", "English", "AM", "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN"),
                    new cLanguageSettings("Dansk", "Dansk", "Danish (Standard)", "AM_DA", "da", 11, cEnums.LanguageIdentifier.Lang_Danish, null, "Dansk"),
                    new cLanguageSettings("Nederlands", "Nederlands", "Dutch (Standaard)", "AM_NL", "nl", 11, cEnums.LanguageIdentifier.Lang_Dutch__Standard_, null, "Nederlands"),
                    new cLanguageSettings("français", "français", "français (NM)", "AM_FR", "fr", 10, cEnums.LanguageIdentifier.Lang_French__Standard_, null, "Français"),
                    new cLanguageSettings("Deutsch", "Deutsch", "Deutsch (Standard)", "AM_DE", "de", 11, cEnums.LanguageIdentifier.Lang_German__Standard_, null, "Deutsch"),
                    new cLanguageSettings("Italiano", "Italiano", "Italian (Standard)", "AM_IT", "it", 12, cEnums.LanguageIdentifier.Lang_Italian__Standard_, null, "Italiano"),
                    new cLanguageSettings("日本語", "日本語", "日本語 (カジュアル)", "AM_JA", "ja", 12, cEnums.LanguageIdentifier.Lang_Japanese, null, "日本語"),
                    new cLanguageSettings("Norsk (Bokmål)", "Norsk (Bokmål)", "Norwegian (Nynorsk)", "AM_NO", "no", 12, cEnums.LanguageIdentifier.Lang_Norwegian__Nynorsk_, null, "Norsk (Bokmål)"),
                    new cLanguageSettings("Português (Brasil)", "Português (Brasil)", "Português (Brasil) (Onça)", "AM_PT", "pt", 11, cEnums.LanguageIdentifier.Lang_Portuguese__Brazil_, null, "Português (Brasil)"),
                    new cLanguageSettings("Español", "Español", "Spanish (España)", "AM_ES", "es", 11, cEnums.LanguageIdentifier.Lang_Spanish__Spain_, null, "Español"),
                    new cLanguageSettings("Svenska", "Svenska", "Swedish (Standard)", "AM_SV", "sv", 11, cEnums.LanguageIdentifier.Lang_Swedish, null, "Svenska"),
                    new cLanguageSettings("Suomi", "Suomi", "Finnish (kirjakielessä)", "AM_FI", "fi", 11, cEnums.LanguageIdentifier.Lang_Finnish, null, "Suomi"),
                    new cLanguageSettings("русский", "русский", "Russian (повседневной)", "AM_RU", "ru", 11, cEnums.LanguageIdentifier.Lang_Russian, null, "русский"),
                    new cLanguageSettings("繁體中文 (台灣)", "繁体中文(台湾)", "Chinese (台灣)", "AM_ZH-TW", "zh-tw", 12, cEnums.LanguageIdentifier.Lang_Chinese__Taiwan_, null, "繁體中文 (台灣)")
                };

                cGlobal.oScanSettings.ShowGeneralSettings();
                cGlobal.oScanSettings.GetLanguageFromRegistry();
                // A language code "en-US" names the language "en"; "zh-tw" is a language of its own.
                cGlobal.oScanSettings.CurrentLangSettings = String.IsNullOrEmpty(cGlobal.oScanSettings.LanguageCode)
                    ? cGlobal.oScanSettings.LanguageDetails.First(x => (int)x.LangIdentifier == cGlobal.oScanSettings.LanguagePref)
                    : cGlobal.oScanSettings.LanguageDetails.First(x => (cGlobal.oScanSettings.LanguageCode.ToLower() + "-").StartsWith(x.NameAbbv.ToLower() + "-"));
                // The lookup adds "-" to both sides, so "pt-BR" becomes "pt-br-", which starts
                // with "pt-" and selects Português. "zh-TW" matches only "zh-tw-". If no entry
                // matches, First throws InvalidOperationException and the catch logs it, so no
                // strings file is loaded.
                new cResourceManager(cGlobal.oScanSettings.CurrentLangSettings).LoadStringsFromIni();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : LoadLanguage : Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Loading the form runs LoadMain, which already catches and logs its own exceptions.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                LoadMain();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : frmMain_Load : Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the language menu over the browser, 100 pixels left of its right edge and 20
        /// pixels down, and only while the application is not busy.
        /// </summary>
        public void ShowLanguageList()
        {
            if (cGlobal.isAppBusy() == false)
            {
                cmLanguage.Show(webMainWindow, webMainWindow.Width - 100, 20);
            }
        }

        /// <summary>
        /// This procedure is used to close the program.
        /// </summary>
        public void CloseMain()
        {
            try
            {
                // The live-support nag is hidden on both paths, whether the close then goes ahead
                // or is refused.
                HideLiveSupportNag();

                // With ExitOnClose on, a disabled third tray-menu item is read as "busy", and
                // closing is refused with a message. The count check prevents indexing a menu that
                // has fewer than three items.
                if (cGlobal.oScanSettings.ExitOnClose && (NotifyIconContextMenu.Items.Count > 2) && (NotifyIconContextMenu.Items[2].Enabled == false))
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("APP_BUSY_PLEASE_WAIT"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                this.Close();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : CloseMain : Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the last scan log details, logging any failure, and returns true in every case.
        /// </summary>
        internal bool ShowOnCloseNag()
        {
            bool okToClose= true;
            try
            {
                cGlobal.oScanSettings.ShowLastScanLogDetails();                
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : ShowOnCloseNag : Error : " + ex.Message);
            }
            return okToClose;
        }

        #endregion
    }
}
