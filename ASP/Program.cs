using System;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace ASP
{
    internal static class Program
    {
        /// <summary>
        /// One copy runs at a time: a second start hands its arguments to the running copy and
        /// ends; the first runs the main window with its arguments.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if (!WinSingleInstance.Start())
            {
                WinSingleInstance.ShowFirstInstance(string.Join("|", args));
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain(args));
            WinSingleInstance.Stop();
        }

        internal static bool GetArmStatus(bool bShowMessage, ref string sArmUID)
        {
            return GetArmStatus(bShowMessage, ref sArmUID, string.Empty);
        }

        /// <summary>
        /// Reads the licence state from the protection library into cGlobal.cRegDetails and tells
        /// whether the copy is registered and in force. sArmUID gets the machine's id in the
        /// library; sKey, when given, is the key the caller holds, else the stored key is read.
        /// Without the library every answer is "no", so the copy reads as unregistered. With
        /// bShowMessage an expired licence is told to the user.
        /// </summary>
        internal static bool GetArmStatus(bool bShowMessage, ref string sArmUID, string sKey)
        {
            cArmadilloHelper oArmadillo = new cArmadilloHelper();
            cGlobal.cRegDetails.IsRegistered = oArmadillo.IsRegistered();
            cGlobal.cRegDetails.IsExpired = oArmadillo.Expired();
            cGlobal.cRegDetails.DaysLeft = oArmadillo.DaysLeft();
            cGlobal.cRegDetails.Key = string.IsNullOrEmpty(sKey) ? oArmadillo.UserKey() : sKey;
            sArmUID = oArmadillo.GetHardwareHash();

            if (bShowMessage && cGlobal.cRegDetails.IsExpired)
            {
                MessageBoxEx.Show(cResourceManager.LoadString(cGlobal.LANG_INDEX_COMMON_9), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired;
        }
    }
}
