/*
 * Holds application-wide static settings and a helper that attaches a balloon tooltip to a
 * control.
 */
using Microsoft.Win32;
using System;
using System.Security.Principal;
using System.Windows.Forms;
using ScanEngine.Core;

namespace ASP
{
    public static class cGlobalOptions
    {
        public static Boolean isTrialVersion = false;
        public static String sMasterPassword = String.Empty;

        /// <summary>
        /// Creates a new ToolTip on each call; returns true once the text is set, or false if any
        /// step throws.
        /// </summary>
        public static Boolean setToolTipForControls(Control ctrl, String strTooltipMsg)
        {
            Boolean bFlag = false;
            try
            {
                ToolTip tooltip = new ToolTip();

                // Delays are in milliseconds: the tip appears after 1 s, stays for 5 s, and
                // reappears after 0.5 s when moving between controls.
                tooltip.AutoPopDelay = 5000;
                tooltip.InitialDelay = 1000;
                tooltip.ReshowDelay = 500;
                tooltip.IsBalloon = true;
                tooltip.ShowAlways = true;

                tooltip.SetToolTip(ctrl, strTooltipMsg);
                bFlag = true;
            }
            catch (Exception)
            {
                bFlag = false;
            }
            finally
            {

            }
            return bFlag;
        }


    }
}
