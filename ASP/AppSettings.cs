using ScanEngine.Core;

namespace ASP
{
    /// <summary>
    /// The commands a second start hands to the running copy (its first argument, compared in
    /// lower case) and the registry value that carries them.
    /// </summary>
    internal static class AppSettings
    {
        /// <summary>
        /// Registry value (under the user's application key) into which WinSingleInstance writes
        /// the second start's arguments, joined by '|'.
        /// </summary>
        internal static readonly string ProductBackupRegKey = SettingsKeys.TransformString("_mCzPrDJvQGwMSnYFmUA_WkukmXdv8", 0x39A0);

        // Scans: deep, custom, quick and the CPU-friendly deep scan, each shown in the window.
        internal const string CMDDeapScan = "-deepscan";
        internal const string CMDCustomScan = "-customscan";
        internal const string CMDQuickScanSilent = "-quickscansilent";
        internal const string CMDDeepScanCPUSilent = "-deepscancpusilent";

        // Scans the power bundle asks for while it keeps the window out of sight.
        internal const string CMDStealthScan = "-stealthscan";
        internal const string CMDStealthScanSilent = "-stealthscansilent";
        internal const string CMDDeapScanSilent = "-deepscansilent";

        // The signature update with the schedule settings, and a changed schedule.
        internal const string CMDUpdateSilent = "-updatesilent";
        internal const string CMDScheduleChange = "-schedulechange";

        // The last results: as the result screen, and in full view.
        internal const string CMDResultScreen = "-lastscanresults";
        internal const string CMDResultScreenFullView = "-lastscanresultsfull";

        // The window, and stopping a running scan or update.
        internal const string CMDShowMe = "-show";
        internal const string CMDStop = "-stop";

        // The licence: read its state again, and open the registration.
        internal const string CMDARM = "-armstatus";
        internal const string CMDActRegistration = "-register";

        // The shields: the registry monitor and the home page monitor.
        internal const string CMDShieldRegMonitor = "-shieldregmonitor";
        internal const string CMDShieldHomePage = "-shieldhomepage";
    }
}
