using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ASP.Nags;
using ScanEngine;
using ScanEngine.Core;

namespace ASP
{
    public partial class frmMain
    {
        /// <summary>
        /// Cleans what the last scan found, as the results page's buttons choose: quarantined, or
        /// deleted when bQuarantine is false. An unregistered copy cleans during its first 24
        /// hours from the install date, as it scans; afterwards it gets the nag instead.
        /// </summary>
        public void CleanFoundItems(bool bQuarantine)
        {
            try
            {
                if (ShowNagAfterFreeDay())
                {
                    return;
                }
                // RunWorkerAsync throws while a clean runs; the catch logs it.
                oBgCLeaner.RunWorkerAsync(bQuarantine);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.CleanFoundItems: {1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// An unregistered copy more than 24 hours past its install date gets the nag instead of
        /// a scan or a clean; true when the nag was shown.
        /// </summary>
        private bool ShowNagAfterFreeDay()
        {
            if (cGlobal.cRegDetails.IsRegistered || ParseDateToTimeInHours() <= 24)
            {
                return false;
            }
            AfterFree24HoursCleanNag oFrmAFter24Clean = new AfterFree24HoursCleanNag();
            oFrmAFter24Clean.StartFreeClean = false;
            Progress_Show(oFrmAFter24Clean, true);
            Progress_Close(oFrmAFter24Clean);
            return true;
        }

        /// <summary>
        /// Cleans the results: quarantines them (setScanAll), or deletes them when the argument
        /// is false. The automatic clean after a scan starts it with no argument, which
        /// quarantines.
        /// </summary>
        private void oBgCLeaner_DoWork(object sender, DoWorkEventArgs e)
        {
            ShowCleaning();
            if (e.Argument as bool? == false)
            {
                oScannerUI.oScanEngine.AllowQuarantine = false;
                oScannerUI.oScanEngine.AllowDelete = true;
                oScannerUI.oScanEngine.RemoveSpywares(true);
            }
            else
            {
                setScanAll();
            }
        }

        /// <summary>
        /// Quarantines the optional items of the results.
        /// </summary>
        private void oBgCleanerOptional_DoWork(object sender, DoWorkEventArgs e)
        {
            ShowCleaning();
            setRemoveOptionalSpywares();
        }

        /// <summary>
        /// The cleaner screen, which shows the clean's progress, with the program busy and its
        /// exit refused until the clean has ended.
        /// </summary>
        private void ShowCleaning()
        {
            DiableEnableControls(true, 10);
            this.UIThread(() =>
            {
                DisableExitCommand();
                clearCleaningDetails();
                setCleaningTitle();
                setProgress();
                resetProgress();
                ShowIndexPage();
            });
        }

        /// <summary>
        /// After a clean the cleaned items leave the results and the scan's log, which counts
        /// them as cleaned; the results left are shown again, or the finish screen of the clean
        /// when none are left.
        /// </summary>
        private void oBgCleaner_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Dictionary<string, List<cFoundItems>> dResults = oScannerUI.oScanEngine.DFinalResultList ?? new Dictionary<string, List<cFoundItems>>();
                Func<cFoundItems, bool> bCleaned = oItem => oItem.ActionPerformed == cEnums.eActionType.Quarantine || oItem.ActionPerformed == cEnums.eActionType.DELETE_VALUE;
                int nCleaned = dResults.Values.Sum(lsItems => lsItems.Count(bCleaned));
                oScannerUI.oScanEngine.DFinalResultList = dResults
                    .Select(oEntry => new KeyValuePair<string, List<cFoundItems>>(oEntry.Key, oEntry.Value.Where(oItem => !bCleaned(oItem)).ToList()))
                    .Where(oEntry => oEntry.Value.Count > 0)
                    .ToDictionary(oEntry => oEntry.Key, oEntry => oEntry.Value);

                cLastScanLogDetails oLog = cGlobal.oScanSettings.ShowScanLogDetails(m_CurrentLogName);
                oSerializer.SerializeToXML(oScannerUI.oScanEngine.DFinalResultList, m_CurrentLogName);
                cGlobal.oScanSettings.SaveLastScanLogDetails(m_CurrentLogName, oLog.FoundItem, oLog.CurrentFixedCount + nCleaned, true, oLog.MaxDamageLevel, oLog.ObjectScanned, oLog.TimeElapsed);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.oBgCleaner_RunWorkerCompleted: {1}", this.Name, ex.Message));
            }
            EnableExitCommand();
            DiableEnableControls(false, 2);
            LoadLastScanResults(true);
        }
    }
}
