/*
 * Finds the programs that start with Windows, lets a caller enable, disable, remove or add them,
 * and keeps disabled entries as backups from which they can be restored. GetStatupInfo fills
 * lstStarUpProgram from several sources: the Run keys of both hives (HKLM also through the 64-bit
 * view on an X64 platform), the backup subkeys under cSMGlobal.sRegistryPath, root-folder
 * scheduled tasks with a daily or logon trigger, and two startup folders with their two backup
 * folders. Every entry goes through AddItem, which resolves the file, fills publisher and icon,
 * and drops backups that match an entry already listed. EnableItem, DisableItem and RemoveItem
 * dispatch on each entry's ScheduleLocation, so they expect entries whose SchedulePath,
 * RegistryHive, Wow6432Node and RestoredPath were set by that scan. Disabling moves a registry
 * value into a new GUID-named backup subkey, moves a folder file into a backup folder, or clears a
 * task's Enabled flag, and enabling reverses each of these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Security.Principal;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using IWshRuntimeLibrary;
using System.Text.RegularExpressions;
using System.Security;
using File = System.IO.File;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// An instance holds two lists that its methods share. lstStarUpProgram is created by
    /// GetStatupInfo and appended to by AddItem. lsTask is rebuilt by GetScheduleItems each time a
    /// task method needs it. Dispose drops only the scanned list.
    /// </summary>
    public class cStartupManager : IDisposable
    {
        /// <summary>
        /// A handler sets bAction to true to have a running item stopped: DisableScheduleTasks then
        /// stops the task, and DisableStatupInfoFromStartUpFolder kills the process before moving
        /// the file. bAction starts false in both callers, so with no handler nothing is stopped
        /// and the folder file is left in place.
        /// </summary>
        public delegate void delItemRunning(object sender, string strMessage, ref bool bAction);
        /// <summary>
        /// Raised by AddInStartupList when a task or Run value with the requested name is already
        /// present; after raising it the method returns without writing anything.
        /// </summary>
        public delegate void delItemExists(object sender, string strItem, ref bool bAction);

        /// <summary>
        /// Used by AddItem to turn off file system redirection for the current thread while it
        /// checks a path a second time, and to turn it back on with the value the first call
        /// filled.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);
        /// <summary>
        /// Called in this class only with folder id 0x0018; the path it returns is the folder
        /// paired with the backup folder under CommonApplicationData.
        /// </summary>
        [DllImport("Shell32.dll")]
        static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out]StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// These version.dll imports are used here by getPropertyFromFile to read a string from a
        /// file's version resource. With no CharSet given they bind to the ANSI entry points, which
        /// is why the strings they return are read with PtrToStringAnsi.
        /// </summary>
        [DllImport("version.dll")]
        public static extern bool GetFileVersionInfo(string sFileName, int handle, int size,
           byte[] infoBuffer);
        [DllImport("version.dll")]
        public static extern int GetFileVersionInfoSize(string sFileName,
            out int handle);
        [DllImport("version.dll")]
        public static extern bool VerQueryValue(byte[] pBlock, string pSubBlock, out IntPtr pValue, out uint len);
        [DllImport("kernel32", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        private string strPath;
        /// <summary>
        /// Tasks found by the last GetScheduleItems call. ShowScheduleTasks, EnableScheduleTasks
        /// and DisableScheduleTasks set it to null after use, so each method that reads it calls
        /// GetScheduleItems first.
        /// </summary>
        private List<Task> lsTask;
        /// <summary>
        /// The result of GetStatupInfo. AddItem appends to it and reads it for the duplicate check,
        /// so it must exist before any scan method runs; it is null until GetStatupInfo creates it
        /// and again after Dispose.
        /// </summary>
        private List<cSMGlobal.STARTUP_PROGRAM> lstStarUpProgram;
        public event delItemRunning ItemRunning;
        public event delItemExists ItemExists;

        /// <summary>
        /// Builds a fresh list on each call, replacing the previous one. Each source method catches
        /// and logs its own exceptions, so a failure in one source does not stop the others. Live
        /// sources are read before their backups, because AddItem compares a backup entry with the
        /// entries already listed.
        /// </summary>
        public List<cSMGlobal.STARTUP_PROGRAM> GetStatupInfo()
        {
            try
            {
                lstStarUpProgram = new List<cSMGlobal.STARTUP_PROGRAM>();
                lstStarUpProgram.Clear();

                GetStatupInfoFromRegistry();
                // Both hives are read at the same backup path; the hive recorded inside each
                // backup subkey, not the hive it was read from, decides where it is later deleted
                // or restored.
                GetStatupInfoFromRegistryBackup(cSMGlobal.sRegistryPath, cSMGlobal.HKEY_LOCAL_MACHINE);
                GetStatupInfoFromRegistryBackup(cSMGlobal.sRegistryPath, cSMGlobal.HKEY_CURRENT_USER);                
                // GetScheduleItems only collects the tasks; ShowScheduleTasks turns them into
                // entries and then sets lsTask to null, so these two calls must stay in this
                // order.
                GetScheduleItems();
                ShowScheduleTasks();
                // Startup folders are read before their backup folders, for the same duplicate
                // check as the registry.
                GetStatupInfoFromStartUpFolder();
                GetStatupInfoFromBackupStartUpFolder();
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetStatupInfo", ex.Message);
            }

            return lstStarUpProgram;
        }

        /// <summary>
        /// Walks the backup path recursively and turns each backup subkey into a Disabled entry. A
        /// subkey written by DisableRegistryItem holds one value named after the item, plus three
        /// metadata values: the original key path, the Wow6432Node flag and the hive. nRegHive
        /// selects which hive to read; the hive stored in the subkey decides where a rejected
        /// backup is deleted.
        /// </summary>
        private void GetStatupInfoFromRegistryBackup(string strPathName, int nRegHive)
        {
            RegistryKey key = null;
            string sItemName = string.Empty;
            string sItemValue = string.Empty;
            string sKeyName = string.Empty;
            // Default used when a subkey has no Wow6432Node value.
            bool bWow6432Node = true;
            string sRestoredPath = string.Empty;
            int nHive = 0;

            bool bRes = false;

            try
            {
                if (!string.IsNullOrEmpty(strPathName))
                {
                    if (nRegHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        key = Registry.LocalMachine.OpenSubKey(strPathName, false);
                    else if (nRegHive == cSMGlobal.HKEY_CURRENT_USER)
                        key = Registry.CurrentUser.OpenSubKey(strPathName, false);

                    if (key != null)
                    {
                        // Children are visited before this key's own values, so every nested
                        // backup is handled even when this key is the empty backup root.
                        if (key.SubKeyCount > 0)
                        {
                            foreach (string skey in key.GetSubKeyNames())
                            {
                                GetStatupInfoFromRegistryBackup(Path.Combine(strPathName, skey), nRegHive);
                            }
                        }

                        if (key.ValueCount > 0)
                        {
                            // key.Name is the full name with the hive prefix, that is
                            // HKEY_LOCAL_MACHINE or HKEY_CURRENT_USER, then the backup path, then
                            // the GUID. It becomes SchedulePath, and EnableRegistryItem and
                            // RemoveRegistryItem take the GUID from its last segment.
                            sKeyName = key.Name;

                            foreach (string value in key.GetValueNames())
                            {
                                if (value == cSMGlobal.sKeyScheduleLocation)
                                {
                                    // Stored by DisableRegistryItem as the original SchedulePath,
                                    // hive name included. It is lowercased here; registry key
                                    // names are not case-sensitive, so EnableRegistryItem can
                                    // still open it.
                                    sRestoredPath = key.GetValue(value).ToString().ToLower();
                                    continue;
                                }

                                if (value == cSMGlobal.sKeyWow6432Node)
                                {
                                    // DisableRegistryItem wrote this bool through SetValue, which
                                    // stores it as the text True or False, and Convert.ToBoolean
                                    // parses that text back.
                                    bWow6432Node = System.Convert.ToBoolean(key.GetValue(value));
                                    continue;
                                }

                                if (value == cSMGlobal.sKeyRegistryHive)
                                {
                                    // Stored as a DWORD holding the cSMGlobal hive constant, read
                                    // back here as an int.
                                    nHive = System.Convert.ToInt32(key.GetValue(value));
                                    continue;
                                }

                                // Any other value is the item itself; if a subkey held more than
                                // one such value, the last one read is kept.
                                sItemName = value;
                                sItemValue = key.GetValue(value).ToString();
                            }
                        }

                        // Called for every key reached, including keys with no values. AddItem
                        // returns false for a backup equal to a listed entry, for an empty
                        // command, and when the file is not found on a platform other than X64. In
                        // each of these cases the backup subkey is deleted below.
                        bRes = AddItem(cSMGlobal.eCurrentStatus.Disabled, sItemName, sItemValue, cSMGlobal.eScheduleLocation.Registry, sKeyName, bWow6432Node, nHive, sRestoredPath);
                        if (!bRes)
                        {
                            int nIndex = 0;
                            string sKeyValue = string.Empty;

                            // For the backup root, which has no values, sKeyName stays empty:
                            // LastIndexOf gives -1, Substring(0) gives the empty string, and the
                            // check below skips the delete.
                            nIndex = sKeyName.LastIndexOf("\\");
                            sKeyValue = sKeyName.Substring(nIndex + 1);

                            // The backup root is opened writable in the hive recorded in the
                            // subkey, and the GUID subkey is deleted with all it holds. If nHive
                            // matches neither hive, key is still the read-only subkey opened
                            // above.
                            if (nHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                            else if (nHive == cSMGlobal.HKEY_CURRENT_USER)
                                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);

                            if (key != null & !string.IsNullOrEmpty(sKeyValue))
                            {
                                key.DeleteSubKeyTree(sKeyValue);
                                key.Close();
                                key = null;
                            }
                        }


                        // Closes whichever key is still open: the scanned subkey, or the backup
                        // root when the delete was skipped.
                        if (key != null)
                        {
                            key.Close();
                            key = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetStatupInfoFromRegistryBackup", ex.Message);
            }

        }

        /// <summary>
        /// Reads the live Run-type keys listed in cSMGlobal. On an X64 platform each HKLM path is
        /// read twice, first through the 64-bit view and then through the default view. The two
        /// readings become separate entries with different Wow6432Node flags, and AddItem drops
        /// neither, because neither has a RestoredPath.
        /// </summary>
        private void GetStatupInfoFromRegistry()
        {
            try
            {
                //Loop through HKEY_LOCAL_MACHINE hive
                foreach (string strPathName in cSMGlobal.strHKLM)
                {
                    if (cSMGlobal.Plateform == cSMGlobal.ePlatform.X64)
                        AddToListStatupInfoFromRegistry64bitOS(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);

                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);
                }

                //Loop thought wow6432node
                foreach (string strPathName in cSMGlobal.strHKLMWOW)
                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);

                //Loop through HKEY_CURRENT_USER hive
                foreach (string strPathName in cSMGlobal.strHKCU)
                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_CURRENT_USER, strPathName);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetStatupInfoFromRegistry", ex.Message);
            }
        }

        /// <summary>
        /// Reads one HKLM key through the 64-bit registry view and adds its values as Enabled
        /// entries with Wow6432Node false; that flag later sends Disable, Enable and Remove through
        /// the 64-bit helpers. Any other hive leaves key null, so nothing is added.
        /// </summary>
        private void AddToListStatupInfoFromRegistry64bitOS(int RegistryHive, string strPathName)
        {
            RegistryKey key = null;
            string strRegKey = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(strPathName))
                {
                    //Startup item
                    if (RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        key = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        // Built with Path.Combine so it has the same hive-prefix form as
                        // RegistryKey.Name, which DisableRegistryItem and RemoveRegistryItem split
                        // at the first backslash.
                        strRegKey = Path.Combine("HKEY_LOCAL_MACHINE", strPathName);
                    }

                

                    if (key != null)
                    {
                        UIntPtr nptr = UIntPtr.Zero;
                        string[] items = key.GetValueNames();
                        // Values are read through the native handle with
                        // RegistryOperation.GetRegValue instead of key.GetValue; the handle is
                        // passed on as a UIntPtr built from its 64-bit value.
                        IntPtr hRegKey = RegistryOperation._getRegistryKeyHandle(key);

                        if (hRegKey != IntPtr.Zero)
                        {
                            nptr = new UIntPtr((ulong)hRegKey.ToInt64());
                            hRegKey = IntPtr.Zero;
                        }

                        // If the handle is zero, nptr stays zero and no value is added, even when
                        // the key has values.
                        if (items != null && nptr != UIntPtr.Zero)
                        {
                            foreach (string item in items)
                            {
                                string strItemValue = RegistryOperation.GetRegValue(nptr, item);
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, item, strItemValue, cSMGlobal.eScheduleLocation.Registry, strRegKey, false, RegistryHive, string.Empty);
                                strItemValue = null;
                            }

                            nptr = UIntPtr.Zero;
                        }


                        key.Close();
                        key = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("AddToListStatupInfoFromRegistry64bitOS", ex.Message);
            }
        }


        /// <summary>
        /// Reads one key through the default registry view and adds each value as an Enabled entry.
        /// HKLM entries are flagged Wow6432Node true, which later sends them through the ordinary
        /// RegistryKey calls instead of the 64-bit helpers. HKCU entries are flagged false, and
        /// their hive alone routes them.
        /// </summary>
        private void AddToListStatupInfoFromRegistry(int RegistryHive, string strPathName)
        {
            RegistryKey key = null;
            bool bWow6432Node = false;
            string strRegKey = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(strPathName))
                {
                    //Startup item
                    if (RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        key = Registry.LocalMachine.OpenSubKey(strPathName, false);
                        bWow6432Node = true;
                    }
                    else if (RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                        key = Registry.CurrentUser.OpenSubKey(strPathName, false);

                    if (key != null)
                    {
                        if (key.ValueCount > 0)
                        {
                            if (string.IsNullOrEmpty(strRegKey))
                                strRegKey = key.Name;

                            foreach (string item in key.GetValueNames())
                            {
                                // GetValue expands REG_EXPAND_SZ data by default, so Command holds
                                // the expanded text for such values.
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, item, key.GetValue(item).ToString(), cSMGlobal.eScheduleLocation.Registry, strRegKey, bWow6432Node, RegistryHive, string.Empty);                                
                            }
                        }

                        key.Close();
                        key = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("AddToListStatupInfoFromRegistry", ex.Message);
            }

        }

        /// <summary>
        /// Disables a Run value by deleting it from its key and then recording it in a new backup
        /// subkey, so it can be listed and restored later. The value is deleted before the backup
        /// is written; if it is still present after the delete, FAIL is returned and no backup is
        /// made. Returns ITEMEXISTS when the value is not found in its key, and SUCCESS once the
        /// backup is written.
        /// </summary>
        private cSMGlobal.eResult DisableRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            RegistryKey key = null;
            int nIndex;
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;
            int nHive = 0;
            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    // SchedulePath is split at its first backslash, so HKEY_LOCAL_MACHINE followed
                    // by a Run path gives the hive name and the subkey path. A path with no
                    // backslash makes Remove(-1) throw, which is logged and gives FAIL.
                    nIndex = StartUpProgram.SchedulePath.IndexOf(@"\");
                    string sHive = StartUpProgram.SchedulePath.Remove(nIndex);
                    string SubKeyPath = StartUpProgram.SchedulePath.Substring(nIndex + 1);
                    nHive = cSMGlobal.GetRegistryHive(sHive);

                    // The lookup uses the same view the entry came from; a value that is not there
                    // yields ITEMEXISTS and nothing is changed.
                    if (!IsItemExists(StartUpProgram.Item, cSMGlobal.eScheduleLocation.Registry, SubKeyPath, StartUpProgram.Wow6432Node, nHive))
                    {                        
                        nRes = cSMGlobal.eResult.ITEMEXISTS;
                        return nRes;
                    }
                    //First disable the program
                    if (nHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        // Entries read through the default view are opened writable the ordinary
                        // way.
                        if (StartUpProgram.Wow6432Node)
                            key = Registry.LocalMachine.OpenSubKey(SubKeyPath, true);
                        else
                        {
                            // 64-bit entries are deleted through the raw 64-bit view. If that
                            // fails, the method goes on only when the value is no longer among the
                            // key's values. key stays null, so the normal delete below is skipped
                            // for this branch.
                            if (!RegDeleteValue64bit(SubKeyPath, StartUpProgram.Item))
                            {
                                key = RegistryOperation._openSubKey(Registry.LocalMachine, SubKeyPath, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                #region Second Implementation
                                if (key != null)
                                {
                                    UIntPtr nptr = UIntPtr.Zero;
                                    string[] items = key.GetValueNames();
                                    IntPtr hRegKey = RegistryOperation._getRegistryKeyHandle(key);

                                    if (hRegKey != IntPtr.Zero)
                                    {
                                        nptr = new UIntPtr((ulong)hRegKey.ToInt64());
                                        hRegKey = IntPtr.Zero;
                                    }

                                    if (items != null && nptr != UIntPtr.Zero)
                                    {
                                        nRes = cSMGlobal.eResult.SUCCESS;
                                        foreach (string item in items)
                                        {
                                            if (item == StartUpProgram.Item)
                                                nRes = cSMGlobal.eResult.FAIL;
                                        }

                                        nptr = UIntPtr.Zero;
                                    }

                                    key.Close();
                                    key = null;
                                }
                                if (nRes == cSMGlobal.eResult.FAIL)
                                    return nRes;
                                #endregion
                            }
                        }
                    }
                    else if (nHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        // HKCU entries are handled the same way whatever their Wow6432Node flag.
                        key = Registry.CurrentUser.OpenSubKey(SubKeyPath, true);
                    }

                    if (key != null)
                    {
                        try
                        {
                            // A failed delete is ignored here; the check below decides whether to
                            // go on.
                            key.DeleteValue(StartUpProgram.Item);
                        }
                        catch (Exception ex)
                        { }

                        // If the value survived the delete, nRes is still FAIL and is returned
                        // before any backup is written.
                        if (key.ValueCount > 0)
                        {
                            foreach (string str in key.GetValueNames())
                            {
                                if (str == StartUpProgram.Item)
                                    return nRes;
                            }
                        }

                        key.Close();
                        key = null;
                    }

                    // A new GUID names each backup, so disabling an item of the same name twice
                    // gives two separate subkeys instead of overwriting one.
                    Guid obj = Guid.NewGuid();
                    string RegistryPath = Path.Combine(cSMGlobal.sRegistryPath, obj.ToString());
                    // The backup goes in the same hive as the original value, which is where
                    // GetStatupInfoFromRegistryBackup looks for it.
                    if (nHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        key = Registry.LocalMachine.CreateSubKey(RegistryPath);
                    else if (nHive == cSMGlobal.HKEY_CURRENT_USER)
                        key = Registry.CurrentUser.CreateSubKey(RegistryPath);

                    if (key != null)
                    {
                        // The four values are the item with its command, the original SchedulePath
                        // with its hive prefix, the view flag (stored as text by SetValue) and the
                        // hive constant as a DWORD. GetStatupInfoFromRegistryBackup reads the last
                        // three back as metadata.
                        key.SetValue(StartUpProgram.Item, StartUpProgram.Command);
                        key.SetValue(cSMGlobal.sKeyScheduleLocation, StartUpProgram.SchedulePath);
                        key.SetValue(cSMGlobal.sKeyWow6432Node, StartUpProgram.Wow6432Node);
                        key.SetValue(cSMGlobal.sKeyRegistryHive, nHive);

                        key.Close();
                        key = null;
                        nRes = cSMGlobal.eResult.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("DisableRegistryItem", ex.Message);
            }

            return nRes;
        }

        /// <summary>
        /// Restores a disabled registry entry built by GetStatupInfoFromRegistryBackup, whose
        /// SchedulePath names the GUID backup subkey and whose RestoredPath names the original key.
        /// The value is written back into the original key first, and only then is the backup
        /// subkey deleted.
        /// </summary>
        private cSMGlobal.eResult EnableRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;
            RegistryKey key = null;
            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    int nIndex;

                    // The last segment of SchedulePath is the GUID name of the backup subkey.
                    nIndex = StartUpProgram.SchedulePath.LastIndexOf("\\");
                    string RegistryPath = StartUpProgram.SchedulePath.Substring(nIndex + 1);

                    // Everything after the first backslash is the backup subkey path without its
                    // hive prefix.
                    nIndex = StartUpProgram.SchedulePath.IndexOf(@"\");
                    string SubKeyPath = StartUpProgram.SchedulePath.Substring(nIndex + 1);

                    // Looks for the value in the backup subkey through the ordinary view
                    // (Wow6432Node passed as true) in the entry's hive; if it is absent, the
                    // result is ITEMEXISTS.
                    if (!IsItemExists(StartUpProgram.Item, cSMGlobal.eScheduleLocation.Registry, SubKeyPath, true, StartUpProgram.RegistryHive))
                    {
                        nRes = cSMGlobal.eResult.ITEMEXISTS;
                        return nRes;
                    }

                    // RestoredPath carries the hive prefix written at disable time, lowercased.
                    // The part after the first backslash is the original key path, and since
                    // registry names are not case-sensitive the lowercase form opens the same key.
                    nIndex = StartUpProgram.RestoredPath.IndexOf(@"\");
                    string SubKeyPathRestore = StartUpProgram.RestoredPath.Substring(nIndex + 1);
                    if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        if (StartUpProgram.Wow6432Node)
                            key = Registry.LocalMachine.OpenSubKey(SubKeyPathRestore, true);
                        else
                        {
                            // 64-bit entries are written back through the 64-bit view; key stays
                            // null, so the SetValue block below is skipped for this branch.
                            if (SetRegValue64bit(SubKeyPathRestore, StartUpProgram.Item, StartUpProgram.Command))
                                nRes = cSMGlobal.eResult.SUCCESS;
                        }
                    }
                    else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                        key = Registry.CurrentUser.OpenSubKey(SubKeyPathRestore, true);

                    // For the ordinary view and for HKCU the original key must still exist,
                    // because OpenSubKey returns null for a missing key and nRes then stays FAIL.
                    if (key != null)
                    {
                        key.SetValue(StartUpProgram.Item, StartUpProgram.Command);
                        key.Close();
                        key = null;
                        nRes = cSMGlobal.eResult.SUCCESS;


                    }

                    // The backup is removed only once the value is back in its Run key, so a
                    // failed write leaves the entry disabled rather than lost.
                    if (nRes == cSMGlobal.eResult.SUCCESS)
                    {
                        if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                            key = Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                            key = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);

                        if (key != null)
                        {
                            // Removes the GUID subkey and anything under it from the backup root.
                            key.DeleteSubKeyTree(RegistryPath);
                            key.Close();
                            key = null;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("EnableRegistryItem", ex.Message);
            }

            return nRes;
        }

        #region Second implementation
        /// <summary>
        /// Writes a string value under an HKLM key opened writable through the 64-bit view, using
        /// RegistryOperation.SetRegValue on the key's native handle. Returns false when the key
        /// cannot be opened, otherwise what SetRegValue reports; an exception is logged and also
        /// gives false. Used by EnableRegistryItem and AddInStartupList for values in the 64-bit
        /// view.
        /// </summary>
        private bool SetRegValue64bit(string strPathName, string lpValueName, string lpData)
        {
            bool bRes = false;
            RegistryKey key = null;
            string strRegKey = string.Empty;
            try
            {
                key = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);

                if (key != null)
                {
                    IntPtr hRegKey = RegistryOperation._getRegistryKeyHandle(key);

                    UIntPtr nptr = new UIntPtr((ulong)hRegKey.ToInt64());
                    bRes = RegistryOperation.SetRegValue(nptr, lpValueName, lpData);

                    if (hRegKey != IntPtr.Zero)
                        hRegKey = IntPtr.Zero;

                    if (nptr != UIntPtr.Zero)
                        nptr = UIntPtr.Zero;

                    key.Close();
                    key = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("SetRegValue64bit", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Deletes one value from an HKLM key opened writable through the 64-bit view, calling
        /// RegistryOperation.RegDeleteValue on the native handle. Returns true only when that call
        /// returns 0, the Win32 success code; any other result, a key that cannot be opened, or an
        /// exception gives false.
        /// </summary>
        private bool RegDeleteValue64bit(string strPathName, string lpValueName)
        {
            bool bRes = false;
            RegistryKey key = null;
            try
            {
                key = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);

                if (key != null)
                {
                    IntPtr hRegKey = RegistryOperation._getRegistryKeyHandle(key);
                    if (RegistryOperation.RegDeleteValue(hRegKey, lpValueName) == 0)
                        bRes = true;

                    if (hRegKey != IntPtr.Zero)
                        hRegKey = IntPtr.Zero;

                    key.Close();
                    key = null;
                }

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("RegDeleteValue64bit", ex.Message);
            }

            return bRes;
        }

        #endregion

        /// <summary>
        /// Deletes an entry for good, without keeping a backup. For a Disabled entry, the GUID
        /// backup subkey named by the last segment of SchedulePath is deleted from the backup root
        /// in the entry's hive. For an Enabled entry, the value is deleted from its live key,
        /// through the 64-bit helper when it came from the 64-bit HKLM view. Any other status
        /// returns false.
        /// </summary>
        private bool RemoveRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            RegistryKey key = null;
            int nIndex;
            bool bRes = false;
            int nHive = 0;
            string sKeyValue = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    if (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Disabled)
                    {
                        nIndex = StartUpProgram.SchedulePath.LastIndexOf(@"\");
                        sKeyValue = StartUpProgram.SchedulePath.Substring(nIndex + 1);

                        if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                            key = Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                            key = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);

                        if (key != null)
                        {
                            key.DeleteSubKeyTree(sKeyValue);
                            bRes = true;
                            key.Close();
                            key = null;
                        }
                    }
                    else if (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Enabled)
                    {
                        // SchedulePath is split as in DisableRegistryItem; here the hive comes
                        // from the path's prefix, while the Disabled branch uses the RegistryHive
                        // field.
                        nIndex = StartUpProgram.SchedulePath.IndexOf(@"\");
                        string sHive = StartUpProgram.SchedulePath.Remove(nIndex);
                        sKeyValue = StartUpProgram.SchedulePath.Substring(nIndex + 1);
                        nHive = cSMGlobal.GetRegistryHive(sHive);

                        if (nHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        {
                            if (!StartUpProgram.Wow6432Node)
                            {
                                if (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Enabled)
                                {
                                    // Returns at once with the helper's result, so the OpenSubKey
                                    // below is reached for HKLM only by default-view entries.
                                    bRes = RegDeleteValue64bit(sKeyValue, StartUpProgram.Item);
                                    return bRes;
                                }
                            }

                            key = Registry.LocalMachine.OpenSubKey(sKeyValue, true);
                        }
                        else if (nHive == cSMGlobal.HKEY_CURRENT_USER)
                            key = Registry.CurrentUser.OpenSubKey(sKeyValue, true);

                        if (key != null)
                        {
                            // DeleteValue throws when the value is missing; that is caught and
                            // logged, and the method returns false.
                            key.DeleteValue(StartUpProgram.Item);
                            bRes = true;
                            key.Close();
                            key = null;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("RemoveRegistryItem", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Rebuilds lsTask from scratch. Returns false only when creating the TaskService or
        /// reaching its root folder throws, since EnumerateScheduleTasks catches its own errors; an
        /// empty list still gives true.
        /// </summary>
        private bool GetScheduleItems()
        {
            bool bRes = true;
            try
            {
                lsTask = new List<Task>();
                lsTask.Clear();

                // Only the root folder is passed, and EnumerateScheduleTasks does not descend into
                // subfolders, so tasks in subfolders are never listed, enabled or disabled here.
                using (TaskService INVscheduleservice = new TaskService())
                    EnumerateScheduleTasks(INVscheduleservice.RootFolder);

            }
            catch (Exception ex)
            {
                bRes = false;
                cSMGlobal.oLogger.WriteLog("GetScheduleItems", ex.Message);
            }

            return bRes;

        }

        /// <summary>
        /// Adds to lsTask each task in the given folder that has at least one Daily or Logon
        /// trigger and whose first action runs a program. A task is added once however many
        /// triggers qualify, because the trigger loop breaks after the add. A task that runs a
        /// program only from a later action is left out, and ShowScheduleTasks relies on this
        /// filter when it casts the first action. An exception on any task ends the walk for the
        /// folder; tasks already added stay.
        /// </summary>
        private void EnumerateScheduleTasks(TaskFolder oTaskFolder)
        {
            string DirectoryState = string.Empty;
            string DirectoryState1 = string.Empty;
            try
            {
                TaskCollection tasks = oTaskFolder.Tasks;
                if (tasks != null)
                {
                    foreach (Task tas in tasks)
                    {
                        if (tas != null)
                        {
                            foreach (Trigger trig in tas.Definition.Triggers)
                            {
                                if (trig != null)
                                {
                                    if (trig.TriggerType == TaskTriggerType.Daily || trig.TriggerType == TaskTriggerType.Logon)
                                    {
                                        if (tas.Definition.Actions.Count > 0 && tas.Definition.Actions[0].ActionType == TaskActionType.Execute)
                                        {
                                            lsTask.Add(tas);
                                            break;
                                        }
                                    }
                                }

                            }
                        }

                    }

                    tasks.Dispose();
                    tasks = null;

                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("EnumerateScheduleTasks", ex.Message);
            }
        }

        /// <summary>
        /// Turns each collected task into an entry whose Item is the task name and whose
        /// SchedulePath is the task path, with hive 0 and no RestoredPath, so AddItem never drops
        /// it as a duplicate. A Disabled task gives a Disabled entry, and every other state an
        /// Enabled one. lsTask is set to null at the end, so GetScheduleItems must run again before
        /// the next use.
        /// </summary>
        private void ShowScheduleTasks()
        {
            string Path = string.Empty;
            try
            {
                foreach (Task tas in lsTask)
                {
                    Path = tas.Path;

                    ExecAction oAction;
                    // The cast holds because EnumerateScheduleTasks keeps only tasks whose first
                    // action is an Execute action.
                    oAction = (ExecAction)tas.Definition.Actions[0];


                    // The command is the expanded program path, a space and the arguments, so a
                    // task with no arguments gives a command ending in a space; AddItem's regex
                    // cuts the path at its last exe, which drops that space.
                    string sCommand = Environment.ExpandEnvironmentVariables(oAction.Path) + " " + oAction.Arguments;

                    if (tas.State != TaskState.Disabled)
                        AddItem(cSMGlobal.eCurrentStatus.Enabled, tas.Name.ToString(), sCommand, cSMGlobal.eScheduleLocation.TaskScheduler, Path, false, 0, string.Empty);
                    else if (tas.State == TaskState.Disabled)
                        AddItem(cSMGlobal.eCurrentStatus.Disabled, tas.Name.ToString(), sCommand, cSMGlobal.eScheduleLocation.TaskScheduler, Path, false, 0, string.Empty);

                }

                lsTask.Clear();
                lsTask = null;
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("ShowScheduleTasks", ex.Message);
            }
        }

        /// <summary>
        /// Enables the first task in the rebuilt lsTask whose Name equals strTaskName; tasks are
        /// matched by name only. The result is SUCCESS on a match, ITEMEXISTS when the list has
        /// tasks but none matches, and FAIL when the list is empty or an exception is thrown.
        /// </summary>
        private cSMGlobal.eResult EnableScheduleTasks(string strTaskName)
        {
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;

            try
            {
                if (GetScheduleItems())
                {
                    foreach (Task t in lsTask)
                    {
                        // Reset on every pass, so after the loop nRes reflects the last task
                        // examined: ITEMEXISTS after a non-matching task, SUCCESS when the loop
                        // breaks on a match.
                        nRes = cSMGlobal.eResult.FAIL;
                        if (t.Name == strTaskName)
                        {
                            t.Enabled = true;
                            // On an OS whose major version is 5 or lower, the definition is also
                            // registered again in the task's folder with an interactive-token
                            // logon; an error there is ignored and the result is still SUCCESS.
                            if (System.Environment.OSVersion.Version.Major <= 5)
                            {
                                try
                                {
                                    t.Definition.Principal.LogonType = TaskLogonType.InteractiveToken;

                                    TaskService ts = new TaskService();
                                    TaskFolder fold = ts.GetFolder(Path.GetDirectoryName(t.Path));
                                    fold.RegisterTaskDefinition(t.Name, t.Definition);
                                }
                                catch (Exception)
                                {}
                            }
                            nRes = cSMGlobal.eResult.SUCCESS;
                            break;
                        }
                        else
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                    }

                    lsTask.Clear();
                    lsTask = null;
                }

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("EnableScheduleTasks", ex.Message);
            }

            return nRes;
        }

        /// <summary>
        /// Disables the first task in the rebuilt lsTask whose Name equals strTaskName and reports
        /// the result from the task's state after the change. SUCCESS when the task reads as
        /// Disabled, or when it is running and the ItemRunning handler leaves bAction false.
        /// ITEMEXISTS when no task matches. FAIL when the list is empty, when the matched task is
        /// in another state, or on an exception.
        /// </summary>
        private cSMGlobal.eResult DisableScheduleTasks(string strTaskName)
        {
            bool bAction = false;
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;

            try
            {
                if (GetScheduleItems())
                {
                    foreach (Task t in lsTask)
                    {
                        nRes = cSMGlobal.eResult.FAIL;
                        if (t.Name == strTaskName)
                        {
                            t.Enabled = false;
                            // On an OS whose major version is 5 or lower, the changed definition
                            // is registered again in the task's folder; errors there are ignored.
                            if (System.Environment.OSVersion.Version.Major <= 5)
                            {
                                try
                                {
                                    TaskService ts = new TaskService();
                                    TaskFolder fold = ts.GetFolder(Path.GetDirectoryName(t.Path));
                                    fold.RegisterTaskDefinition(t.Name, t.Definition);
                                }
                                catch (Exception)
                                {}
                            }
                            // Three outcomes follow: Disabled ends with SUCCESS, Running asks the
                            // handler, and any other state ends the loop with FAIL.
                            if (t.State == TaskState.Disabled)
                            {
                                nRes = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            else if (t.State == TaskState.Running)
                            {
                                // The handler decides whether a running task is stopped. If it
                                // leaves bAction false, the task keeps running with Enabled
                                // cleared, and SUCCESS is returned.
                                if (ItemRunning != null)
                                    ItemRunning(this, strTaskName, ref bAction);

                                if (bAction)
                                {
                                    try
                                    {
                                        t.Stop();
                                    }
                                    catch (Exception) { }
                                    t.Enabled = false;

                                    // If the task still does not read as Disabled after Stop,
                                    // there is no break. The loop goes on and later tasks
                                    // overwrite nRes, giving ITEMEXISTS if a non-matching task
                                    // follows and FAIL if this was the last task.
                                    if (t.State == TaskState.Disabled)
                                    {
                                        nRes = cSMGlobal.eResult.SUCCESS;
                                        break;
                                    }
                                }
                                else
                                {
                                    nRes = cSMGlobal.eResult.SUCCESS;
                                    break;
                                }
                            }
                            else
                                break;

                        }
                        else
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                    }

                    lsTask.Clear();
                    lsTask = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("DisableScheduleTasks", ex.Message);
            }

            return nRes;
        }

        /// <summary>
        /// Registers a task named sName in the root folder that runs sExecutablePath with
        /// sCmdParams at logon, at normal priority. For AllUsers the principal is the group from
        /// GetUserGroups with a group logon; for CurrentUser the logon trigger is limited to the
        /// current account. The result returned is that of cTaskScheduler.CreateSchedule.
        /// RegisterTaskDefinition then runs whatever that result was, and if it throws the method
        /// returns false.
        /// </summary>
        private bool CreateScheduleForStartup(string sName, string sExecutablePath, string sCmdParams, cSMGlobal.eUserType nUserType, cSMGlobal.eStartType nStartType)
        {
            bool bRes = false;
            cTaskScheduler sched = new cTaskScheduler();

            try
            {

                TaskService oService = new TaskService();
                TaskDefinition oTaskDef = oService.NewTask();
                oTaskDef.Settings.Priority = ProcessPriorityClass.Normal;


                LogonTrigger oLogonTrigger = new LogonTrigger();

                if (nUserType == cSMGlobal.eUserType.AllUsers)
                {
                    oTaskDef.Principal.GroupId = GetUserGroups();
                    oTaskDef.Principal.LogonType = TaskLogonType.Group;
                }
                else if (nUserType == cSMGlobal.eUserType.CurrentUser)
                    oLogonTrigger.UserId = WindowsIdentity.GetCurrent().Name;

                // Highest run level is set only when the OS major version is above 5.
                if (System.Environment.OSVersion.Version.Major > 5)
                    oTaskDef.Principal.RunLevel = TaskRunLevel.Highest;


                cTaskScheduler.TriggerSettings trig = new cTaskScheduler.TriggerSettings();
                if (nStartType == cSMGlobal.eStartType.RunOnce)
                {
                    trig.OneTimeOnly.Date = DateTime.Now;
                    trig.OneTimeOnly.Active = true;
                }

                // Only the logon trigger is added to the definition directly; trig is handed only
                // to cTaskScheduler.CreateSchedule.
                oTaskDef.Triggers.Add(oLogonTrigger);

                oTaskDef.Actions.Add(new ExecAction(sExecutablePath, sCmdParams, null));

                bRes = sched.CreateSchedule(ref trig, ref oTaskDef);

                oService.RootFolder.RegisterTaskDefinition(sName, oTaskDef);


                oLogonTrigger.Dispose();
                oLogonTrigger = null;

                oService.Dispose();
            }
            catch (Exception ex)
            {
                bRes = false;
                cSMGlobal.oLogger.WriteLog("CreateScheduleForStartup", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Translates the fixed SID S-1-5-32-545 into its account name, so the group name comes out
        /// in the system's language instead of as a fixed string. Translate throws when the SID
        /// cannot be mapped; CreateScheduleForStartup catches that and returns false.
        /// </summary>
        public string GetUserGroups()
        {
            return new SecurityIdentifier("S-1-5-32-545").Translate(typeof(NTAccount)).Value;
        }

        /// <summary>
        /// Adds the files of two startup folders as Enabled entries:
        /// Environment.SpecialFolder.Startup and the folder returned for id 0x0018. Hidden files
        /// are skipped. A .lnk file is resolved to its target by GetShortcutTargetFile, and any
        /// other file is added with its own full path as the command. Returns true when at least
        /// one plain file, or one shortcut with a target, was found.
        /// </summary>
        private bool GetStatupInfoFromStartUpFolder()
        {
            bool bRes = false;
            try
            {
                string sCommonStartupFolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                if (Directory.Exists(sCommonStartupFolderPath))
                {
                    foreach (string strFile in Directory.GetFiles(sCommonStartupFolderPath))
                    {
                        if ((File.GetAttributes(strFile) & FileAttributes.Hidden) == FileAttributes.Hidden)
                            continue;

                        // The extension test is case-sensitive, so a shortcut named with .LNK is
                        // treated as a plain file and its own path becomes the command.
                        if (Path.GetExtension(strFile) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(strFile, cSMGlobal.eCurrentStatus.Enabled, string.Empty)))
                                bRes = true;
                        }
                        else
                        {
                            string strPathName = Path.GetDirectoryName(strFile);
                            string strlnkFileName = Path.GetFileName(strFile);
                            // Rejoining the directory and the file name gives strFile itself.
                            // SchedulePath is the folder, which DisableStatupInfoFromStartUpFolder
                            // compares with the folder path.
                            string sTargetPath = Path.Combine(strPathName, strlnkFileName);

                            AddItem(cSMGlobal.eCurrentStatus.Enabled, strlnkFileName, sTargetPath, cSMGlobal.eScheduleLocation.Path, strPathName, false, 0, string.Empty);
                            bRes = true;
                        }
                    }
                }

                // 260 characters is the MAX_PATH buffer size the call writes into.
                StringBuilder path = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, path, 0x0018, false);
                string strCurrentUserStartupFolderPath = path.ToString();
                path = null;

                if (Directory.Exists(strCurrentUserStartupFolderPath))
                {
                    foreach (string strFile in Directory.GetFiles(strCurrentUserStartupFolderPath))
                    {
                        if ((File.GetAttributes(strFile) & FileAttributes.Hidden) == FileAttributes.Hidden)
                            continue;

                        if (Path.GetExtension(strFile) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(strFile, cSMGlobal.eCurrentStatus.Enabled, string.Empty)))
                                bRes = true;
                        }
                        else
                        {
                            string strPathName = Path.GetDirectoryName(strFile);
                            string strlnkFileName = Path.GetFileName(strFile);
                            string sTargetPath = Path.Combine(strPathName, strlnkFileName);

                            AddItem(cSMGlobal.eCurrentStatus.Enabled, strlnkFileName, sTargetPath, cSMGlobal.eScheduleLocation.Path, strPathName, false, 0, string.Empty);
                            bRes = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetStatupInfoFromStartUpFolder", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Adds the files kept in the two backup folders as Disabled entries, each with the startup
        /// folder it came from as RestoredPath. The backup under ApplicationData pairs with
        /// Environment.SpecialFolder.Startup, and the one under CommonApplicationData with the
        /// folder for id 0x0018, matching where DisableStatupInfoFromStartUpFolder puts them.
        /// Hidden files are not skipped here.
        /// </summary>
        private bool GetStatupInfoFromBackupStartUpFolder()
        {
            bool bRes = false;
            string strBackupStartUp = string.Empty;
            try
            {
                strBackupStartUp = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cSMGlobal.sBackupsStartupFilesPath);

                if (Directory.Exists(strBackupStartUp))
                {
                    foreach (string strFile in Directory.GetFiles(strBackupStartUp))
                    {
                        string sRestoredPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                        if (Path.GetExtension(strFile) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(strFile, cSMGlobal.eCurrentStatus.Disabled, sRestoredPath)))
                                bRes = true;
                        }
                        else
                        {
                            string strPathName = Path.GetDirectoryName(strFile);
                            string strlnkFileName = Path.GetFileName(strFile);
                            string sTargetPath = Path.Combine(strPathName, strlnkFileName);

                            // When AddItem returns false the backup file is deleted. That false
                            // comes from AddItem's duplicate check, where the command is compared
                            // as it would read after restoring, or from its file check.
                            if (!AddItem(cSMGlobal.eCurrentStatus.Disabled, strlnkFileName, sTargetPath, cSMGlobal.eScheduleLocation.Path, strPathName, false, 0, sRestoredPath))
                                File.Delete(strFile);

                            bRes = true;
                        }
                    }
                }

                strBackupStartUp = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), cSMGlobal.sBackupsStartupFilesPath);

                if (Directory.Exists(strBackupStartUp))
                {
                    // Read once, before the loop, as the RestoredPath for every file in this
                    // backup folder.
                    StringBuilder path = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, path, 0x0018, false);
                    string sRestoredPath = path.ToString();
                    path = null;

                    foreach (string strFile in Directory.GetFiles(strBackupStartUp))
                    {
                        if (Path.GetExtension(strFile) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(strFile, cSMGlobal.eCurrentStatus.Disabled, sRestoredPath)))
                                bRes = true;
                        }
                        else
                        {
                            string strPathName = Path.GetDirectoryName(strFile);
                            string strlnkFileName = Path.GetFileName(strFile);
                            string sTargetPath = Path.Combine(strPathName, strlnkFileName);


                            if (!AddItem(cSMGlobal.eCurrentStatus.Disabled, strlnkFileName, sTargetPath, cSMGlobal.eScheduleLocation.Path, strPathName, false, 0, sRestoredPath))
                                File.Delete(strFile);

                            bRes = true;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetStatupInfoFromBackupStartUpFolder", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Moves a backed-up file back into its startup folder. Which backup folder is used depends
        /// on SchedulePath being a substring of that folder's path. The file whose name is
        /// strItemName is moved. File.Move throws if the destination already exists.
        /// </summary>
        private cSMGlobal.eResult EnableStatupInfoFromStartUpFolder(string strItemName, string strScheduleLocation)
        {
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;
            string strBackupStartUp = string.Empty;
            try
            {
                strBackupStartUp = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cSMGlobal.sBackupsStartupFilesPath);

                // For a disabled folder entry SchedulePath is the backup folder the file was found
                // in, so this test picks the backup folder the entry came from.
                if (strBackupStartUp.Contains(strScheduleLocation))
                {
                    if (Directory.Exists(strBackupStartUp))
                    {
                        // Set before the search, so a name that is not found, or a Move that
                        // throws, leaves ITEMEXISTS as the result.
                        nRes = cSMGlobal.eResult.ITEMEXISTS;
                        foreach (string strFile in Directory.GetFiles(strBackupStartUp))
                        {
                            if (Path.GetFileName(strFile) == strItemName)
                            {
                                string sRestoredPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Startup), Path.GetFileName(strFile));
                                File.Move(strFile, sRestoredPath);
                                nRes = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            else
                                nRes = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }
                    else
                        nRes = cSMGlobal.eResult.ITEMEXISTS;

                }
                else
                {
                    // When neither backup folder path contains SchedulePath, the result stays
                    // FAIL.
                    strBackupStartUp = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), cSMGlobal.sBackupsStartupFilesPath);

                    if (strBackupStartUp.Contains(strScheduleLocation))
                    {
                        if (Directory.Exists(strBackupStartUp))
                        {
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                            foreach (string strFile in Directory.GetFiles(strBackupStartUp))
                            {
                                if (Path.GetFileName(strFile) == strItemName)
                                {
                                    StringBuilder path = new StringBuilder(260);
                                    // Files from the CommonApplicationData backup go back to the
                                    // folder for id 0x0018.
                                    SHGetSpecialFolderPath(IntPtr.Zero, path, 0x0018, false);
                                    string sRestoredPath = Path.Combine(path.ToString(), Path.GetFileName(strFile));
                                    File.Move(strFile, sRestoredPath);
                                    nRes = cSMGlobal.eResult.SUCCESS;

                                    path = null;

                                    break;
                                }
                                else
                                    nRes = cSMGlobal.eResult.ITEMEXISTS;
                            }
                        }
                        else
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("EnableStatupInfoFromStartUpFolder", ex.Message);
            }

            return nRes;
        }

        /// <summary>
        /// Moves a startup-folder file into the backup folder paired with its folder, which is how
        /// a folder entry is disabled. SchedulePath must equal one of the two folder paths exactly,
        /// as it does for entries from GetStatupInfoFromStartUpFolder; otherwise FAIL is returned.
        /// A missing file or folder, or a move or kill that throws, gives ITEMEXISTS.
        /// </summary>
        private cSMGlobal.eResult DisableStatupInfoFromStartUpFolder(string strItemName, string strSchedulePath)
        {
            bool bAction = false;
            cSMGlobal.eResult nRes = cSMGlobal.eResult.FAIL;
            try
            {
                string strCommonStartupFolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                if (strCommonStartupFolderPath == strSchedulePath)
                {
                    if (Directory.Exists(strCommonStartupFolderPath))
                    {
                        nRes = cSMGlobal.eResult.ITEMEXISTS;
                        foreach (string strFile in Directory.GetFiles(strCommonStartupFolderPath))
                        {
                            if (Path.GetFileName(strFile) == strItemName)
                            {
                                // Files from Environment.SpecialFolder.Startup go to the backup
                                // folder under ApplicationData, where
                                // GetStatupInfoFromBackupStartUpFolder reads them back with that
                                // folder as RestoredPath.
                                string sBackupPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cSMGlobal.sBackupsStartupFilesPath);
                                if (!Directory.Exists(sBackupPath))
                                    Directory.CreateDirectory(sBackupPath);

                                string sDestination = Path.Combine(sBackupPath, Path.GetFileName(strFile));
                                int nPID = 0;
                                // Only non-shortcut files are checked against running processes; a
                                // shortcut is moved without looking at what it started.
                                if (Path.GetExtension(strFile) != ".lnk")
                                    nPID = IsProcessRunning(strFile);
                                // A running file is moved only if the ItemRunning handler sets
                                // bAction, after the process is killed. Otherwise the file stays
                                // where it is, but SUCCESS is still returned below.
                                if (nPID != 0)
                                {
                                    if (ItemRunning != null)
                                        ItemRunning(this, strItemName, ref bAction);

                                    if (bAction)
                                    {
                                        Process.GetProcessById(nPID).Kill();
                                        File.Move(strFile, sDestination);
                                    }
                                }
                                else
                                    File.Move(strFile, sDestination);

                                nRes = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            else
                                nRes = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }
                    else
                        nRes = cSMGlobal.eResult.ITEMEXISTS;
                }
                else
                {
                    StringBuilder path = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, path, 0x0018, false);
                    string sCurrentUserStartupFolderPath = path.ToString();
                    path = null;

                    if (sCurrentUserStartupFolderPath == strSchedulePath)
                    {
                        if (Directory.Exists(sCurrentUserStartupFolderPath))
                        {
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                            foreach (string strFile in Directory.GetFiles(sCurrentUserStartupFolderPath))
                            {
                                if (Path.GetFileName(strFile) == strItemName)
                                {
                                    // Files from the folder for id 0x0018 go to the backup folder
                                    // under CommonApplicationData, with the same running-process
                                    // rule as the first folder.
                                    string sBackupPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), cSMGlobal.sBackupsStartupFilesPath);
                                    if (!Directory.Exists(sBackupPath))
                                        Directory.CreateDirectory(sBackupPath);

                                    string sDestination = Path.Combine(sBackupPath, Path.GetFileName(strFile));
                                    int nPID = 0;
                                    if (Path.GetExtension(strFile) != ".lnk")
                                        nPID = IsProcessRunning(strFile);
                                    if (nPID != 0)
                                    {
                                        if (ItemRunning != null)
                                            ItemRunning(this, strItemName, ref bAction);

                                        if (bAction)
                                        {
                                            Process.GetProcessById(nPID).Kill();
                                            File.Move(strFile, sDestination);
                                        }
                                    }
                                    else
                                        File.Move(strFile, sDestination);

                                    nRes = cSMGlobal.eResult.SUCCESS;
                                    break;
                                }
                                else
                                    nRes = cSMGlobal.eResult.ITEMEXISTS;
                            }
                        }
                        else
                            nRes = cSMGlobal.eResult.ITEMEXISTS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("DisableStatupInfoFromStartUpFolder", ex.Message);
            }

            return nRes;
        }

        /// <summary>
        /// Resolves a shortcut target with the Windows Script Host and adds it to the list. If
        /// AddItem returns false for a backup shortcut, the .lnk file is deleted, as other backup
        /// files are; a shortcut in a startup folder is kept, whatever its target.
        /// </summary>
        private string GetShortcutTargetFile(string shortcutFilename, cSMGlobal.eCurrentStatus eStatus, string sRestoredPath)
        {

            string pathOnly = string.Empty;
            string filenameOnly = string.Empty;

            string strRes = string.Empty;
            try
            {
                pathOnly = Path.GetDirectoryName(shortcutFilename);
                filenameOnly = Path.GetFileName(shortcutFilename);

                // CreateShortcut opens the existing .lnk and exposes its stored target. A shortcut
                // with no file target gives an empty TargetPath, so nothing is added and the empty
                // string is returned.
                var shell = new WshShellClass();
                var shortcut = (IWshShortcut)shell.CreateShortcut(shortcutFilename);

                strRes = shortcut.TargetPath;

                if (!string.IsNullOrEmpty(strRes))
                {
                    // The entry is named after the .lnk file, its command is the resolved target
                    // and its SchedulePath is the shortcut's folder, so enable, disable and remove
                    // act on the shortcut file, not on the target.
                    if (!AddItem(eStatus, filenameOnly, strRes, cSMGlobal.eScheduleLocation.Path, pathOnly, false, 0, sRestoredPath) && eStatus == cSMGlobal.eCurrentStatus.Disabled)
                        File.Delete(shortcutFilename);
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("GetShortcutTargetFile", ex.Message);
            }

            return strRes;
        }

        /// <summary>
        /// Deletes the file named Item inside SchedulePath. For an Enabled folder entry that is the
        /// file in the startup folder; for a Disabled one SchedulePath is the backup folder, so the
        /// backup copy is deleted. Returns false when the file does not exist or the delete throws.
        /// </summary>
        private bool RemoveStatupInfoFromStartUpFolder(string strItemName, string strSchedulePath)
        {
            bool bRes = false;

            try
            {
                string strPathName = Path.Combine(strSchedulePath, strItemName);
                if (File.Exists(strPathName))
                {
                    File.Delete(strPathName);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("RemoveStatupInfoFromStartUpFolder", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Returns the id of the first process whose main module path is contained in Imagepath, or
        /// 0 when none is found. Processes whose modules cannot be read throw inside the loop and
        /// are skipped. The comparison is case-sensitive, so a module path spelled with different
        /// case does not match.
        /// </summary>
        private int IsProcessRunning(string Imagepath)
        {
            int nPID = 0;

            try
            {
                foreach (Process clsProcess in Process.GetProcesses())
                {
                    try
                    {
                        if (clsProcess.Modules != null)
                        {
                            string sFileName = clsProcess.Modules[0].FileName;
                            if (Imagepath.Contains(sFileName))
                            {
                                nPID = clsProcess.Id;
                                break;
                            }
                        }
                    }
                    catch (Exception ex) { }
                }

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("IsProcessRunning", ex.Message);
            }

            return nPID;
        }

        /// <summary>
        /// The single place where entries join lstStarUpProgram. When RestoredPath is set, the
        /// entry is first compared with every listed entry, and false is returned on a match, so a
        /// backup is not listed beside its equal. An entry with an empty command is not added.
        /// Otherwise the entry is added, with FilePath, Publisher and Icon filled or InvalidPath
        /// set depending on whether its file is found. The return value tells whether the file was
        /// found or the 64-bit recheck ran, not whether the entry was added.
        /// </summary>
        private bool AddItem(cSMGlobal.eCurrentStatus eStatus, string ItemName, string Command, cSMGlobal.eScheduleLocation ScheduleLocation, string SchedulePath, bool Wow6432Node, int RegistryHive, string RestoredPath)
        {
            bool bRes = false;
            cSMGlobal.STARTUP_PROGRAM pProgram = new cSMGlobal.STARTUP_PROGRAM();
            string strFilePath = string.Empty;
            bool FileValid = false;


            try
            {
                pProgram.Status = eStatus;
                pProgram.Item = ItemName;
                pProgram.Command = Command;
                pProgram.ScheduleLocation = ScheduleLocation;
                pProgram.SchedulePath = SchedulePath;
                pProgram.Wow6432Node = Wow6432Node;
                pProgram.RegistryHive = RegistryHive;
                pProgram.RestoredPath = RestoredPath;


                // Callers pass string.Empty for live entries, so only backup entries reach the
                // duplicate check. A null RestoredPath would throw on Trim, and the entry would be
                // logged and not added.
                if (!string.IsNullOrEmpty(RestoredPath.Trim()))
                {
                    // A disabled non-shortcut folder file is compared as it would look after
                    // restoring. Its command becomes RestoredPath plus the file name, lowercased,
                    // for the comparison only, and is set back before the file checks:
                    // RestoredPath S and command B\Tool.exe give s\tool.exe.
                    if (ScheduleLocation == cSMGlobal.eScheduleLocation.Path & eStatus == cSMGlobal.eCurrentStatus.Disabled & Path.GetExtension(ItemName) != ".lnk")
                    {
                        pProgram.Command = Path.Combine(RestoredPath, Path.GetFileName(Command)).ToLower();
                        foreach (cSMGlobal.STARTUP_PROGRAM pFind in lstStarUpProgram)
                        {
                            if (Object.Equals(pFind, pProgram))
                                return false;
                        }
                        pProgram.Command = Command;
                    }
                    else
                    {
                        foreach (cSMGlobal.STARTUP_PROGRAM pFind in lstStarUpProgram)
                        {
                            if (Object.Equals(pFind, pProgram))
                                return false;
                        }
                    }
                }



                if (!string.IsNullOrEmpty(pProgram.Command))
                {
                    // Takes everything up to the last "exe" as the file path and drops a leading
                    // quote and any leading "#defaultpath#\" prefixes. Example: "c:\app\run.exe -q",
                    // and the same with the path quoted, give group 2 = "c:\app\run.exe". Commands
                    // without "exe" keep the whole string.
                    string regexPattern = @"^""?(#defaultpath#\\)*(.*exe)";
                    var match = Regex.Match(pProgram.Command, regexPattern, RegexOptions.IgnoreCase);

                    if (match != null && !string.IsNullOrEmpty(match.Value) && match.Groups.Count > 0)
                        strFilePath = match.Groups[2].Value;

                    if (string.IsNullOrEmpty(strFilePath))
                        strFilePath = pProgram.Command;

                    // Environment variables are expanded only after the regex, so a %VAR% part
                    // before the exe stays in the match and is resolved here.
                    strFilePath = Environment.ExpandEnvironmentVariables(strFilePath);
                    pProgram.FilePath = strFilePath;
                    // bRes becomes true when the file is found on this first check.
                    if (File.Exists(strFilePath))
                    {
                        FileValid = true;
                        bRes = true;
                    }
                    else if (cSMGlobal.Plateform == cSMGlobal.ePlatform.X64)
                    {
                        IntPtr handle = new IntPtr();
                        if (Wow64DisableWow64FsRedirection(ref handle))
                        {
                            // Removing "SysWOW64" from the path is done before the second
                            // existence check. The Replace is case-sensitive, so only that exact
                            // spelling is removed.
                            strFilePath = strFilePath.Replace(@"SysWOW64", "");
                            if (File.Exists(strFilePath))
                            {
                                FileValid = true;
                                pProgram.FilePath = strFilePath;
                            }
                            Wow64RevertWow64FsRedirection(handle);
                            bRes = true;
                        }
                        if (handle != IntPtr.Zero)
                            cSMUtils.CloseHandle(handle);
                    }

                    // Publisher and icon are read only for a found file. A failure to read the
                    // publisher is logged and does not stop the icon from being read.
                    if (FileValid)
                    {
                        cSMUtils oUtilitiy;

                        try
                        {
                            pProgram.Publisher = getPropertyFromFile(strFilePath, "CompanyName");
                        }
                        catch (Exception ex)
                        {
                            cSMGlobal.oLogger.WriteLog("AddItem", ex.Message);
                        }

                        oUtilitiy = new cSMUtils();
                        // FilePlateformTarget is set to Unknown here, not read from the file.
                        pProgram.FilePlateformTarget = cSMGlobal.eFilePlateform.Unknown;
                        pProgram.Icon = oUtilitiy.GetFileIcon(strFilePath);
                        oUtilitiy.CloseConnection();
                        oUtilitiy = null;

                    }
                    else
                        pProgram.InvalidPath = true;

                    // Entries with InvalidPath set are still listed; EnableItem and DisableItem
                    // return FAIL for them without touching anything.
                    lstStarUpProgram.Add(pProgram);
                    pProgram = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("AddItem", ex.Message);
            }

            return bRes;
        }

        /// <summary>
        /// Reads one string, such as CompanyName, from a file's version resource. It first tries
        /// the language and code page listed in the Translation table, then falls back to three
        /// fixed blocks in order. Returns the empty string when the file has no version resource or
        /// the value is not found.
        /// </summary>
        public string getPropertyFromFile(string filename, string sProperty)
        {
            string sValue = string.Empty;
            try
            {
                int handle = 0;
                int size = GetFileVersionInfoSize(filename, out handle);
                // GetFileVersionInfoSize returns 0 when the file has no version resource or cannot
                // be read.
                if (size == 0)
                    return sValue;

                byte[] buffer = new byte[size];
                if (!GetFileVersionInfo(filename, handle, size, buffer))
                    return string.Empty;

                IntPtr lpBuffer;
                uint Len = 0;
                if (VerQueryValue(buffer, @"\VarFileInfo\Translation", out lpBuffer, out Len))
                {
                    // Only the first language and code-page pair of the Translation table is used,
                    // read as two consecutive 16-bit values.
                    short majorLanguage = Marshal.ReadInt16(lpBuffer);
                    short minorLanguage = Marshal.ReadInt16((IntPtr)(lpBuffer.ToInt64() + Marshal.SizeOf(typeof(short))));
                    // The language and code page are four hex digits each, as in the block names
                    // the resource uses (040904B0).
                    string lang = @"\StringFileInfo\" + majorLanguage.ToString("X4") + minorLanguage.ToString("X4") + @"\" + sProperty;

                    IntPtr VersionPtr;
                    uint VersionLen;

                    if (VerQueryValue(buffer, lang, out VersionPtr, out VersionLen))
                        sValue = Marshal.PtrToStringAnsi(VersionPtr);

                    if (string.IsNullOrEmpty(sValue))
                    {
                        // Tried in order when the translated block yields nothing; the first
                        // non-empty string wins.
                        string[] sArray = { "040904e4", "040904B0", "000004b0" };
                        foreach (string sCode in sArray)
                        {
                            VerQueryValue(buffer, string.Format(@"\StringFileInfo\{0}\{1}", sCode, sProperty), out VersionPtr, out VersionLen);
                            sValue = Marshal.PtrToStringAnsi(VersionPtr);
                            if (!string.IsNullOrEmpty(sValue))
                                break;
                        }
                    }
                    CloseHandle(VersionPtr);
                }

                buffer = null;
                CloseHandle(lpBuffer);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("getPropertyFromFile", ex.Message);
            }

            return sValue;
        }

        /// <summary>
        /// Reports whether an entry named sName is present at the given location. For tasks it
        /// rebuilds lsTask, compares task names, and leaves lsTask filled. For the registry it
        /// looks up value names in the key, through the 64-bit view for HKLM when Wow6432Node is
        /// false and through the ordinary view otherwise. Any exception gives false, and so does a
        /// location other than these two.
        /// </summary>
        private bool IsItemExists(string sName, cSMGlobal.eScheduleLocation ScheduleLocation, string sRegKeyPath, bool Wow6432Node, int nRegistryHive)
        {
            bool bItemExists = false;
            try
            {
                if (ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                {
                    GetScheduleItems();
                    foreach (Task schedTask in lsTask)
                    {
                        if (schedTask.Name == sName)
                        {
                            bItemExists = true;
                            break;
                        }
                    }

                }
                else if (ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                {

                    if (nRegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        if (Wow6432Node)
                        {
                            RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(sRegKeyPath);
                            if (subkey != null)
                            {
                                if (subkey.ValueCount > 0)
                                {
                                    foreach (string value in subkey.GetValueNames())
                                    {
                                        if (value == sName)
                                        {
                                            bItemExists = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            RegistryKey key = null;
                        key = RegistryOperation._openSubKey(Registry.LocalMachine, sRegKeyPath, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        if (key != null)
                        {
                            UIntPtr nptr = UIntPtr.Zero;
                            string[] items = key.GetValueNames();
                            IntPtr hRegKey = RegistryOperation._getRegistryKeyHandle(key);

                            if (hRegKey != IntPtr.Zero)
                            {
                                nptr = new UIntPtr((ulong)hRegKey.ToInt64());
                                hRegKey = IntPtr.Zero;
                            }

                            if (items != null && nptr != UIntPtr.Zero)
                            {
                                foreach (string item in items)
                                {
                                    string strItemValue = RegistryOperation.GetRegValue(nptr, item);
                                    if (item == sName)
                                    {
                                        bItemExists = true;
                                        break;
                                    }
                                }

                                nptr = UIntPtr.Zero;
                            }


                            key.Close();
                            key = null;
                        }
                        }
                    }
                    else if (nRegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                    RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sRegKeyPath);
                    if (subkey != null)
                    {
                        if (subkey.ValueCount > 0)
                        {
                            foreach (string value in subkey.GetValueNames())
                            {
                                if (value == sName)
                                {
                                    bItemExists = true;
                                    break;
                                }
                            }
                        }
                    }
                    }

                }
            }
            catch (Exception ex)
            { }

            return bItemExists;

        }

        #region PUBLIC FUNCTION

        /// <summary>
        /// Dispatches on ScheduleLocation. Entries whose file was not found at scan time
        /// (InvalidPath) are refused with FAIL, and so is any location other than the three
        /// handled.
        /// </summary>
        public cSMGlobal.eResult EnableItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.InvalidPath)
                    return cSMGlobal.eResult.FAIL;


                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return EnableRegistryItem(StartUpProgram);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                    return EnableScheduleTasks(StartUpProgram.Item);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return EnableStatupInfoFromStartUpFolder(StartUpProgram.Item, StartUpProgram.SchedulePath);

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("EnableItem", ex.Message);
            }

            return cSMGlobal.eResult.FAIL;
        }

        /// <summary>
        /// Same checks as EnableItem, dispatching to the three disable methods; folder entries are
        /// matched by file name within SchedulePath, and tasks by name.
        /// </summary>
        public cSMGlobal.eResult DisableItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.InvalidPath)
                    return cSMGlobal.eResult.FAIL;


                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return DisableRegistryItem(StartUpProgram);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                    return DisableScheduleTasks(StartUpProgram.Item);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return DisableStatupInfoFromStartUpFolder(StartUpProgram.Item, StartUpProgram.SchedulePath);

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("DisableItem", ex.Message);
            }

            return cSMGlobal.eResult.FAIL;
        }


        /// <summary>
        /// Adds a program to startup. On an OS with major version above 5 and eStartType.Run it
        /// creates a logon task. If the task is not created, or for RunOnce or an older OS, it
        /// writes a Run or RunOnce value instead, in HKLM for AllUsers and in HKCU for CurrentUser.
        /// When an entry of the same name is found, ItemExists is raised and nothing is written.
        /// </summary>
        public void AddInStartupList(string sName, string sExecutablePath, string sCmdParams, cSMGlobal.eUserType nUserType, cSMGlobal.eStartType nStartType)
        {
            bool bItemExists = false;
            bool bItemOverwrite = false;
            bool bRes = false;
            string strRegPath = string.Empty;
            try
            {
                if (System.Environment.OSVersion.Version.Major > 5 & nStartType == cSMGlobal.eStartType.Run)
                {
                    // A found task counts only when a handler is attached: with no handler,
                    // bItemExists stays false and a task is created even if one of that name
                    // exists.
                    if (IsItemExists(sName, cSMGlobal.eScheduleLocation.TaskScheduler, string.Empty, true, 0) && ItemExists != null)
                    {
                        bItemExists = true;
                        ItemExists(this, sName, ref bItemOverwrite);
                    }

                    if (!bItemExists)
                        bRes = CreateScheduleForStartup(sName, sExecutablePath, sCmdParams, nUserType, nStartType);
                    else
                        return;
                }

                // Reached after the task branch when CreateScheduleForStartup returned false, and
                // directly for RunOnce or for an OS with major version 5 or lower.
                if (!bRes)
                {


                    if (nStartType == cSMGlobal.eStartType.Run)
                        strRegPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
                    else if (nStartType == cSMGlobal.eStartType.RunOnce)
                        strRegPath = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";

                    // The value is the command line: the quoted path followed by any parameters.
                    string sCommand = string.IsNullOrEmpty(sCmdParams) ? sExecutablePath : "\"" + sExecutablePath + "\" " + sCmdParams;



                    if (nUserType == cSMGlobal.eUserType.AllUsers)
                    {
                        cSMUtils oUtilitiy = new cSMUtils();
                        // A 64-bit executable on an X64 platform is registered in HKLM's 64-bit
                        // view through SetRegValue64bit; anything else goes through the ordinary
                        // view.
                        cSMGlobal.eFilePlateform nPlatform = oUtilitiy.GetFilePlateformTarget(sExecutablePath);
                        if (cSMGlobal.Plateform == cSMGlobal.ePlatform.X64 && nPlatform == cSMGlobal.eFilePlateform.X64)
                        {
                            if (IsItemExists(sName, cSMGlobal.eScheduleLocation.Registry, strRegPath, false, cSMGlobal.HKEY_LOCAL_MACHINE))
                            {
                                bItemExists = true;
                                ItemExists(this, sName, ref bItemOverwrite);
                            }

                            if (!bItemExists)
                                SetRegValue64bit(strRegPath, sName, sCommand);
                            else
                                return;
                        }
                        else
                        {
                            RegistryKey key;
                            // CreateSubKey opens the Run key writable, creating it if absent, and
                            // each value name is compared with sName; a match raises ItemExists,
                            // and the method returns without writing.
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strRegPath);

                            if (key != null)
                            {
                                if (key.ValueCount > 0)
                                {
                                    foreach (string value in key.GetValueNames())
                                    {
                                        if (value == sName)
                                        {
                                            bItemExists = true;
                                            ItemExists(this, sName, ref bItemOverwrite);
                                        }
                                    }
                                }

                                if (!bItemExists)
                                    key.SetValue(sName, sCommand);
                                else
                                    return;

                                key.Close();
                                key = null;
                            }
                        }

                    }
                    else if (nUserType == cSMGlobal.eUserType.CurrentUser)
                    {
                        RegistryKey key;
                        // Same check and write as the HKLM branch, in the current user's hive.
                        key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strRegPath);

                        if (key != null)
                        {
                            if (key.ValueCount > 0)
                            {
                                foreach (string value in key.GetValueNames())
                                {
                                    if (value == sName)
                                    {
                                        bItemExists = true;
                                        ItemExists(this, sName, ref bItemOverwrite);
                                    }
                                }
                            }

                            if (!bItemExists)
                                key.SetValue(sName, sCommand);
                            else
                                return;

                            key.Close();
                            key = null;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("AddInStartupList", ex.Message);
            }

        }

        /// <summary>
        /// Removes an entry permanently, by location. Unlike EnableItem and DisableItem it does not
        /// check InvalidPath. Tasks are deleted by name through cTaskScheduler.DeleteSchedule.
        /// </summary>
        public bool RemoveItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return RemoveRegistryItem(StartUpProgram);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                {
                    cTaskScheduler sched = new cTaskScheduler();
                    return sched.DeleteSchedule(StartUpProgram.Item);
                }
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return RemoveStatupInfoFromStartUpFolder(StartUpProgram.Item, StartUpProgram.SchedulePath);

            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("RemoveItem", ex.Message);
            }

            return false;
        }
        #endregion

        /// <summary>
        /// lstStarUpProgram is set only by GetStatupInfo, so before that call there is no list to
        /// clear.
        /// </summary>
        public void Dispose()
        {
            if (lstStarUpProgram != null)
                lstStarUpProgram.Clear();
            lstStarUpProgram = null;
        }

        /// <summary>
        /// lsTask and lstStarUpProgram stay null until GetScheduleItems and GetStatupInfo create
        /// them.
        /// </summary>
        public cStartupManager()
        {
            strPath = string.Empty;
        }
    }
}
