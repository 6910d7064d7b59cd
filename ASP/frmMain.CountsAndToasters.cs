using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ASP.UserControls;
using ScanEngine;
using ScanEngine.Core;

namespace ASP
{
    public partial class frmMain
    {
        /// <summary>
        /// Format in which FirstInstallDate is kept (as cGlobal.UTM_DAYS reads it).
        /// </summary>
        private const string INSTALL_DATE_FORMAT = "dd-MM-yyyy HH:mm:ss";

        /// <summary>
        /// The controls are locked for a signature update.
        /// </summary>
        internal bool DiableControlsForUpdate
        {
            get { return m_DiableControlsForUpdate; }
            set { m_DiableControlsForUpdate = value; }
        }

        /// <summary>
        /// Hours since the program was installed (FirstInstallDate); an unregistered copy has 24
        /// of them of free use. A start that finds no date is the first start after the
        /// installation and records it. A date that cannot be read counts as long past.
        /// </summary>
        internal double ParseDateToTimeInHours()
        {
            try
            {
                string sInstallDate = cGlobal.oRegSettings.FirstInstallDate;
                if (string.IsNullOrEmpty(sInstallDate))
                {
                    sInstallDate = DateTime.Now.ToString(INSTALL_DATE_FORMAT, CultureInfo.InvariantCulture);
                    cGlobal.oRegSettings.FirstInstallDate = sInstallDate;
                }
                return (DateTime.Now - DateTime.ParseExact(sInstallDate, INSTALL_DATE_FORMAT, CultureInfo.InvariantCulture)).TotalHours;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : ParseDateToTimeInHours : Error : " + ex.Message);
                return double.MaxValue;
            }
        }

        /// <summary>
        /// Sets the scanner's counters and threat levels, and the engine's count, from the results
        /// loaded into the engine, as the found-item handlers set them during a scan: a skipped
        /// item is listed but not counted, each area keeps its lowest threat level above 0
        /// (cookies their last one, the Windows settings 4).
        /// </summary>
        private void SetAllCounts()
        {
            oScannerUI.CookieThreatLevel = oScannerUI.FileThreatLevel = oScannerUI.MemoryThreatLevel = oScannerUI.RegistryThreatLevel = oScannerUI.WindowsSettingsThreatLevel = 0;
            oScannerUI.TotalCookiesFound = oScannerUI.TotalFilesFound = oScannerUI.TotalMemoryFound = oScannerUI.TotalRegistryFound = oScannerUI.TotalWindowsSettingsFound = oScannerUI.TotalItemCount = 0;

            foreach (cFoundItems oItem in oScannerUI.oScanEngine.DFinalResultList.Values.SelectMany(lsItems => lsItems))
            {
                bool bCounted = oItem.ActionPerformed != cEnums.eActionType.Skipped;
                switch (oItem.FoundArea)
                {
                    case cEnums.eScanArea.Cookies:
                        if (bCounted) oScannerUI.TotalCookiesFound++;
                        oScannerUI.CookieThreatLevel = oItem.ThreatLevel;
                        break;
                    case cEnums.eScanArea.Memory:
                        if (bCounted) oScannerUI.TotalMemoryFound++;
                        oScannerUI.MemoryThreatLevel = LowestLevel(oScannerUI.MemoryThreatLevel, oItem.ThreatLevel);
                        break;
                    case cEnums.eScanArea.Registry:
                    case cEnums.eScanArea.RegistryValueData:
                        if (bCounted) oScannerUI.TotalRegistryFound++;
                        oScannerUI.RegistryThreatLevel = LowestLevel(oScannerUI.RegistryThreatLevel, oItem.ThreatLevel);
                        break;
                    case cEnums.eScanArea.WindowsSettings:
                        oScannerUI.TotalWindowsSettingsFound++;
                        oScannerUI.WindowsSettingsThreatLevel = 4;
                        bCounted = true;
                        break;
                    default:
                        if (bCounted) oScannerUI.TotalFilesFound++;
                        oScannerUI.FileThreatLevel = LowestLevel(oScannerUI.FileThreatLevel, oItem.ThreatLevel);
                        break;
                }
                if (bCounted)
                {
                    oScannerUI.TotalItemCount++;
                }
            }
            // The engine cleans only when it knows of found items.
            oScannerUI.oScanEngine.TotalItemsFound = oScannerUI.TotalItemCount;
        }

