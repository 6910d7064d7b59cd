using System;
using System.Drawing;
using System.IO;

namespace BrowserCleaner
{
    /// <summary>
    /// Icon of a file, as the shell shows it, in the small (16x16) or large (32x32) size.
    /// </summary>
    public static class cIcon
    {
        public enum IconSize
        {
            Small,
            Large
        }

        /// <summary>
        /// Returns null when the file is missing or has no icon.
        /// </summary>
        public static Icon GetIcon(string sPath, IconSize oSize)
        {
            Icon oIcon = null;
            try
            {
                if (!string.IsNullOrEmpty(sPath) && File.Exists(sPath))
                {
                    using (Icon oFileIcon = Icon.ExtractAssociatedIcon(sPath))
                    {
                        if (oFileIcon != null)
                        {
                            int nSize = oSize == IconSize.Small ? 16 : 32;
                            oIcon = new Icon(oFileIcon, nSize, nSize);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cIcon", "GetIcon", ex.Message);
            }
            return oIcon;
        }
    }
}
