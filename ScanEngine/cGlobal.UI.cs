namespace ScanEngine
{
    /// <summary>
    /// The cGlobal members that only the main window uses.
    /// </summary>
    public static partial class cGlobal
    {
        /// <summary>
        /// Registry values (under the user's application key) of the in-product message schedule:
        /// SR_IPM_KEY_VAL set to 1 asks the next start to create the schedule once;
        /// SR_IPM_UID_KEY (under the common application key) holds the machine's id that the
        /// schedule generates into client.xml.
        /// </summary>
        internal static string SR_IPM_KEY_VAL = "IPMCreateSchedule";
        internal static string SR_IPM_UID_KEY = "UID";

        /// <summary>
        /// First arguments the in-product message schedule starts the program with: a start that
        /// only runs the schedule's work, and the silent removal of browser extensions. Lower
        /// case, as the command-line dispatch compares them.
        /// </summary>
        internal static string SR_IPM_MODE_AUTOSTART = "-ipmautostart";
        internal static string SR_IPM_MODE_REMOVE_BR_EXT = "-ipmremovebrext";

        /// <summary>
        /// First argument of a start that updates the signatures; in the silent mode of the power
        /// bundle it is the only start that shows the tray icon. The same command as the second
        /// start's silent update.
        /// </summary>
        internal static string CMD_PARAM_UPDATE = "-updatesilent";

        /// <summary>
        /// Result key (and key prefix, followed by "|") under which a scan plug-in files its own
        /// findings; they are not the user's results and are left out when the last results are
        /// loaded.
        /// </summary>
        internal static string DLL_PLUGIN_NAME = "ScanPlugin";

        /// <summary>
        /// The harmless test file of the product and the extension of its note: a result key
        /// ending with the name and the note's extension (without its dot, in upper case) is the
        /// test file, not a threat.
        /// </summary>
        internal static string DUMMY_FILE_NAME = "DummyTestFile";
        internal static string EXCEPTIONS_FILE_NOTE = ".txt";

        /// <summary>
        /// The scan runs out of sight for the power bundle: its findings are listed without being
        /// shown.
        /// </summary>
        internal static bool IN_STEALTH_MODE = false;
    }
}
