/*
 * Handles hover, check-box, tree-click and closing events for the add-on form, plus a guard on
 * tree check changes and the form's disposal. The hover handlers show and hide tips on toolTip1.
 * The two check boxes can only turn btnApply on. Chek_Chrome_Extension reports whether it reverted
 * a check change, after testing the display names in the cNodeProperties tags of the node and its
 * ancestors. Most handlers log any exception through cBrowserCleanerGlobal.oLogger and swallow it.
 */
using System;
using System.Windows.Forms;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        private void lblUseDefault_MouseEnter(object sender, EventArgs e)
        {
            try {
                toolTip1.ToolTipTitle = string.Empty;
                // The tip is placed at x = 0 and one pixel below the label's bottom edge, so it
                // sits just under the label, and it hides itself after 2500 ms.
                toolTip1.Show(ScanEngine.Core.cResourceManager.LoadString(StringDecryptor.Decrypt(-1583627266 >> 2 ^ -395220539)), lblUseDefault, 0, lblUseDefault.Height + 1, 2500);
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a failed tooltip never escapes the
                // event handler.
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(284269820 ^ 283566744), StringDecryptor.Decrypt(~-1897625975 ^ 1896669200), exception.Message);
            }
        }

        private void lblUseDefault_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Hiding on leave stops the tip from lingering until its 2500 ms timeout.
                toolTip1.Hide(lblUseDefault);
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(1364819831 << 4 ^ 360745236), StringDecryptor.Decrypt(1605583368 ^ 1604639634), exception.Message);
            }
        }

        private void btnCleanInfections_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                toolTip1.ToolTipTitle = string.Empty;
                // 0x9c4 is 2500, the same display time in milliseconds as the label's tip.
                toolTip1.Show(ScanEngine.Core.cResourceManager.LoadString(StringDecryptor.Decrypt(unchecked(-544522520 + -317584923) ^ -863317757)), btnCleanInfections, 0, btnCleanInfections.Height + 1, 0x9c4);
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(-(189662523) ^ -190413663), StringDecryptor.Decrypt(-(2086545686) ^ -2085204198), exception.Message);
            }
        }

        private void btnCleanInfections_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                toolTip1.Hide(btnCleanInfections);
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(1293561741 ^ 1292718569), StringDecryptor.Decrypt(2120821942 >> 1 ^ 1059261557), exception.Message);
            }
        }

        private void chkSetHomePage_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Only checking the box enables Apply. Unchecking leaves btnApply as it was.
                if (chkSetHomePage.Checked)
                {
                    btnApply.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(-1777756658 ^ -1463359385 ^ 1054343181), StringDecryptor.Decrypt(1605583368 ^ 1604638820), exception.Message);
            }
        }

        private void chkSetSearchengine_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkSetSearchengine.Checked)
                {
                    btnApply.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(913851602 ^ 913259190), StringDecryptor.Decrypt(288566522 ^ 287618710), exception.Message);
            }
        }

        private void tvList_MouseClick(object sender, MouseEventArgs e)
        {
            // The hit test uses x = 0 with the click's Y, so the row clicked decides the node, not
            // the horizontal spot within it.
            TreeViewHitTestInfo info = tvList.HitTest(0, e.Y);
            // A click below the last row gives no node, and the current selection is then kept.
            if ((info != null) && (info.Node != null))
            {
                tvList.SelectedNode = info.Node;
            }
        }

        private void frmAddonsNewUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The exception is only logged and e.Cancel is never set, so the form still closes
                // if scanner cleanup fails.
                DisposeScanner();
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(1490717925 ^ -158841476 ^ -1371162627), StringDecryptor.Decrypt(-434085253 ^ -432539439), exception.Message);
            }
        }

        /// <summary>
        /// Returns true only after it shows a message and reverses the node's check. Setting
        /// Checked from code reports TreeViewAction.Unknown, so the reversals below come back as
        /// Unknown and return false without a second message.
        /// </summary>
        private bool Chek_Chrome_Extension(TreeViewEventArgs treeargs)
        {
            try
            {
                if (treeargs.Action == TreeViewAction.Unknown)
                {
                    return false;
                }
                new cNodeProperties();
                // This needs a parent whose Tag is a cNodeProperties. For a root node, Parent is
                // null, the exception is logged, and the method returns false.
                string displayName = ((cNodeProperties)treeargs.Node.Parent.Tag).DisplayName;
                // Deeper nodes are judged by their parent's and grandparent's names. Nodes one
                // level down are judged by their parent's name and their own.
                if (treeargs.Node.Parent.Parent != null)
                {
                    string str3 = ((cNodeProperties)treeargs.Node.Parent.Parent.Tag).DisplayName;
                    if ((displayName == StringDecryptor.Decrypt(1270268271 << 6 ^ -307769000)) && ((str3 == StringDecryptor.Decrypt(1584733849 << 2 ^ 2042888146)) || (str3 == StringDecryptor.Decrypt(1364819831 << 4 ^ 360738194))))
                    {
                        MessageBoxEx.Show(this, string.Format(StringDecryptor.Decrypt(2110620417 ^ 2111445013), new object[0]), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // Flipping Checked to the opposite of its current value undoes the change
                        // that raised this event.
                        if (treeargs.Node.Checked)
                        {
                            treeargs.Node.Checked = false;
                            return true;
                        }
                        treeargs.Node.Checked = true;
                        return true;
                    }
                }
                else
                {
                    string str2 = ((cNodeProperties)treeargs.Node.Tag).DisplayName;
                    if ((displayName == StringDecryptor.Decrypt(unchecked(-(-1296621617)) ^ 1298097543)) || (displayName == StringDecryptor.Decrypt(-2111135409 ^ -2109916243)))
                    {
                        // The block applies only to a matching node that has child nodes. A leaf
                        // with the same name is let through.
                        if ((str2 == StringDecryptor.Decrypt(unchecked(790430833 - -2137326850) ^ -1365933077)) && (treeargs.Node.Nodes.Count > 0))
                        {
                            MessageBoxEx.Show(this, string.Format(StringDecryptor.Decrypt(-1583627266 >> 2 ^ -395219989), new object[0]), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            if (treeargs.Node.Checked)
                            {
                                treeargs.Node.Checked = false;
                                return true;
                            }
                            treeargs.Node.Checked = true;
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(StringDecryptor.Decrypt(~1661095840 ^ -1662333381), StringDecryptor.Decrypt(unchecked(1583991784 + 608435919) ^ -2101718773), exception.Message);
            }
            // Reached when no rule matches or after a logged exception, so the change stands.
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true, so the Form always releases its
            // own resources.
            base.Dispose(disposing);
        }
    }
}
