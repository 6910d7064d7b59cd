namespace ASP
{
    /// <summary>
    /// Names of the schedule database that the settings screen keeps in the application data
    /// folder: one table, tbl_DBSchedule, holding at most one row, the schedule last read from the
    /// task store.
    /// </summary>
    internal static class cDataType
    {
        internal const string cScheduleDbFile = "Schedule.db";
        internal const string TableSchoduleSettings = "tbl_DBSchedule";
    }
}
