/*
 * Builds the add-on tree once the background scan ends, and loads three tables from the add-on
 * list database into form-level tables. The completion handler makes one root node per browser and
 * fills it through the AddItemToList* methods, which add up nInfectionCount. It then adds disabled
 * add-ons that the scan did not return and derives each category's and root's check state from its
 * children. Next it adds the installed roots to tvList with the default browser first, and loads
 * the home page and search engines. Each Load* method opens or creates the same database file and
 * fills one DataTable only when the matching table exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// Runs on the UI thread when backgroundWorker1 finishes and turns the scan results held in
        /// oBrowsers into the tree, the home page box and the search engine list. Any exception is
        /// logged and stops the rest of the work, but the finally block still closes the progress
        /// display.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The worker reports an error only as text in e.Result. A null result or an empty
                // string leaves strError empty, and then no message box appears at the end.
                string strError = String.Empty;

                #region["Error"]
                if (e.Result != null && !String.IsNullOrEmpty(Convert.ToString(e.Result)))
                {
                    strError = Convert.ToString(e.Result);
                }
                #endregion

                #region["Create each browser node"]
                // oDefaultBrowser is a field and is used twice: to add the "Default" label to one
                // root's display name, and to put that root first in tvList. When it is None, no
                // root gets the label.
                oDefaultBrowser = oBrowsers.GetDefaultBrowser();

                #region[Create IE Node]
                // Each root gets the same digit as its Name and its ImageKey, 1 to 5 for IE,
                // Firefox, Chrome, Opera and Safari. The icons are added to imgList under those
                // keys further down, and only for installed browsers whose icon is not null.
                TreeNode ieRootNode = new TreeNode();
                String strIeNodeName = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.InternetExplorer);
                ieRootNode.Name = Convert.ToString(1);
                if (oDefaultBrowser == enumBrowser.InternetExplorer)
                {
                    // The label comes from the "Default" resource string. For example, if Firefox
                    // is the default, only the Firefox root's display name gets it and the other
                    // four keep the plain enum description.
                    strIeNodeName = strIeNodeName + "(" + cResourceManager.LoadString("Default");
                }
                // The visible name is kept in cNodeProperties in the node's Tag rather than in
                // TreeNode.Text, which stays empty for the roots.
                cNodeProperties oIeNodeProp = new cNodeProperties();
                oIeNodeProp.DisplayName = strIeNodeName;
                ieRootNode.Tag = oIeNodeProp;
                ieRootNode.SelectedImageKey = ieRootNode.ImageKey = "1";
                #endregion

                #region[Create Firefox Node]
                TreeNode ffRootNode = new TreeNode();
                String strFfNodeName = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Firefox);
                if (oDefaultBrowser == enumBrowser.Firefox)
                {
                    strFfNodeName = strFfNodeName + "(" + cResourceManager.LoadString("Default");
                }
                cNodeProperties oFfNodeProp = new cNodeProperties();
                oFfNodeProp.DisplayName = strFfNodeName;
                ffRootNode.Tag = oFfNodeProp;
                ffRootNode.SelectedImageKey = ffRootNode.ImageKey = "2";
                ffRootNode.Name = Convert.ToString(2);
                #endregion

                #region[Create GoogleChrome Node]
                TreeNode googleChromeRootNode = new TreeNode();
                String strGoogleChromeNodeName = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.GoogleChrome);
                if (oDefaultBrowser == enumBrowser.GoogleChrome)
                {
                    strGoogleChromeNodeName = strGoogleChromeNodeName + "(" + cResourceManager.LoadString("Default");
                }
                cNodeProperties oGoogleChromeNodeProp = new cNodeProperties();
                oGoogleChromeNodeProp.DisplayName = strGoogleChromeNodeName;
                googleChromeRootNode.Tag = oGoogleChromeNodeProp;
                googleChromeRootNode.Name = Convert.ToString(3);
                googleChromeRootNode.SelectedImageKey = googleChromeRootNode.ImageKey = "3";
                #endregion

                #region[Create Operat Node]
                TreeNode operaRootNode = new TreeNode();
                String strOperaNodeName = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Opera);
                if (oDefaultBrowser == enumBrowser.Opera)
                {
                    strOperaNodeName = strOperaNodeName + "(" + cResourceManager.LoadString("Default");
                }
                cNodeProperties oOperaNodeProp = new cNodeProperties();
                oOperaNodeProp.DisplayName = strOperaNodeName;
                operaRootNode.Tag = oOperaNodeProp;
                operaRootNode.Name = Convert.ToString(4);
                operaRootNode.SelectedImageKey = operaRootNode.ImageKey = "4";
                #endregion

                #region[Create Safari Node]
                TreeNode safariRootNode = new TreeNode();
                String strSafariNodeName = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Safari);
                if (oDefaultBrowser == enumBrowser.Safari)
                {
                    strSafariNodeName = strSafariNodeName + "(" + cResourceManager.LoadString("Default");
                }
                cNodeProperties oSafariNodeProp = new cNodeProperties();
                oSafariNodeProp.DisplayName = strSafariNodeName;
                safariRootNode.Tag = oSafariNodeProp;
                safariRootNode.Name = Convert.ToString(5);
                safariRootNode.SelectedImageKey = safariRootNode.ImageKey = "5";
                #endregion

                #endregion

                #region["Add List of All Plugins of All browsers to Table"]
                // The count is reset here because each AddItemToList* call adds to it by
                // reference. The total later decides whether btnCleanInfections is shown and where
                // btnApply goes.
                nInfectionCount = 0;
                // Each call fills a root with nodes from that browser's scanned add-on dictionary.
                // Those are the same dictionaries that the disabled-add-on pass below checks with
                // ContainsKey.
                AddItemToListIE(ieRootNode, oBrowsers.IEAddonList, ref nInfectionCount);
                AddItemToListFF(ffRootNode, oBrowsers.FFAddonList, ref nInfectionCount);
                AddItemToListChrome(googleChromeRootNode, oBrowsers.GoogleChromeAddonList, ref nInfectionCount);
                AddItemToListOpera(operaRootNode, oBrowsers.OperaAddonList, ref nInfectionCount);
                AddItemToListSafari(safariRootNode, oBrowsers.SafariAddonList, ref nInfectionCount);
                // Clearing imgList drops every earlier image. The browser icons and the "browser"
                // and "arrow" images are added again below, so the tree never keeps images from a
                // previous load.
                imgList.Images.Clear();

                #endregion

                #region["Add Disabled addon to the list if not available in real disabled addon list"]
                // The disabled-item table is kept in the oDisableAddonTable field. Each row gives
                // AddonName, AddonType (as an int cast to enumAddonType) and Browser (as an int
                // cast to enumBrowser). Their defaults are an empty name, AddonTypeNone and None.
                oDisableAddonTable = GetDisableItemsList();
                if (oDisableAddonTable != null && oDisableAddonTable.Rows.Count > 0)
                {
                    foreach (DataRow oRow in oDisableAddonTable.Rows)
                    {
                        String strName = String.Empty;
                        enumBrowser oBrowser = enumBrowser.None;
                        enumAddonType oAddonType = enumAddonType.AddonTypeNone;

                        if (oRow["AddonName"] != null)
                        {
                            strName = Convert.ToString(oRow["AddonName"]);
                        }
                        if (oRow["AddonType"] != null)
                        {
                            oAddonType = (enumAddonType)Convert.ToInt32(oRow["AddonType"]);
                        }
                        if (oRow["Browser"] != null)
                        {
                            oBrowser = (enumBrowser)Convert.ToInt32(oRow["Browser"]);
                        }

                        // The key is built from name and type through oBrowsers, the same object
                        // that owns the scanned dictionaries. A disabled add-on that the scan
                        // already listed is therefore found by ContainsKey and not added again.
                        String strKey = oBrowsers.GetKeyFromNameAndType(strName, oAddonType);
                        // Only a row whose browser is installed and whose add-on list is not null
                        // is added to that browser's root. It goes through AddItemToList with
                        // false as the last argument and does not change nInfectionCount. Rows for
                        // None, or for a value outside the listed cases, are skipped.
                        switch (oBrowser)
                        {
                            case enumBrowser.InternetExplorer:
                                if (oBrowsers.IeInstalled && oBrowsers.IEAddonList != null && !oBrowsers.IEAddonList.ContainsKey(strKey))
                                {
                                    AddItemToList(ieRootNode, strName, oAddonType, false);
                                }
                                break;
                            case enumBrowser.Firefox:
                                if (oBrowsers.FFInstalled && oBrowsers.FFAddonList != null && !oBrowsers.FFAddonList.ContainsKey(strKey))
                                {
                                    AddItemToList(ffRootNode, strName, oAddonType, false);
                                }
                                break;
                            case enumBrowser.GoogleChrome:
                                if (oBrowsers.GoogleChromeInstalled && oBrowsers.GoogleChromeAddonList != null && !oBrowsers.GoogleChromeAddonList.ContainsKey(strKey))
                                {
                                    AddItemToList(googleChromeRootNode, strName, oAddonType, false);
                                }
                                break;
                            case enumBrowser.Opera:
                                if (oBrowsers.OperaInstalled && oBrowsers.OperaAddonList != null && !oBrowsers.OperaAddonList.ContainsKey(strKey))
                                {
                                    AddItemToList(operaRootNode, strName, oAddonType, false);
                                }
                                break;
                            case enumBrowser.Safari:
                                if (oBrowsers.SafariInstalled && oBrowsers.SafariAddonList != null && !oBrowsers.SafariAddonList.ContainsKey(strKey))
                                {
                                    AddItemToList(safariRootNode, strName, oAddonType, false);
                                }
                                break;
                            case enumBrowser.None:
                                break;
                        }
                    }
                }
                #endregion

                #region[ADD IE,FF, Opera and chrome, Safiri and child nodes to cTreeView]

                #region[Internet Explorer]
                // The check state is worked out before the roots join tvList. A category is
                // checked when all its children are checked. For example, 2 of 3 checked leaves it
                // unchecked, and a category with no children counts as checked because 0 equals 0.
                if (oBrowsers.IeInstalled)
                {
                    int nIECheckedObjectCount = 0;
                    //Check/Uncheck category nodes on fly.
                    foreach (TreeNode oIeInnerNode in ieRootNode.Nodes)
                    {
                        int iInnerCount = 0;

                        foreach (TreeNode oChild in oIeInnerNode.Nodes)
                        {
                            if (oChild.Checked)
                            {
                                iInnerCount++;
                            }
                        }
                        if (iInnerCount == oIeInnerNode.Nodes.Count)
                        {
                            oIeInnerNode.Checked = true;
                            nIECheckedObjectCount++;
                        }
                        else
                        {
                            oIeInnerNode.Checked = false;
                        }
                    }

                    // The root is checked only when it has at least one category and every
                    // category was checked above. A root with no categories stays unchecked, even
                    // though the loop ran zero times.
                    if (ieRootNode.Nodes.Count > 0 && nIECheckedObjectCount == ieRootNode.Nodes.Count)
                    {
                        ieRootNode.Checked = true;
                    }
                    else
                    {
                        ieRootNode.Checked = false;
                    }

                    if (oBrowsers.IconInternetExplorer != null)
                    {
                        // The key "1" matches ieRootNode.ImageKey. If the icon is null, the root
                        // has no image under that key.
                        imgList.Images.Add("1", oBrowsers.IconInternetExplorer);
                    }

                    // This runs after the check pass, so the placeholder child does not affect the
                    // root's check state. The text says no infection was found, or, while the
                    // browser is open, asks the user to close it, with the browser's name put into
                    // the resource format string.
                    if (ieRootNode.Nodes.Count == 0)
                    {
                        String strText = cResourceManager.LoadString("NoInfectionFound");
                        if (oBrowsers.IeOpen)
                        {
                            strText = String.Format(cResourceManager.LoadString("CloseBrowserToCleanInfection"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.InternetExplorer));
                        }
                        // "ObjectAdded" is only the node's Text. What the tree shows comes from
                        // DisplayName in the Tag, and the category font sets this node apart from
                        // add-on entries.
                        TreeNode oNode = new TreeNode("ObjectAdded");
                        cNodeProperties oNodeProp = new cNodeProperties();
                        oNodeProp.DisplayName = strText;
                        oNode.Tag = oNodeProp;
                        oNode.NodeFont = fntTreeViewCategoryNodeFont;
                        ieRootNode.Nodes.Add(oNode);
                    }
                }
                #endregion

                #region[FireFox]
                // Firefox follows the same rules as Internet Explorer: all-children-checked
                // categories, a root checked only when non-empty and fully checked, its icon under
                // key "2" and a placeholder when it has no children.
                if (oBrowsers.FFInstalled)
                {
                    int nFFCheckedObjectCount = 0;
                    //Check/Uncheck category nodes on fly.
                    foreach (TreeNode oFfInnerNode in ffRootNode.Nodes)
                    {
                        int iInnerCount = 0;

                        foreach (TreeNode oChild in oFfInnerNode.Nodes)
                        {
                            if (oChild.Checked)
                            {
                                iInnerCount++;
                            }
                        }
                        if (iInnerCount == oFfInnerNode.Nodes.Count)
                        {
                            oFfInnerNode.Checked = true;
                            nFFCheckedObjectCount++;
                        }
                        else
                        {
                            oFfInnerNode.Checked = false;
                        }
                    }

                    // The Count > 0 test keeps a Firefox root with no categories from being marked
                    // checked.
                    if (ffRootNode.Nodes.Count > 0 && nFFCheckedObjectCount == ffRootNode.Nodes.Count)
                    {
                        ffRootNode.Checked = true;
                    }
                    else
                    {
                        ffRootNode.Checked = false;
                    }

                    if (oBrowsers.IconFirefox != null)
                    {
                        imgList.Images.Add("2", oBrowsers.IconFirefox);
                    }

                    if (ffRootNode.Nodes.Count == 0)
                    {
                        String strText = cResourceManager.LoadString("NoInfectionFound");
                        if (oBrowsers.FFOpen)
                        {
                            // FFOpen picks the close-the-browser message instead of the
                            // no-infection text.
                            strText = String.Format(cResourceManager.LoadString("CloseBrowserToCleanInfection"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Firefox));
                        }
                        TreeNode oNode = new TreeNode("ObjectAdded");
                        cNodeProperties oNodeProp = new cNodeProperties();
                        oNodeProp.DisplayName = strText;
                        oNode.Tag = oNodeProp;
                        oNode.NodeFont = fntTreeViewCategoryNodeFont;
                        ffRootNode.Nodes.Add(oNode);
                    }
                }
                #endregion

                #region[Google Chorme]
                // Chrome uses the same derivation, with its icon under key "3" to match
                // googleChromeRootNode.ImageKey.
                if (oBrowsers.GoogleChromeInstalled)
                {
                    int nChromeCheckedObjectCount = 0;
                    //Check/Uncheck category nodes on fly.
                    foreach (TreeNode oChromeInnerNode in googleChromeRootNode.Nodes)
                    {
                        int iInnerCount = 0;

                        foreach (TreeNode oChild in oChromeInnerNode.Nodes)
                        {
                            if (oChild.Checked)
                            {
                                iInnerCount++;
                            }
                        }
                        if (iInnerCount == oChromeInnerNode.Nodes.Count)
                        {
                            oChromeInnerNode.Checked = true;
                            nChromeCheckedObjectCount++;
                        }
                        else
                        {
                            oChromeInnerNode.Checked = false;
                        }
                    }

                    // As for the other browsers, an empty Chrome root is left unchecked.
                    if (googleChromeRootNode.Nodes.Count > 0 && nChromeCheckedObjectCount == googleChromeRootNode.Nodes.Count)
                    {
                        googleChromeRootNode.Checked = true;
                    }
                    else
                    {
                        googleChromeRootNode.Checked = false;
                    }

                    if (oBrowsers.IconChrome != null)
                    {
                        imgList.Images.Add("3", oBrowsers.IconChrome);
                    }

                    if (googleChromeRootNode.Nodes.Count == 0)
                    {
                        String strText = cResourceManager.LoadString("NoInfectionFound");
                        if (oBrowsers.GoogleChromeOpen)
                        {
                            strText = String.Format(cResourceManager.LoadString("CloseBrowserToCleanInfection"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.GoogleChrome));
                        }
                        TreeNode oNode = new TreeNode("ObjectAdded");
                        cNodeProperties oNodeProp = new cNodeProperties();
                        oNodeProp.DisplayName = strText;
                        oNode.Tag = oNodeProp;
                        oNode.NodeFont = fntTreeViewCategoryNodeFont;
                        googleChromeRootNode.Nodes.Add(oNode);
                    }
                }
                #endregion

                #region[Opera]
                // Opera uses the same derivation, with its icon under key "4".
                if (oBrowsers.OperaInstalled)
                {
                    int nOperaCheckedObjectCount = 0;
                    //Check/Uncheck category nodes on fly.
                    foreach (TreeNode oOperaInnerNode in operaRootNode.Nodes)
                    {
                        int iInnerCount = 0;

                        foreach (TreeNode oChild in oOperaInnerNode.Nodes)
                        {
                            if (oChild.Checked)
                            {
                                iInnerCount++;
                            }
                        }
                        if (iInnerCount == oOperaInnerNode.Nodes.Count)
                        {
                            oOperaInnerNode.Checked = true;
                            nOperaCheckedObjectCount++;
                        }
                        else
                        {
                            oOperaInnerNode.Checked = false;
                        }
                    }

                    // The root is checked only when every Opera category counted above was fully
                    // checked.
                    if (operaRootNode.Nodes.Count > 0 && nOperaCheckedObjectCount == operaRootNode.Nodes.Count)
                    {
                        operaRootNode.Checked = true;
                    }
                    else
                    {
                        operaRootNode.Checked = false;
                    }

                    if (oBrowsers.IconOpera != null)
                    {
                        imgList.Images.Add("4", oBrowsers.IconOpera);
                    }

                    if (operaRootNode.Nodes.Count == 0)
                    {
                        String strText = cResourceManager.LoadString("NoInfectionFound");
                        if (oBrowsers.OperaOpen)
                        {
                            strText = String.Format(cResourceManager.LoadString("CloseBrowserToCleanInfection"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Opera));
                        }
                        TreeNode oNode = new TreeNode("ObjectAdded");
                        cNodeProperties oNodeProp = new cNodeProperties();
                        oNodeProp.DisplayName = strText;
                        oNode.Tag = oNodeProp;
                        oNode.NodeFont = fntTreeViewCategoryNodeFont;
                        operaRootNode.Nodes.Add(oNode);
                    }
                }
                #endregion

                #region[Safari]
                // Safari uses the same derivation, with its icon under key "5".
                if (oBrowsers.SafariInstalled)
                {
                    int nSafariCheckedObjectCount = 0;
                    //Check/Uncheck category nodes on fly.
                    foreach (TreeNode oSafariInnerNode in safariRootNode.Nodes)
                    {
                        int iInnerCount = 0;

                        foreach (TreeNode oChild in oSafariInnerNode.Nodes)
                        {
                            if (oChild.Checked)
                            {
                                iInnerCount++;
                            }
                        }
                        if (iInnerCount == oSafariInnerNode.Nodes.Count)
                        {
                            oSafariInnerNode.Checked = true;
                            nSafariCheckedObjectCount++;
                        }
                        else
                        {
                            oSafariInnerNode.Checked = false;
                        }
                    }

                    // Same rule as the other roots: at least one category, and all of them
                    // checked.
                    if (safariRootNode.Nodes.Count > 0 && nSafariCheckedObjectCount == safariRootNode.Nodes.Count)
                    {
                        safariRootNode.Checked = true;
                    }
                    else
                    {
                        safariRootNode.Checked = false;
                    }

                    if (oBrowsers.IconSafari != null)
                    {
                        imgList.Images.Add("5", oBrowsers.IconSafari);
                    }

                    if (safariRootNode.Nodes.Count == 0)
                    {
                        String strText = cResourceManager.LoadString("NoInfectionFound");
                        if (oBrowsers.SafariOpen)
                        {
                            strText = String.Format(cResourceManager.LoadString("CloseBrowserToCleanInfection"), cBrowserCleanerGlobal.GetEnumDescription(enumBrowser.Safari));
                        }
                        TreeNode oNode = new TreeNode("ObjectAdded");
                        cNodeProperties oNodeProp = new cNodeProperties();
                        oNodeProp.DisplayName = strText;
                        oNode.Tag = oNodeProp;
                        oNode.NodeFont = fntTreeViewCategoryNodeFont;
                        safariRootNode.Nodes.Add(oNode);
                    }
                }
                #endregion
                #region[Create roonode without child]
                //Default Browser should be on top.
                switch (oDefaultBrowser)
                {
                    // Only the default browser's root is added here, and only if that browser is
                    // installed. If the default is not installed, or the default is None, nothing
                    // is put first and the fixed order below applies.
                    case enumBrowser.InternetExplorer:
                        if (oBrowsers.IeInstalled)
                        {
                            tvList.Nodes.Add(ieRootNode);
                        }
                        break;
                    case enumBrowser.Firefox:
                        if (oBrowsers.FFInstalled)
                        {
                            tvList.Nodes.Add(ffRootNode);
                        }
                        break;
                    case enumBrowser.GoogleChrome:
                        if (oBrowsers.GoogleChromeInstalled)
                        {
                            tvList.Nodes.Add(googleChromeRootNode);
                        }
                        break;
                    case enumBrowser.Opera:
                        if (oBrowsers.OperaInstalled)
                        {
                            tvList.Nodes.Add(operaRootNode);
                        }
                        break;
                    case enumBrowser.Safari:
                        if (oBrowsers.SafariInstalled)
                        {
                            tvList.Nodes.Add(safariRootNode);
                        }
                        break;
                    case enumBrowser.None:
                        break;
                }
                //Add all other browser to the list who are not default.
                if (oBrowsers.IeInstalled && !tvList.Nodes.Contains(ieRootNode))
                {
                    // The Contains checks keep the default root from being added a second time.
                    // The rest follow a fixed order. For example, with Chrome as default and all
                    // five installed, the order is Chrome, IE, Firefox, Opera, Safari.
                    tvList.Nodes.Add(ieRootNode);
                }
                if (oBrowsers.FFInstalled && !tvList.Nodes.Contains(ffRootNode))
                {
                    tvList.Nodes.Add(ffRootNode);
                }
                if (oBrowsers.GoogleChromeInstalled && !tvList.Nodes.Contains(googleChromeRootNode))
                {
                    tvList.Nodes.Add(googleChromeRootNode);
                }
                if (oBrowsers.OperaInstalled && !tvList.Nodes.Contains(operaRootNode))
                {
                    tvList.Nodes.Add(operaRootNode);
                }
                if (oBrowsers.SafariInstalled && !tvList.Nodes.Contains(safariRootNode))
                {
                    tvList.Nodes.Add(safariRootNode);
                }
                #endregion
                #endregion

                #region["Apply Resources"]
                // These two images are loaded by file name relative to the application path and
                // added after the browser icons, next to keys 1 to 5.
                imgList.Images.Add("browser", GetBMPFromResource(cGlobal.GetApplicationPath(), "icon-16-browser-general.png"));
                imgList.Images.Add("arrow", GetBMPFromResource(cGlobal.GetApplicationPath(), "imgArrow.png"));
                #endregion

                #region[Homepage and SearchEngines]
                // The Tag keeps the home page as read at load time, separate from whatever the
                // user later types into Text.
                txtHomePage.Text = oBrowsers.GetHomePage();
                //Store Old Home page
                txtHomePage.Tag = txtHomePage.Text;
                //Get/Show Search Engine
                String strDefaultSearchEngine = String.Empty;

                // The out parameter gives the default engine's name. A null dictionary leaves
                // cmbSearchEngines unbound and skips the selection.
                Dictionary<String, cSearchengineDetail> oSearchengine = oBrowsers.GetSearchEngines(out strDefaultSearchEngine);
                if (oSearchengine != null)
                {
                    //Fill combobox with search engines.
                    cmbSearchEngines.DataSource = new BindingSource(oSearchengine, null);
                    // A BindingSource over a dictionary lists KeyValuePair items. "Key" shows the
                    // engine name, and "Value" gives the cSearchengineDetail as the selected
                    // value.
                    cmbSearchEngines.DisplayMember = "Key";
                    cmbSearchEngines.ValueMember = "Value";
                    //Select Default one.
                    if (oSearchengine.Count > 0 && oSearchengine.ContainsKey(strDefaultSearchEngine))
                    {
                        // A fresh KeyValuePair can select the bound item because KeyValuePair is a
                        // struct compared by value: same key string and the same
                        // cSearchengineDetail instance taken from the dictionary. If the default
                        // name is missing, the combobox keeps its initial selection.
                        KeyValuePair<String, cSearchengineDetail> foundSearchEngine = new KeyValuePair<String, cSearchengineDetail>(strDefaultSearchEngine, oSearchengine[strDefaultSearchEngine]);
                        cmbSearchEngines.SelectedItem = foundSearchEngine;
                    }
                }
                #endregion

                // The tree is expanded only after all roots are added, and then scrolled so the
                // first root, the default browser's when it is installed, is in view.
                tvList.ExpandAll();

                if (tvList.Nodes.Count > 0)
                {
                    tvList.Nodes[0].EnsureVisible();
                }

                #region["Fix Apply button Visiblity"]
                if (nInfectionCount > 0)
                {
                    // With infections, btnApply sits 10 pixels left of the visible clean button.
                    // For example, with clean Left 400 and apply Width 80, apply Left is 400 - 80
                    // - 10 = 310.
                    btnApply.Left = btnCleanInfections.Left - (btnApply.Width) - 10;
                    btnCleanInfections.Visible = true;
                }
                else
                {
                    // With no infections, the clean button is hidden and btnApply's right edge is
                    // lined up with where it ended. For example, with clean Left 400 and Width 100
                    // and apply Width 80, apply Left is 400 + 20 = 420, so it ends at 500.
                    btnApply.Left = btnCleanInfections.Left + (btnCleanInfections.Width - btnApply.Width);
                    btnCleanInfections.Visible = false;
                }

                // Apply starts disabled after every load, whatever was found.
                btnApply.Enabled = false;
                #endregion

                #region["Show error"]
                if (!String.IsNullOrEmpty(strError))
                {
                    // The error is shown only after the tree and controls are filled, so the user
                    // sees both the partial results and the message. The error text is put on a
                    // new line inside the resource format.
                    MessageBoxEx.Show(this, String.Format(cResourceManager.LoadString("BrowserErrorIntimationMsg"), Environment.NewLine + strError), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Only the exception message is logged. Whatever was added to tvList before the
                // failure stays.
                cBrowserCleanerGlobal.oLogger.WriteLog(Name, "backgroundWorker1_RunWorkerCompleted", ex.Message);
            }
            finally
            {
                // Progress_Close is in the finally block, so the progress display is closed even
                // when building the tree throws.
                Progress_Close();
            }
        }


        #region["Load White List Database"]
        /// <summary>
        /// Fills oAddonWhiteList with every row of the whitelist table. It returns true only when
        /// the database opens and the table exists. A missing file is created first, a missing
        /// table gives false, and an exception is logged and gives false.
        /// </summary>
        public bool LoadWhiteListDatabase()
        {
            bool bRetValue = false;
            cData oData = new cData();
            try
            {
                // The file name and folder come from shared settings. The credentials are set to
                // empty strings before the database is checked or opened.
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;
                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;
                oData.Password = String.Empty;
                oData.UserName = String.Empty;

                // A newly created database has no whitelist table yet, so on a first run this
                // method returns false without raising an error.
                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }

                if (oData.OpenDatabase())
                {
                    if (oData.IsTableExists(cBrowserCleanerGlobal.TABLENAME_WhiteList))
                    {
                        // The query uses the table-name constant that IsTableExists has just
                        // confirmed. Fill adds the rows to the form's existing oAddonWhiteList
                        // table.
                        System.Data.SQLite.SQLiteDataAdapter oDA = new System.Data.SQLite.SQLiteDataAdapter("SELECT * FROM " + cBrowserCleanerGlobal.TABLENAME_WhiteList, oData.oSQLiteConnection);
                        oDA.Fill(this.oAddonWhiteList);
                        bRetValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(Name, "LoadWhiteListDatabase", ex.Message);
            }
            finally
            {
                // The connection is closed and cData disposed only when the connection is still
                // open. Setting oData to null affects only this local variable.
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetValue;
        }
        #endregion

        #region["Load Safe List Database"]
        /// <summary>
        /// Works like LoadWhiteListDatabase on the same database file, but reads the safe list
        /// table into oAddonSafeList. It returns true only when that table exists and its rows were
        /// read.
        /// </summary>
        public bool LoadSafeListDatabase()
        {
            bool bRetValue = false;
            cData oData = new cData();
            try
            {
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;
                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;
                oData.Password = String.Empty;
                oData.UserName = String.Empty;

                // As with the whitelist, a missing database is created here. A fresh file has no
                // safe list table, so the result is false.
                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }

                if (oData.OpenDatabase())
                {
                    if (oData.IsTableExists(cBrowserCleanerGlobal.TABLENAME_Safelist))
                    {
                        // All rows of the safe list table are read through the open SQLite
                        // connection and added to oAddonSafeList.
                        System.Data.SQLite.SQLiteDataAdapter oDA = new System.Data.SQLite.SQLiteDataAdapter("SELECT * FROM " + cBrowserCleanerGlobal.TABLENAME_Safelist, oData.oSQLiteConnection);
                        oDA.Fill(this.oAddonSafeList);
                        bRetValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(Name, "LoadSafeListDatabase", ex.Message);

            }
            finally
            {
                // The cleanup is the same as in the whitelist loader: close and dispose only while
                // the connection is open.
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetValue;
        }
        #endregion

        #region["LoadSafeListForLikeDatabase"]
        /// <summary>
        /// Works like the other two loaders on the same database file, but fills oAddonSafeLikeList
        /// from the SafelistForLike table. It returns false when the table is absent or when an
        /// exception is logged.
        /// </summary>
        public bool LoadSafeListForLikeDatabase()
        {
            bool bRetValue = false;
            cData oData = new cData();
            try
            {
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;
                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;
                oData.Password = String.Empty;
                oData.UserName = String.Empty;

                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }

                if (oData.OpenDatabase())
                {
                    // The table check comes before the query, so a database without this table
                    // leaves oAddonSafeLikeList unchanged and returns false.
                    if (oData.IsTableExists(cBrowserCleanerGlobal.TABLENAME_SafelistForLike))
                    {
                        System.Data.SQLite.SQLiteDataAdapter oDA = new System.Data.SQLite.SQLiteDataAdapter("SELECT * FROM " + cBrowserCleanerGlobal.TABLENAME_SafelistForLike, oData.oSQLiteConnection);
                        oDA.Fill(this.oAddonSafeLikeList);
                        bRetValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(Name, "LoadSafeListForLikeDatabase", ex.Message);

            }
            finally
            {
                // The connection is released in finally, so it is closed after both a successful
                // fill and a logged failure, as long as it was still open.
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetValue;
        }
        #endregion
    }
}
