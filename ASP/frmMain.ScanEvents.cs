/*
 * Part of the main form that reloads the last scan's saved result log into the scan engine and
 * picks the result, scanner or finish screen from it, handles help-menu choices, and shows offer
 * panels in the main web page. It also handles scan engine events. The initialized event resets
 * counts, threat levels and result lists. Each found event then updates per-category and total
 * counts, sets that category's threat level and adds a row to the scanner web page through
 * UIThread. The finished event clears the scan-started flag. Most methods catch exceptions and
 * write the message to the log file instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using System.Threading;
using System.Management;
using HomeClientExports;
using ScanDll;

using ScanEngine;
using cGlobal = ScanEngine.cGlobal;
using ScanEngine.Core;
using ScanEngine.Utils;
using ScanEngine.RegistryUtils;
using ASP.UserControls;
using libyaraNET;
using Xceed.Zip;
using Xceed.FileSystem;
using ASP.Nags;
using ASP.Forms;

namespace ASP
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// bShowFinishScreen chooses between the finish-cleaned screen and the scanner page when
        /// there is nothing to show. cleanOptional lets the optional-item clean start once results
        /// are on screen. The result list comes from the XML log, not from a running scan.
        /// </summary>
        public void LoadLastScanResults(bool bShowFinishScreen, bool cleanOptional = false)
        {
            bool bContainsItems = false;

            try
            {
                cLastScanLogDetails oLastScanDetail = cGlobal.oScanSettings.ShowLastScanLogDetails();

                bool bIsloadable = false;
                int DidWarning = 0;
                // Only DidWarning is read afterwards: a value of -1 stops the log from being
                // loaded below, which leaves bContainsItems false.
                oHomeUI.DateInStringFormat(oLastScanDetail.LastScanDate, false, out bIsloadable, out DidWarning);

                // The progress window is shown only when the log reports found items, but the
                // finally block closes it on every path.
                if (oLastScanDetail.FoundItem > 0)
                {
                    Progress_Show(cResourceManager.LoadString("frmStatusUI_strLoadResults"));
                }

                oUtils.WriteToFile(string.Format(@"LogPath {0}, Exists {1}", oLastScanDetail.LogPath, System.IO.File.Exists(oLastScanDetail.LogPath)));

                if (!string.IsNullOrEmpty(oLastScanDetail.LogPath) && DidWarning != -1)
                {
                    // Remembers which log the shown results came from; the scan-initialized
                    // handler clears it to empty.
                    m_CurrentLogName = oLastScanDetail.LogPath;

                    Dictionary<string, List<cFoundItems>> s_DFinalResultList = new Dictionary<string, List<cFoundItems>>();
                    // The return value, not the size of the dictionary, decides which screen is
                    // chosen further down.
                    bContainsItems = oSerializer.DeserializeFromXML(ref s_DFinalResultList, oLastScanDetail.LogPath);

                    // ToDictionary gives the engine its own dictionary object; the lists inside
                    // are the same list objects as in the local dictionary.
                    oScannerUI.oScanEngine.DFinalResultList = s_DFinalResultList.ToDictionary(k => k.Key, k => k.Value);
                    // Drops entries whose key equals DLL_PLUGIN_NAME or starts with it followed by
                    // "|". For a plugin name P, keys "P" and "P|a" are removed, while "Pa" is
                    // kept.
                    oScannerUI.oScanEngine.DFinalResultList = oScannerUI.oScanEngine.DFinalResultList.Where(et => !et.Key.StartsWith(cGlobal.DLL_PLUGIN_NAME + "|") && !et.Key.Equals(cGlobal.DLL_PLUGIN_NAME)).ToDictionary(k => k.Key, k => k.Value);
                    //Remove null values
                    oScannerUI.oScanEngine.DFinalResultList.All(et => et.Value.RemoveAll(et1 => et1 == null) >= 0);
                    // The log keeps an item's spyware name only as its entry's key; the clean
                    // (quarantine) files the item under it.
                    oScannerUI.oScanEngine.DFinalResultList.All(et => { et.Value.ForEach(et1 => et1.SpywareName = et.Key); return true; });
                    
                    // Orders entries by DefaultThreatLevels, using 4 for keys that have no level.
                    // OrderBy is stable, so equal levels keep their log order. For example, A at
                    // level 2, B absent and C at level 1 give the order C, A, B.
                    oScannerUI.oScanEngine.DFinalResultList = oScannerUI.oScanEngine.DFinalResultList.OrderBy(t => oScannerUI.oScanEngine.DefaultThreatLevels.ContainsKey(t.Key) ? oScannerUI.oScanEngine.DefaultThreatLevels[t.Key] : (short)4).ToDictionary(k => k.Key, k => k.Value);

                    // Counts keys ending in DUMMY_FILE_NAME followed by EXCEPTIONS_FILE_NOTE with
                    // its first character removed and upper-cased in the current culture.
                    int nDummyFileCount = oScannerUI.oScanEngine.DFinalResultList.Count(et => et.Key.EndsWith(cGlobal.DUMMY_FILE_NAME + cGlobal.EXCEPTIONS_FILE_NOTE.Substring(1).ToUpper(CultureInfo.CurrentCulture)));
                    // True only when the list has entries and none of them is such a key.
                    bool bTryWashAndWipe = ((oScannerUI.oScanEngine.DFinalResultList.Count > 0) && (nDummyFileCount == 0));

                    // Writes the flag as a DWORD of 1 or 0 under HKCU_ASO_PATH in the current
                    // user's hive, and only when SYNC_ASOSP_WITH_ASP is set.
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        //Tells Scan History if files found
                        Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), "TryWashAndWipe", Convert.ToInt32(bTryWashAndWipe), Microsoft.Win32.RegistryValueKind.DWord);
                    }

                    // Clearing the local dictionary leaves the engine's copy and its entries
                    // untouched, because that copy is a separate dictionary object.
                    s_DFinalResultList.Clear();
                    s_DFinalResultList = null;
                }

                // Three outcomes are possible. With items and a nonzero total, the results page is
                // shown. With items but a zero total, the scanner page or finish screen is shown,
                // depending on bShowFinishScreen. With no items, a deep-scan scanner page or the
                // finish screen is shown.
                if (bContainsItems)
                {
                    //Set all counts based on found lists
                    SetAllCounts();
                    // The pages show the objects scanned and the time of the scan in the log.
                    oScannerUI.oScanEngine.FileScanCount = oLastScanDetail.ObjectScanned;
                    // TotalItemCount, tested next, is read only after SetAllCounts has run on the
                    // loaded list.
                    oScannerUI.TimeElapsed = oLastScanDetail.TimeElapsed;

                    if (oScannerUI.TotalItemCount > 0)
                    {
                        // Both web pages are refreshed through UIThread so that their documents
                        // are touched from the control's own thread.
                        webMainWindow.UIThread(() => webMainWindow.RefreshWebpage());
                        oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.InitWebpage());
                        // The results are shown on the result screen, the one the result-screen
                        // command looks for in front.
                        this.UIThread(GotoResultPage);

                        // The window is brought forward unless the silent power bundle flag is
                        // set.
                        if (!cGlobal.m_bSilentPowerBundle)
                        {
                            ShowWindow();
                        }

                        // Both the parameter and CLEAN_OPTIONAL_ITEMS must be true; the called
                        // method checks the global flag again.
                        if (cleanOptional && cGlobal.CLEAN_OPTIONAL_ITEMS)
                        {
                            CleanIfOptionalItemsDetected();
                        }
                    }
                    else if(!bShowFinishScreen)
                    {
                        //there are no entries in the last scans results
                        ShowScanner(false);
                    }
                    else
                    {
                        ShowFinshCleanedScreen();
                    }
                }
                else if (!bShowFinishScreen)
                {
                    //Just show the normal scanner page
                    oScannerUI.UseCustomScanSettings = false;
                    // Turns custom settings off and sets DeepScan before the scanner page is
                    // shown, so the page starts from that scan type.
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                    ShowScanner(false);
                }
                else
                {
                    ShowFinshCleanedScreen();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the form's name; the finally block still closes the
                // progress window.
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
            finally
            {
                Progress_Close();
            }
        }

        /// <summary>
        /// Does nothing while the updater runs or a scan has started. Otherwise it reuses the help
        /// form, or builds a new one when none exists or the old one is disposed, and places it at
        /// an offset of 575 by 48 from the main form.
        /// </summary>
        public void FrmShowHelp()
        {
            try
            {
                if (!cGlobal.b_UPDATER_RUNNING && !cGlobal.b_SCAN_STARTED)
                {
                    if (ofrmHelp == null || ofrmHelp.IsDisposed)
                    {
                        ofrmHelp = new frmHelp();

                        // The CloseMe handler is attached once for each new help form instance, so
                        // a reused form does not get a second subscription.
                        ofrmHelp.oOpenForm_CloseMe_Event += new frmHelp.delOpenForm(ofrmHelp_oOpenForm_CloseMe_Event);

                        ofrmHelp.Owner = this;
                    }
                    // Owner is set again on every call, so a reused form is also owned by this
                    // window.
                    ofrmHelp.Owner = this;

                    ofrmHelp.Location = new Point(Location.X + 575, this.Location.Y + 48);
                    ofrmHelp.Show(this);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }
        
        /// <summary>
        /// Closes the help form first and then acts on the chosen menu item. The dialogs are shown
        /// through Progress_Show(form, true), followed by Progress_Close.
        /// </summary>
        public void ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem eFromNo)
        {
            try
            {
                if (ofrmHelp != null && !ofrmHelp.IsDisposed)
                {
                    ofrmHelp.Close();
                }

                switch (eFromNo)
                {
                    case cEnums.eOpenHelpMenuItem.HelpFile:
                        // Opens the help file path, which is built by CombineUrl_new.
                        Process.Start(cGlobal.CombineUrl_new(cGlobal.ASP_CHM_PATH, true));
                        break;
                    case cEnums.eOpenHelpMenuItem.RegistrationDialog:
                        Form oFrmMain = this;
                        frmRegisterNag oRegisternag = new frmRegisterNag(ref oFrmMain);

                        Progress_Show(oRegisternag, true);
                        Progress_Close();

                        // The registration dialog reports whether a restart is needed;
                        // RestartApplication then refreshes the UI for a registered, unexpired
                        // copy.
                        if (oRegisternag.RestartApplication)
                        {
                            RestartApplication();
                        }
                       
                        break;
                    case cEnums.eOpenHelpMenuItem.AboutDialog:
                        frmAboutUs oAboutus = new frmAboutUs();
                        oAboutus.ShowRegistrationForm = false;

                        Progress_Show(oAboutus, true);
                        Progress_Close();

                        // The About dialog can ask for the registration form. This method then
                        // calls itself with RegistrationDialog; by then the help form is already
                        // closed, so the close step is skipped.
                        if (oAboutus.ShowRegistrationForm)
                        {
                            ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog);
                        }
                        break;
                    case cEnums.eOpenHelpMenuItem.UpdateDialog:
                        // The update check starts only when the worker is idle. It passes true as
                        // its argument and clears StartScanAfterUpdate so that no scan follows the
                        // update.
                        if (!oBgCheckForUpdate.IsBusy)
                        {
                            oSettingsUI.StartScanAfterUpdate = false;
                            oBgCheckForUpdate.RunWorkerAsync(true);
                        }
                        break;
                    case cEnums.eOpenHelpMenuItem.CompanyWebsite:
                        // Mono's shell execute opens no web address itself; off Windows the
                        // desktop's xdg-open is given it.
                        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                        {
                            Process.Start("xdg-open", cGlobal.COMPANY_WEBSITE);
                        }
                        else
                        {
                            Process.Start(cGlobal.COMPANY_WEBSITE);
                        }
                        break;
                    case cEnums.eOpenHelpMenuItem.SendFeedback:
                        // Opens the feedback form with no item and the SubmitSample feedback type.
                        frmSubmitFeedback oFrm = new frmSubmitFeedback(null, cEnums.eFeedbackType.SubmitSample);
                        Progress_Show(oFrm, true);
                        Progress_Close();
                        break;
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }
       
        //check for valid existing reg keys
        public void ShowPowerBundleTab()
        {
            try
            {
                // The power bundle panel is considered first, and only when the bundle is not
                // installed, ASO is absent and the feature is enabled. The ASO offer is shown only
                // when that first test fails. If the first test passes but everything is
                // registered, neither panel is shown.
                if (!cGlobal.oScanSettings.IsPowerBundleInstalled() && !oUtils.DoesASOExists() && cGlobal.POWER_BUNDLE_ENABLED)
                {
                    cEnums.PBInstalledState RCPInstalled = cEnums.PBInstalledState.NotInstalled;
                    cEnums.PBInstalledState ADUInstalled = cEnums.PBInstalledState.NotInstalled;

                    int RCPVer = 0;
                    int ADUVer = 0;

                    cGlobal.oScanSettings.GetRCPDetails(out RCPInstalled, out RCPVer);
                    cGlobal.oScanSettings.GetADUDetails(out ADUInstalled, out ADUVer);

                    // Any one of these shows the panel: RCP not Registered, ADU not Registered,
                    // the product not registered, or its registration expired.
                    if (RCPInstalled != cEnums.PBInstalledState.Registered || ADUInstalled != cEnums.PBInstalledState.Registered || !cGlobal.cRegDetails.IsRegistered || cGlobal.cRegDetails.IsExpired)
                    {
                        webMainWindow.UIThread(() =>
                        {
                            // The element style is set through UIThread because the document
                            // belongs to the browser control.
                            webMainWindow.Document.GetElementById("divPowerBundle150").Style = "Display:block";
                        });
                    }
                }
                else if (!oUtils.DoesASOExists() && cGlobal.ASO_ENABLED && oUtils.ShowASOOffer())
                {
                    webMainWindow.UIThread(() =>
                    {
                        webMainWindow.Document.GetElementById("divaso150").Style = "Display:block";
                    });
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        public void RestartApplication()
        {
            try
            {
                string strArmUID = string.Empty;
                // Arm status is refreshed on every call. All other steps run only for a
                // registered, unexpired copy.
                Program.GetArmStatus(false, ref strArmUID, "");

                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    try
                    {
                        // The "it" language shows divBuyNow250 through UIThread, and other
                        // languages show divBuyNow150 directly. Any failure here is swallowed by
                        // the empty catch, so the rest of the restart still runs.
                        if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "it")
                        {
                            webMainWindow.UIThread(() => webMainWindow.Document.GetElementById("divBuyNow250").Style = "Display:Block");
                        }
                        else
                        {
                            webMainWindow.Document.GetElementById("divBuyNow150").Style = "Display:Block";
                        }
                     }
                    catch (Exception) { }

                    webMainWindow.UIThread(() => webMainWindow.RefreshWebpage());

                    ShowPowerBundleTab();

                    // The screen is changed only when the app is not busy: saved results are
                    // reloaded if the engine found items, otherwise the FreeShield splash is
                    // shown.
                    if (!cGlobal.isAppBusy())
                    {
                        if (oScannerUI.oScanEngine.TotalItemsFound > 0)
                        {
                            LoadLastScanResults();
                        }
                        else
                        {
                            ShowScreen(SplashScreens.FreeShield, 1);
                        }
                    }

                    // With AutoSendLogs on, activation details are sent; the returned message is
                    // not used.
                    if (cGlobal.oScanSettings.AutoSendLogs)
                    {
                        cServiceManager objSrvManager = new cServiceManager();

                        string strLastMsg = string.Empty;
                        objSrvManager.SendActiviationDetails(out strLastMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        #region Events
        private void oScanEngine_oShowScanFinishedEvent(bool bStarted)
        {
            // Clearing the flag lets FrmShowHelp open the help form again after the scan.
            cGlobal.b_SCAN_STARTED = false;
            oScanStatus.LoadAllDetails();
        }

        private void oScanEngine_oShowScanInitializedEvent(bool bStarted)
        {
            try
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: oScanEngine_oShowScanInitializedEvent() Entering", Name));
                bShowNormalNagOnly = false;

                // No log is tied to the new scan until results are loaded again.
                m_CurrentLogName = string.Empty;

                //Set all threat levels
                oScannerUI.CookieThreatLevel = oScannerUI.FileThreatLevel = oScannerUI.MemoryThreatLevel = oScannerUI.RegistryThreatLevel = oScannerUI.WindowsSettingsThreatLevel = 0;
                //Set all counts to 0
                oScannerUI.TotalCookiesFound = oScannerUI.TotalFilesFound = oScannerUI.TotalMemoryFound = oScannerUI.TotalRegistryFound = oScannerUI.TotalWindowsSettingsFound = oScannerUI.TotalItemCount = 0;
                oScannerUI.oScanEngine.FileScanCount = 0;

                // The list may be null before any scan or load. Here it is cleared in place,
                // whereas LoadLastScanResults replaces it with a new dictionary.
                if (oScannerUI.oScanEngine.DFinalResultList != null)
                {
                    oScannerUI.oScanEngine.DFinalResultList.Clear();
                }

                //Clear internal storages for all detections
                oScannerUI.oScanEngine.ResetAllResults();

                //Clear webpage
                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.InitWebpage());

                //if scan manually stopped in between a scan earlier, we wont show the logoff message next time
                cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE = false;

                // The flag is set last, after all resets. If a reset throws, the catch logs the
                // error and the flag keeps its old value.
                cGlobal.b_SCAN_STARTED = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts only items that are not Skipped, yet adds a row for every item. The cookie threat
        /// level is overwritten with the latest item's level, unlike the file and registry
        /// handlers, which keep the lowest nonzero level.
        /// </summary>
        private void oScanEngine_oCookieFoundEventArgs(int nCookieFound, ref cFoundItems oRefFoundCookie, string sKey)
        {
            try
            {
                //Only increment treat counts if item is not  skipped
                //Note: We are not counting items that are set as skipped
                if (oRefFoundCookie.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalCookiesFound++;
                    oScannerUI.TotalItemCount++;
                }

                // A ref parameter cannot be captured by a lambda, so the item is copied to a local
                // before being passed to UIThread.
                cFoundItems oFoundCookie = oRefFoundCookie;

                //Set cookie threat level
                oScannerUI.CookieThreatLevel = oFoundCookie.ThreatLevel;
                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.AddRows(oFoundCookie, cGlobal.IN_STEALTH_MODE));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts items that are not Skipped. A FilePaths item whose name is already in
        /// oFoundItemsByName with FoundCount 1 has its counts undone, is marked IsbSkipped and gets
        /// no row. At FoundCount above 1 with IsbSkipped set, the mark is cleared and counts rise
        /// once more. Example: a first hit at count 1 nets 0 and is hidden; a second hit at count 2
        /// nets +2 and is shown.
        /// </summary>
        private void oScanEngine_oFileFoundEventArgs(int nFileFound, ref cFoundItems oRefFoundFile, ulong sKey)
        {
            try
            {
                //Only increment treat counts if item is not  skipped
                //Note: We are not counting items that are set as skipped
                bool bDontAddToList = false;
                cFoundItems oFoundFile = oRefFoundFile;

                if (oRefFoundFile.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalFilesFound++;
                    oScannerUI.TotalItemCount++;

                    if ((oRefFoundFile.FoundType == cEnums.eDbType.FilePaths) && oScannerUI.oScanEngine.oFoundItemsByName.ContainsKey(oRefFoundFile.SpywareName))
                    {
                        if (oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].FoundCount == 1)
                        {
                            bDontAddToList = true;
                            oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped = true;
                            oScannerUI.TotalFilesFound--;
                            oScannerUI.TotalItemCount--;
                        }
                        else if (oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].FoundCount > 1 && oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped)
                        {
                            oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped = false;
                            oScannerUI.TotalFilesFound++;
                            oScannerUI.TotalItemCount++;
                        }
                    }
                }

                if (!bDontAddToList)
                {
                    //Set file threat level
                    if (oScannerUI.FileThreatLevel > oRefFoundFile.ThreatLevel || oScannerUI.FileThreatLevel == 0)
                    {
                        oScannerUI.FileThreatLevel = oRefFoundFile.ThreatLevel;
                    }

                    oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.AddRows(oFoundFile, cGlobal.IN_STEALTH_MODE));

                    // Reports the item's display value and the running total to HomeClient as a
                    // status update. Only file hits send this; memory hits do not.
                    HomeClient.RpcSetProgress_(0, SCAN_DLL_SCAN_ACTIONS.SPYWARE_ACTION_UPDATE_STATUS, oFoundFile.DisplayValue, "", oScannerUI.TotalItemCount, 0, 0);
                }

                oFoundFile = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Follows the same counting, hiding and lowest-nonzero threat-level rules as the file
        /// handler, but on the memory counters. Unlike the file handler, it sends no progress
        /// update to HomeClient.
        /// </summary>
        private void oScanEngine_oMemoryFoundEventArgs(int nMemoryFound, ref cFoundItems oRefFoundFile, ulong sKey)
        {
            try
            {
                //Only increment treat counts if item is not  skipped
                //Note: We are not counting items that are set as skipped
                bool bDontAddToList = false;
                cFoundItems oFoundFile = oRefFoundFile;

                if (oRefFoundFile.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalMemoryFound++;
                    oScannerUI.TotalItemCount++;

                    if ((oRefFoundFile.FoundType == cEnums.eDbType.FilePaths) && oScannerUI.oScanEngine.oFoundItemsByName.ContainsKey(oRefFoundFile.SpywareName))
                    {
                        if (oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].FoundCount == 1)
                        {
                            bDontAddToList = true;
                            oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped = true;
                            oScannerUI.TotalMemoryFound--;
                            oScannerUI.TotalItemCount--;
                        }
                        else if (oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].FoundCount > 1 && oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped)
                        {
                            oScannerUI.oScanEngine.oFoundItemsByName[oRefFoundFile.SpywareName].IsbSkipped = false;
                            oScannerUI.TotalMemoryFound++;
                            oScannerUI.TotalItemCount++;
                        }
                    }
                }

                if (!bDontAddToList)
                {
                    if (oScannerUI.MemoryThreatLevel > oRefFoundFile.ThreatLevel || oScannerUI.MemoryThreatLevel == 0)
                    {
                        oScannerUI.MemoryThreatLevel = oRefFoundFile.ThreatLevel;
                    }

                    oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.AddRows(oFoundFile, cGlobal.IN_STEALTH_MODE));
                }
                oFoundFile = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts items that are not Skipped and keeps the lowest nonzero registry threat level. It
        /// adds a row for every item, including skipped ones.
        /// </summary>
        private void oScanEngine_oRegistryFoundEventArgs(int nRegistryFound, ref cFoundItems oRefFoundFile, string sKey)
        {
            try
            {
                //Only increment treat counts if item is not  skipped
                //Note: We are not counting items that are set as skipped
                if (oRefFoundFile.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalRegistryFound++;
                    oScannerUI.TotalItemCount++;
                }

                cFoundItems oFoundFile = oRefFoundFile;

                //Set registry threat level
                if (oScannerUI.RegistryThreatLevel > oRefFoundFile.ThreatLevel || oScannerUI.RegistryThreatLevel == 0)
                {
                    oScannerUI.RegistryThreatLevel = oRefFoundFile.ThreatLevel;
                }

                cEnums.eScanArea nDisplayType = oFoundFile.FoundArea;

                if (nDisplayType == cEnums.eScanArea.RegistryValueData)
                {
                    nDisplayType = cEnums.eScanArea.Registry;
                }

                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.AddRows(oFoundFile, cGlobal.IN_STEALTH_MODE));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Every setting is counted, with no skipped check, and the level is fixed at 4. The row
        /// uses the registry-details AddRows overload, which takes no stealth flag.
        /// </summary>
        private void oScanEngine_oWinSettingsFoundEventArgs(int nWinSettingsFound, ref cRegistryDetails oRegistryFound)
        {
            try
            {
                oScannerUI.TotalWindowsSettingsFound++;
                oScannerUI.TotalItemCount++;
                cRegistryDetails oFoundSetting = oRegistryFound;
                oScannerUI.WindowsSettingsThreatLevel = 4;

                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.AddRows(oFoundSetting));
                // Blocks the calling thread for 200 ms for each found setting, so ten settings add
                // two seconds.
                Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}\r\n Message: {1}", Name, ex.Message));
            }
        }

        void oScanEngine_oShowScanResultProgressEvent(cFoundItems oFoundItems)
        {
        }

        private void oScanEngine_oAddtoIgnoreList_UpdatingEvent(string sMessage)
        {
        }

        private void oScanEngine_oRemoveFromIgnoreList_UpdatingEvent(string sMessage)
        {
        }

        /// <summary>
        /// Returns true only when the user answers Yes in a Yes/No box titled with the product
        /// name.
        /// </summary>
        public bool oScanEngine_oAskForConfirmationEvent(string sQuestion)
        {
            try
            {
                if (MessageBoxEx.Show(sQuestion, oUtils.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On failure the error goes to the console, not the log file. Both question flags
                // are cleared, and false is returned, so a failure counts as No.
                Console.WriteLine("oScanEngine_oAskForConfirmationEvent:{0}", ex.Message);
                isQuestionAsked = false;

                if (IncreaseQuestionCount)
                {
                    IncreaseQuestionCount = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false at once when CLEAN_OPTIONAL_ITEMS is off. Otherwise it counts result
        /// entries, not items, that hold at least one item of threat type Other. For entries A
        /// holding [Other, X] and B holding [X], the count is 1, so the optional cleaner starts and
        /// true is returned.
        /// </summary>
        public bool CleanIfOptionalItemsDetected()
        {
            if (!cGlobal.CLEAN_OPTIONAL_ITEMS)
            {
                return false;
            }

            bool bOptionalItems = false;

            //Search for optional items only
            int nOptionalItemsCount = oScannerUI.oScanEngine.DFinalResultList.Count(et => et.Value.Any(et1 => et1.ThreatType == cEnums.eThreatType.Other));

            if (cGlobal.CLEAN_OPTIONAL_ITEMS && nOptionalItemsCount > 0)
            {
                oBgCleanerOptional.RunWorkerAsync();
                bOptionalItems = true;
            }

            return bOptionalItems;
        }
        #endregion
    }
}
