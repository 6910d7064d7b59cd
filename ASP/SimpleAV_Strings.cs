namespace ASP
{
    /// <summary>
    /// Keys of the language strings (AM.ini) that the settings screen and its update wizard load
    /// through cResourceManager.LoadString. Each key is its member's name.
    /// </summary>
    internal static class SimpleAV_Strings
    {
        internal const string GENERAL_WINDOW_CLOSE_OPTION_1 = "GENERAL_WINDOW_CLOSE_OPTION_1";
        internal const string GENERAL_WINDOW_CLOSE_OPTION_2 = "GENERAL_WINDOW_CLOSE_OPTION_2";
        internal const string CONFIRMATION_ON_APPLICATION_RESTART = "CONFIRMATION_ON_APPLICATION_RESTART";
        internal const string CONFIRMATION_SETTINGS_SAVE = "CONFIRMATION_SETTINGS_SAVE";
        internal const string CONFIRMATION_STOP_UPDATE = "CONFIRMATION_STOP_UPDATE";
        internal const string GENERAL_UPDATE = "GENERAL_UPDATE";
        internal const string MESSAGE_AVCURRENT = "MESSAGE_AVCURRENT";
        internal const string MESSAGE_CONNECTING = "MESSAGE_CONNECTING";
        internal const string MESSAGE_INSTALLING = "MESSAGE_INSTALLING";
        internal const string MESSAGE_REDIRECTING = "MESSAGE_REDIRECTING";
        internal const string MESSAGE_SETTING_NOT_UPDATED = "MESSAGE_SETTING_NOT_UPDATED";

        /// <summary>
        /// The three update-wizard steps; each text holds {0}, where a finished step shows a mark.
        /// </summary>
        internal const string STEP1 = "STEP1";
        internal const string STEP2 = "STEP2";
        internal const string STEP3 = "STEP3";

        /// <summary>
        /// The schedule summary: none; once ({0} date, {1} time); daily ({0} time); weekly ({0}
        /// the days, {1} time).
        /// </summary>
        internal const string SCHEDULE_NONE = "SCHEDULE_NONE";
        internal const string SCHEDULE_ONCE = "SCHEDULE_ONCE";
        internal const string SCHEDULE_DAILY = "SCHEDULE_DAILY";
        internal const string SCHEDULE_WEEKLY = "SCHEDULE_WEEKLY";
    }
}
