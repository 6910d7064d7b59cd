using System;
using System.Security.Principal;
using ScanEngine.Utils;

namespace ASP
{
    /// <summary>
    /// User Account Control: whether the program runs with the administrator's rights.
    /// </summary>
    internal static class cUAC
    {
        /// <summary>
        /// True when the user the program runs as holds the administrator's role (under UAC, only
        /// when the program was started elevated). A failure to read it counts as no.
        /// </summary>
        internal static bool AmElevated()
        {
            try
            {
                using (WindowsIdentity oIdentity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(oIdentity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception ex)
            {
                CUtils.WriteStaticToFile("cUAC.AmElevated : " + ex.Message);
                return false;
            }
        }
    }
}
