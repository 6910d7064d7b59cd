using System.Windows.Forms;

namespace ScanEngine
{
    /// <summary>
    /// The cGlobal members that the other files use and cGlobal.cs does not hold.
    /// </summary>
    public static partial class cGlobal
    {
        /// <summary>
        /// Switches the startup entries pass to the main program: "/4" starts it as at logon, "/3"
        /// opens the scan results so a clean can go on after a restart.
        /// </summary>
        internal static string STARTUP_SWITCH = "4";
        internal static string STARTUP_SWITCH_FOR_CLEAN = "3";
        internal static string STARTUP_SWITCH_FOR_CLEAN_BRIC = "3";

        /// <summary>
        /// Sub key of the product's registry key that holds the installer's options.
        /// </summary>
        internal static string INST_OPT_REG = "InstallOptions";
        internal static string VersionIndependentLocalMachineUninstallRegKeyNoHive = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Lower-case start of the power bundle's uninstall key name.
        /// </summary>
        internal static string PBGUID = "antispywarepro";

        /// <summary>
        /// Registry roots that the licence key is stored under, each ending with a backslash.
        /// </summary>
        internal static string HKEY_USERS_DEFAULT = @"HKEY_USERS\.DEFAULT\";
        internal static string HKEY_CURRENT_USER_DEFAULT = @"HKEY_CURRENT_USER\";
        internal static string MALWARE_REMOVAL_USERKEY = "UserKey";
        internal static string STR_LICENSE_FILE_NAME = "license.dat";
        internal static string APP_FULL_NAME = DATABASE_DIR_APP_NAME;

        /// <summary>
        /// Keys of the licence messages in the language strings.
        /// </summary>
        internal static string LANG_INDEX_MSG_316 = "MSG_316";
        internal static string LANG_INDEX_COMMON_9 = "COMMON_9";
        internal static string LANG_COMMON_10 = "COMMON_10";
        internal static string LANG_COMMON_TRIAL = "COMMON_TRIAL";

        /// <summary>
        /// Where the licence helper keeps its data: the key named after the product code under
        /// Software in both hives, and the user key value under the product's common key.
        /// </summary>
        internal static string REG_MACHINE_HEAD = "Software";
        internal static string REG_MACHINE_ATRRIB = @"Software\";
        internal static string REG_MACHINE_HEAD_ALL_USERS = @"hkey_local_machine\";
        internal static string REG_CURRENTUSER_HEAD = "Software";
        internal static string REG_CURRENTUSER_ATRRIB = @"Software\";
        internal static string REG_COMMON_APPDATA_ATRRIB = string.Empty;
        internal static string RegKey = ScanEngine.Core.APIController.PRODUCT_CODE;
        internal static string RegKeyName = MALWARE_REMOVAL_USERKEY;
        internal static string APP_NAME = DATABASE_DIR_APP_NAME;

        /// <summary>
        /// The scan skips cookie files whose name holds these parts: the index of the cookie
        /// folder, and the program's own path.
        /// </summary>
        internal static string IE_VISTA_COOKIE_PATH = "index.dat";
        internal static string IE_WINXP_COOKIE_PATH = "index.dat";
        internal static string sAppPath = Application.StartupPath.ToLower();

        /// <summary>
        /// The folder the programs run from.
        /// </summary>
        internal static string GetApplicationPath()
        {
            return Application.StartupPath;
        }
    }
}
