/*
 * Supports the add-on manager form's restore lookups, tree check-box behaviour, hover tooltips and
 * two link actions. Two helpers query a table of disabled add-ons by name, type and browser: one
 * returns the backup file name and the other the whole row, which the tooltip code uses for
 * add-ons no longer in the live lists. Check changes spread down to every descendant and up
 * through each ancestor, and unchecked nodes are greyed. The link handlers list which browsers are
 * running before they reset the home page or reload the list. Every method catches its own
 * exceptions and logs them instead of rethrowing.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Data;
using ScanEngine;
using ScanEngine.Core;


namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// This functions returns the backup file name to restore the addon
        /// based on the addon name, addon type and browser
        /// </summary>
        /// <param name="oTable">Datatable</param>
        /// <param name="sName">Addon name</param>
        /// <param name="nAddonType">Addon Type</param>
        /// <param name="nBrowser">Browser</param>
        /// <returns>Returns the backup file name</returns>
        private string GetBackupFileNameToRestore(DataTable oTable, string sName, int nAddonType, int nBrowser)
        {
            // Empty string is the result for a null or empty table, for no matching row, and for
            // any exception, so callers cannot tell these cases apart.
            string sFileName = string.Empty;
            try
            {
                // The row-count test skips building and running a filter against an empty table.
                if (oTable != null && oTable.Rows.Count > 0)
                {
                    //Replace ' character to `
                    sName = sName.Replace("'", "`");

                    // The name sits inside a single-quoted literal in the DataTable filter
                    // expression, so an apostrophe would end the literal early. After the
                    // replacement, the name "Bob's Bar" becomes "Bob`s Bar" and only matches a row
                    // whose aname holds that backtick form. A null sName throws on Replace; the
                    // exception is logged and an empty string is returned.
                    DataRow[] oRows = oTable.Select("aname='" + sName + "' AND atype=" + nAddonType + " AND browser=" + nBrowser);

                    if (oRows != null && oRows.Length > 0)
                    {
                        // Only the first returned row is used when several rows match.
                        // Convert.ToString turns a DBNull backupfile into an empty string rather
                        // than throwing.
                        sFileName = Convert.ToString(oRows[0]["backupfile"]);
                    }
                    oRows = null;
                }
            }
            catch (Exception Ex)
            {
                // Only the message is logged, and the method still returns normally with whatever
                // sFileName held.
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "GetBackupFileNameToRestore", Ex.Message);
            }
            return sFileName;
        }

        /// <summary>
        /// This function finds the details of addon which is disabled previously.
        /// </summary>
        /// <param name="oTable">Datatable which consists of the disabled addons list</param>
        /// <param name="sName">Addon name which requires to be restored</param>
        /// <param name="nAddonType">Addon type</param>
        /// <param name="nBrowser">Browser</param>
        /// <returns>Returns the details of backup store in DataRow</returns>
        private DataRow GetAddonDetailToRestore(DataTable oTable, string sName, int nAddonType, int nBrowser)
        {
            // Null is the result for a null or empty table, for no match, and for any exception,
            // so callers must check for null before reading columns.
            DataRow oRow = null;
            try
            {
                if (oTable != null && oTable.Rows.Count > 0)
                {
                    //Replace ' character to `
                    sName = sName.Replace("'", "`");

                    // This filter is the same as the one in GetBackupFileNameToRestore, including
                    // the apostrophe-to-backtick step, so both helpers find the same row for the
                    // same inputs.
                    DataRow[] oRows = oTable.Select("aname='" + sName + "' AND atype=" + nAddonType + " AND browser=" + nBrowser);

                    if (oRows != null && oRows.Length > 0)
                    {
                        // The whole row is returned, so the caller can read any column, such as
                        // "manu" in the tooltip code.
                        oRow = oRows[0];
                    }
                    oRows = null;
                }
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "GetAddonDetailToRestore", Ex.Message);
            }
            return oRow;
        }
        
       
       
        /// <summary>
        /// Handles every check change in tvList, both user clicks and the programmatic changes made
        /// by the cascade helpers below, because setting TreeNode.Checked in code also raises
        /// AfterCheck.
        /// </summary>
        private void tvList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                // When Chek_Chrome_Extension returns true, the handler stops before enabling Apply
                // or cascading.
                if (Chek_Chrome_Extension(e))
                    return;

                // Apply is enabled for any check change that gets past the early return, including
                // the programmatic ones raised during a cascade.
                if (!btnApply.Enabled)
                {
                    btnApply.Enabled = true;
                }

                // WinForms reports programmatic Checked changes with TreeViewAction.Unknown.
                // Handling only user actions here keeps the changes made by CheckAllChildNodes and
                // CheckUncheckAllParentNodes from starting cascades of their own, which would
                // otherwise recurse through the tree.
                if (e.Action != TreeViewAction.Unknown)
                {                    
                    // Children are updated before parents. This way, each ancestor's tally in
                    // CheckUncheckAllParentNodes sees the clicked node in its new state.
                    if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
                        CheckAllChildNodes(e.Node, e.Node.Checked);

                    // Starts the upward pass at the direct parent; the recursion reaches the root
                    // from there.
                    if (e.Node.Parent != null)
                        CheckUncheckAllParentNodes(e.Node.Parent, e.Node.Checked);

                    //Set the node text as grey, if this is disabled.
                    if (!e.Node.Checked)
                    {
                        // Only the clicked node is coloured here. Descendants are coloured in
                        // CheckAllChildNodes, while ancestors changed by the upward pass keep
                        // their current colour.
                        e.Node.ForeColor = Color.FromArgb(108, 108, 108);
                    }
                    else
                    {
                        e.Node.ForeColor = Color.Black;
                    }

                }
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "tvList_AfterCheck", Ex.Message);
            }
        }

        #region Check uncheck child and parent nodes which are related to the clicked node

        /// <summary>
        /// This function checks all the child nodes are related to the selected node
        /// </summary>
        /// <param name="treeNode">Current tree node</param>
        /// <param name="nodeChecked">Get the checked state of an treenode</param>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            try
            {
                // Walks every child recursively, so a whole branch takes the clicked node's state.
                // Each assignment raises AfterCheck with an Unknown action, which the handler does
                // not cascade.
                foreach (TreeNode childNode in treeNode.Nodes)
                {
                    childNode.Checked = nodeChecked;
                    //Set the node text as grey, if this is disabled.
                    if (!childNode.Checked)
                    {
                        // Uses the same grey as the clicked node in tvList_AfterCheck, so checked
                        // and unchecked nodes look consistent across the branch.
                        childNode.ForeColor = Color.FromArgb(108, 108, 108);
                    }
                    else
                    {
                        childNode.ForeColor = Color.Black;
                    }
                    // Recursion depth equals the depth of the subtree, which is shallow for this
                    // tree's browser, type and add-on levels.
                    if (childNode.Nodes.Count > 0)
                    {
                        this.CheckAllChildNodes(childNode, nodeChecked);
                    }
                }
                
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "CheckAllChildNodes", Ex.Message);
            }
        }

        /// <summary>
        /// This function checks all the parent nodes are related to the selected node
        /// </summary>
        /// <param name="treeNode">Current tree node</param>
        /// <param name="nodeChecked">Get the checked state of an treenode</param>
        private void CheckUncheckAllParentNodes(TreeNode treeNode, bool nodeChecked)
        {
            try
            {
                //Set check unchecked for all parent nodes
                if (treeNode.Nodes.Count > 0)
                {
                    // Counts only direct children, not deeper descendants.
                    int nChecked = 0;
                    foreach (TreeNode oChildNode in treeNode.Nodes)
                    {
                        if (oChildNode.Checked)
                            nChecked = nChecked + 1;
                    }
                    // A parent is checked only when all of its children are checked. For example,
                    // with three children of which two are checked, nChecked is 2, not 3, so the
                    // parent is unchecked.
                    if (nChecked == treeNode.Nodes.Count)
                        treeNode.Checked = true;
                    else
                        treeNode.Checked = false;
                }

                // Repeats the tally at each ancestor up to the root. Each ancestor's own tally
                // includes the node just re-evaluated below it.
                if (treeNode.Parent != null)
                    CheckUncheckAllParentNodes(treeNode.Parent, nodeChecked);
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "CheckUncheckAllParentNodes", Ex.Message);
            }
        }

        #endregion
        
       
        /// <summary>
        /// Resets the home page through oBrowsers, then tells the user whether any open browser was
        /// detected.
        /// </summary>
        private void lblUseDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Check whether any browser is running and alert the user to close it to set back home page successfully
                string sRunningProcessName = string.Empty;

                // Each running browser adds its display name followed by a line break. With
                // Internet Explorer and Chrome running, the text becomes IEName, newline,
                // GoogleChromeName, newline; this text is later placed into the running-process
                // message.
                if (cBrowserCleanerGlobal.IsProcessRunning("iexplore"))
                    sRunningProcessName = sRunningProcessName + IEName + System.Environment.NewLine;

                if (cBrowserCleanerGlobal.IsProcessRunning("firefox"))
                    sRunningProcessName = sRunningProcessName + FireFoxName + System.Environment.NewLine;

                if (cBrowserCleanerGlobal.IsProcessRunning("chrome"))
                    sRunningProcessName = sRunningProcessName + GoogleChromeName + System.Environment.NewLine;
                if (cBrowserCleanerGlobal.IsProcessRunning("opera"))
                    sRunningProcessName = sRunningProcessName + OperaName + System.Environment.NewLine;
                if (cBrowserCleanerGlobal.IsProcessRunning("Safari"))
                    sRunningProcessName = sRunningProcessName + SafariName + System.Environment.NewLine;

                // For a registered, unexpired copy, the IE home-page monitor shield is switched
                // off before the home page is written. It is switched back on in the finally
                // block.
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    //Disable HomagePage Monitor service temporarily.
                    cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, false);
                }

                // Passes an empty string. The textbox is later filled from GetHomePage, not from
                // this argument.
                oBrowsers.SetHomePage(string.Empty);

                string sMessage = string.Empty;

                // A non-empty list picks the message that names the running browsers through the
                // format placeholder. Otherwise the plain confirmation is shown.
                if (!string.IsNullOrEmpty(sRunningProcessName))
                {
                    sMessage = string.Format(cResourceManager.LoadString("HomePageProcessRunningMessage"), sRunningProcessName);
                }
                else
                {
                    sMessage = cResourceManager.LoadString("HomePageSetMessage");
                }
                // The message box is modal and owned by the form, so the textbox refresh waits
                // until the user closes it.
                MessageBoxEx.Show(this, sMessage, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);

                //set the selected homepage url to the textbox
                txtHomePage.Text = oBrowsers.GetHomePage();
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "lblUseDefault_LinkClicked", Ex.Message);
            }
            finally
            {
                // Runs even when an exception was logged, so the shield is not left off after a
                // failure. The registration check is evaluated again here rather than reusing the
                // first result.
                if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
                {
                    //Enable HomagePage Monitor service.
                    cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, true);
                }
            }
        }
        /// <summary>
        /// Builds the same running-browser text as lblUseDefault_LinkClicked and hands it to
        /// LoadList, possibly empty when no listed browser is running.
        /// </summary>
        private void lnkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Check whether any browser is running
                string sRunningProcessName = string.Empty;

                if (cBrowserCleanerGlobal.IsProcessRunning("iexplore"))
                    sRunningProcessName = sRunningProcessName + IEName + System.Environment.NewLine;

                if (cBrowserCleanerGlobal.IsProcessRunning("firefox"))
                    sRunningProcessName = sRunningProcessName + FireFoxName + System.Environment.NewLine;

                if (cBrowserCleanerGlobal.IsProcessRunning("chrome"))
                    sRunningProcessName = sRunningProcessName + GoogleChromeName + System.Environment.NewLine;
                if (cBrowserCleanerGlobal.IsProcessRunning("opera"))
                    sRunningProcessName = sRunningProcessName + OperaName + System.Environment.NewLine;

                if (cBrowserCleanerGlobal.IsProcessRunning("Safari"))
                    sRunningProcessName = sRunningProcessName + SafariName + System.Environment.NewLine;
                // An exception from LoadList or from a process check is logged, and the list is
                // left as it was.
                LoadList(sRunningProcessName);
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "lnkRefresh_LinkClicked", Ex.Message);
            }
        }
        
        #region Tooltip functions

        /// <summary>
        /// Mouse move event of tvList which is used to display the tooltip when mouse moves over a node.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event argument</param>
        private void tvList_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // nCurrentY1 and nCurrentY2 hold the top and bottom of the last row that passed
                // the horizontal test. While the pointer stays inside that band, the handler
                // returns at once, so the tooltip is not rebuilt and re-shown on every pixel of
                // movement.
                if (e.Y >= this.nCurrentY1 & e.Y <= this.nCurrentY2)
                    return;

                // The hit test uses the pointer's X (Mono's finds no node at X = 0, left of the
                // row's node); the horizontal limits are checked below by hand.
                TreeViewHitTestInfo oInfo = this.tvList.HitTest(e.X, e.Y);

                if (oInfo != null && oInfo.Node != null)
                {
                    string sMessage = string.Empty;
                    int nWidth = 0;
                    // TextWidth from the node's cNodeProperties tag widens the hover area past
                    // Bounds. Without a tag, the area is just Bounds.
                    if (oInfo.Node.Tag != null)
                    {
                        cNodeProperties oNodeProperties = (cNodeProperties)oInfo.Node.Tag;
                        nWidth = oNodeProperties.TextWidth;
                    }

                    // With Bounds.X 40, Bounds.Width 80 and TextWidth 30, only X from 40 to 150
                    // passes. Outside that range the handler returns without updating the stored
                    // band, so the next move over this row tests again.
                    if (e.X > oInfo.Node.Bounds.X + oInfo.Node.Bounds.Width + nWidth)
                        return;
                    else if (e.X < oInfo.Node.Bounds.X)
                        return;

                    // The band is stored before the message is built, so rows that produce no
                    // message, such as level 0 nodes, are also skipped until the pointer leaves
                    // them.
                    this.nCurrentY1 = oInfo.Node.Bounds.Top;
                    this.nCurrentY2 = oInfo.Node.Bounds.Bottom;
                    
                    string sTitle = string.Empty;

                    string sAddonName = string.Empty;
                    string sAddonPublisher = string.Empty;
                    string sAddonDesc = string.Empty;
                    string sAddonStatus = string.Empty;

                    if (oInfo.Node.Tag != null)
                    {
                        sAddonName = ((cNodeProperties)oInfo.Node.Tag).DisplayName;
                    }

                    // Level 2 nodes are add-ons. The parent's Name holds the numeric add-on type
                    // and the grandparent's Name holds the numeric browser. A non-numeric Name
                    // makes Convert.ToInt32 throw; the exception is logged and no tooltip is
                    // shown.
                    if (oInfo.Node.Level == 2)
                    {
                        enumAddonType eAddonType = (enumAddonType)Convert.ToInt32(oInfo.Node.Parent.Name);
                        enumBrowser eBrowserType = (enumBrowser)Convert.ToInt32(oInfo.Node.Parent.Parent.Name);

                        sTitle = cBrowserCleanerGlobal.GetEnumDescription(eBrowserType);

                        // The same key is used to look up whichever per-browser dictionary the
                        // switch selects.
                        string sAddonKey = oBrowsers.GetKeyFromNameAndType(sAddonName, eAddonType);

                        switch (eBrowserType)
                        {
                            case enumBrowser.InternetExplorer:
                                if (oBrowsers.IEAddonList.ContainsKey(sAddonKey))
                                {
                                    // Only the first entry of the list stored under the key is
                                    // shown, even when several entries share the key.
                                    cAddonDetailIE oAddon = oBrowsers.IEAddonList[sAddonKey][0];
                                    sAddonPublisher = oAddon.Publisher;
                                    if (oAddon.AddonEnabled)
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusEnabled");
                                    }
                                    else
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusDisabled");
                                    }

                                }
                                else
                                {
                                    // An add-on missing from the live list is reported as removed.
                                    // Its publisher is taken from the "manu" column of the
                                    // disabled-add-on table when a matching row exists; otherwise
                                    // it stays empty.
                                    if (oDisableAddonTable != null)
                                    {
                                        DataRow oDataRow = GetAddonDetailToRestore(oDisableAddonTable, sAddonName, (int)eAddonType, (int)eBrowserType);
                                        if (oDataRow != null)
                                        {
                                            sAddonPublisher = Convert.ToString(oDataRow["manu"]);
                                        }
                                    }
                                    sAddonStatus = cResourceManager.LoadString("StatusRemoved");
                                }
                                break;
                            case enumBrowser.Firefox:
                                if (oBrowsers.FFAddonList.ContainsKey(sAddonKey))
                                {
                                    cAddonDetailFF oAddon = oBrowsers.FFAddonList[sAddonKey][0];
                                    sAddonPublisher = oAddon.Publisher;
                                    // Unlike the Internet Explorer branch, the Firefox, Chrome,
                                    // Opera and Safari branches also read a description.
                                    sAddonDesc = oAddon.Description;
                                    if (oAddon.AddonEnabled)
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusEnabled");
                                    }
                                    else
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusDisabled");
                                    }

                                    //Show information if app is disabled as well
                                    if (oAddon.AppDisabled == "1")
                                    {
                                        // Replaces the enabled or disabled text set just above, so
                                        // an add-on with AppDisabled "1" shows only this status.
                                        sAddonStatus = cResourceManager.LoadString("AddonSettingDisabledByFirefox");
                                    }
                                }
                                else
                                {
                                    if (oDisableAddonTable != null)
                                    {
                                        DataRow oDataRow = GetAddonDetailToRestore(oDisableAddonTable, sAddonName, (int)eAddonType, (int)eBrowserType);
                                        if (oDataRow != null)
                                        {
                                            sAddonPublisher = Convert.ToString(oDataRow["manu"]);
                                        }
                                    }
                                    sAddonStatus = cResourceManager.LoadString("StatusRemoved");
                                }
                                break;
                            case enumBrowser.GoogleChrome:
                                if (oBrowsers.GoogleChromeAddonList.ContainsKey(sAddonKey))
                                {
                                    cAddonDetailGoogleChrome oAddon = oBrowsers.GoogleChromeAddonList[sAddonKey][0];
                                    sAddonPublisher = oAddon.Publisher;
                                    sAddonDesc = oAddon.Description;
                                    if (oAddon.AddonEnabled)
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusEnabled");
                                    }
                                    else
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusDisabled");
                                    }
                                }
                                else
                                {
                                    if (oDisableAddonTable != null)
                                    {
                                        DataRow oDataRow = GetAddonDetailToRestore(oDisableAddonTable, sAddonName, (int)eAddonType, (int)eBrowserType);
                                        if (oDataRow != null)
                                        {
                                            sAddonPublisher = Convert.ToString(oDataRow["manu"]);
                                        }
                                    }
                                    sAddonStatus = cResourceManager.LoadString("StatusRemoved");
                                }
                                break;
                            case enumBrowser.Opera:
                                if (oBrowsers.OperaAddonList.ContainsKey(sAddonKey))
                                {
                                    cAddonDetailOpera oAddon = oBrowsers.OperaAddonList[sAddonKey][0];
                                    sAddonPublisher = oAddon.Publisher;
                                    sAddonDesc = oAddon.Description;
                                    if (oAddon.AddonEnabled)
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusEnabled");
                                    }
                                    else
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusDisabled");
                                    }

                                }
                                else
                                {
                                    if (oDisableAddonTable != null)
                                    {
                                        DataRow oDataRow = GetAddonDetailToRestore(oDisableAddonTable, sAddonName, (int)eAddonType, (int)eBrowserType);
                                        if (oDataRow != null)
                                        {
                                            sAddonPublisher = Convert.ToString(oDataRow["manu"]);
                                        }
                                    }
                                    sAddonStatus = cResourceManager.LoadString("StatusRemoved");
                                }
                                break;
                            case enumBrowser.Safari:
                                if (oBrowsers.SafariAddonList.ContainsKey(sAddonKey))
                                {
                                    cAddonDetailSafari oAddon = oBrowsers.SafariAddonList[sAddonKey][0];
                                    sAddonPublisher = oAddon.Publisher;
                                    sAddonDesc = oAddon.Description;
                                    if (oAddon.AddonEnabled)
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusEnabled");
                                    }
                                    else
                                    {
                                        sAddonStatus = cResourceManager.LoadString("StatusDisabled");
                                    }
                                }
                                else
                                {
                                    if (oDisableAddonTable != null)
                                    {
                                        DataRow oDataRow = GetAddonDetailToRestore(oDisableAddonTable, sAddonName, (int)eAddonType, (int)eBrowserType);
                                        if (oDataRow != null)
                                        {
                                            sAddonPublisher = Convert.ToString(oDataRow["manu"]);
                                        }
                                    }
                                    sAddonStatus = cResourceManager.LoadString("StatusRemoved");
                                }
                                break;
                            // For None, publisher, description and status stay empty, so the
                            // tooltip shows only the name and the unknown-publisher line.
                            case enumBrowser.None:
                                break;
                        }

                        // Lines are added in the order name, publisher, description, status. The
                        // description and status lines are added only when their text is
                        // non-empty.
                        sMessage = cResourceManager.LoadString("AddonNameLabelMessage") + " : " + sAddonName + System.Environment.NewLine;
                        // An empty publisher, from either the live list or the table fallback,
                        // shows the unknown label instead.
                        if (string.IsNullOrEmpty(sAddonPublisher))
                            sAddonPublisher = cResourceManager.LoadString("AddonNameLabelUnknown");
                        sMessage = sMessage + cResourceManager.LoadString("AddonProductLabelMessage") + " : " + sAddonPublisher + System.Environment.NewLine;

                        if (!string.IsNullOrEmpty(sAddonDesc))
                        {
                            sMessage = sMessage + cResourceManager.LoadString("AddonDescMessage") + " : " + sAddonDesc + System.Environment.NewLine;
                        }
                        if (!string.IsNullOrEmpty(sAddonStatus))
                        {
                            sMessage = sMessage + string.Format("{0} : {1}", cResourceManager.LoadString("AddonStatusMessage"), sAddonStatus) + System.Environment.NewLine;
                        }
                    }
                    else if (oInfo.Node.Level == 1 && oInfo.Node.Nodes.Count > 0)
                    {
                        // Level 1 nodes are add-on type groups. The title comes from the parent's
                        // numeric Name read as a browser, and only groups with children get a
                        // tooltip.
                        sTitle = cBrowserCleanerGlobal.GetEnumDescription((enumBrowser)Convert.ToInt32(oInfo.Node.Parent.Name));
                        // With 5 child add-ons of which 3 are checked, the tooltip reads Selected
                        // : 3 and Total : 5.
                        int nTotalCount = oInfo.Node.Nodes.Count;
                        int nSelected = 0;
                        foreach(TreeNode oChildTreeNode in oInfo.Node.Nodes)
                        {
                            if (oChildTreeNode.Checked)
                                nSelected = nSelected + 1;
                        }

                        // sAddonName here is the group node's DisplayName, or empty when the node
                        // has no tag.
                        sMessage = cResourceManager.LoadString("AddonNameLabelMessage") + " : " + sAddonName + System.Environment.NewLine;
                        sMessage = sMessage + cResourceManager.LoadString("AddonSelectedMessage")  +" : " + nSelected + System.Environment.NewLine;
                        sMessage = sMessage + cResourceManager.LoadString("AddonTotalMessage") + " : " + nTotalCount + System.Environment.NewLine;
                    }
                    if (!string.IsNullOrEmpty(sMessage))
                    {
                        this.toolTip1.ToolTipTitle = sTitle;
                        // The tooltip is placed 100 pixels from tvList's left edge at the bottom
                        // of the hovered row, and hides itself after 2500 milliseconds.
                        this.toolTip1.Show(sMessage, this.tvList, 100, nCurrentY2, 2500);
                    }
                }
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "tvList_MouseMove", Ex.Message);
            }


        }

        /// <summary>
        /// Mouse leave event of tvList which hides the tooltip.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event argument</param>
        private void tvList_MouseLeave(object sender, EventArgs e)
        {

            try
            {
                // Hides the tooltip when the pointer leaves the tree. The stored row band is left
                // unchanged.
                this.toolTip1.Hide(this.tvList);
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "tvList_MouseLeave", Ex.Message);
            }
            
        }

        #endregion

        private void cmbSearchEngines_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Any selection change enables Apply, including changes made in code, because
                // SelectedIndexChanged is raised for those too.
                btnApply.Enabled = true;
                
            }
            catch (Exception Ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "cmbSearchEngines_SelectedIndexChanged", Ex.Message);
            }
        }


        



    }
}
