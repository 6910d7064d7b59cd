/*
 * Cleans and scans browser add-ons for the add-ons form. A scan through ScanAddons replaces
 * oBrowsers with a fresh add-on listing, can scan files too, and returns the listing as XML. The
 * clean button then walks that same oBrowsers instance and has a per-browser helper clean every
 * entry marked Infected. Cleaning stops at the first browser pass that fails, and the button
 * handler runs it only after a registration check and a check that none of the listed processes is
 * running. The Progress_* methods share one oShowProgressTrans overlay and create a new one
 * whenever it is null or disposed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ASP;
using Microsoft.Win32;
using System.IO;
namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        #region EVENTS

        /// <summary>
        /// Runs three gates in order before cleaning. An unregistered or expired licence shows the
        /// trial nag and stops. Any running process from the checks below shows a close-browser
        /// message and stops. Only then does CleanInfections run. After cleaning, the list is
        /// reloaded whether cleaning succeeded or not. Any exception is logged and swallowed, so
        /// the user is shown nothing when something fails.
        /// </summary>
        private void btnCleanInfections_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ScanEngine.cGlobal.cRegDetails.IsRegistered || ScanEngine.cGlobal.cRegDetails.IsExpired)
                {
                    // The nag goes through the shared overlay as a dialog and is then closed. If
                    // the user asked to register, ShowRegistrationNag is set and this form closes.
                    // Either way, no cleaning happens on this path.
                    ASP.Nags.frmTrailNag oTrailNag = new ASP.Nags.frmTrailNag(nInfectionCount, 2);
                    oTrailNag.ShowLearnMore = false;
                    Progress_Show(oTrailNag, true);
                    Progress_Close(oTrailNag);
                    if (oTrailNag.ShowRegistrationForm)
                    {
                        ShowRegistrationNag = true;
                        this.Close();
                    }
                    return;
                }

                // Builds a newline-separated list of display labels, one for each process found
                // running. For example, if only the first two checks match, the string holds two
                // labels, each followed by a newline.
                string isBrowserRunning = string.Empty;

                if (cBrowserCleanerGlobal.IsProcessRunning("firefox.exe"))
                {
                    isBrowserRunning = isBrowserRunning + "Firefox" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("plugin-container.exe"))
                {
                    isBrowserRunning = isBrowserRunning + "Browser Plugin Host" + Environment.NewLine;
                }

                // This process name is reported under the same label as the check before it, so
                // the message can show that label twice.
                if (cBrowserCleanerGlobal.IsProcessRunning("f1h2s3w4a5.o6c7"))
                {
                    isBrowserRunning = isBrowserRunning + "Browser Plugin Host" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("iexplore.exe"))
                {
                    isBrowserRunning = isBrowserRunning + "Internet Explorer" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("f1h2s3w4a5.o6c8"))
                {
                    isBrowserRunning = isBrowserRunning + "Google Chrome" + Environment.NewLine;
                }

                // Any non-empty label list blocks cleaning. The labels are appended below the
                // localized prompt so the user sees which processes to close.
                if (!string.IsNullOrEmpty(isBrowserRunning))
                {
                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("CloseBrowser") + Environment.NewLine + isBrowserRunning
                           , ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The success message appears only when every browser pass returned true. A false
                // result is silent here because each pass has already logged its own exception.
                if (CleanInfections())
                {
                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("InfectionsCleanMessageNewUI")
                         , ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Unlike frmAddonsNewUI_Shown, this refresh passes an empty running-process string
                // to LoadList.
                LoadList(string.Empty);
            }
            catch(Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnCleanInfections_Click", "[Start on cleaning addons]", ex.Message);
            }
        }  
        #endregion

        # region CLEAN_INFECTION

        /// <summary>
        /// Runs the passes in a fixed order: CleanIeInfections, CleanFFInfections,
        /// CleanChromeInfections, CleanOperaInfections, CleanSafariInfections. Once a pass returns
        /// false, the later passes are skipped and false is returned. If oBrowsers is null because
        /// ScanAddons has not run, nothing is cleaned and false comes back, so the caller shows no
        /// success message.
        /// </summary>
        private bool CleanInfections()
        {
            bool status=false;
            try
            {

                if (oBrowsers != null)
                {
                    status=CleanIeInfections();
                    if(status)
                        status=CleanFFInfections();

                    if(status)
                        status=CleanChromeInfections();

                    if(status)
                        status=CleanOperaInfections();

                    if(status)
                        status=CleanSafariInfections();
                    
                }
          }
            catch (Exception ex)
          {
              cBrowserCleanerGlobal.oLogger.WriteLog("CleanInfections", "[Clean Infections]", ex.Message);
          }
            return status;
        }


        /// <summary>
        /// Walks every add-on type list in IEAddonList and cleans each entry whose Infected value
        /// equals eScanStatus.Infected. It creates and disposes a new helper for each entry. Null
        /// inner lists are skipped, and a null IEAddonList still counts as success. The method
        /// returns false only when an exception escapes, which also abandons the remaining entries
        /// of this pass.
        /// </summary>
        private bool CleanIeInfections()
        {
            bool status = false;
            try
            {
                if (oBrowsers.IEAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailIE>> kAddonTypeSingle in oBrowsers.IEAddonList)
                    {
                        if (kAddonTypeSingle.Value == null) continue;

                        foreach (cAddonDetailIE cSingleAddon in kAddonTypeSingle.Value)
                        {
                            if (cSingleAddon.Infected != eScanStatus.Infected) continue;
                                
                            cInternetExplorer ie = new cInternetExplorer();
                            ie.CleanInfections(cSingleAddon.Type, cSingleAddon.Id, cSingleAddon.Path);
                            ie.Dispose();
                        }
                    }
                }
                status=true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanIeInfections", "[Clean Infections]", ex.Message);
            }

            return status;
        }

        /// <summary>
        /// Same walk as CleanIeInfections over FFAddonList, with each entry identified by Id.
        /// </summary>
        private bool CleanFFInfections()
        {
            bool status = false;
            try
            {

                if (oBrowsers.FFAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailFF>> kAddonTypeSingle in oBrowsers.FFAddonList)
                    {
                        if (kAddonTypeSingle.Value == null) continue;

                        foreach (cAddonDetailFF cSingleAddon in kAddonTypeSingle.Value)
                        {
                            if (cSingleAddon.Infected != eScanStatus.Infected) continue;

                            cFireFox ff = new cFireFox();
                            ff.CleanInfections(cSingleAddon.Type, cSingleAddon.Id, cSingleAddon.Path);
                            ff.Dispose();
                        }
                    }
                }
                status=true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanFFInfections", "[Clean Infections]", ex.Message);
            }

            return status;
        }

        /// <summary>
        /// Same walk over GoogleChromeAddonList.
        /// </summary>
        private bool CleanChromeInfections()
        {
            bool status = false;
            try
            {
                if (oBrowsers.GoogleChromeAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> kAddonTypeSingle in oBrowsers.GoogleChromeAddonList)
                    {
                        if (kAddonTypeSingle.Value == null) continue;

                        foreach (cAddonDetailGoogleChrome cSingleAddon in kAddonTypeSingle.Value)
                        {
                              if (cSingleAddon.Infected != eScanStatus.Infected) continue;

                              cGoogleChrome chrome = new cGoogleChrome();
                              // Entries here are identified by Key rather than Id.
                              chrome.CleanInfections(cSingleAddon.Type, cSingleAddon.Key, cSingleAddon.Path);
                              chrome.Dispose();
                        }
                    }
                }
                status=true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanChromeInfections", "[Clean Infections]", ex.Message);
            }

            return status;
        }

        /// <summary>
        /// Same walk over OperaAddonList, also identified by Key.
        /// </summary>
        private bool CleanOperaInfections()
        {
            bool status = false;
            try
            {
                if (oBrowsers.OperaAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailOpera>> kAddonTypeSingle in oBrowsers.OperaAddonList)
                    {
                        if (kAddonTypeSingle.Value == null) continue;

                        foreach (cAddonDetailOpera cSingleAddon in kAddonTypeSingle.Value)
                        {
                            if (cSingleAddon.Infected != eScanStatus.Infected) continue;

                            cOpera opera = new cOpera();
                            opera.CleanInfections(cSingleAddon.Type, cSingleAddon.Key, cSingleAddon.Path);
                            opera.Dispose();
                        }
                    }
                }
                status=true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanOperaInfections", "[Clean Infections]", ex.Message);
            }

            return status;
        }

        /// <summary>
        /// Same walk over SafariAddonList.
        /// </summary>
        private bool CleanSafariInfections()
        {
            bool status = false;
            try
            {
                if (oBrowsers.SafariAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailSafari>> kAddonTypeSingle in oBrowsers.SafariAddonList)
                    {
                        if (kAddonTypeSingle.Value == null) continue;

                        foreach (cAddonDetailSafari cSingleAddon in kAddonTypeSingle.Value)
                        {
                             if (cSingleAddon.Infected != eScanStatus.Infected) continue;

                             cSafari safari = new cSafari();
                             // The identifier passed here is BundleDirectoryName.
                             safari.CleanInfections(cSingleAddon.Type, cSingleAddon.BundleDirectoryName, cSingleAddon.Path);
                             safari.Dispose();
                        }
                    }
                }
                status=true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("CleanSafariInfections", "[Clean Infections]", ex.Message);
            }

            return status;
        }
        #endregion

        #region "Progress Form"

        /// <summary>
        /// Makes sure oShowProgressTrans exists, first on the calling thread and again inside the
        /// action handed to UIThread. The repeated check covers the case where the overlay is null
        /// or disposed by the time that action runs.
        /// </summary>
        public void Progress_Show(string sMessage)
        {
            if (oShowProgressTrans == null || oShowProgressTrans.IsDisposed)
            {
                oShowProgressTrans = new ASP.frmShowTransDialog();
            }
            Action action = () =>
            {
                if (oShowProgressTrans == null || oShowProgressTrans.IsDisposed)
                {
                    oShowProgressTrans = new ASP.frmShowTransDialog();
                }
            };
            this.UIThread(action);
        }

        /// <summary>
        /// Shows frmObject through the shared overlay. frmObject must be a Form; otherwise the cast
        /// throws and the exception is logged to file. The overlay is created here if it is
        /// missing, and this form becomes its owner. When ShowAsDialog is true, this form is
        /// reactivated once Show returns and the overlay is hidden.
        /// </summary>
        public void Progress_Show(object frmObject, bool ShowAsDialog)
        {
            try
            {
                Form oFrmObject = (Form)frmObject;

                if (oShowProgressTrans == null || oShowProgressTrans.IsDisposed)
                {
                    oShowProgressTrans = new ASP.frmShowTransDialog();
                }

                oShowProgressTrans.Owner = this;
                oShowProgressTrans.Show(this, ref oFrmObject, ShowAsDialog);

                if (ShowAsDialog)
                {
                    this.Activate();
                    oShowProgressTrans.Hide();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception in {0}:[Progress_Show]:{1}", this.Name, ex.Message));
            }

        }

        /// <summary>
        /// Closes a form that Progress_Show displayed. This needs oShowProgressTrans to have been
        /// created by an earlier Progress_Show call, and frmObject must be a Form.
        /// </summary>
        public void Progress_Close(object frmObject)
        {
            this.Activate();
            Form oFrmObject = (Form)frmObject;
            oShowProgressTrans.CloseShowedForm(ref oFrmObject);
        }

        /// <summary>
        /// Closes the shared overlay itself through UIThread. After it has been disposed, the
        /// IsDisposed checks in Progress_Show build a new one.
        /// </summary>
        public void Progress_Close()
        {
            Action action = () =>
            {
                oShowProgressTrans.Close();
            };
            this.UIThread(action);
        }
        #endregion

        #region FormScanStuff
        /// <summary>
        /// On first display, checks five process names: three loaded from resources and two fixed
        /// executable names. It passes the newline-separated labels of those found to LoadList. An
        /// empty string means none of them were running.
        /// </summary>
        private void frmAddonsNewUI_Shown(object sender, EventArgs e)
        {
            try
            {
                string isBrowserRunning = string.Empty;

                if (cBrowserCleanerGlobal.IsProcessRunning(ScanEngine.Core.cResourceManager.LoadString("BrowserWorker")))
                {
                    isBrowserRunning = isBrowserRunning + "Browser Worker" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning(ScanEngine.Core.cResourceManager.LoadString("BrowserBroker")))
                {
                    isBrowserRunning = isBrowserRunning + "Browser Broker" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning(ScanEngine.Core.cResourceManager.LoadString("MicrosoftEdge")))
                {
                    isBrowserRunning = isBrowserRunning + "Microsoft Edge" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("chrome.exe"))
                {
                    isBrowserRunning = isBrowserRunning + "Google Chrome" + Environment.NewLine;
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("opera.exe"))
                {
                    isBrowserRunning = isBrowserRunning + "Opera" + Environment.NewLine;
                }

                LoadList(isBrowserRunning);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI_Shown", "[Form Show]", ex.Message);
            }
        }

      /// <summary>
      /// Enables Apply once the text differs from the value held in Tag, with a null Tag converting
      /// to an empty string. Nothing here disables Apply again, so it stays enabled after the text
      /// is changed back.
      /// </summary>
      private void txtHomePage_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtHomePage.Text != Convert.ToString(txtHomePage.Tag))
                {
                    btnApply.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("txtHomePage_TextChanged", "[HomePage]", ex.Message);
            }
        }


        /// <summary>
        /// Each call replaces oBrowsers with a new listing, so later cleaning works on the most
        /// recent scan. scanFiles defaults to true, which runs ScanObjects(true) after listing and
        /// before serialising. bAppendHeader is passed straight to GetXmlOfAddons. On an exception
        /// the empty string is returned, and oBrowsers keeps whatever the new instance held when
        /// the exception was thrown.
        /// </summary>
        public string ScanAddons(bool bAppendHeader,bool scanFiles = true)
        {
            string strAddons = string.Empty;
            try
            {
                oBrowsers = new cBrowsers();
                oBrowsers.ListAllAddons();   

                if (scanFiles)
                {
                    ScanObjects(true);
                }
                strAddons = oBrowsers.GetXmlOfAddons(bAppendHeader);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("ScanAddons", "[Scan Addons]", ex.Message);
            }

            return strAddons;
        }

        /// <summary>
        /// Runs on the worker thread, and InitializeScanner must be called before ScanAddons. The
        /// XML that ScanAddons returns is discarded, and the worker argument is passed through
        /// unchanged as the result. Exceptions are logged, and when one occurs Result is left
        /// unset.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                InitializeScanner();
                ScanAddons(true);
                e.Result = e.Argument;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("backgroundWorker1_DoWork", "[BackGround Worker for Scan Addons]", ex.Message);
            }
        } 
        #endregion
    }


   
}
