/*
 * Applies a user's enable or disable choice for one browser add-on and records it in a SQLite
 * store so a disabled add-on can be brought back later. SaveIndividual branches on the browser
 * (Internet Explorer, Firefox, Chrome, Opera or Safari), looks the add-on up by key in that
 * browser's cached list on oBrowsers, and hands the change to that browser's helper object.
 * Disabling first saves a backup, either a .reg file or a byte array plus a backup file, and keeps
 * its paths in local variables. Enabling turns a cached add-on back on, or restores an uncached
 * one from the row found in oDisabledList and then deletes the used backup file. Afterwards, for
 * every type except plug-ins, the Addon and Package rows are inserted, updated or deleted through
 * the command object on oData, whose parameter collection is reused from one statement to the
 * next.
 */
using Microsoft.Win32;
using System;
using System.ServiceProcess;
using System.IO;
using System.Runtime.InteropServices;
using System.Data;
using System.Windows.Forms;
using System.Security.Principal;
using System.Management;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Data.SQLite;
namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// bNodeChecked true asks for the add-on to be enabled and false asks for it to be
        /// disabled. The result is true only when both the browser step and the database step
        /// finish for a non-plug-in type. A request that changes nothing, any plug-in, and any
        /// caught exception all give false. bChanged is only ever set to true here and never reset,
        /// so a variable the caller reuses across several calls keeps true once any call has made a
        /// change.
        /// </summary>
        public bool SaveIndividual(cData oData, bool bNodeChecked, string sName, enumAddonType oAddonType, string sKey, enumBrowser oBrowser, DataTable oDisabledList, ref bool bChanged)
        {
            // Stays false on every early return and is set to true only after the last SQL
            // statement has run.
            bool functionReturnValue = false;
            string sSQL = string.Empty;
            // The browser branch fills these three values and the database step writes them into
            // the Package row: the backup bytes, the add-on's original location, and the backup
            // file path. On the restore paths they are read back from a saved row instead.
            byte[] arrFileShell = null;
            string sFilename = string.Empty;
            // Written to Package.Status below and not reassigned anywhere in this method.
            string sPath_Feat = string.Empty;
            string sPath_with_file_name = string.Empty;
            int iBrowser, iType;
            // These enum integers are stored in the BrowserID and FeatureType columns and passed
            // to both restore lookups, so renumbering either enum would stop existing rows from
            // matching.
            iBrowser = (int)oBrowser;
            iType = (int)oAddonType;
            // Becomes FeatureStatus on a newly inserted Addon row. Only the disable branches that
            // read a Publisher set it, so enable and plug-in paths leave it empty.
            string sPublisher = string.Empty;
            try
            {
                // Internet Explorer compares the cached state with the request before doing
                // anything. When the first entry's AddonEnabled already equals bNodeChecked, the
                // method returns false with bChanged untouched. For example, AddonEnabled true and
                // bNodeChecked true returns at once.
                if ((oBrowser) == enumBrowser.InternetExplorer)
                {
                    cAddonDetailIE ieaddon = null;
                    if (oBrowsers.IEAddonList != null && oBrowsers.IEAddonList.ContainsKey(sKey))
                    {
                        // The cache maps one key to a list of entries, and element 0 stands for
                        // the whole group both in this comparison and in the disable calls below.
                        ieaddon = oBrowsers.IEAddonList[sKey][0];
                        if ((ieaddon.AddonEnabled && bNodeChecked))
                        {
                            return functionReturnValue;

                        }
                        else if ((!ieaddon.AddonEnabled && !bNodeChecked))
                        {
                            return functionReturnValue; ;
                        }
                    }
                    else if (!bNodeChecked)
                    {
                        // An add-on missing from the cache has nothing to back up, so an unchecked
                        // request stops here. A checked request falls through to the restore path
                        // further down.
                        return functionReturnValue;
                    }
                    // Set before any work starts, so it stays true even if a later step throws and
                    // the method returns false.
                    bChanged = true;
                    // ieaddon cannot be null on this path, because an unchecked request for a key
                    // missing from the cache has already returned.
                    if (!bNodeChecked)
                    {
                        sPublisher = ieaddon.Publisher;
                        switch (oAddonType)
                        {
                            // Each IE type exports its registry state to a time-stamped .reg file
                            // before changing anything, so the backup holds the values from before
                            // the disable. The disable calls pass 1 as the state argument, and the
                            // enable path below passes 0.
                            case enumAddonType.AddonTypeActiveX:
                                cInternetExplorer ocietx = new cInternetExplorer();
                                // Path.Combine joins the backup folder with a name like
                                // activex_<ticks>_<Id>.reg. DateTime.Now.Ticks differs between
                                // calls made at different moments, so disabling the same Id twice
                                // produces two separate files.
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("activex_{0}_{1}.reg", System.DateTime.Now.Ticks, ieaddon.Id));
                                ocietx.BackupActiveX(ieaddon.Id, sPath_with_file_name);
                                ocietx.EnableDisableActivex(ieaddon.Id, 1, ieaddon.Type);
                                ocietx.Dispose();
                                break;
                            case enumAddonType.AddonTypeBho:
                                cInternetExplorer ocibho = new cInternetExplorer();
                                // Same backup-then-disable order as ActiveX, with a bho_ file name
                                // prefix and the BHO-specific backup and switch calls.
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("bho_{0}_{1}.reg", System.DateTime.Now.Ticks, ieaddon.Id));
                                ocibho.BackupBho(ieaddon.Id, sPath_with_file_name);
                                ocibho.EnableDisableBHO(ieaddon.Id, 1, ieaddon.Type);
                                ocibho.Dispose();
                                break;
                            case enumAddonType.AddonTypeExtension:
                                cInternetExplorer ocieex = new cInternetExplorer();
                                // Extensions and toolbars also use the activex_ prefix in the file
                                // name; only the backup method and the EnableDisable call differ
                                // between these cases.
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("activex_{0}_{1}.reg", System.DateTime.Now.Ticks, ieaddon.Id));
                                ocieex.BackupExtension(ieaddon.Id, sPath_with_file_name);
                                ocieex.EnableDisableAddon(ieaddon.Id, 1, ieaddon.Type);
                                ocieex.Dispose();
                                break;
                            case enumAddonType.AddonTypeToolbar:
                                cInternetExplorer ocietb = new cInternetExplorer();
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("activex_{0}_{1}.reg", System.DateTime.Now.Ticks, ieaddon.Id));
                                ocietb.BackupToolbar(ieaddon.Id, sPath_with_file_name);
                                ocietb.EnableDisableToolbar(ieaddon.Id, 1, ieaddon.Type);
                                ocietb.Dispose();
                                break;
                            // Other types make no registry change, but bChanged is already true
                            // and the database step below still records the add-on as disabled.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // One helper object serves both the cached-enable case and the restore
                        // case, and it is disposed after the if/else.
                        cInternetExplorer ocieex = new cInternetExplorer();

                        // If the add-on is still cached, every entry under the key goes through
                        // all four enable calls with 0, whatever that entry's own type is. This
                        // needs no type switch, unlike the disable path.
                        if (oBrowsers.IEAddonList != null && oBrowsers.IEAddonList.ContainsKey(sKey))
                        {
                            // Four separate loops mean every entry is passed to EnableDisableAddon
                            // before any entry reaches EnableDisableToolbar, and so on for BHO and
                            // ActiveX.
                            foreach (cAddonDetailIE ieaddon1 in oBrowsers.IEAddonList[sKey])
                            {
                                ocieex.EnableDisableAddon(ieaddon1.Id, 0, ieaddon1.Type);

                            }

                            foreach (cAddonDetailIE ieaddon1 in oBrowsers.IEAddonList[sKey])
                            {
                                ocieex.EnableDisableToolbar(ieaddon1.Id, 0, ieaddon1.Type);
                            }

                            foreach (cAddonDetailIE ieaddon1 in oBrowsers.IEAddonList[sKey])
                            {
                                ocieex.EnableDisableBHO(ieaddon1.Id, 0, ieaddon1.Type);
                            }

                            foreach (cAddonDetailIE ieaddon1 in oBrowsers.IEAddonList[sKey])
                            {
                                ocieex.EnableDisableActivex(ieaddon1.Id, 0, ieaddon1.Type);

                            }

                        }
                        else
                        {
                            // The add-on is no longer cached, so it is treated as one that was
                            // disabled and removed. The path of its saved .reg file is looked up
                            // in oDisabledList by name, type and browser.
                            sFilename = GetBackupFileNameToRestore(oDisabledList, sName, iType, iBrowser);
                            if ((System.IO.File.Exists(sFilename)))
                            {
                                // A missing backup file skips the restore entirely. The file is
                                // deleted only after RestoreRegistryItem reports success, so a
                                // failed restore leaves the .reg file in place for another
                                // attempt.
                                if ((ocieex.RestoreRegistryItem(sFilename)))
                                {
                                    if ((System.IO.File.Exists(sFilename)))
                                    {
                                        System.IO.File.Delete(sFilename);
                                    }
                                }
                            }
                        }

                        // Disposed here rather than inside each branch, so both the cached and the
                        // restore case release the helper.
                        ocieex.Dispose();
                        ocieex = null;
                    }

                }
                else if ((oBrowser) == enumBrowser.Firefox)
                {
                    // Unlike IE, Firefox does not compare AddonEnabled with the request. A click
                    // on a cached add-on therefore always goes on to the enable or disable action.
                    cAddonDetailFF offax = null;
                    if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.ContainsKey(sKey))
                    {
                        offax = oBrowsers.FFAddonList[sKey][0];
                    }
                    else if (!bNodeChecked)
                    {
                        return functionReturnValue;
                    }
                    bChanged = true;
                    if (!bNodeChecked)
                    {
                        cFireFox onff = null;
                        switch (oAddonType)
                        {
                            // offax is non-null here, because an unchecked request with no cached
                            // entry returned above. The extension is backed up into arrfile and a
                            // backup file, then disabled, then removed from its location.
                            // offax.Path is kept as OriginalPath so a later restore knows where to
                            // put it back.
                            case enumAddonType.AddonTypeExtension:
                                sPublisher = offax.Publisher;
                                byte[] arrfile = null;
                                onff = new cFireFox();
                                // Produces a name like ffox_<ticks>_<Id> in the backup folder,
                                // with no file extension added.
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("ffox_{0}_{1}", System.DateTime.Now.Ticks, offax.Id));
                                onff.BackupExtensions(offax.Id, offax.Path, ref arrfile, sPath_with_file_name);
                                arrFileShell = arrfile;
                                sFilename = offax.Path;
                                onff.EnableExtensions1(offax.Path, offax.Id, false, true);
                                onff.RemoveExtensionsp(offax.Path, offax.Id);
                                onff.Dispose();
                                onff = null;
                                break;
                            // Every cached plug-in entry under the key is switched off by path. No
                            // backup is taken, which matches the plug-in return before the
                            // database step.
                            case enumAddonType.AddonTypePlugin:
                                onff = new cFireFox();
                                if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailFF offax1 in oBrowsers.FFAddonList[sKey])
                                    {
                                        onff.EnableDisablePlugins_new(offax1.Path, false);
                                    }
                                }
                                onff.Dispose();
                                onff = null;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        cFireFox ofirefox = null;
                        switch (oAddonType)
                        {
                            // bNodeChecked is true on this branch, so passing it to
                            // EnableExtensions1 asks for each entry to be enabled.
                            case enumAddonType.AddonTypeExtension:
                                ofirefox = new cFireFox();
                                if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailFF offax1 in oBrowsers.FFAddonList[sKey])
                                    {
                                        // All entries are enabled in this loop before the second
                                        // loop calls RemoveExtensionsp on any of them.
                                        ofirefox.EnableExtensions1(offax1.Path, offax1.Id, bNodeChecked, false);
                                    }
                                    foreach (cAddonDetailFF offax1 in oBrowsers.FFAddonList[sKey])
                                    {
                                        ofirefox.RemoveExtensionsp(offax1.Path, offax1.Id);
                                    }
                                }
                                else
                                {
                                    // Restore case: the saved data comes back as a DataRow.
                                    // FileShell is cast to a byte array only when it is not
                                    // DBNull, because casting DBNull to byte[] would throw. The
                                    // two path columns go through Convert.ToString, which turns
                                    // DBNull into an empty string.
                                    DataRow odatarow = GetAddonDetailToRestore(oDisabledList, sName, iType, iBrowser);
                                    if ((odatarow != null))
                                    {
                                        if ((odatarow["FileShell"] != null && odatarow["FileShell"].GetType() != typeof(System.DBNull)))
                                        {
                                            arrFileShell = (byte[])odatarow["FileShell"];
                                        }
                                        if ((odatarow["OriginalPath"] != null))
                                        {
                                            sFilename = Convert.ToString(odatarow["OriginalPath"]);
                                        }
                                        if ((odatarow["BackupFileName"] != null))
                                        {
                                            sPath_with_file_name = Convert.ToString(odatarow["BackupFileName"]);
                                        }
                                        // RestoreExtensions gets the original path, the saved
                                        // bytes and the backup file. The backup file is deleted
                                        // only when it returns true, so a failed restore keeps the
                                        // file for a retry.
                                        if ((ofirefox.RestoreExtensions(sFilename, ref arrFileShell, sPath_with_file_name)))
                                        {
                                            if ((System.IO.File.Exists(sPath_with_file_name)))
                                            {
                                                System.IO.File.Delete(sPath_with_file_name);
                                            }
                                        }
                                    }
                                }
                                ofirefox.Dispose();
                                ofirefox = null;
                                break;
                            case enumAddonType.AddonTypePlugin:
                                ofirefox = new cFireFox();

                                if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailFF offax1 in oBrowsers.FFAddonList[sKey])
                                    {
                                        // Passes true, so every cached plug-in under the key is
                                        // enabled whatever its recorded state.
                                        ofirefox.EnableDisablePlugins_new(offax1.Path, true);
                                    }
                                }

                                ofirefox.Dispose();
                                ofirefox = null;
                                break;
                            default:
                                break;
                        }

                    }

                }
                else if ((oBrowser) == enumBrowser.GoogleChrome)
                {
                    // Chrome also skips the AddonEnabled comparison. Only an unchecked request for
                    // a key missing from the cache returns early.
                    cAddonDetailGoogleChrome ogoogchrome = null;
                    if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.ContainsKey(sKey))
                    {
                        ogoogchrome = oBrowsers.GoogleChromeAddonList[sKey][0];
                    }
                    else if (!bNodeChecked)
                    {
                        return functionReturnValue;
                    }
                    bChanged = true;

                    cGoogleChrome ochrome = null;
                    if (!bNodeChecked)
                    {
                        switch (oAddonType)
                        {
                            // Extensions and apps share one path. The extension is switched off
                            // with EnableExtensions(Key, 1) before the backup is taken, the
                            // reverse of the IE and Firefox order. The Key, not an Id, goes into a
                            // gctensions_<ticks>_<Key> file name.
                            case enumAddonType.AddonTypeExtension:
                            case enumAddonType.AddonTypeApps:
                                sPublisher = ogoogchrome.Publisher;
                                byte[] arrfile = null;
                                ochrome = new cGoogleChrome();
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("gctensions_{0}_{1}", System.DateTime.Now.Ticks, ogoogchrome.Key));
                                ochrome.EnableExtensions(ogoogchrome.Key, 1);
                                // arrfile is passed by ref so the helper can fill it with the
                                // backup bytes, which then go into arrFileShell for the Package
                                // row.
                                ochrome.BackupChromeExtensions(ogoogchrome.Key, ogoogchrome.Path, ref arrfile, sPath_with_file_name);
                                arrFileShell = arrfile;
                                sFilename = ogoogchrome.Path;
                                ochrome.Dispose();
                                ochrome = null;
                                break;
                            case enumAddonType.AddonTypePlugin:
                                ochrome = new cGoogleChrome();
                                if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailGoogleChrome ogoogchrome1 in oBrowsers.GoogleChromeAddonList[sKey])
                                    {
                                        // Each cached plug-in entry is switched off with false.
                                        // The entry's name, version, forward-slash path and
                                        // extension key are passed along with its path.
                                        ochrome.EnableDisableChromePlugins(ogoogchrome1.Path, ogoogchrome1.Name, ogoogchrome1.Version, false, ogoogchrome1.PluginWithExtension, ogoogchrome1.PathWithForwardSlash, ogoogchrome1.KeyOfExtension);
                                    }
                                }
                                ochrome.Dispose();
                                ochrome = null;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (oAddonType)
                        {
                            case enumAddonType.AddonTypeExtension:
                            case enumAddonType.AddonTypeApps:
                                ochrome = new cGoogleChrome();
                                if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailGoogleChrome ogoogchrome1 in oBrowsers.GoogleChromeAddonList[sKey])
                                    {
                                        // Each cached entry is switched back with 0, the value
                                        // opposite to the 1 used when disabling.
                                        ochrome.EnableExtensions(ogoogchrome1.Key, 0);
                                    }
                                }
                                else
                                {
                                    // The add-on is not cached, so its saved row is read the same
                                    // way as for Firefox: FileShell only when it is not DBNull,
                                    // and both paths through Convert.ToString.
                                    DataRow odatarow = GetAddonDetailToRestore(oDisabledList, sName, iType, iBrowser);
                                    if ((odatarow != null))
                                    {
                                        if ((odatarow["FileShell"] != null && odatarow["FileShell"].GetType() != typeof(System.DBNull)))
                                        {
                                            arrFileShell = (byte[])odatarow["FileShell"];
                                        }
                                        if ((odatarow["OriginalPath"] != null))
                                        {
                                            sFilename = Convert.ToString(odatarow["OriginalPath"]);
                                        }
                                        if ((odatarow["BackupFileName"] != null))
                                        {
                                            sPath_with_file_name = Convert.ToString(odatarow["BackupFileName"]);
                                        }
                                        // The backup file is deleted only after
                                        // RestoreChromeExtensions returns true.
                                        if ((ochrome.RestoreChromeExtensions(sFilename, ref arrFileShell, sPath_with_file_name)))
                                        {
                                            if ((System.IO.File.Exists(sPath_with_file_name)))
                                            {
                                                System.IO.File.Delete(sPath_with_file_name);
                                            }
                                        }
                                    }
                                }
                                ochrome.Dispose();
                                ochrome = null;
                                break;
                            case enumAddonType.AddonTypePlugin:
                                ochrome = new cGoogleChrome();

                                if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailGoogleChrome ogoogchrome1 in oBrowsers.GoogleChromeAddonList[sKey])
                                    {
                                        // Same call as the disable loop but with true, so all
                                        // cached plug-ins under the key are enabled.
                                        ochrome.EnableDisableChromePlugins(ogoogchrome1.Path, ogoogchrome1.Name, ogoogchrome1.Version, true, ogoogchrome1.PluginWithExtension, ogoogchrome1.PathWithForwardSlash, ogoogchrome1.KeyOfExtension);
                                    }
                                }
                                ochrome.Dispose();
                                ochrome = null;
                                break;
                            default:
                                break;
                        }
                    }

                }
                else if ((oBrowser) == enumBrowser.Opera)
                {
                    // Opera, like IE and Safari, returns false without setting bChanged when the
                    // first cached entry's AddonEnabled already equals the request.
                    cAddonDetailOpera oopera = null;
                    if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.ContainsKey(sKey))
                    {
                        oopera = oBrowsers.OperaAddonList[sKey][0];
                        if ((oopera.AddonEnabled && bNodeChecked))
                        {
                            return functionReturnValue;

                        }
                        else if ((!oopera.AddonEnabled && !bNodeChecked))
                        {
                            return functionReturnValue;
                        }
                    }
                    else if (!bNodeChecked)
                    {
                        return functionReturnValue;
                    }
                    bChanged = true;

                    cOpera oopinstance = null;
                    if (!bNodeChecked)
                    {
                        switch (oAddonType)
                        {
                            // Opera extensions are turned off with 1 before the backup, the same
                            // order as Chrome. The backup file is named
                            // opr_extensions_<ticks>_<Key>.
                            case enumAddonType.AddonTypeExtension:
                                sPublisher = oopera.Publisher;
                                byte[] opfile = null;
                                oopinstance = new cOpera();
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("opr_extensions_{0}_{1}", System.DateTime.Now.Ticks, oopera.Key));
                                oopinstance.EnDisExtensions(oopera.Key, 1);
                                oopinstance.BackupOperaExtensions(oopera.Key, oopera.Path, ref opfile, sPath_with_file_name);
                                arrFileShell = opfile;
                                sFilename = oopera.Path;
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            // A widget is backed up by its path and then removed. Its Name, not a
                            // key, goes into the opr_widgets_ backup file name.
                            case enumAddonType.AddonTypeWidget:
                                sPublisher = oopera.Publisher;
                                byte[] oparrFile = null;
                                oopinstance = new cOpera();
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("opr_widgets_{0}_{1}", System.DateTime.Now.Ticks, oopera.Name));
                                oopinstance.BackupWidgets(oopera.Path, ref oparrFile, sPath_with_file_name);
                                arrFileShell = oparrFile;
                                sFilename = oopera.Path;
                                oopinstance.RemoveWidgets(oopera.Path);
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            // Plug-ins are switched off by path for every cached entry, with no
                            // backup and no database record.
                            case enumAddonType.AddonTypePlugin:
                                oopinstance = new cOpera();
                                if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailOpera oopera1 in oBrowsers.OperaAddonList[sKey])
                                    {
                                        oopinstance.EnableDisableOperaPlugins(oopera1.Path, oopera1.Name, oopera1.Version, false, oopera1.PluginWithExtension, oopera1.PathWithForwardSlash, oopera1.KeyOfExtension);
                                    }
                                }
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (oAddonType)
                        {
                            case enumAddonType.AddonTypeExtension:
                                oopinstance = new cOpera();
                                if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailOpera oopera1 in oBrowsers.OperaAddonList[sKey])
                                    {
                                        // 0 re-enables each cached entry, matching the 1 used by
                                        // the disable path.
                                        oopinstance.EnDisExtensions(oopera1.Key, 0);
                                    }
                                }
                                else
                                {
                                    // Restore case for an uncached Opera extension, using the same
                                    // column handling as the other browsers.
                                    DataRow odatarow = GetAddonDetailToRestore(oDisabledList, sName, iType, iBrowser);
                                    if ((odatarow != null))
                                    {
                                        if ((odatarow["FileShell"] != null && odatarow["FileShell"].GetType() != typeof(System.DBNull)))
                                        {
                                            arrFileShell = (byte[])odatarow["FileShell"];
                                        }
                                        if ((odatarow["OriginalPath"] != null))
                                        {
                                            sFilename = Convert.ToString(odatarow["OriginalPath"]);
                                        }
                                        if ((odatarow["BackupFileName"] != null))
                                        {
                                            sPath_with_file_name = Convert.ToString(odatarow["BackupFileName"]);
                                        }
                                        // Only a successful RestoreOperaExtensions leads to the
                                        // backup file being deleted.
                                        if ((oopinstance.RestoreOperaExtensions(sFilename, ref arrFileShell, sPath_with_file_name)))
                                        {
                                            if ((System.IO.File.Exists(sPath_with_file_name)))
                                            {
                                                System.IO.File.Delete(sPath_with_file_name);
                                            }
                                        }
                                    }
                                }
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            // Unlike Opera extensions, widgets are always restored from the saved
                            // row in oDisabledList. This case makes no cache lookup.
                            case enumAddonType.AddonTypeWidget:
                                oopinstance = new cOpera();
                                DataRow odatarow2 = GetAddonDetailToRestore(oDisabledList, sName, iType, iBrowser);
                                if (odatarow2 != null)
                                {
                                    if ((odatarow2["FileShell"] != null) && (odatarow2["FileShell"].GetType() != typeof(System.DBNull)))
                                    {
                                        arrFileShell = (byte[])odatarow2["FileShell"];
                                    }
                                    if ((odatarow2["OriginalPath"] != null))
                                    {
                                        sFilename = Convert.ToString(odatarow2["OriginalPath"]);
                                    }
                                    if ((odatarow2["BackupFileName"] != null))
                                    {
                                        sPath_with_file_name = Convert.ToString(odatarow2["BackupFileName"]);
                                    }
                                    // The backup file is deleted only when RestoreWidgets returns
                                    // true. A missing row skips the restore, and the helper is
                                    // still disposed.
                                    if ((oopinstance.RestoreWidgets(sFilename, ref arrFileShell, sPath_with_file_name)))
                                    {
                                        if ((System.IO.File.Exists(sPath_with_file_name)))
                                        {
                                            System.IO.File.Delete(sPath_with_file_name);
                                        }
                                    }
                                }
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            case enumAddonType.AddonTypePlugin:
                                oopinstance = new cOpera();
                                if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailOpera oopera1 in oBrowsers.OperaAddonList[sKey])
                                    {
                                        // Passes true, so every entry under the key is
                                        // enabled whatever its cached AddonEnabled flag.
                                        oopinstance.EnableDisableOperaPlugins(oopera1.Path, oopera1.Name, oopera1.Version, true, oopera1.PluginWithExtension, oopera1.PathWithForwardSlash, oopera1.KeyOfExtension);
                                    }
                                }
                                oopinstance.Dispose();
                                oopinstance = null;
                                break;
                            default:
                                break;
                        }
                    }

                }
                else if ((oBrowser) == enumBrowser.Safari)
                {
                    // Safari repeats the IE and Opera check, returning false with bChanged
                    // untouched when the first cached entry already has the requested state.
                    cAddonDetailSafari oSafariAddon = null;
                    if (oBrowsers.SafariAddonList != null && oBrowsers.SafariAddonList.ContainsKey(sKey))
                    {
                        oSafariAddon = oBrowsers.SafariAddonList[sKey][0];
                        if ((oSafariAddon.AddonEnabled && bNodeChecked))
                        {
                            return functionReturnValue;

                        }
                        else if ((!oSafariAddon.AddonEnabled && !bNodeChecked))
                        {
                            return functionReturnValue;
                        }
                    }
                    else if (!bNodeChecked)
                    {
                        return functionReturnValue;
                    }
                    bChanged = true;
                    cSafari objSafari = null;

                    if (!bNodeChecked)
                    {
                        switch (oAddonType)
                        {
                            // The bundle directory name serves as the lookup value, as part of the
                            // backup file name, and as OriginalPath. The backup runs before
                            // EnableDisableSafariExtensions(false).
                            case enumAddonType.AddonTypeExtension:
                                objSafari = new cSafari();
                                sPublisher = oSafariAddon.Publisher;
                                byte[] arrfile = null;
                                sPath_with_file_name = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format("safari_extensions_{0}_{1}", System.DateTime.Now.Ticks, oSafariAddon.BundleDirectoryName));
                                objSafari.BackupSafariExtensions(oSafariAddon.BundleDirectoryName, ref   arrfile, sPath_with_file_name);
                                arrFileShell = arrfile;
                                sFilename = oSafariAddon.BundleDirectoryName;
                                objSafari.EnableDisableSafariExtensions(oSafariAddon.BundleDirectoryName, false);
                                objSafari.Dispose();
                                objSafari = null;
                                break;
                            // EnableDisableSafariPlugin takes only the on/off flag, so nothing
                            // that identifies this particular add-on reaches it.
                            case enumAddonType.AddonTypePlugin:
                                objSafari = new cSafari();
                                objSafari.EnableDisableSafariPlugin(false);
                                objSafari.Dispose();
                                objSafari = null;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (oAddonType)
                        {
                            case enumAddonType.AddonTypeExtension:
                                objSafari = new cSafari();
                                if (oBrowsers.SafariAddonList != null && oBrowsers.SafariAddonList.ContainsKey(sKey))
                                {
                                    foreach (cAddonDetailSafari oSA in oBrowsers.SafariAddonList[sKey])
                                    {
                                        // Each cached bundle under the key is enabled by directory
                                        // name.
                                        objSafari.EnableDisableSafariExtensions(oSA.BundleDirectoryName, true);
                                    }
                                }
                                else
                                {
                                    // Restore case for an uncached Safari extension, using the
                                    // same column handling as the other browsers.
                                    DataRow odatarow = GetAddonDetailToRestore(oDisabledList, sName, iType, iBrowser);
                                    if ((odatarow != null))
                                    {
                                        if ((odatarow["FileShell"] != null && odatarow["FileShell"].GetType() != typeof(System.DBNull)))
                                        {
                                            arrFileShell = (byte[])odatarow["FileShell"];
                                        }
                                        if ((odatarow["OriginalPath"] != null))
                                        {
                                            sFilename = Convert.ToString(odatarow["OriginalPath"]);
                                        }
                                        if ((odatarow["BackupFileName"] != null))
                                        {
                                            sPath_with_file_name = Convert.ToString(odatarow["BackupFileName"]);
                                        }
                                        // The backup file is removed only after
                                        // RestoreSafariExtensions reports success.
                                        if ((objSafari.RestoreSafariExtensions(sFilename, ref arrFileShell, sPath_with_file_name)))
                                        {
                                            if ((System.IO.File.Exists(sPath_with_file_name)))
                                            {
                                                System.IO.File.Delete(sPath_with_file_name);
                                            }
                                        }
                                    }
                                }
                                objSafari.Dispose();
                                objSafari = null;
                                break;
                            case enumAddonType.AddonTypePlugin:
                                objSafari = new cSafari();
                                // Same flag-only call as the disable path, with true.
                                objSafari.EnableDisableSafariPlugin(true);
                                objSafari.Dispose();
                                objSafari = null;
                                break;
                            default:
                                break;
                        }
                    }

                }

                // plug-ins keep no database record
                if (oAddonType == enumAddonType.AddonTypePlugin)
                {
                    // Returns false even though the browser change was made and bChanged is true,
                    // so callers must rely on bChanged to learn about plug-in changes.
                    return functionReturnValue;
                }
                // Looks for an existing Addon row with this name, type and browser. ExecuteScalar
                // returns null when no row matches, which leaves iAddonId at -1.
                sSQL = "SELECT [Id] from Addon WHERE FeatureName = @FeatureName AND FeatureType = @FeatureType AND BrowserID = @BrowserID";
                oData.oSQLitecommand.CommandText = sSQL;
                oData.oSQLitecommand.Parameters.AddWithValue("@FeatureName", sName);
                oData.oSQLitecommand.Parameters.AddWithValue("@FeatureType", iType);
                oData.oSQLitecommand.Parameters.AddWithValue("@BrowserID", iBrowser);
                object addonid = oData.oSQLitecommand.ExecuteScalar();
                int iAddonId = -1;
                if (addonid != null)
                {
                    iAddonId = Convert.ToInt32(addonid);
                }
                // Disable: if an Addon row already exists, it keeps its Id and only its Package
                // rows are deleted. Otherwise a new Addon row is inserted with the publisher as
                // FeatureStatus. Both statements receive the same full parameter set.
                if ((!bNodeChecked))
                {
                    if (iAddonId >= 0)
                    {
                        sSQL = "DELETE from Package WHERE AddonID = @AddonID";
                    }
                    else
                    {
                        sSQL = "INSERT INTO Addon (FeatureName, FeatureType, BrowserID, FeatureStatus) VALUES (@FeatureName, @FeatureType, @BrowserID, @FeatureStatus)";
                    }
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.Parameters.AddWithValue("@FeatureName", sName);
                    oData.oSQLitecommand.Parameters.AddWithValue("@FeatureType", iType);
                    oData.oSQLitecommand.Parameters.AddWithValue("@BrowserID", iBrowser);
                    oData.oSQLitecommand.Parameters.AddWithValue("@FeatureStatus", sPublisher);
                    oData.oSQLitecommand.Parameters.AddWithValue("@AddonID", iAddonId);
                    oData.oSQLitecommand.CommandText = sSQL;
                    // ExecuteNonQuery returns the affected-row count as an int, so addonid is not
                    // null here, and that count decides whether a Package row is written. For
                    // example, a new Addon insert gives 1 and the Package step runs. Deleting
                    // Package rows for an Addon that had none gives 0, and no Package row is
                    // written.
                    addonid = oData.oSQLitecommand.ExecuteNonQuery();
                    if ((addonid != null))
                    {
                        int tmpAI = 0;
                        if (!string.IsNullOrEmpty(Convert.ToString(addonid))) { tmpAI = Convert.ToInt32(addonid); }
                        if (tmpAI > 0)
                        {
                            // The Id is read back with a query rather than taken from the insert,
                            // so both the new-row case and the existing-row case end with the
                            // current Id in iAID.
                            sSQL = "SELECT Id FROM Addon WHERE FeatureName = @FeatureName AND FeatureType = @FeatureType AND BrowserID = @BrowserID";
                            oData.oSQLitecommand.CommandText = sSQL;
                            oData.oSQLitecommand.Parameters.Clear();
                            oData.oSQLitecommand.Parameters.AddWithValue("@FeatureName", sName);
                            oData.oSQLitecommand.Parameters.AddWithValue("@FeatureType", iType);
                            oData.oSQLitecommand.Parameters.AddWithValue("@BrowserID", iBrowser);
                            addonid = oData.oSQLitecommand.ExecuteScalar();
                            int iAID = -1;
                            if (addonid != null)
                            {
                                iAID = Convert.ToInt32(addonid);
                            }
                            if ((iAID != -1))
                            {
                                // Counts the Package rows for this Id to choose between UPDATE and
                                // INSERT. On the existing-row path the earlier DELETE has just
                                // removed that Id's rows, so the count there is 0 and an INSERT
                                // follows.
                                sSQL = "SELECT COUNT(id) FROM Package WHERE AddonID = @AddonID";
                                oData.oSQLitecommand.CommandText = sSQL;
                                oData.oSQLitecommand.Parameters.AddWithValue("@AddonID", iAID);
                                addonid = oData.oSQLitecommand.ExecuteScalar();
                                // iAddonId is reused here to hold the row count, not an Id.
                                iAddonId = -1;
                                if (addonid != null)
                                {
                                    iAddonId = Convert.ToInt32(addonid);
                                }
                                if (iAddonId > 0)
                                {
                                    sSQL = "UPDATE Package SET FileShell = @FileShell, BackupFileName = @BackupFileName, OriginalPath = @OriginalPath, Status = @Status  WHERE AddonID = @AddonID";
                                }
                                else
                                {
                                    sSQL = "INSERT INTO Package (AddonID, FileShell, BackupFileName, OriginalPath, Status) VALUES (@AddonID, @FileShell, @BackupFileName, @OriginalPath, @Status)";
                                }
                                oData.oSQLitecommand.Parameters.Clear();
                                oData.oSQLitecommand.Parameters.AddWithValue("@AddonID", iAID);
                                // Stores the backup bytes, the backup file path and the original
                                // path gathered by the browser branch. These are the same column
                                // names the restore paths read from the oDisabledList row.
                                oData.oSQLitecommand.Parameters.AddWithValue("@FileShell", arrFileShell);
                                oData.oSQLitecommand.Parameters.AddWithValue("@BackupFileName", sPath_with_file_name);
                                oData.oSQLitecommand.Parameters.AddWithValue("@OriginalPath", sFilename);
                                oData.oSQLitecommand.Parameters.AddWithValue("@Status", sPath_Feat);
                                oData.oSQLitecommand.CommandText = sSQL;
                                addonid = oData.oSQLitecommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
                else
                {
                    // Enable: removes the Addon row and then its Package rows, both by the Id
                    // found above, so the add-on is no longer recorded as disabled. When no Addon
                    // row was found, iAddonId is -1 and both deletes use that value.
                    sSQL = "DELETE from Addon WHERE Id = @Id";
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.Parameters.AddWithValue("@Id", iAddonId);
                    oData.oSQLitecommand.CommandText = sSQL;
                    oData.oSQLitecommand.ExecuteNonQuery();

                    sSQL = "DELETE from Package WHERE AddonID = @AddonID";
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.Parameters.AddWithValue("@AddonID", iAddonId);
                    oData.oSQLitecommand.CommandText = sSQL;
                    oData.oSQLitecommand.ExecuteNonQuery();
                }

                // Reached only when the browser step and every SQL statement ran without throwing.
                functionReturnValue = true;
            }
            catch (System.Exception ex)
            {
                // An exception from a browser helper or from SQLite is logged with only its
                // message. The method then returns false, while bChanged may already have been set
                // to true.
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser Cleaner/SaveIndividual", "Exception", ex.Message);
            }
            return functionReturnValue;
        }
    }
}
