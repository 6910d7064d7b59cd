using System.Collections.Generic;
using ScanEngine.Core;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// The Windows settings the scan checks, and those it found changed from their defaults.
    /// </summary>
    public static class cRegistrySections
    {
        public const string MalwareName_For_WindowsSettings = "Windows Settings";

        public static List<cRegistryDetails> lstRegDetails = new List<cRegistryDetails>
        {
            new cRegistryDetails(),
            new cRegistryDetails(cEnums.eWindowsSettingSection.Show_Desktop_Icon, "HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer", "NoDesktop", "0", cEnums.eActionType.DELETE_VALUE, cEnums.eActionToPerform.RESET_REG_VALUE, cEnums.eRestartType.NONE)
        };

        public static List<cRegistryDetails> lstErrorRegDetails = new List<cRegistryDetails>();
    }
}
