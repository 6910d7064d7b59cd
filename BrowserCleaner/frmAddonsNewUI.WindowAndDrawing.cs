/*
 * Draws and handles the add-on manager window. An owner-drawn tree has three levels: browser
 * nodes, add-on type nodes and add-on nodes. Each add-on node is coloured and annotated from the
 * scan results held in oBrowsers, and its drawn width is stored back on the node. Handlers for the
 * custom close, minimize and maximize buttons keep the maximize icon in step with the window
 * state, and two paint handlers draw the container border and the search-engine combo items. Apply
 * first warns about Opera or Safari blocks, then lists running browsers. It saves with the home
 * page monitor shield switched off, re-enables the shield in a finally block and reloads the tree.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        #region Functions
        /// <summary>
        /// Paints one tree node by hand. It clears the row, draws an optional image and the display
        /// name, and then adds status text. Level-1 parents get a checked-count label. Add-ons get
        /// disabled, missing-config and malware notes. The sum of all measured widths becomes the
        /// highlight width and is saved on the node's cNodeProperties.
        /// </summary>
        private void tvList_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Any drawing error is logged and swallowed, so a bad node never breaks painting of
            // the rest of the tree.
            try
            {
                // Nodes that are hidden or collapsed away can arrive with zero height; they are
                // skipped entirely.
                if (e.Bounds.Height > 0)
                {
                    // Running total of horizontal pixels this node occupies: image width, text,
                    // count label and every status note are added to it in turn.
                    int iWidth = 0;
                    // A node without its own font falls back to the tree's font; the same fallback
                    // is used for the fore colour just below.
                    Font fontToBeUsed = e.Node.NodeFont;

                    if (fontToBeUsed == null)
                    {
                        fontToBeUsed = e.Node.TreeView.Font;
                    }

                    // Second font with the same family and size but measured in pixels, used only
                    // when drawing the "x of y selected" count label.
                    Font fontNodeCount = new Font(fontToBeUsed.FontFamily, fontToBeUsed.Size, GraphicsUnit.Pixel);
                    Color foreColor = e.Node.ForeColor;

                    if (foreColor.IsEmpty)
                    {
                        foreColor = e.Node.TreeView.ForeColor;
                    }

                    Color colorGreen = Color.FromArgb(0, 120, 0);
                    Color colorRed = Color.FromArgb(228, 0, 0);
                    bool blnContainsInfected = false;
                    bool blnContainsGood = false;
                    String strMalwareName = String.Empty;
                    bool blnDisabledByBrowser = false;
                    bool blnConfigFilesNotFound = false;
                    // Vertical offset that centres a 16-pixel-high row inside the node. For
                    // example, a 20-pixel node gives (20 - 16) / 2 = 2, and on OS major version 6
                    // or later the offset is forced to 0.
                    Int32 iTop = (e.Node.Bounds.Height - 16) / 2;

                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        iTop = 0;
                    }

                    // Wipes the node's row across the full tree width with the background colour,
                    // so text from an earlier paint of this node does not show through.
                    using (SolidBrush b = new SolidBrush(e.Node.TreeView.BackColor))
                    {
                        e.Graphics.FillRectangle(b, new Rectangle(e.Node.Bounds.Left, e.Node.Bounds.Top, e.Node.TreeView.Width, e.Node.Bounds.Height));
                    }

                    Image arrowImage = null;
                    bool arrowAvailable = false;

                    // The node's ImageKey is drawn only when imgList holds that key; its width
                    // then counts toward iWidth.
                    if (imgList.Images.ContainsKey(e.Node.ImageKey))
                    {
                        arrowImage = imgList.Images[e.Node.ImageKey];
                        arrowAvailable = true;
                        iWidth += arrowImage.Width;
                    }

                    String strNodeText = String.Empty;

                    // Add-on and group nodes carry a cNodeProperties in Tag whose DisplayName is
                    // the text drawn; nodes without a Tag draw an empty name.
                    if (e.Node.Tag != null)
                    {
                        strNodeText = ((cNodeProperties)e.Node.Tag).DisplayName;
                    }

                    // Only level-2 nodes are add-ons. Their parent's Name holds the add-on type as
                    // an integer and the grandparent's Name holds the browser as an integer; both
                    // feed GetKeyFromNameAndType and the per-browser list lookups.
                    if (e.Node.Level == 2)
                    {
                        enumAddonType eAddonType = (enumAddonType)Convert.ToInt32(e.Node.Parent.Name);
                        enumBrowser eBrowser = (enumBrowser)Convert.ToInt32(e.Node.Parent.Parent.Name);
                        string strKey = oBrowsers.GetKeyFromNameAndType(strNodeText, eAddonType);

                        // Each browser case follows the same pattern. A key missing from that
                        // browser's list sets the config-files-not-found note. Otherwise the first
                        // entry whose status is Infected (red, with its malware name) or Clean
                        // (green) decides the colour and stops the loop. Entries with any other
                        // status are passed over, so at most one of the two flags ends up set.
                        switch (eBrowser)
                        {
                            case enumBrowser.InternetExplorer:
                                if (oBrowsers.IEAddonList.ContainsKey(strKey))
                                {
                                    foreach (cAddonDetailIE addon in oBrowsers.IEAddonList[strKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            strMalwareName = addon.MalwareName;
                                            blnContainsInfected = true;
                                            break;
                                        }

                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            blnContainsGood = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnConfigFilesNotFound = true;
                                }
                                break;

                            case enumBrowser.Firefox:
                                if (oBrowsers.FFAddonList.ContainsKey(strKey))
                                {
                                    foreach (cAddonDetailFF addon in oBrowsers.FFAddonList[strKey])
                                    {
                                        // Firefox only: the disabled-by-browser flag is tested
                                        // before the status check, so any entry reached before the
                                        // loop stops can set it.
                                        if (addon.AppDisabled == "1")
                                        {
                                            blnDisabledByBrowser = true;
                                        }

                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            strMalwareName = addon.MalwareName;
                                            blnContainsInfected = true;
                                            break;
                                        }

                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            blnContainsGood = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnConfigFilesNotFound = true;
                                }
                                break;

                            case enumBrowser.GoogleChrome:
                                if (oBrowsers.GoogleChromeAddonList.ContainsKey(strKey))
                                {
                                    foreach (cAddonDetailGoogleChrome addon in oBrowsers.GoogleChromeAddonList[strKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            strMalwareName = addon.MalwareName;
                                            blnContainsInfected = true;
                                            break;
                                        }

                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            blnContainsGood = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnConfigFilesNotFound = true;
                                }
                                break;

                            case enumBrowser.Opera:
                                if (oBrowsers.OperaAddonList.ContainsKey(strKey))
                                {
                                    foreach (cAddonDetailOpera addon in oBrowsers.OperaAddonList[strKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            strMalwareName = addon.MalwareName;
                                            blnContainsInfected = true;
                                            break;
                                        }

                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            blnContainsGood = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnConfigFilesNotFound = true;
                                }
                                break;

                            case enumBrowser.Safari:
                                if (oBrowsers.SafariAddonList.ContainsKey(strKey))
                                {
                                    foreach (cAddonDetailSafari addon in oBrowsers.SafariAddonList[strKey])
                                    {
                                        if (addon.Infected == eScanStatus.Infected)
                                        {
                                            strMalwareName = addon.MalwareName;
                                            blnContainsInfected = true;
                                            break;
                                        }

                                        if (addon.Infected == eScanStatus.Clean)
                                        {
                                            blnContainsGood = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    blnConfigFilesNotFound = true;
                                }
                                break;
                        }
                    }

                    // Default text indent of 19 pixels leaves room for the image drawn at Left +
                    // 2. Childless level-1 nodes are drawn flush left with no indent.
                    int iTextOffset = 19;

                    if ((e.Node.Level == 1) && (e.Node.Nodes.Count == 0))
                    {
                        iTextOffset = 0;
                    }

                    // Width of the display name; later notes are positioned by adding this width
                    // to the text's left edge.
                    SizeF sizeOfText = e.Graphics.MeasureString(Convert.ToString(strNodeText), fontToBeUsed);

                    // The flag checks above are mutually exclusive, so at most one of the red or
                    // green overrides ever applies to the fore colour.
                    if (blnContainsInfected)
                    {
                        foreColor = colorRed;
                    }

                    if (blnContainsGood)
                    {
                        foreColor = colorGreen;
                    }

                    iWidth += Convert.ToInt32(sizeOfText.Width);

                    String strNodeCount = String.Empty;
                    SizeF sizeOfCount = new SizeF();
                    bool blnPluginCountText = false;
                    Font fontPluginCount = null;


                    // Level-1 group nodes with children show how many children are checked. For
                    // example, 3 checked out of 5 formats txtItemsSelected with (3, 5).
                    if ((e.Node.Level == 1) && (e.Node.Nodes.Count > 0))
                    {
                        int iCount = 0;

                        foreach (TreeNode node in e.Node.Nodes)
                        {
                            if (node.Checked)
                            {
                               iCount += 1;
                            }
                        }

                        strNodeCount = String.Format(ScanEngine.Core.cResourceManager.LoadString("txtItemsSelected"), iCount, e.Node.Nodes.Count);
                        sizeOfCount = e.Graphics.MeasureString(strNodeCount, fontToBeUsed);
                        iWidth += Convert.ToInt32(sizeOfCount.Width);
                        enumAddonType eType = (enumAddonType)Convert.ToInt32(e.Node.Name);
                        // Opera plugin groups get an extra bold text after the count, measured
                        // with the bold font so iWidth covers it.
                        if ((Convert.ToInt32(e.Node.Parent.Name) == (Int32)enumBrowser.Opera) && (eType == enumAddonType.AddonTypePlugin))
                        {
                            fontPluginCount = new Font(fontToBeUsed, FontStyle.Bold);
                            SizeF sizeOfCountText = e.Graphics.MeasureString(ScanEngine.Core.cResourceManager.LoadString("txtOperaPluginText"), fontPluginCount);
                            iWidth += Convert.ToInt32(sizeOfCountText.Width);
                            blnPluginCountText = true;
                        }
                    }

                    int iDisabledByBrowserWidth = 0;
                    int iNotExistwidth = 0;
                    int iInfectedDetailsWidth = 0;
                    int iNotInfectedDetailsWidth = 0;
                    // Each status note is prefixed with two spaces and wrapped in parentheses. The
                    // malware note appends the name captured from the infected entry, which stays
                    // empty when none was found.
                    string sDisabledByBrowser = "  (" + ScanEngine.Core.cResourceManager.LoadString("txtDisabledInBrowser") + ")";
                    string sFilesNotExists = "  (" + ScanEngine.Core.cResourceManager.LoadString("txtConfigFilesNotExists") + ")";
                    string sMalwareDetails = "  (" + ScanEngine.Core.cResourceManager.LoadString("txtMalwareFound") + " " + strMalwareName + ")";
                    string sNotMalwareDetails = "  (" + ScanEngine.Core.cResourceManager.LoadString("txtNoMalwareFound") + ")";
                    
                    // Add-ons the browser has disabled lose their checkbox as well as gaining the
                    // note.
                    if (blnDisabledByBrowser)
                    {
                        iDisabledByBrowserWidth = (int)e.Graphics.MeasureString(sDisabledByBrowser, fontToBeUsed).Width;
                        HideCheckBox(e.Node.TreeView, e.Node);
                    }

                    if (blnConfigFilesNotFound)
                    {
                        iNotExistwidth = (int)e.Graphics.MeasureString(sFilesNotExists, fontToBeUsed).Width;
                    }

                    // Only one result note is measured: infected takes precedence over clean,
                    // matching the flag logic above.
                    if (blnContainsInfected)
                    {
                        iInfectedDetailsWidth = (int)e.Graphics.MeasureString(sMalwareDetails, fontToBeUsed).Width;
                    }
                    else if (blnContainsGood)
                    {
                        iNotInfectedDetailsWidth = (int)e.Graphics.MeasureString(sNotMalwareDetails, fontToBeUsed).Width;
                    }

                    // Childless level-1 nodes and every level-0 browser node lose their checkbox,
                    // leaving checkboxes on add-ons and on level-1 groups that have children.
                    if ((e.Node.Level == 1) && (e.Node.Nodes.Count == 0))
                    {
                        HideCheckBox(e.Node.TreeView, e.Node);
                    }

                    if (e.Node.Level == 0)
                    {
                        HideCheckBox(e.Node.TreeView, e.Node);
                    }

                    // All note widths are zero unless their flag was set, so adding them
                    // unconditionally only extends iWidth for notes actually drawn.
                    iWidth += iNotInfectedDetailsWidth + iInfectedDetailsWidth + iNotExistwidth + iDisabledByBrowserWidth;

                    // A selected node gets a focus rectangle and a blue fill sized to iWidth
                    // rather than the full row. All three text colours are switched to white
                    // before any text is drawn, so the name and status notes stay readable on the
                    // highlight.
                    if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected)
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle((e.Node.Bounds.Left + 1), e.Node.Bounds.Top, iWidth, e.Node.TreeView.ItemHeight - 1));

                        using (SolidBrush b = new SolidBrush(Color.FromArgb(51, 153, 255)))
                        {
                            e.Graphics.FillRectangle(b, new Rectangle((e.Node.Bounds.Left + 2), e.Node.Bounds.Top + 1, iWidth - 2, e.Node.Bounds.Height - 2));
                        }

                        foreColor = Color.White;
                        colorGreen = Color.White;
                        colorRed = Color.White;
                    }

                    // The image sits 2 pixels in from the left edge, inside the 19-pixel text
                    // indent.
                    if (arrowAvailable)
                    {
                        e.Graphics.DrawImage(arrowImage, new Point(e.Node.Bounds.Left + 2, e.Node.Bounds.Top + iTop + 4));
                    }

                    using (SolidBrush b = new SolidBrush(foreColor))
                    {
                        e.Graphics.DrawString(Convert.ToString(strNodeText), fontToBeUsed, b, new Point(e.Node.Bounds.Left + iTextOffset, e.Node.Bounds.Top + iTop + 3));
                    }

                    // The count label begins right after the name; the Opera plugin text begins
                    // after both name and count widths.
                    if ((e.Node.Level == 1) && (e.Node.Nodes.Count > 0))
                    {
                        using (SolidBrush b = new SolidBrush(foreColor))
                        {
                            e.Graphics.DrawString(strNodeCount, fontNodeCount, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width), e.Node.Bounds.Top + iTop + 3));
                            if (blnPluginCountText)
                            {
                                e.Graphics.DrawString(ScanEngine.Core.cResourceManager.LoadString("txtOperaPluginText"), fontPluginCount, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width) + Convert.ToInt32(sizeOfCount.Width), e.Node.Bounds.Top + iTop + 3));                                
                            }
                        }
                    }

                    // Note positions chain left to right. The disabled note follows the name. The
                    // missing-config note follows the name plus the disabled width. The malware or
                    // clean note follows the name plus both earlier widths, and a width of zero
                    // collapses the gap when a note is absent.
                    if (blnDisabledByBrowser)
                    {
                        using (SolidBrush b = new SolidBrush(foreColor))
                        {
                            e.Graphics.DrawString(sDisabledByBrowser, fontToBeUsed, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width), e.Node.Bounds.Top + iTop + 3));
                        }
                    }

                    if (blnConfigFilesNotFound)
                    {
                        using (SolidBrush b = new SolidBrush(foreColor))
                        {
                            e.Graphics.DrawString(sFilesNotExists, fontToBeUsed, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width + iDisabledByBrowserWidth), e.Node.Bounds.Top + iTop + 3));
                        }
                    }

                    // The result note uses colorRed or colorGreen directly, which the selected
                    // branch above turned white.
                    if (blnContainsInfected)
                    {
                        using (SolidBrush b = new SolidBrush(colorRed))
                        {
                            e.Graphics.DrawString(sMalwareDetails, fontToBeUsed, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width + iDisabledByBrowserWidth + iNotExistwidth), e.Node.Bounds.Top + iTop + 3));
                        }
                    }
                    else if (blnContainsGood)
                    {
                        using (SolidBrush b = new SolidBrush(colorGreen))
                        {
                            e.Graphics.DrawString(sNotMalwareDetails, fontToBeUsed, b, new Point(e.Node.Bounds.Left + iTextOffset + Convert.ToInt32(sizeOfText.Width + iDisabledByBrowserWidth + iNotExistwidth), e.Node.Bounds.Top + iTop + 3));
                        }
                    }

                    // Saves the total drawn width on the node's properties object; nodes without a
                    // Tag have no place to store it.
                    if (e.Node.Tag != null)
                    {
                        ((cNodeProperties)e.Node.Tag).TextWidth = iWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("tvList_DrawNode", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Mouse-down on the form itself is wired but performs no action.
        /// </summary>
        private void frmAddonsNewUI_MouseDown(object sender, MouseEventArgs e)
        {
        }
        #endregion Functions

        #region Events
        /// <summary>
        /// Custom caption button: closes the form, logging any exception raised during closing
        /// instead of letting it propagate.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnClose_Click", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Custom caption button that minimizes the form.
        /// </summary>
        private void btnMinimize_Click(object sender, EventArgs e)
        {
            try
            {
                this.WindowState = FormWindowState.Minimized;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnMinimize_Click", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Toggles between normal and maximized. Other window states fall through both branches and
        /// change nothing.
        /// </summary>
        private void btnMaximize_Click(object sender, EventArgs e)
        {
            try
            {
                if(this.WindowState == FormWindowState.Normal)
                {
                    // MaximizedBounds is set to the primary screen's working area, which excludes
                    // the taskbar, so the borderless maximized window does not cover it.
                    this.MaximizedBounds = Screen.PrimaryScreen.WorkingArea;
                    this.WindowState = FormWindowState.Maximized;
                    // While maximized, the button shows the restore images (normal and hot
                    // variants); in normal state it shows the maximize images.
                    this.btnMaximize.MiddleImage = GetBMPFromResource("BrowserCleaner.Resources.cleanup_max_restore_a.bmp", "BrowserCleaner.Resources.cleanup_max_restore_a_hot.bmp");
                }
                else if (this.WindowState == FormWindowState.Maximized)
                {
                    this.WindowState = FormWindowState.Normal;
                    this.btnMaximize.MiddleImage = GetBMPFromResource("BrowserCleaner.Resources.cleanup_max_maximize_a.bmp", "BrowserCleaner.Resources.cleanup_max_maximize_a_hot.bmp");
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnMinimize_Click", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Keeps the maximize button's icon consistent when the window state changes by any route,
        /// not just through btnMaximize.
        /// </summary>
        private void frmAddonsNewUI_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Any state other than Maximized, including Minimized, shows the maximize icon.
                if(this.WindowState == FormWindowState.Maximized)
                {
                    this.btnMaximize.MiddleImage = GetBMPFromResource("BrowserCleaner.Resources.cleanup_max_restore_a.bmp", "BrowserCleaner.Resources.cleanup_max_restore_a_hot.bmp");
                }
                else
                {
                    this.btnMaximize.MiddleImage = GetBMPFromResource("BrowserCleaner.Resources.cleanup_max_maximize_a.bmp", "BrowserCleaner.Resources.cleanup_max_maximize_a_hot.bmp");
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnMinimize_Click", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Draws a one-pixel border in four slightly different greys around pContainer, plus a
        /// vertical divider 7 pixels to the right of picHomePage.
        /// </summary>
        private void pContainer_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(226, 227, 234))), 0, 0, 0, this.pContainer.Height);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), 0, 0, this.pContainer.Width, 0);
                // Right and bottom edges use Width - 1 and Height - 1 so the lines fall on the
                // last visible pixel column and row.
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(219, 223, 230))), this.pContainer.Width - 1, 0, this.pContainer.Width - 1, this.pContainer.Height);
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(227, 233, 239))), 0, this.pContainer.Height - 1, this.pContainer.Width, this.pContainer.Height - 1);
                // The divider runs from y = 2 to Height - 3, leaving a small gap at the top and
                // bottom borders.
                e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), this.picHomePage.Left + this.picHomePage.Width + 7, 2, this.picHomePage.Left + this.picHomePage.Width + 7, this.pContainer.Height - 3);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("pContainer_Paint", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Owner-draws each search engine entry as a 16x16 favicon, a thin vertical separator and
        /// the display name.
        /// </summary>
        private void cmbSearchEngines_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                Brush itemTextBrush = Brushes.Black;
                // Index is -1 when there is no item to draw, for example on an empty selection, so
                // only the background is painted.
                if (e.Index != -1)
                {
                    // Combo items are stored as KeyValuePair entries whose Value holds the
                    // engine's details.
                    KeyValuePair<string, cSearchengineDetail> item = (KeyValuePair<string, cSearchengineDetail>)this.cmbSearchEngines.Items[e.Index];
                    Image favImage = item.Value.FavIconImage;
                    int spaceFromLeft = 8;

                    // Engines without a favicon fall back to a bitmap loaded from the embedded
                    // resources.
                    if (favImage == null)
                    {
                        favImage = GetBMPFromResource("BrowserCleaner.Resources.internet_explore_16.bmp", "BrowserCleaner.Resources.cartoon_guy_face_anguished_16.PNG");
                    }

                    // The icon is scaled from its full source size into a 16x16 box that starts 8
                    // pixels in from the item's left edge.
                    e.Graphics.DrawImage(favImage, new Rectangle(e.Bounds.X + spaceFromLeft, e.Bounds.Y, 16, 16), new Rectangle(0, 0, favImage.Width, favImage.Height), GraphicsUnit.Pixel);
                    // The separator is drawn at 20 pixels past the icon's left edge, from y = 0
                    // down to the item's bottom.
                    e.Graphics.DrawLine(new Pen(new SolidBrush(Color.FromArgb(171, 173, 179))), e.Bounds.X + spaceFromLeft + 20, 0, e.Bounds.X + spaceFromLeft + 20, e.Bounds.Top + e.Bounds.Height);
                    // The text starts at a fixed x of 38 (30 + 8) rather than relative to
                    // e.Bounds.X. It is bounded by the item width minus 30 and the item height.
                    e.Graphics.DrawString(item.Value.DisplayName, e.Font, itemTextBrush, new Rectangle(new Point(30 + spaceFromLeft, e.Bounds.Top), new Size(e.Bounds.Width - 30, e.Bounds.Height)), StringFormat.GenericDefault);
                    e.DrawFocusRectangle();
                }
            }
            catch(Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cmbSearchEngines_DrawItem", "BrowserCleaner", ex.Message);
            }
        }

        /// <summary>
        /// Applies the user's checkbox choices. It warns about browser-wide blocks, collects the
        /// running browsers, calls Save with the home page monitor shield off, reports the outcome
        /// and reloads the tree.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                // Top-level Names are browser enum values and child Names are add-on type values.
                // Children with an empty Name are skipped so the integer conversion is not
                // attempted on them.
                foreach (TreeNode tn in this.tvList.Nodes)
                {
                    foreach (TreeNode tnChild in tn.Nodes)
                    {
                        if (!String.IsNullOrEmpty(tnChild.Name))
                        {
                            enumAddonType aType = (enumAddonType)Convert.ToInt32(tnChild.Name);
                            enumBrowser bType = (enumBrowser)Convert.ToInt32(tn.Name);

                            // When Opera plugins are blocked browser-wide, checking any plugin
                            // triggers one informational message per plugin group node; the save
                            // still continues afterwards.
                            if ((bType == enumBrowser.Opera) && (aType == enumAddonType.AddonTypePlugin)
                                && oBrowsers.AllPluginsDisabledFromTopOpera)
                            {
                                bool blnAnyOneChecked = false;
                                foreach (TreeNode tnChildChild in tnChild.Nodes)
                                {
                                    if (tnChildChild.Checked)
                                    {
                                        blnAnyOneChecked = true;
                                        break;
                                    }
                                }

                                if (blnAnyOneChecked)
                                {
                                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("txtSettingPluginsOpera"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }

                            // The same check for Safari extensions when all extensions are blocked
                            // browser-wide.
                            if ((bType == enumBrowser.Safari) && (aType == enumAddonType.AddonTypeExtension)
                               && oBrowsers.AllExtensionsDisabledFromTopSafari)
                            {
                                bool blnAnyOneChecked = false;
                                foreach (TreeNode tnChildChild in tnChild.Nodes)
                                {
                                    if (tnChildChild.Checked)
                                    {
                                        blnAnyOneChecked = true;
                                        break;
                                    }
                                }

                                if (blnAnyOneChecked)
                                {
                                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("txtSettingSafariBlockAllExtensions"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }

                // Each running browser adds a line such as "  -  <browser name>" to a list
                // inserted into the final message. The enum is also passed to Save.
                string strRunningBrowsers = string.Empty;
                List<enumBrowser> lstRunningBrowsers = new List<enumBrowser>();

                if (cBrowserCleanerGlobal.IsProcessRunning("iexplore"))
                {
                    strRunningBrowsers += "  -  " + cBrowserCleanerGlobal.strInternetExplorer + Environment.NewLine;
                    lstRunningBrowsers.Add(enumBrowser.InternetExplorer);
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("firefox"))
                {
                    strRunningBrowsers += "  -  " + cBrowserCleanerGlobal.strMozillaFirefox + Environment.NewLine;

                    lstRunningBrowsers.Add(enumBrowser.Firefox);
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("chrome"))
                {
                    strRunningBrowsers += "  -  " + cBrowserCleanerGlobal.strGoogleChrome + Environment.NewLine;
                    lstRunningBrowsers.Add(enumBrowser.GoogleChrome);
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("opera"))
                {
                    strRunningBrowsers += "  -  " + cBrowserCleanerGlobal.strOpera + Environment.NewLine;
                    lstRunningBrowsers.Add(enumBrowser.Opera);
                }

                if (cBrowserCleanerGlobal.IsProcessRunning("safari"))
                {
                    strRunningBrowsers += "  -  " + cBrowserCleanerGlobal.strSafari + Environment.NewLine;
                    lstRunningBrowsers.Add(enumBrowser.Safari);
                }

                // For a registered, unexpired copy, the IE home page monitor shield is turned off
                // while saving. The finally block turns it back on under the same condition, even
                // if Save throws.
                if ((ScanEngine.cGlobal.cRegDetails.IsRegistered) && (!ScanEngine.cGlobal.cRegDetails.IsExpired))
                {
                    ScanEngine.cGlobal.oScanSettings.SetShieldSettings(ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor, false);
                }

                 // The message shows only when Save returns true. It lists running browsers that
                 // need closing, or shows the restore-point text when none are running.
                 if (Save(lstRunningBrowsers))
                {
                    string strMsg = string.Empty;

                    if (lstRunningBrowsers.Count > 0)
                    {
                        strMsg = string.Format(ScanEngine.Core.cResourceManager.LoadString("txtBrowserRunningNeedsToClosed"), strRunningBrowsers);
                    }
                    else
                    {
                        strMsg = ScanEngine.Core.cResourceManager.LoadString("txtDoYouWantToCreateRestorePoint");
                    }

                    MessageBoxEx.Show(this, strMsg , ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // The tree is rebuilt after every apply that does not throw, whether Save
                // succeeded or not, so the nodes reflect the current state.
                LoadList(string.Empty);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("btnApply_Click", "BrowserCleaner", ex.Message);
            }
            finally
            {
                // Re-enables the shield that was disabled before Save. The check is repeated here,
                // so the shield is only turned on when the same condition that disabled it holds.
                if ((ScanEngine.cGlobal.cRegDetails.IsRegistered) && (!ScanEngine.cGlobal.cRegDetails.IsExpired))
                {
                    ScanEngine.cGlobal.oScanSettings.SetShieldSettings(ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor, true);
                }
            }
        }
        #endregion Events
    }
}
