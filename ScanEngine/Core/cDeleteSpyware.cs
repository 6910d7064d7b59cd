using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Removes found items for good, without a quarantine copy: files, cookies and the files of
    /// found processes, folders, and registry keys and values; found registry value data and
    /// Windows settings are set back to their repair data. What is in use is handed to the native
    /// cleaner and to Windows, to be removed at the next start.
    /// </summary>
    public class cDeleteSpyware
    {
        private bool m_AbortDelete;
        private bool m_PauseDelete;

        private CUtils oUtils;
        private cNativeDelete oNativeDelete;
        // The answer for each package (zip) path, so that the user is asked once per package.
        private Dictionary<string, bool> dPackageAnswers;
        // Found folders with their place in the run. They are removed after all other items,
        // because found files may lie in them.
        private List<KeyValuePair<cFoundItems, int>> lsFolders;

        /// <summary>
        /// The delegate types match cScanEngine's delete events, so the engine hands these on.
        /// </summary>
        public delegate void delShowDeleteProgress(cProgressArgs oProgressArgs);
        public delegate void delShowDeleteProgressFinished(bool bFinished);
        public delegate bool delDeleteAskForConfirmation(string sQuestion);

        public event delShowDeleteProgress oShowDeleteProgressEvent;

        /// <summary>
        /// Raised once at the end of DeleteItem: true when every item was dealt with, false when
        /// the run was aborted or stopped on an error.
        /// </summary>
        public event delShowDeleteProgressFinished oShowDeleteProgressFinishedEvent;

        /// <summary>
        /// Asked once for each package (zip) that holds a found item: an item cannot be taken out
        /// of a package, so the whole package is deleted, and only on a true answer. With no
        /// handler the package is deleted.
        /// </summary>
        public event delDeleteAskForConfirmation oAskForConfirmationEvent;

        /// <summary>
        /// Set to true to stop a running delete before its next item. Items already removed stay
        /// removed.
        /// </summary>
        public bool AbortDelete
        {
            get
            {
                return m_AbortDelete;
            }
            set
            {
                m_AbortDelete = value;
            }
        }

        /// <summary>
        /// While true, a running delete waits before its next item.
        /// </summary>
        public bool PauseDelete
        {
            get
            {
                return m_PauseDelete;
            }
            set
            {
                m_PauseDelete = value;
            }
        }

        public cDeleteSpyware()
        {
            this.oUtils = new CUtils();
            this.oNativeDelete = new cNativeDelete();
            this.dPackageAnswers = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            this.lsFolders = new List<KeyValuePair<cFoundItems, int>>();
        }

        /// <summary>
        /// Deletes every found item that was not skipped or ignored, reports each one through
        /// oShowDeleteProgressEvent ("nIndex of nTotalInfectionsFound"), and marks the removed ones
        /// DELETE_VALUE. Sub keys and values found under a found key go with that key.
        /// </summary>
        public void DeleteItem<T>(ref Dictionary<T, List<cFoundItems>> oDictInfectedItems, int nTotalInfectionsFound)
        {
            bool bFinished = false;
            try
            {
                this.dPackageAnswers.Clear();
                this.lsFolders.Clear();
                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = false;
                int nIndex = 0;
                foreach (KeyValuePair<T, List<cFoundItems>> oPair in oDictInfectedItems)
                {
                    foreach (cFoundItems oFoundItem in oPair.Value)
                    {
                        while (this.m_PauseDelete)
                        {
                            Thread.Sleep(200);
                        }
                        if (this.m_AbortDelete)
                        {
                            break;
                        }
                        if (oFoundItem.ActionPerformed == cEnums.eActionType.Skipped || oFoundItem.ActionPerformed == cEnums.eActionType.Ignored)
                        {
                            continue;
                        }
                        bool bDeleted;
                        switch (oFoundItem.FoundArea)
                        {
                            case cEnums.eScanArea.FileSystem:
                            case cEnums.eScanArea.Cookies:
                            case cEnums.eScanArea.Memory:
                                nIndex += 1;
                                if (oFoundItem.FoundType == cEnums.eDbType.Folders)
                                {
                                    this.lsFolders.Add(new KeyValuePair<cFoundItems, int>(oFoundItem, nIndex));
                                    continue;
                                }
                                bDeleted = this.DeleteFileItem(oFoundItem);
                                break;
                            case cEnums.eScanArea.Registry:
                            case cEnums.eScanArea.RegistryValueData:
                            case cEnums.eScanArea.WindowsSettings:
                                nIndex += 1;
                                bDeleted = this.DeleteRegistryItem(oFoundItem);
                                break;
                            default:
                                continue;
                        }
                        this.ReportItem(oFoundItem, bDeleted, nIndex, nTotalInfectionsFound);
                    }
                    if (this.m_AbortDelete)
                    {
                        break;
                    }
                }
                this.DeleteFolders(nTotalInfectionsFound);
                bFinished = !this.m_AbortDelete;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile("DeleteItem() : " + ex);
            }
            if (this.oShowDeleteProgressFinishedEvent != null)
            {
                this.oShowDeleteProgressFinishedEvent.Invoke(bFinished);
            }
        }

        /// <summary>
        /// Deletes a found file, cookie or process file, or the package that holds it.
        /// </summary>
        private bool DeleteFileItem(cFoundItems oFoundItem)
        {
            string sPath = oFoundItem.Value_1;
            if (oFoundItem.PackedType == cEnums.ePackedType.CompressedZip)
            {
                // Value_1 is then the package's path.
                bool bAnswer;
                if (!this.dPackageAnswers.TryGetValue(sPath, out bAnswer))
                {
                    bAnswer = this.oAskForConfirmationEvent == null || this.oAskForConfirmationEvent.Invoke(string.Format(cResourceManager.LoadString("sIsPkgDeleteConfirmation"), sPath));
                    this.dPackageAnswers.Add(sPath, bAnswer);
                }
                if (!bAnswer)
                {
                    return false;
                }
            }
            else if (oFoundItem.FoundArea != cEnums.eScanArea.Cookies)
            {
                // A running file is locked, so its process is ended first.
                this.oUtils.KillProcessSystemItem(oFoundItem);
            }

            bool bDisableFsRedirection = false;
            try
            {
                // A 32-bit process sees another folder as system32 on 64-bit Windows, so a file
                // not found there is looked for in the real one.
                if (!File.Exists(sPath) && sPath.ToLower().IndexOf("\\system32\\") > -1)
                {
                    bDisableFsRedirection = cWin32APIs.DisableWin64FsRedirection();
                }
                if (!File.Exists(sPath))
                {
                    // Already gone, for example a package deleted with an earlier item.
                    this.oUtils.WriteToFile("DeleteFileItem() : Item Not Found : " + sPath);
                    return true;
                }
                try
                {
                    File.SetAttributes(sPath, FileAttributes.Normal);
                    File.Delete(sPath);
                    return true;
                }
                catch (Exception ex)
                {
                    this.oUtils.WriteToFile(string.Format("DeleteFileItem() : {0} : [{1}]", sPath, ex.Message));
                    return this.DeleteAtNextStart(oFoundItem.SpywareName, sPath, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE);
                }
            }
            finally
            {
                if (bDisableFsRedirection)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
            }
        }

        /// <summary>
        /// Deletes the found folders, deepest first: each file in them that can go now, then the
        /// folder with what is left; what stays is removed at the next start.
        /// </summary>
        private void DeleteFolders(int nTotalInfectionsFound)
        {
            this.lsFolders.SortDescending(x => x.Key.Value_1);
            foreach (KeyValuePair<cFoundItems, int> oFolder in this.lsFolders)
            {
                while (this.m_PauseDelete)
                {
                    Thread.Sleep(200);
                }
                if (this.m_AbortDelete)
                {
                    return;
                }
                string sPath = oFolder.Key.Value_1;
                bool bDeleted = true;
                try
                {
                    if (Directory.Exists(sPath))
                    {
                        foreach (string sFile in Directory.GetFiles(sPath, "*", SearchOption.AllDirectories))
                        {
                            try
                            {
                                File.SetAttributes(sFile, FileAttributes.Normal);
                                File.Delete(sFile);
                            }
                            catch (Exception ex)
                            {
                                this.oUtils.WriteToFile(string.Format("DeleteFolders() : {0} : [{1}]", sFile, ex.Message));
                                bDeleted &= this.DeleteAtNextStart(oFolder.Key.SpywareName, sFile, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE);
                            }
                        }
                        try
                        {
                            Directory.Delete(sPath, true);
                        }
                        catch (Exception ex)
                        {
                            this.oUtils.WriteToFile(string.Format("DeleteFolders() : {0} : [{1}]", sPath, ex.Message));
                            // Sub folders go before the folders that hold them.
                            List<string> lsSubFolders = Directory.GetDirectories(sPath, "*", SearchOption.AllDirectories).ToList();
                            lsSubFolders.SortDescending(x => x);
                            lsSubFolders.Add(sPath);
                            foreach (string sFolder in lsSubFolders)
                            {
                                bDeleted &= this.DeleteAtNextStart(oFolder.Key.SpywareName, sFolder, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FOLDER);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.oUtils.WriteToFile(string.Format("DeleteFolders() : {0} : [{1}]", sPath, ex.Message));
                    bDeleted = false;
                }
                this.ReportItem(oFolder.Key, bDeleted, oFolder.Value, nTotalInfectionsFound);
            }
        }

        /// <summary>
        /// Hands a file or folder that is in use to the native cleaner and to Windows. True when
        /// either took it; the reboot message is then raised.
        /// </summary>
        private bool DeleteAtNextStart(string sSpywareName, string sPath, cNativeDelete.eNativeDeleteType oType)
        {
            bool bNative = this.oNativeDelete.AddFileToNativeDelete(sSpywareName, sPath, oType, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE);
            bool bWindows = cWin32APIs.MoveFileExForRebootClean(sPath);
            if (bNative || bWindows)
            {
                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes a found registry key or value, or sets found value data or a Windows setting
        /// back to the repair data in Value_5. Value_1 is the root key name, Value_2 the sub key
        /// and Value_3 the value name (empty for the whole key).
        /// </summary>
        private bool DeleteRegistryItem(cFoundItems oFoundItem)
        {
            if (!oFoundItem.IsParentId)
            {
                return true;
            }
            string sSubKey = oFoundItem.Value_2.TrimStart('\\');
            string sValueName = Convert.ToString(oFoundItem.Value_3);
            try
            {
                RegistryKey oRootKey = this.GetRootKey(oFoundItem);
                if (oFoundItem.FoundArea == cEnums.eScanArea.Registry)
                {
                    if (string.IsNullOrEmpty(sValueName))
                    {
                        oRootKey.DeleteSubKeyTree(sSubKey, false);
                    }
                    else
                    {
                        this.DeleteValue(oRootKey, sSubKey, sValueName);
                    }
                }
                else if (oFoundItem.FoundArea == cEnums.eScanArea.RegistryValueData)
                {
                    using (RegistryKey oKey = oRootKey.CreateSubKey(sSubKey))
                    {
                        oKey.SetValue(sValueName, oFoundItem.Value_5, RegistryValueKind.String);
                    }
                }
                else
                {
                    this.RepairWindowsSetting(oFoundItem, oRootKey, sSubKey, sValueName);
                }
                return true;
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(string.Format("DeleteRegistryItem() : {0}\\{1} : {2} : [{3}]", oFoundItem.Value_1, sSubKey, sValueName, ex.Message));
                if (ex is System.Security.SecurityException || ex is UnauthorizedAccessException)
                {
                    // A protected key is left to the native cleaner.
                    if (this.oNativeDelete.AddRegistryToNativeClean(string.Format("{0}\\{1}\\{2}", oFoundItem.Value_1, sSubKey, sValueName)))
                    {
                        cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Deletes, adds or resets the setting's value as its ActionToPerform says. A reset writes
        /// a number as a DWORD and anything else as a string, in the setting's own hive and in the
        /// same key of the other hive where the value exists there.
        /// </summary>
        private void RepairWindowsSetting(cFoundItems oFoundItem, RegistryKey oRootKey, string sSubKey, string sValueName)
        {
            switch (oFoundItem.ActionToPerform)
            {
                case cEnums.eActionToPerform.DeleteValue:
                    this.DeleteValue(oRootKey, sSubKey, sValueName);
                    break;
                case cEnums.eActionToPerform.AddValue:
                    using (RegistryKey oKey = oRootKey.CreateSubKey(sSubKey))
                    {
                        if (!string.IsNullOrEmpty(sValueName))
                        {
                            oKey.SetValue(sValueName, oFoundItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    break;
                default:
                    int nValue;
                    object oData = oFoundItem.Value_5;
                    RegistryValueKind oKind = RegistryValueKind.String;
                    if (int.TryParse(oFoundItem.Value_5, out nValue))
                    {
                        oData = nValue;
                        oKind = RegistryValueKind.DWord;
                    }
                    using (RegistryKey oKey = oRootKey.CreateSubKey(sSubKey))
                    {
                        oKey.SetValue(sValueName, oData, oKind);
                    }
                    RegistryKey oOtherRoot = oRootKey.Name.Equals(Registry.LocalMachine.Name, StringComparison.OrdinalIgnoreCase) ? Registry.CurrentUser : Registry.LocalMachine;
                    using (RegistryKey oKey = oOtherRoot.OpenSubKey(sSubKey, true))
                    {
                        if (oKey != null && oKey.GetValueNames().Any(x => x.Equals(sValueName, StringComparison.OrdinalIgnoreCase)))
                        {
                            oKey.SetValue(sValueName, oData, oKind);
                        }
                    }
                    break;
            }
            if (oFoundItem.WindowsSettingSection == cEnums.eWindowsSettingSection.Show_Desktop_Icon)
            {
                // The desktop reads this setting at logon only, so its icons are shown now.
                new cShowDeskTopIcons().ShowHideIcons(false);
            }
            if (oFoundItem.RebootType == cEnums.eRestartType.Restart)
            {
                cGlobal.SHOW_REBOOT_CLEAN_MESSAGE = true;
            }
            else if (oFoundItem.RebootType == cEnums.eRestartType.LogOff && !cGlobal.SHOW_REBOOT_CLEAN_MESSAGE)
            {
                cGlobal.SHOW_LOGOFF_CLEAN_MESSAGE = true;
            }
        }

        private void DeleteValue(RegistryKey oRootKey, string sSubKey, string sValueName)
        {
            using (RegistryKey oKey = oRootKey.OpenSubKey(sSubKey, true))
            {
                if (oKey != null)
                {
                    oKey.DeleteValue(sValueName, false);
                }
            }
        }

        /// <summary>
        /// The root key named in Value_1, in its 64-bit view when the item was found there.
        /// </summary>
        private RegistryKey GetRootKey(cFoundItems oFoundItem)
        {
            RegistryKey oRootKey = this.oUtils.GetRegistryHive(oFoundItem.Value_1);
            if (!oFoundItem.ScanIn64View || !Environment.Is64BitOperatingSystem)
            {
                return oRootKey;
            }
            RegistryHive oHive;
            switch (oRootKey.Name.ToUpper())
            {
                case "HKEY_CLASSES_ROOT":
                    oHive = RegistryHive.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                    oHive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    oHive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    oHive = RegistryHive.CurrentConfig;
                    break;
                default:
                    oHive = RegistryHive.Users;
                    break;
            }
            return RegistryKey.OpenBaseKey(oHive, RegistryView.Registry64);
        }

        /// <summary>
        /// Marks a removed item DELETE_VALUE and reports it, or its failure.
        /// </summary>
        private void ReportItem(cFoundItems oFoundItem, bool bDeleted, int nIndex, int nTotalInfectionsFound)
        {
            string sItem = oFoundItem.Value_1;
            if (oFoundItem.FoundArea == cEnums.eScanArea.Registry || oFoundItem.FoundArea == cEnums.eScanArea.RegistryValueData || oFoundItem.FoundArea == cEnums.eScanArea.WindowsSettings)
            {
                sItem = string.IsNullOrEmpty(oFoundItem.Value_3) ? string.Format("{0}\\{1}", oFoundItem.Value_1, oFoundItem.Value_2) : string.Format("{0}\\{1}\\{2}", oFoundItem.Value_1, oFoundItem.Value_2, oFoundItem.Value_3);
            }
            if (bDeleted)
            {
                oFoundItem.ActionPerformed = cEnums.eActionType.DELETE_VALUE;
            }
            if (this.oShowDeleteProgressEvent != null)
            {
                cProgressArgs oProgressArgs = new cProgressArgs();
                oProgressArgs.CustomMessage = string.Format(cResourceManager.LoadString(bDeleted ? "sDeletedItemMessage" : "sFailedDeleteMessage"), sItem, nIndex, nTotalInfectionsFound);
                oProgressArgs.PrintOnNewLine = false;
                oProgressArgs.ScanItem = sItem;
                oProgressArgs.ScanArea = oFoundItem.FoundArea;
                oProgressArgs.Progress = nIndex;
                oProgressArgs.MaxCount = nTotalInfectionsFound;
                this.oShowDeleteProgressEvent.Invoke(oProgressArgs);
            }
        }
    }
}