        /// <summary>
        /// The lower of an area's level so far and an item's level, where 0 means none yet.
        /// </summary>
        private static int LowestLevel(int nLevel, int nItemLevel)
        {
            return (nLevel == 0 || nItemLevel < nLevel) ? nItemLevel : nLevel;
        }

        /// <summary>
        /// Runs on its own thread when the in-product message schedule exists: the schedule shows
        /// its messages.
        /// </summary>
        private void RunIPMTaskWorker()
        {
            try
            {
                oSettingsUI.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Show);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : RunIPMTaskWorker : Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Tells whether sNewPath is already covered by PathsToCompare - the same folder or one
        /// inside a listed folder - or, with bCheckSubFolders, whether it is a listed folder or
        /// holds one (a folder inside a listed drive is not covered then). A covered path is told
        /// to the user (bFromCustomScan: the list is the custom scan's folders, else the
        /// exclusions) and true is returned.
        /// </summary>
        public bool CheckForExistingParentPath(string sNewPath, List<string> PathsToCompare, bool bFromCustomScan, bool bCheckSubFolders)
        {
            try
            {
                string sNew = sNewPath.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                foreach (string sPath in PathsToCompare)
                {
                    string sOld = sPath.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                    bool bInside = !bCheckSubFolders && sNew.StartsWith(sOld, StringComparison.OrdinalIgnoreCase);
                    bool bContains = bCheckSubFolders && sOld.StartsWith(sNew, StringComparison.OrdinalIgnoreCase);
                    if (bInside || bContains)
                    {
                        string sMessage = cResourceManager.LoadString(bFromCustomScan ? "S_CUSTOM_PATH_EXIST" : "S_EXCLUDE_PATH_EXIST");
                        MessageBoxEx.Show(this, string.Format("{0}\r\n{1}", sMessage, sPath), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : CheckForExistingParentPath : Error : " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Makes the file type helper (uiFileHelper.exe beside the program) follow the setting
        /// FILEHELPER_ENABLED: started when it is on, asked to close when it is off.
        /// </summary>
        internal void SetFileTypehelperSettings()
        {
            try
            {
                Process[] aRunning = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(cGlobal.FILE_HELPER_PATH));
                if (cGlobal.FILEHELPER_ENABLED)
                {
                    if (aRunning.Length == 0 && File.Exists(cGlobal.FILE_HELPER_PATH))
                    {
                        oUtils.ExecuteProcess(cGlobal.FILE_HELPER_PATH, string.Empty, false, true, false);
                    }
                }
                else
                {
                    foreach (Process oHelper in aRunning)
                    {
                        oHelper.CloseMainWindow();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this + " Method : SetFileTypehelperSettings : Error : " + ex.Message);
            }
        }

        /// <summary>
        /// True when the last scan found something and none of it is of threat level 0, the case
        /// for the plain result notice.
        /// </summary>
        private bool CheckForNormalResultToasterCase()
        {
            Dictionary<string, List<cFoundItems>> dResults = oScannerUI.oScanEngine.DFinalResultList;
            return dResults != null && dResults.Count > 0 && !dResults.Any(oEntry => oEntry.Value.Exists(oItem => oItem.ThreatLevel == 0));
        }

        /// <summary>
        /// Tells a silent scan's result from the tray: how many items it found.
        /// </summary>
        private void ShowResultToaster()
        {
            ShowNotifyIcon(10000, cGlobal.GetProductNameFromDesc(), string.Format("{0}: {1}", cResourceManager.LoadString("UI_INFECTED_ITEMS"), oScannerUI.TotalItemCount), ToolTipIcon.Warning);
        }

        /// <summary>
        /// Tells a silent scan's result from the tray when it found only items of the normal
        /// kind.
        /// </summary>
        private void ShowResultToasterNormal()
        {
            ShowNotifyIcon(10000, cGlobal.GetProductNameFromDesc(), string.Format("{0} {1}", oScannerUI.TotalItemCount, cResourceManager.LoadString("MSG_SCANBOX_ITEMS_SAFE_TO_CLEAN_4ASO")), ToolTipIcon.Info);
        }

        /// <summary>
        /// Shows the support hint (the support's phone number) below the right part of the title.
        /// </summary>
        private void ShowLiveSupportNag()
        {
            oLiveSupportTip.Show(cResourceManager.LoadString("STRMOREINFO"), tlblitle, 480, tlblitle.Height);
        }

        private void HideLiveSupportNag()
        {
            if (oLiveSupportTip != null)
            {
                oLiveSupportTip.Hide(tlblitle);
            }
        }
    }
}
