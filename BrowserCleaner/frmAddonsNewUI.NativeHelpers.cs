using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ScanEngine.Core;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// Gives the form a scan engine with empty results and the file signatures loaded for
        /// ScanObjects: a new one, or the existing one reset.
        /// </summary>
        private void InitializeScanner()
        {
            try
            {
                if (oScanEngine == null)
                {
                    oScanEngine = new cScanEngine();
                }
                else
                {
                    oScanEngine.ResetAllResults();
                }
                oScanEngine.AllowScanFileSystem = true;
                oScanEngine.LoadScanSignatures();
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "InitializeScanner", exp.Message);
            }
        }

        #region Hide check box

        private const int TV_FIRST = 0x1100;
        private const int TVM_SETITEM = TV_FIRST + 63;
        private const int TVIF_HANDLE = 0x0010;
        private const int TVIF_STATE = 0x0008;
        private const int TVIS_STATEIMAGEMASK = 0xF000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Removes the check box of one node (its state image) from a check-box tree view. Only
        /// the Windows tree view keeps a state image per node; elsewhere every node keeps its box.
        /// </summary>
        private void HideCheckBox(TreeView tvw, TreeNode node)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || tvw == null || node == null)
            {
                return;
            }
            try
            {
                TVITEM tvi = new TVITEM();
                tvi.hItem = node.Handle;
                tvi.mask = TVIF_HANDLE | TVIF_STATE;
                tvi.stateMask = TVIS_STATEIMAGEMASK;
                tvi.state = 0;
                SendMessage(tvw.Handle, TVM_SETITEM, IntPtr.Zero, ref tvi);
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "HideCheckBox", exp.Message);
            }
        }

        #endregion

        /// <summary>
        /// An image called for two ways: a folder and a file in it (the product's image folder),
        /// or the names of two images embedded in this assembly, the first wanted and the second
        /// taken when the first is missing. When none exists, a blank 16x16 image of the kind
        /// named (opaque for a bitmap, transparent otherwise) stands in.
        /// </summary>
        private Image GetBMPFromResource(string sResourceOrFolder, string sFallbackResourceOrFile)
        {
            Image oImage = null;
            try
            {
                if (!string.IsNullOrEmpty(sResourceOrFolder) && Directory.Exists(sResourceOrFolder))
                {
                    string sFile = Path.Combine(sResourceOrFolder, sFallbackResourceOrFile);
                    if (File.Exists(sFile))
                    {
                        oImage = Image.FromStream(new MemoryStream(File.ReadAllBytes(sFile)));
                    }
                }
                else
                {
                    foreach (string sName in new string[] { sResourceOrFolder, sFallbackResourceOrFile })
                    {
                        Stream oStream = string.IsNullOrEmpty(sName) ? null : typeof(frmAddonsNewUI).Assembly.GetManifestResourceStream(sName);
                        if (oStream != null)
                        {
                            oImage = Image.FromStream(oStream);
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("frmAddonsNewUI", "GetBMPFromResource", exp.Message);
            }

            if (oImage == null)
            {
                Bitmap oBlank = new Bitmap(16, 16);
                if ((sFallbackResourceOrFile ?? string.Empty).EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) || (sResourceOrFolder ?? string.Empty).EndsWith(".bmp", StringComparison.OrdinalIgnoreCase))
                {
                    using (Graphics g = Graphics.FromImage(oBlank))
                    {
                        g.Clear(SystemColors.Control);
                    }
                }
                oImage = oBlank;
            }
            return oImage;
        }
    }
}
