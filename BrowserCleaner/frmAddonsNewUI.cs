/*
 * Builds the browser add-on tree for this form and checks add-on files against the shared scan
 * engine. ScanObjects creates or resets oScanEngine, scans the path of every add-on of every
 * browser, then marks each add-on whose path matches a reported file as Infected. LoadList clears
 * the controls and passes the browser selection to backgroundWorker1. The per-browser
 * AddItemToList helpers turn each keyed add-on list into one tree node under a category node, and
 * add that list's Infected entries to a counter the caller passes by ref. DisposeScanner releases
 * the engine, so the next ScanObjects call builds a new one, and GetDisableItemsList reads the
 * disabled-item table from the SQLite database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// Releases the engine's file arrays and clears the field. An exception here is logged and
        /// not rethrown, so callers cannot tell whether the release worked.
        /// </summary>
        public void DisposeScanner()
        {
            try
            {
                if (oScanEngine != null)
                {
                    oScanEngine.DisposeFileArrays();
                    // With the field null, the next ScanObjects call takes the constructor branch
                    // instead of calling ResetAllResults on an old instance.
                    oScanEngine = null;
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "DisposeScanner", exp.Message);
            }
        }

        /// <summary>
        /// Resets every add-on of all five browsers to NotScanned, scans each existing file (and
        /// each Chrome or Opera folder), then marks as Infected every add-on whose Path equals (or,
        /// for a folder, holds) a file the engine reported. With
        /// scanfiles false no file is scanned, but the reset and the matching against the freshly
        /// reset engine still run.
        /// </summary>
        public void ScanObjects(Boolean scanfiles = true)
        {
            try
            {
                // When DATABASE_VERSION is zero or less, nothing runs. No status is reset, no
                // engine is created, and every add-on keeps the status it had before.
                if (cGlobal.DATABASE_VERSION > 0)
                {
                    if (oScanEngine != null)
                    {
                        // A reused engine must drop the previous run's detections first. Otherwise
                        // the matching pass below would mark add-ons again from stale results.
                        oScanEngine.ResetAllResults();
                    }
                    else
                    {
                        oScanEngine = new cScanEngine();
                    }

                    // Each browser block below follows the same pattern. A null or empty
                    // dictionary is skipped, and every entry of every keyed list is visited, not
                    // just the first.
                    if (oBrowsers.IEAddonList != null && oBrowsers.IEAddonList.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<cAddonDetailIE>> oItem in oBrowsers.IEAddonList)
                        {
                            foreach (cAddonDetailIE oAddon in oItem.Value)
                            {
                                // The reset happens before any scan. An add-on whose file is
                                // missing, or that is not scanned, therefore ends the run as
                                // NotScanned unless the matching pass marks it.
                                oAddon.Infected = eScanStatus.NotScanned;
                                // The conditions short-circuit left to right, with scanfiles
                                // tested last. File.Exists is therefore still called for every
                                // non-empty path even when scanfiles is false.
                                if (!string.IsNullOrEmpty(oAddon.Path) && File.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFile(new FileInfo(oAddon.Path), string.Empty, false);
                                }
                                // DoEvents runs once per add-on, whether or not a file was
                                // scanned, so the form keeps pumping messages during a long scan
                                // on the UI thread.
                                Application.DoEvents();
                            }
                        }
                    }

                    if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<cAddonDetailFF>> oItem in oBrowsers.FFAddonList)
                        {
                            foreach (cAddonDetailFF oAddon in oItem.Value)
                            {
                                oAddon.Infected = eScanStatus.NotScanned;
                                if (!string.IsNullOrEmpty(oAddon.Path) && File.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFile(new FileInfo(oAddon.Path), string.Empty, false);
                                }
                                Application.DoEvents();
                            }
                        }
                    }

                    if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> oItem in oBrowsers.GoogleChromeAddonList)
                        {
                            foreach (cAddonDetailGoogleChrome oAddon in oItem.Value)
                            {
                                oAddon.Infected = eScanStatus.NotScanned;
                                // Chrome paths may name a file or a folder. The file test comes
                                // first, and ScanFileSystem is used only when the path is an
                                // existing directory.
                                if (!string.IsNullOrEmpty(oAddon.Path) && File.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFile(new FileInfo(oAddon.Path), string.Empty, false);
                                }
                                else if (!string.IsNullOrEmpty(oAddon.Path) && Directory.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFileSystem(new DirectoryInfo(oAddon.Path), string.Empty);
                                }
                                Application.DoEvents();
                            }
                        }
                    }

                    if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<cAddonDetailOpera>> oItem in oBrowsers.OperaAddonList)
                        {
                            foreach (cAddonDetailOpera oAddon in oItem.Value)
                            {
                                oAddon.Infected = eScanStatus.NotScanned;
                                // Opera uses the same file-then-folder order as Chrome.
                                if (!string.IsNullOrEmpty(oAddon.Path) && File.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFile(new FileInfo(oAddon.Path), string.Empty, false);
                                }
                                else if (!string.IsNullOrEmpty(oAddon.Path) && Directory.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFileSystem(new DirectoryInfo(oAddon.Path), string.Empty);
                                }
                                Application.DoEvents();
                            }
                        }
                    }

                    if (oBrowsers.SafariAddonList != null && oBrowsers.SafariAddonList.Count > 0)
                    {
                        foreach (KeyValuePair<string, List<cAddonDetailSafari>> oItem in oBrowsers.SafariAddonList)
                        {
                            foreach (cAddonDetailSafari oAddon in oItem.Value)
                            {
                                oAddon.Infected = eScanStatus.NotScanned;
                                // Safari checks files only. Unlike the other browsers, DoEvents is
                                // called only when a file was actually scanned.
                                if (!string.IsNullOrEmpty(oAddon.Path) && File.Exists(oAddon.Path) && scanfiles == true)
                                {
                                    oScanEngine.ScanFile(new FileInfo(oAddon.Path), string.Empty, false);
                                    Application.DoEvents();
                                }
                            }
                        }
                    }


                    // LoadResults is called once, after every scan above and before
                    // DFinalResultList is read below. The results are gathered only after all
                    // scans have run.
                    oScanEngine.LoadResults();

                    // Each DFinalResultList entry pairs a key, which is stored as MalwareName,
                    // with reported items whose Value_1 holds a path. Every reported item is
                    // checked against all five browsers, so one file shared by add-ons of several
                    // browsers marks each of them.
                    foreach (var oListItem in oScanEngine.DFinalResultList)
                    {
                        foreach (var oItem in oListItem.Value)
                        {

                            if (oBrowsers.IEAddonList != null && oBrowsers.IEAddonList.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<cAddonDetailIE>> oAddonItem in oBrowsers.IEAddonList)
                                {
                                    // The engine reports paths in lower case, so the path passed
                                    // to ScanFile is matched without case (a Chrome or Opera
                                    // folder also by a file in it). FindIndex returns only the
                                    // first match, so a second add-on with the same path in the
                                    // same list is never marked.
                                    int nIndex = oAddonItem.Value.FindIndex(o => string.Equals(o.Path, oItem.Value_1, StringComparison.OrdinalIgnoreCase));
                                    // FindIndex returns -1 when no add-on in this keyed list
                                    // matches, so only lists that hold the reported path are
                                    // touched.
                                    if (nIndex > -1)
                                    {
                                        oAddonItem.Value[nIndex].Infected = eScanStatus.Infected;
                                        // If several results match the same add-on, each one
                                        // overwrites MalwareName in turn, so the key of the last
                                        // matching result is kept.
                                        oAddonItem.Value[nIndex].MalwareName = oListItem.Key;
                                        Application.DoEvents();
                                    }
                                }
                            }

                            if (oBrowsers.FFAddonList != null && oBrowsers.FFAddonList.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<cAddonDetailFF>> oAddonItem in oBrowsers.FFAddonList)
                                {
                                    int nIndex = oAddonItem.Value.FindIndex(o => string.Equals(o.Path, oItem.Value_1, StringComparison.OrdinalIgnoreCase));
                                    if (nIndex > -1)
                                    {
                                        oAddonItem.Value[nIndex].Infected = eScanStatus.Infected;
                                        oAddonItem.Value[nIndex].MalwareName = oListItem.Key;
                                        Application.DoEvents();
                                    }
                                }
                            }

                            if (oBrowsers.GoogleChromeAddonList != null && oBrowsers.GoogleChromeAddonList.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> oAddonItem in oBrowsers.GoogleChromeAddonList)
                                {
                                    // For a folder path, a reported file counts as a match only if
                                    // it lies inside that folder. The separator is appended so
                                    // that C:\ext\abc matches C:\ext\abc\a.js but not
                                    // C:\ext\abcd\a.js. The empty-path check matters because null
                                    // plus the separator would become a lone separator, which
                                    // would match any reported path that starts with one.
                                    int nIndex = oAddonItem.Value.FindIndex(o => string.Equals(o.Path, oItem.Value_1, StringComparison.OrdinalIgnoreCase) || (!string.IsNullOrEmpty(o.Path) && oItem.Value_1.StartsWith(o.Path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)));
                                    if (nIndex > -1)
                                    {
                                        oAddonItem.Value[nIndex].Infected = eScanStatus.Infected;
                                        oAddonItem.Value[nIndex].MalwareName = oListItem.Key;
                                        Application.DoEvents();
                                    }
                                }
                            }

                            if (oBrowsers.OperaAddonList != null && oBrowsers.OperaAddonList.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<cAddonDetailOpera>> oAddonItem in oBrowsers.OperaAddonList)
                                {
                                    // Opera uses the same exact-or-inside-folder rule as Chrome.
                                    int nIndex = oAddonItem.Value.FindIndex(o => string.Equals(o.Path, oItem.Value_1, StringComparison.OrdinalIgnoreCase) || (!string.IsNullOrEmpty(o.Path) && oItem.Value_1.StartsWith(o.Path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)));
                                    if (nIndex > -1)
                                    {
                                        oAddonItem.Value[nIndex].Infected = eScanStatus.Infected;
                                        oAddonItem.Value[nIndex].MalwareName = oListItem.Key;
                                        Application.DoEvents();
                                    }
                                }
                            }

                            if (oBrowsers.SafariAddonList != null && oBrowsers.SafariAddonList.Count > 0)
                            {
                                foreach (KeyValuePair<string, List<cAddonDetailSafari>> oAddonItem in oBrowsers.SafariAddonList)
                                {
                                    // Safari, like IE and Firefox, matches the exact path only,
                                    // because only files were scanned for it.
                                    int nIndex = oAddonItem.Value.FindIndex(o => string.Equals(o.Path, oItem.Value_1, StringComparison.OrdinalIgnoreCase));
                                    if (nIndex > -1)
                                    {
                                        oAddonItem.Value[nIndex].Infected = eScanStatus.Infected;
                                        oAddonItem.Value[nIndex].MalwareName = oListItem.Key;
                                        Application.DoEvents();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception stops both the remaining scans and the matching. Add-ons already
                // reset stay NotScanned, and marks already set stay in place. This method logs
                // through oUtils.WriteToFile, while the rest of the form uses oLogger.
                oUtils.WriteToFile("frmAddonsNewUI - ScanObjects : " + exp.Message);
            }
        }

        /// <summary>
        /// Only prepares the form and starts the background load. The tree is filled later by
        /// backgroundWorker1's handlers, not by this method.
        /// </summary>
        private void LoadList(String sBrowsers)
        {
            try
            {
                // The tree, the search-engine list and the home page are cleared first, so values
                // from an earlier selection do not stay visible while the new load runs.
                tvList.Nodes.Clear();

                cmbSearchEngines.DataSource = null;
                txtHomePage.Text = string.Empty;

                Progress_Show(cResourceManager.LoadString("pgAddonScanStarted"));
                // RunWorkerAsync throws if backgroundWorker1 is still busy. That exception is
                // caught below and logged, and the progress display shown above stays up.
                backgroundWorker1.RunWorkerAsync(sBrowsers);
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "LoadList", exp.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns null if the database file is missing, cannot be opened, has no DisableList
        /// table, or an exception occurs. Otherwise it returns a table with the columns browser,
        /// type, name and orgFound.
        /// </summary>
        private DataTable GetDisableItemsList()
        {
            DataTable oReturnDataTable = null;

            try
            {
                cData oData = new cData();
                oData.UserName = cBrowserCleanerGlobal.m_DatabaseUserName;
                oData.Password = cBrowserCleanerGlobal.m_DatabasePassword;
                oData.DatabaseName = cBrowserCleanerGlobal.sDatabaseName;
                oData.DatabasePath = cBrowserCleanerGlobal.sDatabasePath;

                if (oData.IsDatabaseExists() == true)
                {
                    if (oData.OpenDatabase() == true)
                    {
                        if (oData.IsTableExists("DisableList") == true)
                        {
                            // The left outer join keeps every DisableList row. orgFound is 1 when
                            // Top50List has a row with the same type and name, and 0 otherwise;
                            // browser plays no part in the join. For example, a disabled row (type
                            // 2, "X") gives orgFound 1 when Top50List holds (2, "X"). If Top50List
                            // holds two such rows, the disabled row comes back twice.
                            string sQuery = "SELECT disTable.browser as browser, disTable.type as type, disTable.name as name, CASE WHEN bkTable1.name IS NULL THEN 0 ELSE 1 END as orgFound from DisableList as disTable " +
                                            "LEFT OUTER JOIN Top50List as bkTable1 ON (disTable.type = bkTable1.type and disTable.name = bkTable1.name)";

                            oReturnDataTable = new DataTable();

                            // The adapter uses the connection that OpenDatabase opened on oData,
                            // so the query must run before CloseDatabase.
                            SQLiteDataAdapter dataAdaptor = new SQLiteDataAdapter(sQuery, oData.oSQLiteConnection);
                            dataAdaptor.Fill(oReturnDataTable);
                            dataAdaptor.Dispose();
                        }
                        // CloseDatabase runs only when the open succeeded. Dispose runs whenever
                        // the database file exists, even if opening it failed.
                        oData.CloseDatabase();
                    }
                    oData.Dispose();
                    oData = null;
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "GetDisableItemsList", exp.Message);
            }
            return oReturnDataTable;
        }

        /// <summary>
        /// Each dictionary entry becomes at most one tree node, built from the first add-on in its
        /// list. The other entries only add to nInfectionCount. This should run after ScanObjects,
        /// because the Infected statuses it counts and may override come from that scan.
        /// </summary>
        private void AddItemToListIE(TreeNode tParentNode, Dictionary<string, List<cAddonDetailIE>> oIEAddonList, ref int nInfectionCount)
        {
            try
            {
                if (oIEAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailIE>> oItem in oIEAddonList)
                    {
                        // A null or empty list adds no node and no count.
                        if (oItem.Value != null && oItem.Value.Count > 0)
                        {
                            cAddonDetailIE oAddonTemp = oItem.Value[0];

                            Boolean bCanAdd = false;
                            // A null first entry leaves bCanAdd false. The whole list is then
                            // skipped, including any Infected entries after it.
                            if (oAddonTemp != null)
                            {
                                enumSafeListType oSafeAddonType;
                                // The parent node's Name is passed as the browser key. When
                                // CanAddItemToList returns false, the add-on is left out of the
                                // tree and out of the count.
                                bCanAdd = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oAddonTemp.Type, oAddonTemp.Name, out oSafeAddonType);
                                if (bCanAdd)
                                {
                                    // A safe-listed first entry is forced to Clean, overriding an
                                    // Infected mark from ScanObjects, and so is not counted. Only
                                    // entry 0 is changed. For a list of three Infected entries
                                    // whose first is Top50-listed, nInfectionCount rises by 2.
                                    if (oSafeAddonType == enumSafeListType.Top50List || oSafeAddonType == enumSafeListType.Top50ListLike)
                                    {
                                        oAddonTemp.Infected = eScanStatus.Clean;
                                    }

                                    AddItemToList(tParentNode, oAddonTemp.Name, oAddonTemp.Type, oAddonTemp.AddonEnabled);
                                }
                            }

                            // Only lists whose node was added are counted, so the total reflects
                            // the add-ons shown in the tree.
                            if (bCanAdd)
                            {
                                foreach (cAddonDetailIE oItem1 in oItem.Value)
                                {
                                    if (oItem1.Infected == eScanStatus.Infected)
                                    {
                                        nInfectionCount++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToListIE", exp.Message);
            }
        }

        /// <summary>
        /// Same filtering, safe-list override and counting as the IE version, applied to Firefox
        /// add-ons.
        /// </summary>
        private void AddItemToListFF(TreeNode tParentNode, Dictionary<string, List<cAddonDetailFF>> oFFAddonList, ref int nInfectionCount)
        {
            try
            {
                if (oFFAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailFF>> oItem in oFFAddonList)
                    {
                        if (oItem.Value != null && oItem.Value.Count > 0)
                        {
                            cAddonDetailFF oAddonTemp = oItem.Value[0];

                            Boolean bCanAdd = false;

                            if (oAddonTemp != null)
                            {
                                enumSafeListType oSafeAddonType;
                                bCanAdd = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oAddonTemp.Type, oAddonTemp.Name, out oSafeAddonType);
                                if (bCanAdd)
                                {
                                    if (oSafeAddonType == enumSafeListType.Top50List || oSafeAddonType == enumSafeListType.Top50ListLike)
                                    {
                                        oAddonTemp.Infected = eScanStatus.Clean;
                                    }

                                    // Firefox reports its state through Active ("1" or "0")
                                    // rather than AddonEnabled.
                                    AddItemToList(tParentNode, oAddonTemp.Name, oAddonTemp.Type, oAddonTemp.Active == "1");
                                }
                            }

                            if (bCanAdd)
                            {
                                foreach (cAddonDetailFF oItem1 in oItem.Value)
                                {
                                    if (oItem1.Infected == eScanStatus.Infected)
                                    {
                                        nInfectionCount++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToListFF", exp.Message);
            }
        }

        /// <summary>
        /// Unlike the other browsers, Chrome add-ons skip CanAddItemToList and the safe-list Clean
        /// override. Every non-empty list is shown, and its Infected entries are counted even when
        /// the first entry is null.
        /// </summary>
        private void AddItemToListChrome(TreeNode tParentNode, Dictionary<string, List<cAddonDetailGoogleChrome>> oGoogleChromeAddonList, ref int nInfectionCount)
        {
            try
            {
                if (oGoogleChromeAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> oItem in oGoogleChromeAddonList)
                    {
                        if (oItem.Value != null && oItem.Value.Count > 0)
                        {
                            cAddonDetailGoogleChrome oAddonTemp = oItem.Value[0];
                            if (oAddonTemp != null)
                            {
                                AddItemToList(tParentNode, oAddonTemp.Name, oAddonTemp.Type, oAddonTemp.AddonEnabled);
                            }

                            // This count sits outside the null check, so a list is still counted
                            // when its first entry is null and no node was added.
                            foreach (cAddonDetailGoogleChrome oItem1 in oItem.Value)
                            {
                                if (oItem1.Infected == eScanStatus.Infected)
                                {
                                    nInfectionCount++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToListChrome", exp.Message);
            }
        }

        /// <summary>
        /// Same filtering, safe-list override and counting as the IE version, applied to Opera
        /// add-ons.
        /// </summary>
        private void AddItemToListOpera(TreeNode tParentNode, Dictionary<string, List<cAddonDetailOpera>> oOperaAddonList, ref int nInfectionCount)
        {
            try
            {
                if (oOperaAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailOpera>> oItem in oOperaAddonList)
                    {
                        if (oItem.Value != null && oItem.Value.Count > 0)
                        {
                            cAddonDetailOpera oAddonTemp = oItem.Value[0];

                            Boolean bCanAdd = false;
                            if (oAddonTemp != null)
                            {
                                enumSafeListType oSafeAddonType;
                                bCanAdd = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oAddonTemp.Type, oAddonTemp.Name, out oSafeAddonType);
                                if (bCanAdd)
                                {
                                    if (oSafeAddonType == enumSafeListType.Top50List || oSafeAddonType == enumSafeListType.Top50ListLike)
                                    {
                                        oAddonTemp.Infected = eScanStatus.Clean;
                                    }

                                    AddItemToList(tParentNode, oAddonTemp.Name, oAddonTemp.Type, oAddonTemp.AddonEnabled);
                                }
                            }

                            if (bCanAdd)
                            {
                                foreach (cAddonDetailOpera oItem1 in oItem.Value)
                                {
                                    if (oItem1.Infected == eScanStatus.Infected)
                                    {
                                        nInfectionCount++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToListOpera", exp.Message);
            }
        }

        /// <summary>
        /// Same filtering, safe-list override and counting as the IE version, applied to Safari
        /// add-ons.
        /// </summary>
        private void AddItemToListSafari(TreeNode tParentNode, Dictionary<string, List<cAddonDetailSafari>> oSafariAddonList, ref int nInfectionCount)
        {
            try
            {
                if (oSafariAddonList != null)
                {
                    foreach (KeyValuePair<string, List<cAddonDetailSafari>> oItem in oSafariAddonList)
                    {
                        if (oItem.Value != null && oItem.Value.Count > 0)
                        {
                            cAddonDetailSafari oAddonTemp = oItem.Value[0];

                            Boolean bCanAdd = false;
                            if (oAddonTemp != null)
                            {
                                enumSafeListType oSafeAddonType;
                                bCanAdd = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oAddonTemp.Type, oAddonTemp.Name, out oSafeAddonType);
                                if (bCanAdd)
                                {
                                    if (oSafeAddonType == enumSafeListType.Top50List || oSafeAddonType == enumSafeListType.Top50ListLike)
                                    {
                                        oAddonTemp.Infected = eScanStatus.Clean;
                                    }

                                    AddItemToList(tParentNode, oAddonTemp.Name, oAddonTemp.Type, oAddonTemp.AddonEnabled);
                                }
                            }

                            if (bCanAdd)
                            {
                                foreach (cAddonDetailSafari oItem1 in oItem.Value)
                                {
                                    if (oItem1.Infected == eScanStatus.Infected)
                                    {
                                        nInfectionCount++;
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToListSafari", exp.Message);
            }
        }

        /// <summary>
        /// Builds a two-level branch under the browser node: one category node per add-on type,
        /// with the add-on nodes beneath it. Category nodes are created once and then reused;
        /// add-on nodes are always added, even when one with the same name already exists.
        /// </summary>
        private void AddItemToList(TreeNode tParentNode, string sAddonName, enumAddonType oAddonType, Boolean bAddonEnabled)
        {
            try
            {
                // The display name comes from the resource string named by the enum's description.
                // It is looked up on every call but used only when a new category node is created.
                string sDisPlayName = cResourceManager.LoadString(cBrowserCleanerGlobal.GetEnumDescription(oAddonType));
                // The category key is the enum's numeric value as text, so an add-on type with
                // value 3 is stored under the Name "3". That key is what ContainsKey looks up on
                // later calls.
                string sTypeStr = Convert.ToString(Convert.ToInt32(oAddonType));

                TreeNode oParentTypeNode = null;

                if (tParentNode.Nodes.ContainsKey(sTypeStr))
                {
                    oParentTypeNode = tParentNode.Nodes[sTypeStr];
                }
                else
                {
                    oParentTypeNode = new TreeNode();

                    cNodeProperties oNodeProperties = new cNodeProperties();

                    oNodeProperties.DisplayName = sDisPlayName;
                    
                    // The cNodeProperties tag carries the display name for code that reads the
                    // node later. The node's Text is not set here.
                    oParentTypeNode.Tag = oNodeProperties;
                    oParentTypeNode.Name = sTypeStr;
                    oParentTypeNode.ToolTipText = sDisPlayName;

                    oParentTypeNode.SelectedImageKey = oParentTypeNode.ImageKey = "addon";

                    oParentTypeNode.NodeFont = fntTreeViewCategoryNodeFont;

                    tParentNode.Nodes.Add(oParentTypeNode);
                }

                TreeNode oAddonNode = new TreeNode();

                cNodeProperties oNodeProperties1 = new cNodeProperties();

                oNodeProperties1.DisplayName = sAddonName;

                oAddonNode.Tag = oNodeProperties1;
                oAddonNode.Name = sAddonName;
                oAddonNode.SelectedImageKey = oAddonNode.ImageKey = "addon";

                oAddonNode.NodeFont = fntTreeViewAddonNodeFont;
                // The check box shows whether the add-on is enabled. Disabled add-ons are also
                // drawn in grey, RGB 108, 108, 108, so they stand out without reading the check
                // mark.
                oAddonNode.Checked = bAddonEnabled;
                oAddonNode.ToolTipText = sAddonName;
                if (oAddonNode.Checked == false)
                {
                    oAddonNode.ForeColor = Color.FromArgb(108, 108, 108);
                }

                // The node is attached only after all its properties are set, so it enters the
                // tree complete.
                oParentTypeNode.Nodes.Add(oAddonNode);
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "AddItemToList", exp.Message);
            }
        }//end - AddItemToList
    }
}
