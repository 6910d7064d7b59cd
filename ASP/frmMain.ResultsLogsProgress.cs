/*
 * Handles the end of a scan and the progress shown while it runs, and sends scan logs in the
 * background. When a scan finishes, the results are sorted, rendered into the results browser,
 * saved as a log file and recorded in the settings database; the background worker may then be
 * started to upload logs. The worker compares the newest stored log with the older ones so that
 * only items not seen before are uploaded. Progress events from the scan engine update the scanner
 * screen and, when RPC is on, the HomeClient state. Smaller parts handle the live support nag on
 * the title label, the transparent progress overlay and the three-frame tray icon animation.
 */
#region "Imports"
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Timers;
using System.Web.Services;
using System.Windows.Forms;
using ASP.UserControls;
using BrowserCleaner;
using HomeClientExports;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Task = Microsoft.Win32.TaskScheduler.Task;

#endregion

namespace ASP
{
    public partial class frmMain
        : Form
    {
        #region "CallBack functions and Methods"

        /// <summary>
        /// Event Handler for OnScanCompleted.
        /// </summary>
        private void oScanEngine_oScanResultLoadCompleteEvent(string oMessage)
        {
            // Any exception escaping the steps below goes to the outer catch, which only logs it
            // and skips every step after the one that failed.
            try
            {
                //calling for formatting 

                oScannerUI.oScanEngine.DFinalResultList =
                    oScannerUI.oScanEngine.DFinalResultList.OrderBy(v => v.Value.Max(c => c.ThreatLevel))
                        .ToDictionary(pair => pair.Key, pair => pair.Value);



                // UIThread runs the assignment on the control's own thread, because this event can
                // arrive on a scan thread and the browser may only be changed from the thread that
                // created it.
                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.DocumentText = oScannerUI.LoadResult(oScannerUI.oScanEngine.DFinalResultList));


                // The timestamp names the log; hh is a 12-hour clock with no AM or PM marker, so
                // two scans twelve hours apart on the same day get the same name. The log is
                // written where SaveLastScanLogDetails records it (the log folder, ".dat"), so the
                // last results can be read back from there.
                m_CurrentLogName = Path.Combine(oUtils.getUserAppDataLogPath(), "CurrentLog_" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".dat");

                // The file is written before its name is recorded below, so the recorded log path
                // points at a file that already exists.
                oSerializer.SerializeToXML(oScannerUI.oScanEngine.DFinalResultList, m_CurrentLogName);

                // This runs before the background worker is started below, so any database read
                // the worker makes happens after this save.
                cGlobal.oScanSettings.SaveLastScanLogDetails(m_CurrentLogName, oScannerUI.TotalItemCount, 0,
                    cGlobal.cRegDetails.IsRegistered, oScannerUI.TotalThreatLevel, oScannerUI.oScanEngine.FileScanCount,
                    oScannerUI.TimeElapsed);


                // Logs are only uploaded automatically when the process was started with one of
                // these two command-line arguments.
                if (cGlobal.GetCommandLineArgs().Contains("ASPUpdated") || cGlobal.GetCommandLineArgs().Contains("QUARExcluded"))
                {
                    // RunWorkerAsync throws if the worker is still busy from an earlier run; that
                    // exception lands in the outer catch and skips the rest of this handler.
                    obgSendLogs.RunWorkerAsync(); // to send logs in background
                }

                oScannerUI.webScaner.UIThread(() => oScannerUI.webScaner.Visible = true);


                // On the window's thread, as the settings database's connection is shared with
                // the screens there.
                this.UIThread(() => cGlobal.oRegSettings.SaveSettings());

                // A separate try keeps an RPC failure from stopping the UI and toast steps that
                // follow.
                try
                {
                    uint oHandle = 0;
                    // Handle is read on the window's thread and copied out through the closure,
                    // because reading it from another thread is not allowed in Windows Forms.
                    this.UIThread(() => oHandle = (uint)Handle);

                    //SetProgress
                    HomeClient.RpcSetProgress_(0, HomeClient.RPC_PSTATES.RPC_PSTATE_STOPPING, oMessage, string.Empty, oScannerUI.TotalItemCount, 0, 0);

                    //SetStateInfo

                    HomeClient.RpcSetStateInfo_(oHandle, HomeClient.RPC_STATES.RPC_STATE_SCANNED,
                        HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
                }

                // Called here only after the log and settings are saved.
                UpdateUI(oMessage, true);

                // The scan-started flag is cleared only after the results are saved and the RPC
                // state is set to scanned.
                cGlobal.b_SCAN_STARTED = false;

                //Below condition has been added to show normal nag on UI after scan is completed
                //when application is not silently.

                var itemcount =
                    oScannerUI.oScanEngine.DFinalResultList.Count(v => v.Value.Exists(c => c.ThreatLevel == 0));

                // The flag is true only when there are results and no key holds an item with
                // ThreatLevel 0. For example, three keys with no level-0 item give itemcount 0 and
                // true, one level-0 item anywhere gives false, and an empty result list gives
                // false.
                bShowNormalNagOnly = oScannerUI.oScanEngine.DFinalResultList.Count > 0 && itemcount == 0;

                // The value is written as a DWORD of 1 or 0 so that the other program can read it.
                if (cGlobal.SYNC_ASOSP_WITH_ASP)
                {
                    //set value to be read by ASOSP
                    Registry.SetValue(String.Format(@"{0}\{1}", Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH),
                        "ScanCompletedWithNoThreat", Convert.ToInt32(bShowNormalNagOnly), RegistryValueKind.DWord);
                }

                // A normal run shows the window. A silent power bundle run that is a silent app
                // shows a toast. Any other silent run exits only if the scan was stopped.
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    ShowWindow();
                }
                else
                {
                    // The busy flag is cleared before the toast is shown.
                    if (cGlobal.m_bSilentApp)
                    {
                        //Set this property to false to tell watcher that ASI is finshied working
                        if (cGlobal.m_bIsAppBusy)
                        {
                            cGlobal.m_bIsAppBusy = false;
                        }

                        // The normal toast is used only for English; any other language gets the
                        // full result toaster even when no threat was found.
                        if (bShowNormalNagOnly && cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                        {
                            bShowNormalNagOnly = true;
                            ShowResultToasterNormal();
                        }
                        else
                        {
                            ShowResultToaster();
                        }
                    }
                    else
                    {
                        if (oScannerUI.BStop)
                        {
                            // Environment.Exit ends the process at once with exit code 1 after
                            // Application.Exit has asked the forms to close.
                            Application.Exit();
                            Environment.Exit(1);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the BackgroundWorker's thread, so every failure is caught and logged here rather
        /// than raised to the UI.
        /// </summary>
        private void obgSendLogs_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Only items new since the older stored logs are uploaded. An empty dictionary
                // skips the upload, while the AV details further down are still handled.
                var dLogs = CompareCurrentLogWithOldLogs();

                var sStartupManagerXMLData = string.Empty;
                var sAddonsXmlData = string.Empty;

                if (dLogs.Count > 0)
                {
                    if (cGlobal.oScanSettings.AutoSendLogs)
                    {
                        if (cGlobal.BROWSER_CLEANER_LOGS_ENABLED)
                        {
                            try
                            {
                                // The add-ons form is created here only to run its scan, and is
                                // disposed once the XML has been read.
                                var ofrmbc = new frmAddonsNewUI();
                                sAddonsXmlData = ofrmbc.ScanAddons(false, false);
                                ofrmbc.Dispose();
                            }
                            catch (Exception ex)
                            {
                                // A failed add-ons scan leaves sAddonsXmlData empty, and the log
                                // is still sent without it.
                                oUtils.WriteToFile("Addons data loading failed : " + ex.Message);
                            }

                        }

                        if (cGlobal.STARTUP_MANAGER_LOGS_ENABLED)
                        {
                            sStartupManagerXMLData = oStartupManagerUI.GenerateStartupManagerLogXML();
                        }

                        // The upload file takes the current log's full name plus ".xml", so a name
                        // ending in ".dat" becomes ".dat.xml" in the same folder.
                        var sLogFiletoSend = m_CurrentLogName + ".xml";

                        oSerializer.SerializeToXML(dLogs, sLogFiletoSend);


                        var oWebService = new cServiceManager();
                        var sMessage = string.Empty;

                        // The upload also receives the scanner's stop flag and the add-ons and
                        // startup XML strings, each of which may be empty.
                        oWebService.SendLogViaWebService(sLogFiletoSend, out sMessage, oScannerUI.BStop,
                            sAddonsXmlData, sStartupManagerXMLData);

                        //Delete the file after Sending through Webservice
                        try
                        {
                            var strPath = sLogFiletoSend;

                            // A bare file name is resolved against the user log folder, and a path
                            // with no extension gets ".xml", so the delete targets the same name
                            // the upload used.
                            if (!strPath.Contains("\\"))
                            {
                                strPath = Path.Combine(oUtils.getUserAppDataLogPath(), sLogFiletoSend);
                            }

                            if (string.IsNullOrEmpty(Path.GetExtension(strPath)))
                            {
                                strPath += ".xml";
                            }

                            if (File.Exists(strPath))
                            {
                                File.Delete(strPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
                        }
                    }
                }

                //SEnd AV Information for automatic deploy
                if (cGlobal.oScanSettings.AutoSendLogs &&
                    (cGlobal.GetCommandLineArgs().Contains("ASPUpdated") || cGlobal.GetCommandLineArgs().Contains("-h")))
                {
                    // Sent whenever auto-send is on and the process was started with "ASPUpdated"
                    // or "-h", whether or not any new log items were found above.
                    var oAntiVirusDetails = new cAntiVirusDetails();
                    var objMalwareBytes = oAntiVirusDetails.getMBMDetails();
                    if (objMalwareBytes != null)
                    {
                        var objAV =
                            oSerializer.SerializeObjectToXML(objMalwareBytes,
                                false);

                        var oWebService = new cServiceManager();
                        var sMessage = string.Empty;

                        oWebService.Send_AV_LogViaWebService(objAV, out sMessage);
                    }
                    else
                    {
                        // A null result from the details lookup is only logged and nothing is
                        // sent.
                        oUtils.WriteToFile(string.Format("{0} Error : Unable to get Details", Name));
                    }
                }
                else
                {
                    oUtils.WriteToFile(string.Format("{0} Error : Automatically send Log False", Name));
                }

                dLogs = null;

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        private void obgSendLogs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        /// <summary>
        /// Compare the Current Scanned Log with the old Log Entries in the database 
        /// To get the unique item that has been found 
        /// as we now want to send the Unique Log information only to the server.
        /// </summary>
        /// <returns>Items in the log</returns>
        public Dictionary<string, List<cFoundItems>> CompareCurrentLogWithOldLogs()
        {
            // Created before the try so that a failure part way through returns whatever keys were
            // already added instead of null.
            Dictionary<string, List<cFoundItems>> dLogs = new Dictionary<string, List<cFoundItems>>();
            try
            {
                cFileCacheManager oFileCache;

                var dOldLogs = new Dictionary<string, List<cFoundItems>>();
                var dOldLogItems = new Dictionary<string, List<cFoundItems>>();

                //Get Old Logs from Database


                var ds = cGlobal.oScanSettings.ShowAllLogDetails();

                //Add the Latest Log
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The LogOut column holds a serialized result dictionary. Row 0 is the log
                    // checked for new items, and every later row counts as an older log.
                    var sXml = ds.Tables[0].Rows[0]["LogOut"].ToString();

                    oSerializer.DeserializeFromXML(ref dOldLogItems, sXml);

                    dOldLogItems.All(x =>
                    {
                        x.Value.ForEach(y =>
                        {
                            y.AlreadyExistsInPreviousLog = 0;
                        });
                        return false;
                    });
                }

                //Add Older Logs

                if (ds.Tables[0].Rows.Count > 1)
                {
                    // A row that fails to deserialize is logged and skipped, and the remaining
                    // rows are still merged.
                    for (int i = 1; i < ds.Tables[0].Rows.Count; i++)
                    {
                        try
                        {
                            var sXml = ds.Tables[0].Rows[i]["LogOut"].ToString();

                            var objLogInfo = new Dictionary<string, List<cFoundItems>>();
                            oSerializer.DeserializeFromXML(ref objLogInfo, sXml);

                            objLogInfo.All(x =>
                            {
                                x.Value.ForEach(y =>
                                {
                                    y.AlreadyExistsInPreviousLog = 1;
                                });
                                return false;
                            });

                            // Merges this row into the running set of older logs by key, appending
                            // lists when a key repeats. For example, {A:[x]} merged with {A:[y],
                            // B:[z]} gives {A:[x,y], B:[z]}. The lists from earlier rows are
                            // reused and grow in place.
                            dOldLogs = dOldLogs.Concat(objLogInfo).Aggregate(new Dictionary<string, List<cFoundItems>>(),
                                (d, p) =>
                                {
                                    if (d.ContainsKey(p.Key))
                                    {
                                        d[p.Key].AddRange(p.Value);
                                    }
                                    else
                                    {
                                        d.Add(p.Key, p.Value);
                                    }
                                    return d;
                                });
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
                        }
                    }

                }

                // One cache manager serves every file-cache lookup in the loop below.
                oFileCache = new cFileCacheManager();

                // For example, if the newest log has A:[p,q] and the older logs have A:[q], only
                // [p] is kept for A. A key that appears only in the newest log keeps all of its
                // items.
                foreach (var oItem in dOldLogItems)
                {
                    if (dOldLogs.ContainsKey(oItem.Key))
                    {
                        // Except relies on cFoundItems' own equality to decide which items count
                        // as already seen, and it also drops repeats within the newest list.
                        var newList = oItem.Value.Except(dOldLogs[oItem.Key]).ToList();

                        if (newList.Count > 0)
                        {
                            // Items detected only by application-directory time match are never
                            // uploaded.
                            newList.RemoveAll(
                                x => x.oDetectionType == cEnums.DetectionType.ApplicationDirectoryTimeMatch);
                            newList.ForEach((y =>
                            {
                                try
                                {
                                    // Only items not yet checked or of unknown status are looked
                                    // up. A hit in the file cache marks the item infected with a
                                    // detection-name response before it is uploaded.
                                    if ((y.FileStatus == cEnums.fileStatus.NotChecked ||
                                         y.FileStatus == cEnums.fileStatus.Unknown))
                                    {
                                        //Check if file is in the File Cache
                                        if (oFileCache.IsFileExistInCache(y.sPath))
                                        {
                                            y.ServerResponseStatus = cEnums.ServerResponseStatus.DetectionName;
                                            y.FileStatus = cEnums.fileStatus.Infected;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
                                }
                            }));

                            // Filtering can empty the list, and an empty list is not added, so
                            // keys with nothing new are left out.
                            if (newList.Count > 0)
                            {
                                dLogs.Add(oItem.Key, newList);
                            }
                        }
                    }
                    else
                    {
                        // Copies the list so that RemoveAll does not shrink the deserialized
                        // newest log. The cFoundItems objects are still shared, so the status
                        // changes below also appear on them.
                        var oTempList = new List<cFoundItems>(oItem.Value);
                        oTempList.RemoveAll(
                            x => x.oDetectionType == cEnums.DetectionType.ApplicationDirectoryTimeMatch);
                        oTempList.ForEach((y =>
                        {
                            try
                            {
                                if ((y.FileStatus == cEnums.fileStatus.NotChecked ||
                                     y.FileStatus == cEnums.fileStatus.Unknown))
                                {
                                    //Check if file is in the File Cache
                                    if (oFileCache.IsFileExistInCache(y.sPath))
                                    {
                                        y.ServerResponseStatus = cEnums.ServerResponseStatus.DetectionName;
                                        y.FileStatus = cEnums.fileStatus.Infected;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
                            }
                        }));

                        // Unlike the branch above, this key is added even if filtering left its
                        // list empty.
                        dLogs.Add(oItem.Key, oTempList);
                    }
                }

                oFileCache = null;
                dOldLogs = null;
                return dLogs;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
            return dLogs;
        }

        /// <summary>
        /// Returns default(T) for null. Otherwise the object is written to memory and read back
        /// with DataContractSerializer, so its runtime type must be data-contract serializable.
        /// </summary>
        public T DeepCopy<T>(T from)
        {
            if (from == null)
            {
                return default(T);
            }
            using (var stream = new MemoryStream())
            {
                // Uses the runtime type so a derived object round-trips as itself. The item quota
                // is int.MaxValue so large graphs are not cut off, and preserveObjectReferences is
                // true so shared or circular references are copied as references instead of
                // failing.
                var serializer = new DataContractSerializer(from.GetType(), null, int.MaxValue, false, true, null);
                serializer.WriteObject(stream, from);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// This initialize event fires before the scan result events.
        /// </summary>
        private void oScanEngine_oInitializeScanResultEvent(string oMessage)
        {
            UpdateUI(oMessage, true);
            //First to initialize Then Scan Result Events fires.
        }

        private void oScanEngine_oShowUpdateProgress(cProgressArgs oScanProgressClass)
        {
            DisplayStatus(oScanProgressClass);
        }

        private void oScanEngine_oShowScanProgress(cProgressArgs oProgress)
        {
            DisplayStatus(oProgress);
        }

        /// <summary>
        /// Picks the running found count and threat level for the area being reported.
        /// RegistryValueData uses the same registry counters as Registry, and any area not listed
        /// here reports 0 and 0.
        /// </summary>
        private void DisplayStatus(cProgressArgs oProgress)
        {
            try
            {
                var iCurrentItemFound = 0;
                var iThreatLevel = 0;
                switch (oProgress.ScanArea)
                {
                    case cEnums.eScanArea.Cookies:
                        iCurrentItemFound = oScannerUI.TotalCookiesFound;
                        iThreatLevel = oScannerUI.CookieThreatLevel;
                        break;
                    case cEnums.eScanArea.Memory:
                        iCurrentItemFound = oScannerUI.TotalMemoryFound;
                        iThreatLevel = oScannerUI.MemoryThreatLevel;
                        break;
                    case cEnums.eScanArea.Registry:
                        iCurrentItemFound = oScannerUI.TotalRegistryFound;
                        iThreatLevel = oScannerUI.RegistryThreatLevel ;
                        break;
                    case cEnums.eScanArea.FileSystem:
                        iCurrentItemFound = oScannerUI.TotalFilesFound;
                        iThreatLevel = oScannerUI.FileThreatLevel;
                        break;
                    case cEnums.eScanArea.RegistryValueData:
                        iCurrentItemFound = oScannerUI.TotalRegistryFound;
                        iThreatLevel = oScannerUI.RegistryThreatLevel;
                        break;
                }

                //The button click event will happen on a different thread
                if (oProgress.ScanArea != cEnums.eScanArea.None)
                {
                    oScannerUI.ShowProgress(oProgress, iCurrentItemFound, iThreatLevel);

                    //RPC
                    if (cGlobal.IS_RPC_ENABLED)
                    {
                        //SetStateInfo
                        HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCANNING,
                            HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);

                        //SetProgress
                        HomeClient.RpcSetProgress_(0, HomeClient.RPC_PSTATES.RPC_PSTATE_SCANNING, oProgress.CustomMessage, string.Empty, oScannerUI.TotalItemCount, 0, 0);


                    }
                }            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Each cleaner control is set on its own thread. A percentage outside the progress bar's
        /// range throws there, and the catch below logs it.
        /// </summary>
        private void DisplayQuarantineStatus(cProgressArgs oQProgressArgs)
        {
            try
            {
                oCleanerUI.prgBarClean.UIThread(() => oCleanerUI.prgBarClean.Value = Convert.ToInt32(oQProgressArgs.Percentage));
                oCleanerUI.clblCleanItem.UIThread(() => oCleanerUI.clblCleanItem.Text = oQProgressArgs.CurrentPath);
                oCleanerUI.clblCleanTitle.UIThread(() => oCleanerUI.clblCleanTitle.Text = oQProgressArgs.CustomMessage);

                // Pumps pending window messages so the cleaner controls repaint while the
                // quarantine work keeps the UI thread busy.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        public void UpdateUI(string sMessage, bool WriteInFile)
        {

        }

        /// <summary>
        /// Disables the tray context menu until one of the Progress_Close overloads enables it
        /// again.
        /// </summary>
        public void Progress_Show(string sMessage)
        {
            //Only Show transparent form once
            if (oShowProgressTrans.IsDisposed || oShowProgressTrans == null)
            {
                // A new overlay is created only when the old one has been disposed; otherwise the
                // same instance is reused.
                oShowProgressTrans = new frmShowTransDialog();
            }
            //SHOW PROGRESS
            this.UIThread(() =>
            {
                // Handle is read inside UIThread, because the window's thread is the one allowed
                // to read it.
                var oHandle = Handle.ToInt32();
                HomeClient.RpcSetStateInfo_((uint)oHandle, HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                HomeClient.RpcSetProgress_((uint)oHandle, HomeClient.RPC_PSTATES.RPC_PSTATE_STARTING, sMessage, string.Empty, oScannerUI.TotalItemCount, 0, 0);
            });
            NotifyIconContextMenu.UIThread(() => NotifyIconContextMenu.Enabled = false);
        }

        /// <summary>
        /// frmObject must be a Form, because the cast throws otherwise and the catch only logs it.
        /// </summary>
        public void Progress_Show(object frmObject, bool ShowAsDialog)
        {
            try
            {
                var oFrm = (Form)frmObject;

                //Only Show transparent form once
                if (oShowProgressTrans.IsDisposed || oShowProgressTrans == null)
                {
                    oShowProgressTrans = new frmShowTransDialog();
                }

                // Setting the owner keeps the transparent overlay above the main window.
                oShowProgressTrans.Owner = this;
                oShowProgressTrans.Show(this, ref oFrm, ShowAsDialog);

                // For a dialog, the main window is reactivated and the overlay hidden once Show
                // returns.
                if (ShowAsDialog)
                {
                    Activate();
                    oShowProgressTrans.Hide();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// frmObject must be a Form, because this cast is not inside a try block.
        /// </summary>
        public void Progress_Close(object frmObject)
        {
            Activate();
            var oFrm = (Form)frmObject;
            oShowProgressTrans.CloseShowedForm(ref oFrm);
            NotifyIconContextMenu.UIThread(() => NotifyIconContextMenu.Enabled = true);
        }

        /// <summary>
        /// Reports the stopping state to RPC with the window handle and enables the tray menu that
        /// Progress_Show(string) disabled.
        /// </summary>
        public void Progress_Close()
        {
            //CLOSE PROGRESS
            this.UIThread(() =>
            {
                var oHandle = Handle.ToInt32();

                HomeClient.RpcSetStateInfo_((uint)oHandle, HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                HomeClient.RpcSetProgress_((uint)oHandle, HomeClient.RPC_PSTATES.RPC_PSTATE_STOPPING, string.Empty, string.Empty, oScannerUI.TotalItemCount, 0, 0);
            });
            NotifyIconContextMenu.UIThread(() => NotifyIconContextMenu.Enabled = true);
        }

        #endregion

        #region "Live Support Nag"
        /// <summary>
        /// ReleaseCapture followed by WM_NCLBUTTONDOWN (0xA1) with HTCAPTION (0x2) makes Windows
        /// treat the press as a press on the title bar, so the label drags the window.
        /// </summary>
        private void tlblitle_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                cWin32APIs.ReleaseCapture();
                cWin32APIs.SendMessage(Handle, 0xA1, 0x2, 0);
                // A press left of x = 480 hides the nag. MouseMove shows it only right of 480, so
                // x = 480 itself does neither.
                if (e.X < 480)
                    this.HideLiveSupportNag();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        private void tlblitle_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // The live support nag is shown only when the language abbreviation is "en".
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() != "en")
                    return;

                // The timer is created once, on the first mouse move, and then reused.
                if (supprtNagtimer == null)
                {
                    supprtNagtimer = new System.Timers.Timer();
                    supprtNagtimer.Interval = 1000;
                    supprtNagtimer.Elapsed += supprtNagtimer_Elapsed;
                }
                // While the one-second timer is running the nag is not shown again, so it appears
                // at most once per second while the mouse stays right of x = 480.
                if (cGlobal.PHONE_NO_ENABLED && e.X > 480 && !supprtNagtimer.Enabled)
                {
                    ShowLiveSupportNag();
                    supprtNagtimer.Start();
                    supprtNagtimer.Enabled = true;
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Stopping the timer in its own Elapsed handler makes it fire once per nag, which allows
        /// the next mouse move to show the nag again.
        /// </summary>
        private void supprtNagtimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (supprtNagtimer != null)
                {
                    supprtNagtimer.Stop();
                    supprtNagtimer.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }
        #endregion

        #region "Tray Notify Animation"

        /// <summary>
        /// Initializes the Animation Need to be Called Before Starting The Animation
        /// </summary>
        public void InitializeTrayAnimation()
        {
            notifyMainApp.Icon = new Icon(Properties.Resources.ASP, new Size(16, 16));
            m_bIconFlag = 1;
            oTimer.Interval = 300;
            oTimer.Elapsed += oTimer_Elapsed;
        }

        /// <summary>
        /// The Animation Function will being EXplanation of How it Works
        ///
        /// 1st the Animation function initializes a timer that will when enabled fire off the elapse even 
        /// at in this case every 0.3 of a second
        ///
        /// 2nd the icon in the tray is the 1 icon in the animation folder (bool[0] 0 based)
        /// 
        /// 3rd after its initialized your time will fire off the oTimer_Elapsed event which switches
        /// to the next icon of the animation
        /// </summary>
        private void oTimer_Elapsed(object sender,
            ElapsedEventArgs e)
        {
            // Cycles through frames 1, 2, 3 and back to 1 every 300 ms. Any other flag value falls
            // to the last branch and restarts at frame 1.
            if (m_bIconFlag == 1)
            {
                notifyMainApp.Icon = Properties.Resources._2;
                m_bIconFlag = 2;
            }
            else if (m_bIconFlag == 2)
            {
                notifyMainApp.Icon = Properties.Resources._3;
                m_bIconFlag = 3;
            }
            else
            {
                //icon is image bool[0] in the animation folder
                notifyMainApp.Icon = Properties.Resources._1;
                m_bIconFlag = 1;
            }
        }

        /// <summary>
        /// Starts the animation, but you need to use the initialize animation first. You can 
        /// use the annimation for how the form is initilized in the form constructor or somewhere else
        /// </summary>
        public void StartTrayAnimation()
        {

            // In a silent power bundle run, nothing is shown and the timer is not started.
            try
            {
                //opens the initial baloon as the in this case the 1.bmp one is 
                //  in the aniimation function starts the timer
                if (!(cGlobal.m_bSilentPowerBundle))
                {
                    string sShortNag = cResourceManager.LoadString("STR_LONG_SHEILD_SCANNING");
            // Longer text is cut to 60 characters plus "...", so the result is at most 63
            // characters, the tray tooltip limit. For example, a 70-character string becomes 63
            // characters.
            if (sShortNag.Length > 63)
                    {
                        sShortNag = sShortNag.Substring(0, 60) + "...";
                    }

                    ShowNotifyIcon(3, cGlobal.GetProductNameFromDesc(), sShortNag, ToolTipIcon.Info);
                    // Resets the frame flag so the animation always starts from frame 1.
                    m_bIconFlag = 1;
                    notifyMainApp.Text = sShortNag;
                    //start the animation
                    notifyMainApp.Visible = true;
                    oTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Stop the form animation by stopping the timer. The tray icon will still show up 
        /// but it will remain on the image the animation is currently on when you stopped the timer
        /// </summary>
        public void StopTrayAnimation()
        {
            try
            {
                // Stopping the timer leaves the last frame showing, so the icon is set back to the
                // 16x16 application icon below.
                oTimer.Enabled = false;

                //update OSP with realtime status
                notifyMainApp.Text = minimizedToTray
                    ? cResourceManager.LoadString("STR_TT_ICON_ONDEMAND_ON")
                    : cGlobal.GetProductNameFromDesc();
                notifyMainApp.Icon = new Icon(Properties.Resources.ASP, new Size(16, 16));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", Name, ex.Message));
            }
        }
        #endregion

        private void webMainWindow_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {

            }
        }


    }
}
